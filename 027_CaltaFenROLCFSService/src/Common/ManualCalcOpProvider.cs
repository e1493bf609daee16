using System.Collections.Generic;
using System.Data;
using System.Linq;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 手工合并计算窗口取的体系、规则、单位版本与计算状态（IManualCalcOpProvider 中这些成员的服务端）：
    /// 单位版本为表 CFS_CldCompSolution 的行（Cccs_*，属于任务 Tsk_Id，期间 Cccs_Fromperiod 至
    /// Cccs_Toperiod），计算状态为 CFS_CompCldStatus 的行（单位 DWZDM、时期 Ccct_Curperiod、版本
    /// Cccs_Id，执行用户 UKEY 为 SYS_USERS 的用户）。
    /// </summary>
    public class ManualCalcOpProvider
    {
        public CFSRuleGroup[] GetRuleGroups(int cldSysId)
        {
            return new RuleManager().GetRuleGroups(cldSysId).ToArray();
        }

        public CFSRule[] GetRules(int ruleGroupId)
        {
            return new RuleManager().GetAllRuleList(ruleGroupId).ToArray();
        }

        public CFSRuleGroup[] GetRuleGroupByParentGroup(int parentGroupId)
        {
            return new RuleManager().GetRuleGroupByParentGroup(parentGroupId).ToArray();
        }

        /// <summary>
        /// 任务在该时期所用的合并体系，没有时为 null
        /// </summary>
        public CldSystem GetSysIdByTaskAndPeriod(int taskId, string period, string dataAreaCode)
        {
            return new CldSystemManager().GetCldSystemByTaskAndPeriod(taskId, period);
        }

        /// <summary>
        /// 任务在该时期可用的单位版本（期间为空的一端不限）
        /// </summary>
        public CldProject[] GetCompanyVersions(int taskId, string period)
        {
            List<CldProject> versions = DaoQuery.Query("select * from " + CfsTableFieldConst.CldCompSolutionTableName + " where " + CfsTableFieldConst.CCSN_TSK_ID +
                " = :tid order by " + CfsTableFieldConst.CCSN_CCCS_ID, r => new CldProject
                {
                    Id = DaoQuery.Int(r, CfsTableFieldConst.CCSN_CCCS_ID),
                    Name = DaoQuery.Str(r, CfsTableFieldConst.CCSN_CCCS_TITLE),
                    TaskId = DaoQuery.Int(r, CfsTableFieldConst.CCSN_TSK_ID),
                    BeginPeriod = DaoQuery.Str(r, CfsTableFieldConst.CCSN_CCCS_FROMPERIOD),
                    EndPeriod = DaoQuery.Str(r, CfsTableFieldConst.CCSN_CCCS_TOPERIOD)
                }, DaoQuery.Param("tid", taskId));
            return versions.Where(v => string.IsNullOrEmpty(period)
                || ((string.IsNullOrEmpty(v.BeginPeriod) || string.CompareOrdinal(period, v.BeginPeriod) >= 0)
                    && (string.IsNullOrEmpty(v.EndPeriod) || string.CompareOrdinal(period, v.EndPeriod) <= 0))).ToArray();
        }

        /// <summary>
        /// 单位在该时期、该单位版本下的合并计算状态（版本小于 0 时不限版本，取最近的一次），没有时为 null
        /// </summary>
        public CompCldStatus GetCompCldStatus(string entityCode, string period, int compVersionId, int taskId, string dataArea)
        {
            List<IDaParameter> parameters = new List<IDaParameter> { DaoQuery.Param("dw", entityCode), DaoQuery.Param("period", period) };
            string sql = "select s.*, u.UTITLE from " + CfsTableFieldConst.CompCldStatusTableName + " s left join SYS_USERS u on u.UKEY = s." + CfsTableFieldConst.CCS_UKEY +
                " where s." + CfsTableFieldConst.CCS_DWZDM + " = :dw and s." + CfsTableFieldConst.CCS_CCCT_CURPERIOD + " = :period";
            if (compVersionId >= 0)
            {
                sql += " and s." + CfsTableFieldConst.CCS_CCCS_ID + " = :ver";
                parameters.Add(DaoQuery.Param("ver", compVersionId));
            }
            return DaoQuery.QueryOne(sql + " order by s." + CfsTableFieldConst.CCS_CCCS_TIME + " desc", r => new CompCldStatus
            {
                Cccs_Id = DaoQuery.Int(r, CfsTableFieldConst.CCS_CCCS_ID),
                DWZDM = DaoQuery.Str(r, CfsTableFieldConst.CCS_DWZDM),
                Ccct_Curperiod = DaoQuery.Str(r, CfsTableFieldConst.CCS_CCCT_CURPERIOD),
                Ccct_Calcstatus = DaoQuery.Int(r, CfsTableFieldConst.CCS_CCCT_CALCSTATUS),
                Ccct_Cldstatus = DaoQuery.Int(r, CfsTableFieldConst.CCS_CCCT_CLDSTATUS),
                Ccct_Cctstatus = DaoQuery.Int(r, CfsTableFieldConst.CCS_CCCT_CCTSTATUS),
                UKEY = DaoQuery.Int(r, CfsTableFieldConst.CCS_UKEY),
                Cccs_Time = DaoQuery.Date(r, CfsTableFieldConst.CCS_CCCS_TIME),
                Cccs_Rules = DaoQuery.Str(r, CfsTableFieldConst.CCS_CCCS_RULES),
                UserName = DaoQuery.Str(r, "UTITLE"),
                TaskId = taskId,
                DataArea = dataArea
            }, parameters.ToArray());
        }
    }
}
