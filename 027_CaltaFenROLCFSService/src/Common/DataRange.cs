using System.ComponentModel;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 规则详情实体类
    /// </summary>
    public enum DataRange
    {
        /// <summary>
        /// 母公司
        /// </summary>
        [Description("母公司")]
        ParentCompany,
        /// <summary>
        /// 直接投资单位
        /// </summary>
        [Description("直接投资单位")]
        DirectInvestCompany,
        /// <summary>
        /// 间接投资单位
        /// </summary>
        [Description("间接投资单位")]
        IndirectInvestCompany
    }
}
