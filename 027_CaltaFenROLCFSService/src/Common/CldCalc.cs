/*
 * Automatically offsets intercompany balances for one consolidation scope and period and reports
 * progress as it goes. RunCldCalc is an iterator: nothing happens until it is enumerated, and each
 * yielded CalcRtInfo marks a finished step. Every entry it saves is remembered in _made on this
 * instance, so CancelCalc must be called on the same object to undo a run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.CFS.ProBar;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Interfaces;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 合并计算（ICldCalc，ManualCalcOpProvider 的后台运行经 LateBindingManager 取得）：对合并单位在单位版本
    /// 中的范围（本身与下级单位），按选中的规则逐条自动抵销。一条规则取范围内单位该时期未抵销的明细
    /// （报表数据，见 CttSIManager）中科目与方向属于规则明细、对方单位也在范围内的，按一对单位分组：
    /// 借贷两方都有（规则允许单边抵销时可只有一方），且借贷之差不超过规则的差额（数值，或按较大一方的
    /// 百分比）时，记为一条自动抵销分录；其余留待手工抵销。每条规则算完报一次进度。
    /// 重新计算时先撤回范围内该时期已有的自动抵销分录；取消计算撤回本次运行记下的分录。
    /// </summary>
    public class CldCalc : ICldCalc
    {
        /// <summary>
        /// Entries saved by runs on this instance. The list keeps growing across runs until
        /// CancelCalc empties it.
        /// </summary>
        private readonly List<CttSubItems> _made = new List<CttSubItems>();

        public IEnumerable RunCldCalc(IContext iContext, CalculateParam param)
        {
            CttSIManager ctt = new CttSIManager();
            RuleManager rules = new RuleManager();
            RuleDetailManager ruleDetails = new RuleDetailManager();
            List<string> companies = new CompanyQueryController().GetAllChildrenCompanys(param.TaskId, param.Period, param.DataAreaCode, param.VerionId, param.CldSysId, param.CldCompId, true)
                .Select(c => c.Code).ToList();
            if (param.CalcAgain)
            {
                // Only entries produced in auto mode are withdrawn. Manual offsets in the scope
                // and period stay.
                List<CttSubItems> previous = ctt.GetCttRecordInfo(iContext, param.TaskId, param.Period, param.DataAreaCode, companies, null, param.VerionId)
                    .Where(i => i.Ccss_Mode == ProduceType.auto).ToList();
                ctt.DeleteEntries(previous);
                yield return new CalcRtInfo(MessageType.Normal, "撤回上次的自动抵销分录 " + previous.Count + " 条", 0);
            }
            // The total counts every selected rule, including ones later skipped. Max keeps the
            // divisor at least 1 when nothing is selected. Example: 4 rules gives 50 after the
            // second.
            int total = Math.Max(1, param.RuleId.Sum(p => p.Value.Count));
            int done = 0;
            foreach (KeyValuePair<CFSRuleGroup, List<int>> group in param.RuleId)
            {
                List<CFSRule> groupRules = rules.GetAllRuleList(group.Key.ID);
                foreach (int ruleId in group.Value)
                {
                    // The counter moves before the skip, so a missing or disabled rule still
                    // advances progress but yields no message.
                    done++;
                    CFSRule rule = groupRules.FirstOrDefault(r => r.ID == ruleId);
                    if (rule == null || !rule.Enable)
                    {
                        continue;
                    }
                    List<CFSRuleDetail> details = ruleDetails.GetAllRuleDetailList(rule.ID);
                    List<CommonCldModel> records = ctt.GetNonCttRecordInfo(iContext, param.TaskId, param.Period, param.DataAreaCode, companies, param.VerionId)
                        .Where(r => companies.Contains(r.Ccct_Dstcomp) && details.Any(d => d.SubCode == r.Cfs_T1Code && d.DebitCreditDirection == r.Ccct_Direct)).ToList();
                    int made = 0;
                    // The two company codes are put in ordinal order, so records from A to B and
                    // from B to A fall into one group. Example: DWZDM "B01" with counterpart "A02"
                    // gives key "A02|B01".
                    foreach (IGrouping<string, CommonCldModel> pair in records.GroupBy(r => string.CompareOrdinal(r.DWZDM, r.Ccct_Dstcomp) < 0 ? r.DWZDM + "|" + r.Ccct_Dstcomp : r.Ccct_Dstcomp + "|" + r.DWZDM))
                    {
                        decimal debit = pair.Where(r => r.Ccct_Direct == DebitCreditDirection.Debit).Sum(r => r.Ccct_Money);
                        decimal credit = pair.Where(r => r.Ccct_Direct == DebitCreditDirection.Credit).Sum(r => r.Ccct_Money);
                        if ((debit == 0 || credit == 0) && !rule.AllowOneSide)
                        {
                            continue;
                        }
                        // Example: debit 100, credit 98, percentage 5 gives tolerance 5. The
                        // difference of 2 is within it, so an entry is made. A one-sided group
                        // skips the difference test.
                        decimal tolerance = rule.DeltaNumType == MaxCttMarginMethodType.Percentage ? Math.Max(debit, credit) * rule.DeltaNum / 100 : rule.DeltaNum;
                        if (debit != 0 && credit != 0 && Math.Abs(debit - credit) > tolerance)
                        {
                            continue;
                        }
                        List<CommonCldModel> lines = pair.ToList();
                        // The records are changed in place. Every debit line carries the whole
                        // debit minus credit difference, and credit lines carry 0.
                        lines.ForEach(r => r.Ccct_Cttmargin = r.Ccct_Direct == DebitCreditDirection.Debit ? debit - credit : 0);
                        _made.Add(ctt.SaveEntry(new CttSubItems { Ccsi_Id = param.CldSysId, Ccr_Id = rule.ID, Ccss_Type = rule.CombineMode, SIInfo = lines }, param.Period, ProduceType.auto));
                        made++;
                    }
                    yield return new CalcRtInfo(MessageType.Normal, "规则 " + rule.Title + "：自动抵销分录 " + made + " 条", done * 100 / total);
                }
            }
        }

        /// <summary>
        /// 撤回本次运行记下的自动抵销分录
        /// </summary>
        public void CancelCalc(string cldCompDWZDM, string peroid, int taskId, string dataArea)
        {
            // Only entries whose Ccss_Curperiod equals peroid are deleted. The list is emptied
            // either way, and the other parameters are not used.
            new CttSIManager().DeleteEntries(_made.Where(i => i.Ccss_Curperiod == peroid).ToList());
            _made.Clear();
        }
    }
}
