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
		/// <summary>
		/// more comp mode (CttSIUserControl.3)
		/// </summary>
		MoreCompMode = 2,
		/// <summary>
		/// multi level (frmSingleSIr)
		/// </summary>
		MultiLevel = 3,
		/// <summary>
		/// one comp mode (CttSIUserControl.3)
		/// </summary>
		OneCompMode = 4,
		/// <summary>
		/// single level (frmSingleSIr)
		/// </summary>
		SingleLevel = 5,
	}
}
