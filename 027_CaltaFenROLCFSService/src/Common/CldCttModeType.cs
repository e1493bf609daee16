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
		/// More comp mode: the value CttSIUserControl.tsrBtnManual_Click uses.
		/// </summary>
		MoreCompMode = 2,
		/// <summary>
		/// Multi level: the value frmSingleSI.GenerateCttSI uses.
		/// </summary>
		MultiLevel = 3,
		/// <summary>
		/// One comp mode: the value CttSIUserControl.tsrBtnManual_Click uses.
		/// </summary>
		OneCompMode = 4,
		/// <summary>
		/// Single level: the value frmSingleSI.GenerateCttSI uses.
		/// </summary>
		SingleLevel = 5,
		/// <summary>
		/// 复合型：两条以上分录，同 frmSingleSI.GenerateCttSI 的 MultiLevel
		/// </summary>
		复合型 = MultiLevel,
		/// <summary>
		/// 单条：一借一贷两条分录，同 SingleLevel
		/// </summary>
		单条 = SingleLevel,
	}
}
