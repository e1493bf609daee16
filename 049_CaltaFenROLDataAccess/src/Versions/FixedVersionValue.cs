using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.Versions
{
	/// <summary>
	/// 表示一行中不根据日期变化的字段值
	/// </summary>
	public class FixedVersionValue
	{
		/// <summary>
		/// 字段对应的一组值
		/// </summary>
		public List<VersionValue> VersionValues { get; set; }
	}
}
