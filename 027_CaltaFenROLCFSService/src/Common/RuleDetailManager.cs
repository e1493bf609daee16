/*
 * Loads the detail lines of one consolidation rule from the rule-detail table. Each row is mapped
 * through Read into a CFSRuleDetail, and the lines come back sorted by the stored order column.
 * The class keeps no state, so calls need no particular order.
 */
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 合并规则的明细（IRuleDetail 的服务端，客户端所调的成员）：表 CFS_CldRuleDetail，
    /// 明细属于规则 Ccr_Id，按 Ccrd_Order 排列。
    /// </summary>
    public class RuleDetailManager
    {
        /// <summary>
        /// Maps one row. Integer columns are cast straight to their enums, so a stored number with
        /// no matching enum member is kept as an undefined value rather than rejected.
        /// </summary>
        private static CFSRuleDetail Read(IDataRecord r)
        {
            return new CFSRuleDetail
            {
                ID = DaoQuery.Int(r, CfsTableFieldConst.CRD_CCRD_ID),
                RuleID = DaoQuery.Int(r, CfsTableFieldConst.CRD_CCR_ID),
                SubCode = DaoQuery.Str(r, CfsTableFieldConst.CRD_CCRD_SUBCODE),
                DebitCreditDirection = (DebitCreditDirection)DaoQuery.Int(r, CfsTableFieldConst.CRD_CCRD_DIRECT),
                FetchDataFormula = DaoQuery.Str(r, CfsTableFieldConst.CRD_CCRD_FORMULA),
                DataRange = (DataRange)DaoQuery.Int(r, CfsTableFieldConst.CRD_CCRD_RANGE),
                CompanyCode = (DebitCreditCompany)DaoQuery.Int(r, CfsTableFieldConst.CRD_DWZDM),
                TD_ID = DaoQuery.Int(r, CfsTableFieldConst.CRD_TD_ID),
                ProductCode = DaoQuery.Str(r, CfsTableFieldConst.CRD_CCRD_PRODCTCODE),
                Order = DaoQuery.Str(r, CfsTableFieldConst.CRD_CCRD_ORDER)
            };
        }

        public List<CFSRuleDetail> GetAllRuleDetailList(int ruleId)
        {
            // ruleId is bound as the :rid parameter, not spliced into the SQL text.
            return DaoQuery.Query("select * from " + CfsTableFieldConst.CldRuleDetailTableName + " where " + CfsTableFieldConst.CRD_CCR_ID + " = :rid order by " +
                CfsTableFieldConst.CRD_CCRD_ORDER, Read, DaoQuery.Param("rid", ruleId));
        }
    }
}
