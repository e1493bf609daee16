namespace CaltaFen.ROL.CFS.Service.Common
{
    using System.ComponentModel;

    /// <summary>
    /// 规则类型枚举
    /// </summary>
    public enum RuleType
    {
        /// <summary>
        /// 往来类规则
        /// </summary>
        [Description("往来类规则")]
        ComeGoRule,

        /// <summary>
        /// 交易类规则
        /// </summary>
        [Description("交易类规则")]
        TradeRule,

        /// <summary>
        /// 投资类规则
        /// </summary>
        [Description("投资类规则")]
        InvestRule,
        /// <summary>
        /// Own: the value WorkPaperTask.GetInvestRuleList uses.
        /// </summary>
        Own = 3,
    }
}
