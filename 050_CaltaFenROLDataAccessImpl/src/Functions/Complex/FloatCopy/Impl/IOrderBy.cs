namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.FloatCopy.Impl
{
	/// <summary>
	/// One sort key on the source table, used to order source rows before copying.
	/// </summary>
	internal interface IOrderBy
	{
		/// <summary>
		/// 排序项对应源表格中的字段名
		/// </summary>
		string FieldName
		{
			get;
		}

		/// <summary>
		/// 是否降序
		/// </summary>
		bool IsDescending
		{
			get;
		}

	}
}
