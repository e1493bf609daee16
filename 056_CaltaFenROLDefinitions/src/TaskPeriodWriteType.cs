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
		/// Cycle: the value TaskPeriodDurDAO.String2WriteType and TaskPeriodDurDAO.WriteType2String use.
		/// </summary>
		CYCLE = 3,
		/// <summary>
		/// Everyday: the value TaskPeriodDurDAO.String2WriteType and TaskPeriodDurDAO.WriteType2String use.
		/// </summary>
		EVERYDAY = 4,
		/// <summary>
		/// Inwrite: the value TaskPeriodDurDAO.String2WriteType and TaskPeriodDurDAO.WriteType2String use.
		/// </summary>
		INWRITE = 5,
		/// <summary>
		/// Tp write type no: the value RunTimeViewController.IsCurrentPeriodCanWrite uses.
		/// </summary>
		TP_WriteTypeNo = 6,
		/// <summary>
		/// Tp write type none: the value RunTimeViewController.GetTaskPeriodDurDefine and RunTimeViewController.IsCurrentPeriodCanWrite use.
		/// </summary>
		TP_WriteTypeNone = 7,
		/// <summary>
		/// Wp write type user: the value RunTimeViewController.IsCurrentPeriodCanWrite uses.
		/// </summary>
		WP_WriteTypeUser = 8,
	}
}
