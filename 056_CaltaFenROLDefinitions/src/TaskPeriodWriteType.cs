namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 可写类型
	/// </summary>
	public enum TaskPeriodWriteType : byte {
		/// <summary>
		/// 可写
		/// </summary>
		tpw_Allow = 0,

		/// <summary>
		/// 禁止
		/// </summary>
		tpw_Denied = 1,
		/// <summary>
		/// 按日期
		/// </summary>
		tpw_ByDate = 2
	}
}
