/*
 * Reads consolidation rule groups and rules from their two tables, mapping each row through
 * ReadGroup or ReadRule. Groups can be listed for a whole system or as the direct children of one
 * group. Rules can be listed for one group or, through a join with the groups, for a whole system
 * filtered by rule kind. Every query binds its key as a parameter and sorts by the stored order
 * column, and nothing is cached, so each call reads the database.
 */
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 合并规则组与规则（IRule 及 IManualCalcOpProvider 中取规则的成员的服务端）：表
    /// CFS_CldRuleGroup（组属于体系 CCSI_ID，上级组 CCRG_PARENT）与 CFS_CLDRules（规则属于组 Ccrg_Id），
    /// 各按顺序列排列。
    /// </summary>
    public class RuleManager
    {
        /// <summary>
        /// Compile-time aliases for the two table-name constants, used to shorten the query strings
        /// below.
        /// </summary>
        private const string RuleTable = CfsTableFieldConst.CLDRulesTableName;
        private const string GroupTable = CfsTableFieldConst.CldRuleGroupTableName;

        private static CFSRuleGroup ReadGroup(IDataRecord r)
        {
            return new CFSRuleGroup
            {
                ID = DaoQuery.Int(r, CfsTableFieldConst.CRG_CCRG_ID),
                SYSID = DaoQuery.Int(r, CfsTableFieldConst.CRG_CCSI_ID),
                ParentGroupID = DaoQuery.Int(r, CfsTableFieldConst.CRG_CCRG_PARENT),
                Title = DaoQuery.Str(r, CfsTableFieldConst.CRG_CCRG_TITLE),
                Desc = DaoQuery.Str(r, CfsTableFieldConst.CRG_CCRG_DESC),
                Order = DaoQuery.Str(r, CfsTableFieldConst.CRG_CCRG_ORDER)
            };
        }

        /// <summary>
        /// This mapper is internal, so any class in the assembly can map rule rows with it.
        /// GetAllOneKindRuleList selects only r.* from its join, so the same mapper fits those rows
        /// too.
        /// </summary>
        internal static CFSRule ReadRule(IDataRecord r)
        {
            // The margin is read as a double and converted to decimal, which keeps at most about
            // 15 significant digits. The integer flag columns count any nonzero value as true,
            // e.g. 2 gives true and 0 gives false.
            return new CFSRule
            {
                ID = DaoQuery.Int(r, CfsTableFieldConst.CLDR_CCR_ID),
                RuleGroupId = DaoQuery.Int(r, CfsTableFieldConst.CLDR_CCRG_ID),
                Title = DaoQuery.Str(r, CfsTableFieldConst.CLDR_CCR_TITLE),
                Desc = DaoQuery.Str(r, CfsTableFieldConst.CLDR_CCR_DESC),
                RuleType = (RuleType)DaoQuery.Int(r, CfsTableFieldConst.CLDR_CCR_METHED),
                DeltaNumType = (MaxCttMarginMethodType)DaoQuery.Int(r, CfsTableFieldConst.CLDR_CCR_MAXCTTMGNTYPE),
                CttMarginOption = (CttMarginOption)DaoQuery.Int(r, CfsTableFieldConst.CLDR_CCR_SICTTTYPE),
                DeltaNum = (decimal)DaoQuery.Dbl(r, CfsTableFieldConst.CLDR_CCR_MAXCTTMGN),
                ConditionFormula = DaoQuery.Str(r, CfsTableFieldConst.CLDR_CCR_CONDITION),
                CombineMode = (CldCttModeType)DaoQuery.Int(r, CfsTableFieldConst.CLDR_CCR_CTTMODE),
                AllowOneSide = DaoQuery.Int(r, CfsTableFieldConst.CLDR_CCR_SINGLECTT) != 0,
                AllowOneSideDebitCredit = DaoQuery.Int(r, CfsTableFieldConst.CLDR_CCR_DOUBLECCT) != 0,
                Enable = DaoQuery.Int(r, CfsTableFieldConst.CLDR_CCR_ISENABLE) != 0,
                Order = DaoQuery.Str(r, CfsTableFieldConst.CLDR_CCR_ORDER),
                AllowPHSSingle = DaoQuery.Int(r, CfsTableFieldConst.CCR_ALLOWSINGLEACCOUNT) != 0
            };
        }

        /// <summary>
        /// 体系的规则组
        /// </summary>
        public List<CFSRuleGroup> GetRuleGroups(int cldSysId)
        {
            // Returns every group of the system at any level, since only the system column is
            // filtered. Use GetRuleGroupByParentGroup to walk the tree one level at a time.
            return DaoQuery.Query("select * from " + GroupTable + " where " + CfsTableFieldConst.CRG_CCSI_ID + " = :sys order by " + CfsTableFieldConst.CRG_CCRG_ORDER,
                ReadGroup, DaoQuery.Param("sys", cldSysId));
        }

        /// <summary>
        /// 组的下级组
        /// </summary>
        public List<CFSRuleGroup> GetRuleGroupByParentGroup(int parentGroupId)
        {
            // Only direct children of parentGroupId are returned; deeper descendants need a
            // further call for each child.
            return DaoQuery.Query("select * from " + GroupTable + " where " + CfsTableFieldConst.CRG_CCRG_PARENT + " = :pid order by " + CfsTableFieldConst.CRG_CCRG_ORDER,
                ReadGroup, DaoQuery.Param("pid", parentGroupId));
        }

        /// <summary>
        /// 组内的规则
        /// </summary>
        public List<CFSRule> GetAllRuleList(int ruleGroupId)
        {
            return DaoQuery.Query("select * from " + RuleTable + " where " + CfsTableFieldConst.CLDR_CCRG_ID + " = :gid order by " + CfsTableFieldConst.CLDR_CCR_ORDER,
                ReadRule, DaoQuery.Param("gid", ruleGroupId));
        }

        /// <summary>
        /// 体系各组中某一类的规则
        /// </summary>
        public List<CFSRule> GetAllOneKindRuleList(int sysId, RuleType ruleType)
        {
            // Each rule is joined to its group so it can be filtered by system, and the rule-kind
            // column is compared with the enum cast to int. Results sort by group order and then
            // rule order, so the rules of one group stay together in group sequence.
            return DaoQuery.Query("select r.* from " + RuleTable + " r, " + GroupTable + " g where r." + CfsTableFieldConst.CLDR_CCRG_ID + " = g." + CfsTableFieldConst.CRG_CCRG_ID +
                " and g." + CfsTableFieldConst.CRG_CCSI_ID + " = :sys and r." + CfsTableFieldConst.CLDR_CCR_METHED + " = :kind order by g." + CfsTableFieldConst.CRG_CCRG_ORDER +
                ", r." + CfsTableFieldConst.CLDR_CCR_ORDER, ReadRule, DaoQuery.Param("sys", sysId), DaoQuery.Param("kind", (int)ruleType));
        }
    }
}
