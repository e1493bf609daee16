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
		ts_NoIgnore = 3
	}
}
