using System.ComponentModel;

namespace CaltaFen.ROL.CFS.Service.Common
{
	/// <summary>
	/// 往来抵销模式
	/// </summary>
	public enum CldCttModeType
	{
		/// <summary>
		/// 单对单
		/// </summary>
		[Description("一对一")]
		Single,
		/// <summary>
		/// 多对多
		/// </summary>
		[Description("多对多")]
		Muti,
	}
}
