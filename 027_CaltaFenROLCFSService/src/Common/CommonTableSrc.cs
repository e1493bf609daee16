namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 常规类的数据来源
    /// </summary>
    public enum CommonTableSrc
    {
        /// <summary>
        /// 手工生成
        /// </summary>
        Input,
        /// <summary>
        /// 往来
        /// </summary>
        Ctt,
        /// <summary>
        /// 完全配平差额
        /// </summary>
        PHS,
        /// <summary>
        /// 保证金
        /// </summary>
        Margin,
        /// <summary>
        /// 投资
        /// </summary>
        Ivt,
		/// <summary>
		/// 修正
		/// </summary>
		Amended,
		/// <summary>
		/// ahead (frmManualAdjustCtt)
		/// </summary>
		Ahead = 6,
		/// <summary>
		/// current (frmManualAdjustCtt)
		/// </summary>
		Current = 7,
		/// <summary>
		/// records (CttSIUserControl.2)
		/// </summary>
		Records = 8,
		/// <summary>
		/// task (frmMarginAdjust)
		/// </summary>
		Task = 9,
		/// <summary>
		/// user (frmSingleSIr)
		/// </summary>
		User = 10,
    }
}
