/*
 * Runs the initialization dialog in which a user confirms the default task and picks a province.
 * On first load it shows the configured default task and builds province options from an entity
 * query filtered by a per-task expression. The OperateConfirm command validates the choice and
 * writes HasInit, TaskInfo and ProvinceInfo into the session state that ColListFormTreeDataSet
 * reads. It then reloads that tree, preselects a node, fills the period year options and closes
 * the dialog. CloseWindow closes the dialog and, if initialization never happened, navigates away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// Values exchanged with the page: the default task title, the province option HTML, and the
    /// province value posted back with a command.
    /// </summary>
    public class InitPageProvider : CaltaFen.ROL.UI.Controls.WebFromProvider, IInitPageProvider
    {
        public string DefaultTask { get; set; }

        public string BindProvinceItems
        {
            get;
            set;
        }

        public string GetSelectedProvince
        {
            get;
            set;
        }
    }

    [Model]
    public class InitPageModel : WebForm<IInitPageProvider>, ICommand
    {
        readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        public InitPageModel(string name, Model.ScopeCode scope) : base(name, scope) { }

        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                // When the session is already initialized, the client reselects the stored
                // province, using the part of ProvinceInfo before the bar.
                if (Domain.UserState.ContainsKey("HasInit") && (bool)Domain.UserState["HasInit"])
                {
                    ISubSysAndSubjectManagerProvider provider = Domain.FindModel<SubSysAndSubjectManager>().Provider;
                    int taskId = new ConfigureManager().GetDefaultTask(provider.PageCode, provider.ModuleCode);
                    TaskDefine taskDefine = _runTimeViewController.QueryTaskDefine(taskId);
                    Provider.DefaultTask = taskDefine.Title;
                    string selectedProvince = Domain.UserState["ProvinceInfo"].ToString().Split('|')[0];
                    Domain.AfterScript += "$.m('InitPageModel').onSetProvinceItem('" + HttpUtility.JavaScriptStringEncode(selectedProvince) + "');";
                }

                // Runs on every first load, initialized or not, so the task title and province
                // options are rebuilt each time.
                SetDefaultTask();
            }
        }

        private void SetDefaultTask()
        {
            ISubSysAndSubjectManagerProvider provider = Domain.FindModel<SubSysAndSubjectManager>().Provider;
            int taskId = new ConfigureManager().GetDefaultTask(provider.PageCode, provider.ModuleCode);
            TaskDefine taskDefine = _runTimeViewController.QueryTaskDefine(taskId);
            Provider.DefaultTask = taskDefine.Title;

            BindProvinceItems(taskDefine);
        }

        /// <summary>
        /// 绑定省份信息
        /// </summary>
        /// <param name="taskDefine"></param>
        private void BindProvinceItems(TaskDefine taskDefine)
        {
            Dictionary<string, string> provFilterExps = new ConfigureManager().GetProvFilterExps();

            // Province filters are configured per task sign; without one, no options are built and
            // the page gets an empty list plus an alert.
            if (!provFilterExps.ContainsKey(taskDefine.TaskSign))
            {
                Domain.AfterScript += "jAlert('该任务未配置对应的省份过滤公式！', '系统提示', null);";
                Provider.BindProvinceItems = string.Empty;
                return;
            }

            IContext context = Context;
            EntityViewDefine viewDefine = new EntityManager().GetUnitEntityView(context, taskDefine);

            IEntityQuery enitityQuery = new EntityManager().GetEntityQuery(context, viewDefine);
            // Rows are limited both by the user's authority and by the task's province filter.
            enitityQuery.FilterRowByAuthority = true;
            enitityQuery.RowFilter = provFilterExps[taskDefine.TaskSign];
            // Index of the added expression column, whose value becomes both the option value and
            // the key for skipping duplicates.
            int dwdmIndex = enitityQuery.AddExpressionColumn(new ConfigureManager().GetDWDMFilterExp());
            
            List<string> titles = new List<string>();

            using (IEntityTable entityTable = enitityQuery.ExecuteReader(context))
            {
                ICollection<IDataRow> rows = entityTable.GetAllRows();

                if (rows.Count == 0)
                {
                    Domain.AfterScript += "jAlert('获取省份信息出错！', '系统提示', null);";
                    Provider.BindProvinceItems = string.Empty;
                    return;
                }

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < rows.Count; i++)
                {
                    IDataRow row = rows.ElementAt(i);

                    // Rows that share an expression value produce one option, taken from the first
                    // such row; three rows with values A, A, B give two options.
                    if (titles.Contains(row.GetAsString(dwdmIndex)))
                        continue;

                    // Only row 0 is marked selected, and it is always added because the seen list
                    // starts empty.
                    sb.Append((string)new OptionHtml(row.RowCaption, row.GetAsString(dwdmIndex), i == 0));
                    titles.Add(row.GetAsString(dwdmIndex));
                }
                Provider.BindProvinceItems = sb.ToString();
            }
        }

        /// <summary>
        /// Chooses the first non-empty root group, or else the first form of the task, as the
        /// tree's default node.
        /// </summary>
        private void SetTreeSelectedKey(int taskId)
        {
            IContext context = Context;

            string defaultKey = string.Empty;

            List<FormGroup> rootGroups = new FormOperateMethod().GetAllRootFormGroups(context, AuthorityOptions.UserAuthority, taskId);

            if (rootGroups != null && rootGroups.Count > 0)
            {
                defaultKey = "G_" + rootGroups[0].ID;
            }
            else
            {
                IList<FormDefine> forms = new FormOperateMethod().GetAllFormDefinesInTask(context, AuthorityOptions.UserAuthority, taskId);

                if (forms != null && forms.Count > 0)
                {
                    defaultKey = "F_" + forms[0].ID;
                }
            }

            ITreeProvider provider = Domain.FindModel<FormTreeModel>().Provider;
            // Keys follow the G_/F_ scheme of ColListFormTreeDataSet, and the path from RootNode
            // lets the client expand down to the node.
            provider.SelectedKeys = new Dictionary<string, string[]>() { { defaultKey, new string[] { "RootNode", defaultKey } } };
            provider.UnfoldedKeys = new string[][] { new string[] { "RootNode", defaultKey } };
        }

        public override void Command()
        {
            if (this.Provider.CommandName == "OperateConfirm")
            {
                ISubSysAndSubjectManagerProvider provider = Domain.FindModel<SubSysAndSubjectManager>().Provider;
                int taskId = new ConfigureManager().GetDefaultTask(provider.PageCode, provider.ModuleCode);
                TaskDefine taskDefine = _runTimeViewController.QueryTaskDefine(taskId);

                Dictionary<string, string> provFilterExps = new ConfigureManager().GetProvFilterExps();
                // This check runs before session state is written, so a task without a province
                // filter leaves the session uninitialized.
                if (!provFilterExps.ContainsKey(taskDefine.TaskSign))
                {
                    Domain.AfterScript += "jAlert('所选任务未配置对应的省份过滤公式！', '系统提示', null);";
                    return;
                }

                // A value that is not "code|name" is rejected before any state is stored, since
                // the name after the bar is shown in the summary.
                string selectedProvince = Provider.GetSelectedProvince;
                if (selectedProvince == null || selectedProvince.IndexOf('|') < 0)
                {
                    Domain.AfterScript += "jAlert('请选择省份！', '系统提示', null);";
                    return;
                }

                // ColListFormTreeDataSet reads these three entries; TaskInfo must stay in the
                // TaskSign|Title form because the tree splits it at the bar.
                Domain.UserState["HasInit"] = true;
                Domain.UserState["TaskInfo"] = taskDefine.TaskSign + "|" + taskDefine.Title;
                Domain.UserState["ProvinceInfo"] = selectedProvince;

                // The reload is requested after session state is set, so the tree builds from the
                // new task.
                Domain.GetModel<WebDataSet>("ColListFormTreeDataSet").Provider.EvalScript = new WebDataSet.Reload();

                SetTreeSelectedKey(taskDefine.ID);

                // One option is made per year from the task's first to last period year,
                // inclusive, and the current year is selected when it falls in range; equal years
                // give a single option.
                int fromYear = new com.miletra.period.PeriodWrapper(taskDefine.FromPeriod).Year;
                int toYear = new com.miletra.period.PeriodWrapper(taskDefine.ToPeriod).Year;
                StringBuilder sb = new StringBuilder();
                for (int i = fromYear; i <= toYear; i++)
                {
                    sb.Append((string)new OptionHtml(i + "年", i.ToString(), i == DateTime.Now.Year));
                }
                Domain.FindModel<SubSysAndSubjectManager>().Provider.BindPeriodYear = sb.ToString();

                // Index 1 exists because the value was checked to contain a bar; the text is the
                // part after the first bar, ending at any second bar.
                string initInfo = taskDefine.Title + " / " + selectedProvince.Split('|')[1];

                Domain.AfterScript += "$.m('SubSysAndSubjectManager').onSetInitInfo('" + HttpUtility.JavaScriptStringEncode(initInfo) + "');";
                Domain.AfterScript += "$.ui.window.close('InitPage');";
                return;
            }

            if (this.Provider.CommandName == "CloseWindow")
            {
                Domain.AfterScript += "$.ui.window.close('InitPage');";
                // An initialized session just closes the dialog. Otherwise the script below
                // navigates away: with sso=1 in the URL it follows returnurl when present or runs
                // the SSO default-page script, and without sso=1 it runs the default-page script.
                if (Domain.UserState.ContainsKey("HasInit") && (bool)Domain.UserState["HasInit"])
                    return;

                // The offset of 10 is the length of "returnurl=", so jumpUrl is everything after
                // it; an empty value, or one that is not a path on this site, closes the window instead.
                Domain.AfterScript += "var CurrentUrl=window.location.href;if(CurrentUrl.toLowerCase().indexOf('sso=1')!=-1){if(CurrentUrl.toLowerCase().indexOf('returnurl=')!=-1){var jumpUrl=CurrentUrl.substring(CurrentUrl.toLowerCase().indexOf('returnurl=')+10);if(jumpUrl!=''&&((jumpUrl.charAt(0)=='/'&&jumpUrl.charAt(1)!='/'&&jumpUrl.charAt(1)!='\\\\')||jumpUrl.indexOf(window.location.protocol+'//'+window.location.host+'/')==0)){window.location.href=jumpUrl;}else{window.open('','_self','');window.close();}}else{" + global::Portal.API.Config.SSOGetDefultPageUrl() + "}}else{" + global::Portal.API.Config.GetDefultPageUrl() + "}";
            }
        }
    }
}
