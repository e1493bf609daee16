namespace CaltaFen.ROL.CFS.Service.Common
{
    using System.ComponentModel;

    /// <summary>
    /// 预置指标层级类型
    /// </summary>
    public enum SubjectRule
    {
        /// <summary>
        /// 投资
        /// </summary>
        [Description("投资")]
        Invest,

        /// <summary>
        /// 交易
        /// </summary>
        [Description("交易")]
        Trade,

        /// <summary>
        /// 成本
        /// </summary>
        [Description("成本")]
        Cost,

        /// <summary>
        /// 收入
        /// </summary>
        [Description("收入")]
        Income,

        /// <summary>
        /// 资产
        /// </summary>
        [Description("资产")]
        Assets,
    }
}
