using System;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 公式检查级别
	/// </summary>
	[Serializable]
	[Flags]
	public enum FormulaCheckKind :byte
	{
		/// <summary>
		/// 无
		/// </summary>
		fc_None=0,
		/// <summary>
		/// 错误
		/// </summary>
		fc_Error=4,
		/// <summary>
		/// 警告
		/// </summary>
		fc_Warning=2,
		/// <summary>
		/// 提示
		/// </summary>
		fc_Hint=1,
		Must=fc_Error,
		Should=fc_Warning,
		MayNot=fc_Hint,
	}
}
