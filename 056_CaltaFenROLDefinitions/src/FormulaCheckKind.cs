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
		ERROR = fc_Error,
		Error = fc_Error,
		/// <summary>
		/// failed (DataInputFmlPlugin)
		/// </summary>
		Failed = 16,
		fc_General = fc_Warning,
		fc_Prompt = fc_Hint,
		fc_Serious = fc_Error,
		FE_PROMPT = fc_Hint,
		/// <summary>
		/// fe tuozhan (DataOptions)
		/// </summary>
		FE_TUOZHAN = 8,
		FE_VERIFY = fc_Error,
		FE_WARNING = fc_Warning,
		/// <summary>
		/// fk business check (AutoCheckParent)
		/// </summary>
		FkBusinessCheck = 32,
		/// <summary>
		/// fk credit check (AutoCheckParent)
		/// </summary>
		FkCreditCheck = 64,
		/// <summary>
		/// fk total formula (AutoCheckParent)
		/// </summary>
		FkTotalFormula = 128,
		ForceAlert = fc_Hint,
		Hint = fc_Hint,
		INFORMATION = fc_Hint,
		Logic = fc_Hint,
		MustCorrect = fc_Error,
		None = fc_None,
		Prompt = fc_Hint,
		Reasonable = fc_Warning,
		StrongCheck = fc_Error,
		Tip = fc_Hint,
		Verify = fc_Error,
		Warn = fc_Warning,
		Warning = fc_Warning,
		WARNNING = fc_Warning,
		WeakCheck = fc_Warning,
	}
}
