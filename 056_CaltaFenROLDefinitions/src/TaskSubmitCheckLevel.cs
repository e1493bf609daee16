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
		/// all (DataInputFmlPlugin)
		/// </summary>
		All = 4,
		/// <summary>
		/// all error formula (CheckProcess)
		/// </summary>
		AllErrorFormula = 5,
		/// <summary>
		/// check form and link (DesignTimeViewController)
		/// </summary>
		CheckFormAndLink = 6,
		/// <summary>
		/// err check hint check (DataInputFmlPlugin)
		/// </summary>
		ErrCheck_HintCheck = 7,
		/// <summary>
		/// err check warn check (DataInputFmlPlugin)
		/// </summary>
		ErrCheck_WarnCheck = 8,
		/// <summary>
		/// error (UploadPlugin.2)
		/// </summary>
		Error = 9,
		/// <summary>
		/// error prompt warning (FormulaRunUtil)
		/// </summary>
		ErrorPromptWarning = 10,
		/// <summary>
		/// error warning (FormulaRunUtil)
		/// </summary>
		ErrorWarning = 11,
		/// <summary>
		/// has checked any wrong (TaskDesignCtrl)
		/// </summary>
		HasCheckedAnyWrong = 12,
		/// <summary>
		/// hint (FmlCheckUtils)
		/// </summary>
		Hint = 13,
		/// <summary>
		/// info (UploadPlugin.2)
		/// </summary>
		Info = 14,
		/// <summary>
		/// lower value (FormulaRunUtil)
		/// </summary>
		LowerValue = 15,
		/// <summary>
		/// none (CheckProcess)
		/// </summary>
		None = 16,
		/// <summary>
		/// not check (DataInputFmlPlugin)
		/// </summary>
		NotCheck = 17,
		/// <summary>
		/// only critical error (CheckProcess)
		/// </summary>
		OnlyCriticalError = 18,
		/// <summary>
		/// only error (CheckProcess)
		/// </summary>
		OnlyError = 19,
		/// <summary>
		/// only promp (CsDataInputFmlPlugin)
		/// </summary>
		OnlyPromp = 20,
		/// <summary>
		/// warn (UploadPlugin.2)
		/// </summary>
		Warn = 21,
		Warning = Warn,
	}
}
