using System.ComponentModel;

namespace CaltaFen.ROL.CFS.Service.Common
{
	/// <summary>
	/// 科目分组
	/// </summary>
	public enum IsCategory
	{
		/// <summary>
		/// 科目分组
		/// </summary>
		[Description("科目分组")]
		Category,
		/// <summary>
		/// 科目
		/// </summary>
		[Description("科目")]
		None,
		/// <summary>
		/// No: the value frmSingleSI.AddSubjectTree uses.
		/// </summary>
		No = 2,
	}
}
