namespace CaltaFen.ROL.CFS.Service.Common
{
    using System.ComponentModel;

    /// <summary>
    /// 持股利润及抵消方式
    /// </summary>
    public enum MaxCttMarginMethodType
    {
        /// <summary>
        /// 数值
        /// </summary>
        [Description("数值")]
        Numberic,

        /// <summary>
        /// 百分比
        /// </summary>
        [Description("百分比")]
        Percentage
    }
}
