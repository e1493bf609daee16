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
		/// Failed: the value DataInputFmlPlugin.LogCheckError and DataInputFmlPlugin.TraverseCheckErrorDatas use.
		/// </summary>
		Failed = 16,
		fc_General = fc_Warning,
		fc_Prompt = fc_Hint,
		fc_Serious = fc_Error,
		FE_PROMPT = fc_Hint,
		FE_TUOZHAN = fc_Error,
		/// <summary>
		/// Verify (审核) check: DataOptions lists it only under "all types" of errors that may upload once explained.
		/// </summary>
		FE_VERIFY = 8,
		FE_WARNING = fc_Warning,
		/// <summary>
		/// Fk business check: the value AutoCheckParent.LogCheckError uses.
		/// </summary>
		FkBusinessCheck = 32,
		/// <summary>
		/// Fk credit check: the value AutoCheckParent.LogCheckError uses.
		/// </summary>
		FkCreditCheck = 64,
		/// <summary>
		/// Fk total formula: the value AutoCheckParent.LogCheckError uses.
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
		Verify = FE_VERIFY,
		Warn = fc_Warning,
		Warning = fc_Warning,
		WARNNING = fc_Warning,
		WeakCheck = fc_Warning,
		/// <summary>
		/// The check FormFormulaCache builds from a field's own rules (required, enum code in list, leaf code): an error, so FormulaSelector runs it with the errors.
		/// </summary>
		FORMULA_CHECK_XML = fc_Error,
		/// <summary>
		/// Kind of a single-form comment entry in WorkflowToolBarPlug.OnComment: no check kind, as the
		/// client twin CsWorkflowToolBarPlug.OnComment sets None at the same place.
		/// </summary>
		InputComment = fc_None,
		/// <summary>
		/// No check option: DataInputFmlPlugin returns it when the unit has no work item, and FormulaRunUtil reads None as "no workflow check kind".
		/// </summary>
		Normal = fc_None,
		/// <summary>
		/// No check option set on the workflow node (CsDataInputFmlPlugin.CanUploadIfExplainedInWorkflow): None, as FormulaRunUtil reads it.
		/// </summary>
		UnSpecific = fc_None,
	}
}
