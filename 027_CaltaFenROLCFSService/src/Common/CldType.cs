using System.ComponentModel;

namespace CaltaFen.ROL.CFS.Service.Common
{
	/// <summary>
	/// 合并类型
	/// </summary>
	public enum CldType
	{
		/// <summary>
		/// 发生额
		/// </summary>
		[Description("发生额")]
		Accrual,
		/// <summary>
		/// 余额
		/// </summary>
		[Description("余额")]
		Balance
	}
}
