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
		tpw_ByDate = 2,
		/// <summary>
		/// cycle (TaskPeriodDurDAO)
		/// </summary>
		CYCLE = 3,
		/// <summary>
		/// everyday (TaskPeriodDurDAO)
		/// </summary>
		EVERYDAY = 4,
		/// <summary>
		/// inwrite (TaskPeriodDurDAO)
		/// </summary>
		INWRITE = 5,
		/// <summary>
		/// tp write type no (RunTimeViewController)
		/// </summary>
		TP_WriteTypeNo = 6,
		/// <summary>
		/// tp write type none (RunTimeViewController)
		/// </summary>
		TP_WriteTypeNone = 7,
		/// <summary>
		/// wp write type user (RunTimeViewController)
		/// </summary>
		WP_WriteTypeUser = 8,
	}
}
