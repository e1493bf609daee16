namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 提交时执行检查的策略
	/// </summary>
	public enum SubmitCheckStrategy : int {
		/// <summary>
		/// 默认的方式，系统中提交时，将检查可以通过不通过检查将会忽略错误和警告提示
		/// </summary>
		Default,
		/// <summary>
		/// 表示，必须通过检查
		/// </summary>
		CheckMustPassed,
		/// <summary>
		/// Force submit: the value for.CanMakeUploadFailedByExplain uses.
		/// </summary>
		ForceSubmit = 2,
		/// <summary>
		/// Must submit success: the value FmlCheckUtils.CanFmlCheckErrorMakeUploadFailed uses.
		/// </summary>
		MustSubmitSuccess = 3,
		/// <summary>
		/// Not allow explain: the value DataInputFmlPlugin.LogCheckError uses.
		/// </summary>
		NotAllowExplain = 4,
	}
}
