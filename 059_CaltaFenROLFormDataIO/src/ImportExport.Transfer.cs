namespace CaltaFen.ROL.FormDataIO
{
	/// <summary>
	/// 常数定义
	/// </summary>
	public class DefaultConst
	{
		/// <summary>
		/// 列间分隔符
		/// </summary>
		public const char ColSeperator = '\t';

		/// <summary>
		/// 数据项引用符
		/// </summary>
		public const char ItemQuoteMark = '"';

		/// <summary>
		/// 行间分隔字符
		/// </summary>
		public const string RowSeperatorChars = "\n\r";

	}
}
