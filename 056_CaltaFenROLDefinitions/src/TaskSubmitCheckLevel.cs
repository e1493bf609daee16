namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 任务方案提交时的检查级别，严重程度越高则检查越严格
	/// </summary>
	public enum TaskSubmitCheckLevel : int {
		/// <summary>
		/// 忽略所有检查提示项目
		/// </summary>
		ts_IgnoreAll = 0,
		/// <summary>
		/// 忽略提示提示项目
		/// </summary>
		ts_IgnoreHint = 1,
		/// <summary>
		/// 忽略警告和提示项目
		/// </summary>
		ts_IgnoreWarnningAndHint = 2,
		/// <summary>
		/// 不能忽略任何检查项目
		/// </summary>
		ts_NoIgnore = 3,
		/// <summary>
		/// All: the value DataInputFmlPlugin.SetCheckParam and CsDataInputFmlPlugin.SetCheckParam use.
		/// </summary>
		All = 4,
		/// <summary>
		/// All error formula: the value CheckProcess uses.
		/// </summary>
		AllErrorFormula = 5,
		/// <summary>
		/// Check form and link: the value DesignTimeViewController.CreateTaskDefine uses.
		/// </summary>
		CheckFormAndLink = 6,
		/// <summary>
		/// Err check hint check: the value DataInputFmlPlugin.LogCheckError and DataInputFmlPlugin.SetCheckParam use.
		/// </summary>
		ErrCheck_HintCheck = 7,
		/// <summary>
		/// Err check warn check: the value DataInputFmlPlugin.LogCheckError and DataInputFmlPlugin.SetCheckParam use.
		/// </summary>
		ErrCheck_WarnCheck = 8,
		/// <summary>
		/// Error: the value UploadPlugin.AutoExcuteCheck and FormulaRunUtil.InitCheckTypeParams use.
		/// </summary>
		Error = 9,
		/// <summary>
		/// Error prompt warning: the value FormulaRunUtil.InitCheckTypeParams uses.
		/// </summary>
		ErrorPromptWarning = 10,
		/// <summary>
		/// Error warning: the value FormulaRunUtil.InitCheckTypeParams and for.IsIgnoreSpecificCheckKind use.
		/// </summary>
		ErrorWarning = 11,
		/// <summary>
		/// Has checked any wrong: the value TaskDesignCtrl.CreateTask uses.
		/// </summary>
		HasCheckedAnyWrong = 12,
		/// <summary>
		/// Hint: the value FmlCheckUtils.CanFmlCheckErrorMakeUploadFailed uses.
		/// </summary>
		Hint = 13,
		/// <summary>
		/// Info: the value UploadPlugin.AutoExcuteCheck uses.
		/// </summary>
		Info = 14,
		/// <summary>
		/// Lower value: the value FormulaRunUtil.InitCheckTypeParams and for.IsIgnoreSpecificCheckKind use.
		/// </summary>
		LowerValue = 15,
		/// <summary>
		/// None: the value CheckProcess and UploadPlugin.AutoExcuteCheck use.
		/// </summary>
		None = 16,
		/// <summary>
		/// Not check: the value DataInputFmlPlugin.LogCheckError and DataInputFmlPlugin.SetCheckParam use.
		/// </summary>
		NotCheck = 17,
		/// <summary>
		/// Only critical error: the value CheckProcess uses.
		/// </summary>
		OnlyCriticalError = 18,
		/// <summary>
		/// Only error: the value CheckProcess and CsDataInputFmlPlugin.SetCheckParam use.
		/// </summary>
		OnlyError = 19,
		/// <summary>
		/// Only promp: the value CsDataInputFmlPlugin.SetCheckParam and CsDataInputFmlPlugin.LogCheckError use.
		/// </summary>
		OnlyPromp = 20,
		/// <summary>
		/// Warn: the value UploadPlugin.AutoExcuteCheck uses.
		/// </summary>
		Warn = 21,
		Warning = Warn,
	}
}
