namespace CaltaFen.ROL.DataAccess.Versions
{
	/// <summary>
	/// 版本值基类 作用主要是返回新增的值  CompareKey 用于比较
	/// </summary>
	public class VersionItem
	{
		/// <summary>
		/// 期初和期末处理后   CompareKey都是一样  因为比较的是最终的结果
		/// </summary>
		public string CompareKey { get; set; }
	}

	/// <summary>
	/// 浮动行一行中的一个版本字段值 可以比较当前行 前一行 后一行
	/// </summary>
	public class OrderVersionItem : VersionItem
	{
		/// <summary>
		/// 行纵坐标 可以用于比较
		/// </summary>
		public string RowKeys { get; set; }
	}

	#region VersionItem

	/// <summary>
	/// 浮动行一行中的一个版本字段值
	/// </summary>
	public class OrderVersionValue : OrderVersionItem
	{
		/// <summary>
		/// 版本值 
		/// </summary>
		public string Value { get; set; }
	}

	/// <summary>
	/// 一行中的一个版本字段值
	/// </summary>
	public class VersionValue : VersionItem
	{
		/// <summary>
		/// 值
		/// </summary>
		public string Value { get; set; }
	}

	#endregion
}
