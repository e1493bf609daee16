using System.ComponentModel;

namespace CaltaFen.ROL.CFS.Service.Common
{
	/// <summary>
	/// Values start at 1, so a zero CldOrder is not a defined member.
	/// </summary>
	public enum CldOrder
	{
		/// <summary>
		/// 单对单
		/// </summary>
		[Description("一对一抵销")]
		SingleToSingle = 1,
		/// <summary>
		/// 老板多对多
		/// </summary>
		[Description("多对多抵销")]
		MoreToMore = 2,
		/// <summary>
		/// 小板多对多
		/// </summary>
		[Description("一对多抵销")]
		SingleToMore = 3,
		/// <summary>
		/// 自由抵销
		/// </summary>
		[Description("自由抵销")]
		FreeCtt = 4
	}
}
