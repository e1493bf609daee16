using System;

namespace CaltaFen.ROL.CFS.Service.Company
{
    /// <summary>
    /// 合并公司信息：公司的本部公司与差额公司（没有时为 null）
    /// </summary>
    [Serializable]
    public class CfsCompanyInfo
    {
        /// <summary>
        /// 本部公司
        /// </summary>
        public CfsCompany SeftCompany { get; set; }

        /// <summary>
        /// 差额公司
        /// </summary>
        public CfsCompany MarginCompany { get; set; }
    }
}
