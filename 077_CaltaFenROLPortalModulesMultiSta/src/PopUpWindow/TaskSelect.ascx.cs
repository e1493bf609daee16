/*
 * Runs a pop-up where the user picks a task and starts a manual synchronization of a scheme with
 * that task. On the model's first load, GetAllTasks reads every task definition from the runtime
 * view controller. It pushes them to the client through the AllTasks setter script as "ID:Title"
 * pairs joined by ";". When the client sends "SetFinish", Submit reads the chosen task and the
 * scheme id from the providers and builds SynchManualPara from the scheme's stored sync settings.
 * It then queues a script that closes the window and sends ExecuteSynchSchemeMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Entities;
using Portal.API;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow
{
    [UsingModels(typeof(TaskSelectModel))]
    public partial class TaskSelect : Module
    {
       
        protected string S_TaskID;
        protected string S_PeriodID;
        protected string SchemeId = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // SchemeId is assigned only on the first request, so on a postback this field keeps
            // its empty default.
            if(!IsPostBack)
            {
                SchemeId = Request.QueryString["SchemeId"];
            }
        }
    }
}

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow
{
    public partial class TaskSelect
    {
        /// <summary>
        /// Server-side holder for the values the interface exposes; TaskId is filled from the
        /// client's onGetTask, and AllTasks feeds onSetAllTasks.
        /// </summary>
        public class TaskSelectModelProvider : WebFromProvider, ITaskSelectModelProvider
        {
            public string TaskId { get; set; }
            public string AllTasks { get; set; }
            public string SchemeId { get; set; }
        }

        [Model]
        public class TaskSelectModel : WebForm<ITaskSelectModelProvider>
        {
            public TaskSelectModel(string name, ScopeCode scope) : base(name, scope) { }
            public override void OnLoad(System.Web.HttpContext context)
            {
                // The task list is sent only on the first load, so postbacks do not rebuild or
                // resend it.
                if (!IsPostBack)
                {
                    GetAllTasks();
                }
            }

            public override void Command()
            {
                // Any command name other than "SetFinish" returns without doing anything.
                switch (Provider.CommandName)
                {
                    case "SetFinish":
                        Submit();
                        break;
                    default:
                        return;
                }
            }

            private void GetAllTasks()
            {
                IViewDefinitionsManager viewDefinitionsManager = ViewDefinitionsManagerFactory.NewInstance();
                // A missing manager, a missing controller or an empty task list each return early,
                // leaving AllTasks unset so the client never receives a task list.
                if (viewDefinitionsManager == null)
                {
                    return;
                }
                IRunTimeViewController runTimeViewController = viewDefinitionsManager.GetRuntimeViewController();
                if (runTimeViewController == null)
                {
                    return;
                }

                var taskList = runTimeViewController.GetAllTaskDefines();
                if (taskList == null || taskList.Count < 1)
                {
                    return;
                }
                string[] strArray = new string[taskList.Count];
                for (int i = 0; i < taskList.Count; i++)
                {
                    // For example, tasks (3, "Budget") and (8, "Audit") produce "3:Budget" and
                    // "8:Audit", which are joined below into "3:Budget;8:Audit".
                    strArray[i] = string.Format("{0}:{1}", taskList[i].ID, taskList[i].Title);
                }

                Provider.AllTasks = string.Join(";", strArray);
            }

            public void Submit()
            {
                string schemeId = ((Model<ITaskSelectModelProvider>)Domain["TaskSelectModel"]).Provider.SchemeId;
                // Keeps only the text before the first colon, so "8:Audit" gives 8; an empty or
                // null TaskId gives 0, which shows an alert and stops before any sync data is
                // read.
                int taskId = string.IsNullOrEmpty(Provider.TaskId) ? 0 : Convert.ToInt32((Provider.TaskId.Split(':'))[0]);
                if (taskId == 0)
                {
                    Domain.AfterScript = "jAlert('请先选择任务', '系统提示', null);";
                    return;
                }
                //提取执行同步需要的相关数据
                var scheme = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(Convert.ToInt32(schemeId), 1);
                // Mode, type and increment flag are copied from the scheme returned by
                // QuerySynchronization; the time is the current local time in DateTime.ToBinary
                // form.
                SynchManualPara para = new SynchManualPara
                {
                    SynchemIDS = new List<string> { schemeId },
                    PeriodMode = 0,
                    TaskId = taskId,
                    SynTime = DateTime.Now.ToBinary(),
                    SynMode = scheme.SynchMode,
                    SynType = scheme.SynchType,
                    Increment = scheme.IsIncrement,
                    UserID = CaltaFen.Nep.Context.GetRolContext(Context).UserID,
                    SynSource = SynchSource.NormalSyn
                };
                // Appended with += so any script already queued on the domain still runs before
                // the window closes.
                Domain.AfterScript+= "$.ui.window.close('TaskSelectModel');";
                //执行同步
                SendMessage(new ExecuteSynchSchemeMsg(schemeId, para));

                
            }
        }

        [ModelProvider(typeof(TaskSelectModelProvider))]
        public interface ITaskSelectModelProvider : IWebFormProvider
        {
            [ModelScriptGetter("return this.onGetTask()")]
            string TaskId { get; }
            [ModelScriptSetter(@"this.onSetAllTasks(value)")]
            string AllTasks { set; }
            string SchemeId { get; set; }
        }
    }
}
