/*
 * Serializable bundle of arguments for one offset calculation: task, period, system, data-area and
 * version identifiers; the current, consolidating and margin companies; the companies joined under
 * the consolidating one; and the subject names to compute.
 */
using System.Collections.Generic;

using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 合同对冲参数类
    /// </summary>
    [System.Serializable]
    public class CttQueryArgs
    {
        public int TaskID { get; set; }

        public string CurrentPeriod { get; set; }

        /// <summary>
        /// 重算的体系
        /// </summary>
        public string CldSystemID { get; set; }

        /// <summary>
        /// 当前公司
        /// </summary>
        public CldCompanyModel CldCompInfo { get; set; }

        /// <summary>
        /// 合并公司
        /// </summary>
        public CldCompanyModel MainCompInfo { get; set; }

        /// <summary>
        /// 当前合并公司下的下级公司
        /// </summary>
        public List<CldCompanyModel> JoinCldCompList { get; set; }

        public string DataAreaCode { get; set; }


        public int Level { get; set; }

        /// <summary>
        /// 科目名称
        /// 需要计算的科目名称
        /// </summary>
        public List<string> Subjects { get; set; }


        /// <summary>
        /// Carries the caller's session id with the other arguments, so the whole request travels
        /// as one serializable object.
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// 保证金公司
        /// </summary>
        public CldCompanyModel MarginCompInfo { get; set; }

        /// <summary>
        /// 是否需要刷新已经计算的数据
        /// </summary>
        public string refreshData { get; set; }


        public int CompVersionId { get; set; }
    }
}
