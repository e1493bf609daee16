namespace CaltaFen.ROL.DataAccess.Impl.Data.Blob
{
	/// <summary>
	/// The kind of change made to a blob row, which decides whether its stored file is written or
	/// deleted.
	/// </summary>
	internal enum OperType
	{
		/// <summary>
		/// 更新操作
		/// </summary>
		Update,
		/// <summary>
		/// 插入操作
		/// </summary>
		Insert,
		/// <summary>
		/// 删除操作
		/// </summary>
		Delete
	}
}
