using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Versions
{
	/// <summary>
	/// 表示一行中根据日期变化的字段值
	/// </summary>
	public class FloatVersionValue
	{
		/// <summary>
		/// 行键值
		/// </summary>
		public string RowKeys { get; set; }

		/// <summary>
		/// 行对应的一组值
		/// </summary>
		public List<OrderVersionValue> VersionValues { get; set; }
	}
}
