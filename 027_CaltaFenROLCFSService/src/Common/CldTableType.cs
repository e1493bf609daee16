using System.ComponentModel;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 报表类型
    /// </summary>
    public enum CldTableType
    {
        /// <summary>
        /// 常规类
        /// </summary>
        [Description("常规类")]
        CommonCldTable,
        /// <summary>
        /// 投资类
        /// </summary>
        [Description("投资类")]
        InvestCldTable
    }
}
