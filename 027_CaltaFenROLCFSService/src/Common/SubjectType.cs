namespace CaltaFen.ROL.CFS.Service.Common
{
    using System.ComponentModel;

    /// <summary>
    /// 指标层级中指标类型
    /// </summary>
    public enum SubjectType
    {
        /// <summary>
        /// 常规类
        /// </summary>
        [Description("常规类")]
        General,

        /// <summary>
        /// 投资类
        /// </summary>
        [Description("投资类")]
        Invest
    }
}
