/*
 * Presenter for the manual calculation view. OnViewLoad subscribes its handlers to four view
 * events. A calculate event is forwarded to ManualCalcServiceNew as either a run or a cancel. A
 * tree node selection looks up the stored calculation status of that company and sends the view a
 * few lines of text describing it.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.Presentation.View;
using CaltaFen.ROL.Client.CFS.Task.Web_References;

namespace CaltaFen.ROL.Client.CFS.Presentation.Presenter
{
    public class ManualCttPresenter : Presenter<IManualCttView>
    {
        public ManualCttPresenter(IManualCttView manualView)
            : base(manualView)
        {

        }

        protected override void OnViewLoad()
        {
            View.AllRuleGroupSelected += ViewAllRuleGroupSelected;
            View.CompanyVersionChanged += ViewCompanyVersionChanged;
            View.Calculate += ViewCalculate;
            View.TreeNodeSelected += ViewTreeNodeSelected;
        }

        public void OnLoad(object sender, EventArgs e)
        {
         }

        public void ViewAllRuleGroupSelected(object sender, EventArgs e)
        {

        }

        public void ViewCompanyVersionChanged(object sender, CaltaFen.ROL.Client.CFS.Presentation.CttSI.CompVersionSelectedArgs e)
        {
        }

        public void ViewCalculate(object sender, CaltaFen.ROL.Client.CFS.Presentation.CttSI.CalculateEventArgs e)
        {
            if (e.CalculateFlag)
            {
                // CalcAgain and the rule groups are passed only on this path; the cancel call
                // below needs just the company, period, task and data area.
                ManualCalcServiceNew.RunCalculate(e.CldCompId, e.CldParCompIds, e.CldSysId, e.Period, e.DataAreaCode, e.RuleGroupIds, e.TaskId, e.CompanyVersionId, e.CalcAgain);
            }
            else
            {
                ManualCalcServiceNew.CancelCalculate(e.CldCompId, e.Period, e.TaskId, e.DataAreaCode);
            }
        }

        public void ViewTreeNodeSelected(object sender, CaltaFen.ROL.Client.CFS.Presentation.CttSI.CompanyTreeNodeEventArgs e)
        {
            List<string> info = new List<string>();

            CaltaFen.ROL.CFS.Service.Company.CldCompanyModel cmpNode = e.CurrentNode;
            // Only nodes flagged IsCalculate are looked up; other nodes get the same no-history
            // message as a node whose status lookup returns null.
            if (cmpNode.IsCalculate)
            {
                CompCldStatus calcStatus = ManualCalcServiceNew.GetCalcStatus(e.CompanyVersionId, e.Period, cmpNode.DWZDM, e.TaskId, e.DataAreaCode);
                string strStatus = "";
                if (calcStatus != null)
                {
                    // Ccct_Cctstatus values 1 and 2 have their own labels; any other value,
                    // including 0, falls to the default label.
                    switch (calcStatus.Ccct_Cctstatus)
                    {
                        case 1:
                            strStatus = "完成合并";
                            break;
                        case 2:
                            strStatus = "部分合并";
                            break;
                        default:
                            strStatus = "已合并计算，未完成合并";
                            break;
                    }

                    info.Add("【历史合并计算信息】");
                    info.Add("");
                    // The time uses a fixed 24-hour pattern, so 2:05 pm is shown as 14:05:00.
                    info.Add("计算时间：" + calcStatus.Cccs_Time.ToString("yyyy-MM-dd HH:mm:ss"));
                    info.Add("执行用户：" + calcStatus.UserName);
                    info.Add("工作状态：" + strStatus);
                }
                else
                {
                    info.Add("没有历史合并记录，请选择合并业务，开始进行合并计算");
                }
            }
            else
            {
                info.Add("没有历史合并记录，请选择合并业务，开始进行合并计算");
            }
            // The view always receives at least one line: five for a found status (header, blank,
            // time, user, state) and one otherwise.
            View.SetMsgInfoToForm(info.ToArray());
        }
    }
}
