namespace CaltaFen.ROL.CFS.Service.Common
{
    using System.ComponentModel;

    /// <summary>
    /// 数据产生类型
    /// </summary>
    public enum ProduceType
    {
        /// <summary>
        /// 自动
        /// </summary>
        [Description("自动")]
        auto,

        /// <summary>
        /// 手动
        /// </summary>
        [Description("手动")]
        manual,

        /// <summary>
        /// 输入
        /// </summary>
        [Description("输入")]
        input,

        /// <summary>
        /// 补录
        /// </summary>
        [Description("补录")]
        amended,
        /// <summary>
        /// Auto margin adjust: the value CttSIUserControl.tsrBtnMarginAdjust_Click uses.
        /// </summary>
        AutoMarginAdjust = 4,
        /// <summary>
        /// Automatic: the value CttSIUserControl.SetMergeCells uses.
        /// </summary>
        Automatic = 5,
        /// <summary>
        /// Auto produce: the value CttSIUserControl.FilterRecordInfo uses.
        /// </summary>
        AutoProduce = 6,
        /// <summary>
        /// Heterograph: the value CttSIUserControl.SetMergeCells uses.
        /// </summary>
        Heterograph = 7,
        /// <summary>
        /// Import: the value frmDetailQuery.LoadData uses.
        /// </summary>
        import = 8,
        /// <summary>
        /// Input adjust: the value CttSIUserControl.tsrBtnInputAdjust_Click and CttSIUserControl.tsrBtnMarginAdjust_Click use.
        /// </summary>
        InputAdjust = 9,
        /// <summary>
        /// Input produce: the value CttSIUserControl.FilterRecordInfo uses.
        /// </summary>
        InputProduce = 10,
        /// <summary>
        /// Man: the value frmDetailQuery.LoadData uses.
        /// </summary>
        man = 11,
        Manual = manual,
        /// <summary>
        /// Manual produce: the value CttSIUserControl.FilterRecordInfo uses.
        /// </summary>
        ManualProduce = 12,
        /// <summary>
        /// No reference: the value CttSIUserControl.tsrBtnManual_Click uses.
        /// </summary>
        NoReference = 13,
        /// <summary>
        /// Supply: the value CttSIUserControl.FilterRecordInfo uses.
        /// </summary>
        Supply = 14,
        /// <summary>
        /// 人机交互：输入调整界面 frmInputAdjust 生成的分录，CttSIUserControl.tsrBtnInputAdjust_Click 以 InputAdjust 认出它
        /// </summary>
        人机交互 = InputAdjust,
    }
}
