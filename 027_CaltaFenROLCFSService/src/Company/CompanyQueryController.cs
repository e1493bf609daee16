/*
 * Reads consolidation companies of one company version through DaoQuery and turns each row into a
 * CfsCompany that holds only its four codes. Every public method first resolves the version with
 * VersionOf, then runs a parameterised query sorted by the order column. GetCompanyInfoByCode
 * looks up one row and builds entries for its self and margin companies. GetAllChildrenCompanys
 * walks the parent column breadth-first from a given code.
 */
namespace CaltaFen.ROL.CFS.Service.Company
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using CaltaFen.Nep.DA;
    using CaltaFen.ROL.CFS.Service.Common;
    using CaltaFen.ROL.CFS.Service.Entities;

    /// <summary>
    /// 合并单位的查询（ICompanyQueryController 的服务端）：单位版本中的合并单位为表
    /// CFS_CldCompanies 的行（版本 Cccs_Id、单位 Cccm_Compcode、上级 Cccp_Parentcode、本部单位
    /// Cccp_Selfcomp、差额单位 Cccp_Margincomp）。版本不大于 0 时用任务在该时期的第一个单位版本。
    /// 单位只有代码（名称在单位的实体表中，这里不取）。
    /// </summary>
    public class CompanyQueryController : ICompanyQueryController
    {
        /// <summary>
        /// A positive id is used as given. Otherwise the first version that ManualCalcOpProvider
        /// lists for the task and period is taken, or -1 when that list is empty.
        /// </summary>
        private static int VersionOf(int taskId, string period, int compVersionId)
        {
            if (compVersionId > 0)
            {
                return compVersionId;
            }
            CldProject version = new ManualCalcOpProvider().GetCompanyVersions(taskId, period).FirstOrDefault();
            return version == null ? -1 : version.Id;
        }

        private static CfsCompany Read(IDataRecord r)
        {
            return new CfsCompany
            {
                Code = DaoQuery.Str(r, CfsTableFieldConst.CC_CCCM_COMPCODE),
                ParentCode = DaoQuery.Str(r, CfsTableFieldConst.CC_CCCP_PARENTCODE),
                SelfCode = DaoQuery.Str(r, CfsTableFieldConst.CC_CCCP_SELFCOMP),
                MarginCode = DaoQuery.Str(r, CfsTableFieldConst.CC_CCCP_MARGINCOMP)
            };
        }

        private static List<CfsCompany> Companies(int version, string column, string code)
        {
            // column is joined into the SQL text, so callers pass a column constant, while version
            // and code go in as bound parameters.
            return DaoQuery.Query("select * from " + CfsTableFieldConst.CldCompaniesTableName + " where " + CfsTableFieldConst.CC_CCCS_ID + " = :ver and " + column +
                " = :code order by " + CfsTableFieldConst.CC_CCCP_ORDER, Read, DaoQuery.Param("ver", version), DaoQuery.Param("code", code));
        }

        /// <summary>
        /// 合并单位的本部单位与差额单位（没有的为 null）；单位不在版本中时两者都为 null
        /// </summary>
        public CfsCompanyInfo GetCompanyInfoByCode(int taskId, string period, string dataAreaCode, int compVersionId, int sysId, string dwzdm)
        {
            // If a code appears on several rows of the version, only the first in sort order is
            // used.
            CfsCompany node = Companies(VersionOf(taskId, period, compVersionId), CfsTableFieldConst.CC_CCCM_COMPCODE, dwzdm).FirstOrDefault();
            CfsCompanyInfo info = new CfsCompanyInfo();
            if (node != null)
            {
                // Self and margin entries get the looked-up company as their ParentCode, and null
                // or empty codes give null entries.
                info.SeftCompany = string.IsNullOrEmpty(node.SelfCode) ? null : new CfsCompany { Code = node.SelfCode, ParentCode = dwzdm };
                info.MarginCompany = string.IsNullOrEmpty(node.MarginCode) ? null : new CfsCompany { Code = node.MarginCode, ParentCode = dwzdm };
            }
            return info;
        }

        /// <summary>
        /// 单位版本中的全部单位
        /// </summary>
        public List<CfsCompany> GetVersionCompanys(int taskId, string period, int compVersionId)
        {
            return DaoQuery.Query("select * from " + CfsTableFieldConst.CldCompaniesTableName + " where " + CfsTableFieldConst.CC_CCCS_ID + " = :ver order by " +
                CfsTableFieldConst.CC_CCCP_ORDER, Read, DaoQuery.Param("ver", VersionOf(taskId, period, compVersionId)));
        }

        /// <summary>
        /// 合并单位下各级的单位，按层次；initSelfAndMargin 为 false 时不带本部与差额单位的代码
        /// </summary>
        public List<CfsCompany> GetAllChildrenCompanys(int taskId, string period, string dataAreaCode, int compVersionId, int sysId, string dwzdm, bool initSelfAndMargin)
        {
            int version = VersionOf(taskId, period, compVersionId);
            List<CfsCompany> result = new List<CfsCompany>();
            // Breadth-first queue seeded with the root, which is never itself added to the result.
            // Example: root A with children B and C, and B's child D, yields B, C, D.
            Queue<string> parents = new Queue<string>(new[] { dwzdm });
            while (parents.Count > 0)
            {
                // One query runs per dequeued code, so returning n companies takes n + 1 queries.
                foreach (CfsCompany child in Companies(version, CfsTableFieldConst.CC_CCCP_PARENTCODE, parents.Dequeue()))
                {
                    if (!initSelfAndMargin)
                    {
                        // The codes are cleared on the returned objects after the row is read;
                        // Code and ParentCode stay.
                        child.SelfCode = null;
                        child.MarginCode = null;
                    }
                    result.Add(child);
                    parents.Enqueue(child.Code);
                }
            }
            return result;
        }
    }
}
