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

        /// <summary>
        /// 差额单位代码：无差额单位时为 null（合并主界面据此把差额单位从参与合并的单位中去掉）
        /// </summary>
        public string MarginCode { get; set; }

        /// <summary>
        /// 本身单位代码：无本身单位时为 null（合并主界面据此定主单位）
        /// </summary>
        public string SelfCode { get; set; }
    }
}
