using System.ComponentModel;

namespace CaltaFen.ROL.CFS.Service.Common
{
	/// <summary>
	/// 规则详情实体类
	/// </summary>
	public enum DebitCreditDirection
	{
		/// <summary>
		/// 借方
		/// </summary>
		[Description("借方")]
		Debit,
		/// <summary>
		/// 贷方
		/// </summary>
		[Description("贷方")]
		Credit,
		/// <summary>
		/// De: the value frmMarginAdjust.LoadAdjustData uses.
		/// </summary>
		De = 2,
		debit = Debit,
		借方 = Debit,
		贷方 = Credit,
	}
}
