using System;

namespace CaltaFen.ROL.CFS.Service.Company
{
    /// <summary>
    /// 合并公司：代码、名称与上级公司代码
    /// </summary>
    [Serializable]
    public class CfsCompany
    {
        /// <summary>
        /// 公司代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 上级公司代码
        /// </summary>
        public string ParentCode { get; set; }
    }
}
