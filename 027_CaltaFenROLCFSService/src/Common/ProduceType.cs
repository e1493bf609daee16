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
        /// auto margin adjust (CttSIUserControl.2)
        /// </summary>
        AutoMarginAdjust = 4,
        /// <summary>
        /// automatic (CttSIUserControl.7)
        /// </summary>
        Automatic = 5,
        /// <summary>
        /// auto produce (CttSIUserControl.4)
        /// </summary>
        AutoProduce = 6,
        /// <summary>
        /// heterograph (CttSIUserControl.7)
        /// </summary>
        Heterograph = 7,
        /// <summary>
        /// import (frmDetailQuery)
        /// </summary>
        import = 8,
        /// <summary>
        /// input adjust (CttSIUserControl.2)
        /// </summary>
        InputAdjust = 9,
        /// <summary>
        /// input produce (CttSIUserControl.4)
        /// </summary>
        InputProduce = 10,
        /// <summary>
        /// man (frmDetailQuery)
        /// </summary>
        man = 11,
        Manual = manual,
        /// <summary>
        /// manual produce (CttSIUserControl.4)
        /// </summary>
        ManualProduce = 12,
        /// <summary>
        /// no reference (CttSIUserControl.3)
        /// </summary>
        NoReference = 13,
        /// <summary>
        /// supply (CttSIUserControl.4)
        /// </summary>
        Supply = 14,
    }
}
