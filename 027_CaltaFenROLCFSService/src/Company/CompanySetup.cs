using System;

namespace CaltaFen.ROL.CFS.Service.Company
{
    /// <summary>
    /// 单位方案中的一个公司设置：公司代码、名称与上级公司代码
    /// </summary>
    [Serializable]
    public class CompanySetup
    {
        /// <summary>
        /// 公司代码
        /// </summary>
        public string CompanyCode { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// 上级公司代码
        /// </summary>
        public string ParentCode { get; set; }
    }
}
