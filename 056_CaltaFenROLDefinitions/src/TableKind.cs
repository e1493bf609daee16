namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 表类型
	/// </summary>
	public enum TableKind : byte {
		/// <summary>
		/// 未定义
		/// </summary>
		tk_Undefined = 0,

		/// <summary>
		/// 系统表
		/// </summary>
		tk_System = 1,

		/// <summary>
		/// 实体表
		/// </summary>
		tk_Entity = 2,

		/// <summary>
		/// 字典表
		/// </summary>
		tk_Dictionary = 3,

		/// <summary>
		/// 业务表
		/// </summary>
		tk_BizData = 4,

		/// <summary>
		/// 用户配置表
		/// </summary>
		tk_UserProfile = 5
	}
}
