namespace CaltaFen.ROL.DataAccess.Impl
{
	/// <summary>
	/// 打开表时使用的查询模式;
	/// 指示表在更新后时候如何重新打开表;
	/// </summary>
	public enum QueryOpenMode : int
	{
		/// <summary>
		/// 根据常规查询方式打开表;
		/// </summary>
		NormalOpen = 0,
		/// <summary>
		/// 以只更新方式打开表;
		/// </summary>
		OpenUpdateOnly = 1,
		/// <summary>
		/// 以更新并清空的方式打开表;
		/// </summary>
		OpenUpdateAndTrunc = 2,
		/// <summary>
		/// Update all: the value DataQueryImpl.PrepareForUpdate uses.
		/// </summary>
		UpdateAll = 3,
		/// <summary>
		/// Update data: the value DataQueryImpl.PrepareForUpdate uses.
		/// </summary>
		UpdateData = 4,
	}
}
