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
		/// Ahead: the value frmManualAdjustCtt.GetCommonCldModelList uses.
		/// </summary>
		Ahead = 6,
		/// <summary>
		/// Current: the value frmManualAdjustCtt.GetCommonCldModelList uses.
		/// </summary>
		Current = 7,
		/// <summary>
		/// Records: the value CttSIUserControl.tsrDelete_Click uses.
		/// </summary>
		Records = 8,
		/// <summary>
		/// Task: the value frmMarginAdjust.GetAdjustSIList and frmMarginAdjust.jqgvMargin_AfterDataChange use.
		/// </summary>
		Task = 9,
		/// <summary>
		/// User: the value frmSingleSI.GetDetailInfo uses.
		/// </summary>
		User = 10,
		/// <summary>
		/// 输入调整：手工输入的分录，同 Input
		/// </summary>
		输入调整 = Input,
    }
}
