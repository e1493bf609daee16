/*
 * Builds a dialog where the user picks a period and a scheme formula for entity matching, checks
 * the formula, and then sends both out in a MsgEntityFormula. On first load, OnLoad renders the
 * task's periods as HTML option tags into Provider.PeriodInfo. Command routes the "OnOk" and
 * "PopFormula" commands. PopFormula puts the current formula, tagged with Modules, into the
 * domain's user state and opens the formula builder window; onGetFormulas copies any
 * MsgFormulaResultReturn carrying that same tag back into the provider. OnOk needs a period and a
 * formula that passes the syntax check before it sends the message and asks the window to close.
 */
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Common.Mapping.Msg;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    /// <summary>
    /// 方案匹配界面模型
    /// </summary>
    [ModelAttribute]
    public class EntityFormulaModel : WebForm<IEntityFormulaProvider>
    {
        public EntityFormulaModel(string name, ScopeCode scope)
            : base(name, scope)
        {

        }

        public override void OnLoad(HttpContext context)
        {
            // Registered before the postback check, so the handler is in place on postbacks as
            // well as on the first load.
            Register<MsgFormulaResultReturn>(onGetFormulas);

            if (!IsPostBack)
            {
                // Period view for the current task. The query loads all rows, drops rows the
                // user's authority does not allow, and reads the version in effect now.
                EntityViewDefine view = QueryCommon.GetPeriodViewDefine(Provider.TaskId, Context);
                var query = DefaultDataAccessProvider.NewEntityQuery(Context);
                query.MasterKeys = new com.miletra.expression.common.NameValueSet();
                query.LoadMode = EntityLoadMode.All;
                query.FilterRowByAuthority = true;
                query.EntityView = view;
                query.QueryVersionDate = DateTime.Now;

                StringBuilder sb = new StringBuilder(200);
                using (IEntityTable table = query.ExecuteReader(Context))
                {
                    int rowCount = table.Count;
                    // With no periods, the method sets an alert naming the task and returns before
                    // PeriodInfo is assigned.
                    if (rowCount == 0)
                    {
                        Provider.AlertMessage = string.Format("任务{0}没有查找到任何对应时期", Provider.TaskId);
                        return;
                    }
                    List<IDataRow> rows = new List<IDataRow>(table.Count);
                    for (int i = 0; i < rowCount; i++)
                    {
                        rows.Add(table[i]);
                    }

                    // Descending order puts the largest EntityKeyData first; keys 2021, 2022 and
                    // 2023 are emitted as 2023, 2022, 2021.
                    var sortRows = rows.OrderByDescending(c => c.EntityKeyData);
                    int defaultSelIndex = 0;
                    foreach (var row in sortRows)
                    {
                        sb.Append("<option ").Append("tag='").Append(row.EntitySelectInfo).Append("' value='").Append(row.EntityKeyData);
                        // The post-increment compares 0 only on the first pass, so exactly one
                        // option is marked: the one with the largest key.
                        if (defaultSelIndex++ == 0) { sb.Append("' selected='selected"); }//第一个元素是默认的                        
                        sb.Append("'>").Append(row.RowCaption).Append("</option>");
                    }
                }

                Provider.PeriodInfo = sb.ToString();
            }
        }

        /// <summary>
        /// Tag shared by PopFormula, which stamps it on the request, and onGetFormulas, which
        /// accepts only results that carry it.
        /// </summary>
        private const string Modules = "TaltalixSchemeFormula";

        private void onGetFormulas(object sender, MsgFormulaResultReturn msg)
        {
            // Results tagged for other requesters are ignored; a matching result supplies the
            // expression of the first formula in its list.
            if (msg.FormulaAccessList.IdentifyFlag == Modules)
            {
                Provider.TaltalixSchemeFormula = msg.FormulaAccessList.FormulaList[0].FormulaExpr;
            }
        }

        public override void Command()
        {
            // Command names other than the two below are ignored.
            switch (Provider.CommandName)
            {
                case "OnOk": OnOk(); break;
                case "PopFormula": PopFormula(); break;
                default: break;
            }
        }

        private void OnOk()
        {
            // Period is the selected option value; an empty one stops here with an alert.
            if (string.IsNullOrEmpty(Provider.Period))
            {
                Provider.AlertMessage = "请选择时期";
                return;
            }

            if (VerifyFormula())
            {
                SendMessage(new MsgEntityFormula(Provider.TaltalixSchemeFormula, Provider.Period, Provider.IsOverWrite));
                // Set only after the message was sent; a failed check leaves the window open, with
                // AlertMessage saying why.
                Provider.CloseWindow = "CloseWindow";
            }
        }

        private void PopFormula()
        {
            int taskId = GetTaskId();
            // -1 is treated as no task, and the builder is not opened.
            if (taskId == -1) { return; }

            FormulaAccess formulaAccess = new FormulaAccess(Provider.TaltalixSchemeFormula, null, null, ExprType.DEFAULT, taskId);
            // The single formula is wrapped in a list for the same task, with default expression
            // type.
            FormulaAccessList formulaAccessList = new FormulaAccessList(new List<FormulaAccess>(1) { formulaAccess }, taskId, false, false, -1, ExprType.DEFAULT);
            formulaAccessList.SetIdentify(Modules);

            // The list is stored, cast to a dictionary, under "FormulaInputParam"; the window URL
            // carries Domain.Id as ShareDomain, tying the builder to this domain's state.
            Domain.UserState["FormulaInputParam"] = (Dictionary<string, object>)formulaAccessList;

            var url = "~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain=" + Domain.Id;
            WebWindowDefine popDefine = new WebWindowDefine("", ResolveControlUrl(url), true);
            popDefine.Title = "公式生成器";
            popDefine.FullScreen = true;
            popDefine.Resizable = true;
            popDefine.Buttons = "close";

            SendMessage(new MSGWindowOpen(popDefine));
        }

        /// <summary>
        /// Both callers treat a result of -1 as no task and stop.
        /// </summary>
        private int GetTaskId()
        {
            return CaltaFen.ROL.UI.Common.Mapping.EntityMapping.BaseMappingConst.EntityMappingConst.GetTaskId(Domain);
        }

        private bool VerifyFormula()
        {
            // Checked first, so an empty formula never reaches the syntax check.
            if (string.IsNullOrEmpty(Provider.TaltalixSchemeFormula))
            {
                Provider.AlertMessage = "公式为空！";
                return false;
            }

            int taskId = GetTaskId();
            // A missing task fails the check without setting an alert.
            if (taskId == -1) { return false; }

            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
            // SyntaxCheck returns error text; null or empty means the formula passed.
            string ret = simpleAccess.SyntaxCheck(ExprType.DEFAULT, taskId, 0, Provider.TaltalixSchemeFormula, null);

            if (!string.IsNullOrEmpty(ret))
            {
                Provider.AlertMessage = "公式有误：" + ret;
                return false;
            }

            return true;
        }
    }
}
