/*
 * Shows the fetch and constraint formulas that analysis uses for a set of form cells. The form id
 * and data-link ids are handed over through Domain.UserState, read and removed. Each cell is then
 * looked up, and a plain-text block with its row and column, its formulas and a separator line is
 * appended. The full text goes to the provider's FormulasInfo for display. If the parameters
 * cannot be read, an alert script is set instead.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.FmlRun;
using com.miletra.expression.common;
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public class ShowAnalDetailForm : CaltaFen.ROL.UI.Controls.WebForm<IShowAnalDetailFormProvider>
    {
        public override void OnLoad(System.Web.HttpContext context)
        {
            int formId = 0;
            IList dataLinkIds;
            try
            {
                formId = Convert.ToInt32(Domain.UserState["analtrace_formid"]);
                dataLinkIds = (IList)Domain.UserState["analtrace_datalinkids"];
            }
            catch (Exception)
            {
                this.SendMessage("窗口参数获取错误，请重试!");
                return;
            }
            finally
            {
                // The finally block removes both keys even when reading fails, so the handed-over
                // parameters are consumed only once.
                Domain.UserState.Remove("analtrace_formid");
                Domain.UserState.Remove("analtrace_datalinkids");
            }

            StringBuilder formulaStr = new StringBuilder();
            // Each id is expected as a string; ids whose data link is not found are skipped
            // without any output.
            foreach (string dataLinkId in dataLinkIds)
            {
                int nDataLinkId = Convert.ToInt32(dataLinkId);
                CaltaFen.ROL.Definitions.DataLinkDefine datalink = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryDataLinkDefine(nDataLinkId);
                if (datalink == null) continue;
                formulaStr.Append(string.Format("单元格【{0},{1}】\n", datalink.RowNum, datalink.ColNum));

                List<string> fetchFormulas = AnalysisTraceQuery.GetFetchFomula(formId, nDataLinkId, this.Context);
                // Cells without fetch formulas get a notice and a separator, and their constraint
                // formulas are not queried.
                if (fetchFormulas == null || fetchFormulas.Count <= 0)
                {
                    formulaStr.Append("当前单元格没有设置分析公式\n");
                    formulaStr.Append("---------------------------------------------------------------");
                    formulaStr.Append("---------------------------------------------------------------\n");
                    formulaStr.Append("\n");
                    continue;
                }

                List<string> conditions = AnalysisTraceQuery.GetConditionFormulas(formId, nDataLinkId);
                formulaStr.Append("\n  取数公式：\n");
                foreach (string fetchFormula in fetchFormulas)
                {
                    formulaStr.Append(string.Format("    {0}\n", fetchFormula));
                }
                formulaStr.Append("\n  约束公式：\n");
                foreach (string condition in conditions)
                {
                    formulaStr.Append(string.Format("    {0}\n", condition));
                }
                formulaStr.Append("---------------------------------------------------------------");
                formulaStr.Append("---------------------------------------------------------------\n");
                formulaStr.Append("\n");
            }

            this.Provider.FormulasInfo = formulaStr.ToString();
        }

        private void SendMessage(string msg)
        {
            // JavaScriptStringEncode with true wraps the message in double quotes, so it reaches
            // onAlert as one string literal.
            this.Domain.AfterScript = string.Format("$.m('ShowAnalDetailForm').onAlert({0})", System.Web.HttpUtility.JavaScriptStringEncode(msg, true));
        }
    }
}
