/*
 * Popup for choosing a task, its period mode and a period key for manual synchronisation. On every
 * load the model sends the client the full task list. When the user state holds a SynchManualPara
 * under "PlanTaskManuaPara", it also sends that task's period rows and period mode, marking the
 * saved task and period as preselected. A "TaskChanged" command reloads the period rows for the
 * chosen task id. Submit reads the three selections through client getters, cuts each to the text
 * before its first colon and sends them on as a TaskSQSelectMsg.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.Nep;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.EntityTree;
using System.Web.Script.Serialization;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;


namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow
{
    [UsingModels(typeof(PeriodModel),typeof(MSDTaskPeriodModel))]
    public partial class MSDTaskPeriod : Module
    {
        protected string S_PeriodModeID;
        protected string S_TaskID;
        protected string S_PeriodID;
        protected string S_SynDataType;

        protected bool IsIncrement;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // IsIncrement is false when the parameter is absent and on postbacks; a value
                // other than "true" or "false" makes Convert.ToBoolean throw FormatException.
                IsIncrement = Request.QueryString["IsIncrement"] != null && Convert.ToBoolean(Request.QueryString["IsIncrement"]);            
            } 
        }

        public class MSDTaskPeriodProvider : WebFromProvider,IMSDTaskPeriodProvider
        {
            #region IMSDTaskPeriodProvider Members

            public string TaskId { get; set; }
            public string PeriodKeyData { get; set; }
            public string PeroidMode { get; set; }
            public string AllTasks { get; set; }
            public string AllSQs { get; set; }
            public string SetPeriodMode { get; set; }
            public bool HasError { get; set; }

            #endregion
        }

        /// <summary>
        /// 任务周期选择
        /// </summary>
        [Model]
        public class MSDTaskPeriodModel : WebForm<IMSDTaskPeriodProvider>
        {
            public MSDTaskPeriodModel(string name, ScopeCode scope) : base(name, scope)
            {
            }

            public override void  OnLoad(HttpContext context)
            {
                GetAllTasks();
                
                SynchManualPara para = Domain.UserState["PlanTaskManuaPara"] as SynchManualPara;
                if(para!=null)
                {
                    GetAllSQs(para.TaskId);
                }

                // Mode "0" is sent when no saved parameters exist.
                Provider.SetPeriodMode =  para==null? "0" : para.PeriodMode.ToString();

                if (!IsPostBack)
                {
                    // The error flag is reset only on the first load; on postbacks it keeps
                    // whatever Submit last set.
                    Provider.HasError = false;
                }
            }

            public override void Command()
            {
                switch (Provider.CommandName)
                {
                    case "TaskChanged":
                        // CommandArgs must hold a plain integer task id; Convert.ToInt32 throws on
                        // other text and returns 0 for null.
                        int taskId = Convert.ToInt32(Provider.CommandArgs);
                        GetAllSQs(taskId);
                        break;
                }
            }

            private void GetAllTasks()
            {
                IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
                // A missing manager, controller or task list ends the method without setting
                // AllTasks.
                if (manager == null)
                {
                    return;
                }
                IRunTimeViewController viewController = manager.GetRuntimeViewController();
                if (viewController == null)
                {
                    return;
                }

                IList<TaskDefine> tasks = viewController.GetAllTaskDefines();
                if (tasks == null || tasks.Count < 1)
                {
                    return;
                }

                SynchManualPara curPara = Domain.UserState["PlanTaskManuaPara"] as SynchManualPara;

                int curIndex = -1;
                
                
                string[] taskStrs = new string[tasks.Count];
                for (int i = 0; i < tasks.Count; i++)
                {
                    taskStrs[i] = string.Format("{0}:{1}", tasks[i].ID,tasks[i].Title);

                    if (curPara != null && curPara.TaskId == tasks[i].ID)
                    {
                        curIndex = i;
                    }
                }
                // Format is "selectedIndex~id:title;id:title". Example: tasks 5 "A" and 7 "B" with
                // saved task 7 give "1~5:A;7:B"; with no saved task the index is -1.
                Provider.AllTasks = string.Format("{0}~{1}", curIndex.ToString(), string.Join(";", taskStrs));

            }

            

            /// <summary>
            /// Queries the task's period entity view as of the current time and builds
            /// "selectedIndex~key:caption;..." in the same form as GetAllTasks. The index points at
            /// the row whose key equals the saved Period. If the query returns no rows, AllSQs is
            /// not set.
            /// </summary>
            private void GetAllSQs(int taskid)
            {
                
                IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
                IRunTimeViewController viewController = manager.GetRuntimeViewController();
                TaskDefine taskDefine = viewController.QueryTaskDefine(taskid);
                EntityViewDefine periodEntityView = EntityUtil.GetPeriodEntityView(Context, taskDefine);
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, periodEntityView, DateTime.Now);

                List<string> sqs = new List<string>();

                SynchManualPara curPara = Domain.UserState["PlanTaskManuaPara"] as SynchManualPara;
                int curIndex = -1;

                // The using block disposes the table once its rows have been copied into sqs.
                using (IEntityTable table = query.ExecuteReader(Context))
                {
                    if (table.Count > 0)
                    {
                        for (int i = 0; i < table.Count; i++)
                        {
                            if (curPara != null && table[i].EntityKeyData == curPara.Period)
                            {
                                curIndex = i;
                            }

                            sqs.Add(table[i].EntityKeyData + ":" + table[i].RowCaption);
                        }
                    }
                }

                if (sqs == null || sqs.Count < 1)
                {
                    return;
                }

                Provider.AllSQs = string.Format("{0}~{1}",curIndex.ToString(), string.Join(";", sqs.ToArray()));
            }

            public void Submit()
            {
                // Each value keeps only the text before its first colon, so "12:Month" becomes
                // "12"; a missing value becomes an empty string.
                string[] values = new string[3];

                //1.1 任务的实体Key
                values[0] = string.IsNullOrEmpty(Provider.TaskId) ? string.Empty : Provider.TaskId.Split(':')[0];
                // Only a literal "0" task id is rejected; an empty selection passes through as an
                // empty string.
                if (values[0] == "0")
                {
                    Provider.HasError = true;
                    Domain.AfterScript += "jAlert('请先设置任务相关参数', '系统提示', null);";
                    return;
                }

                //1.2 任务日期类型
                values[1] = string.IsNullOrEmpty(Provider.PeroidMode) ? string.Empty : Provider.PeroidMode.Split(':')[0];

                //1.3 任务日期的实体Key
                values[2] = string.IsNullOrEmpty(Provider.PeriodKeyData) ? string.Empty : Provider.PeriodKeyData.Split(':')[0];

                

                // The message carries the task id, the period mode and the period key, in that
                // order.
                SendMessage(new TaskSQSelectMsg(values));
            }
        }

        [ModelProvider(typeof(MSDTaskPeriodProvider))]
        public interface IMSDTaskPeriodProvider : IWebFormProvider
        {
            [ModelScriptGetter("return this.onGetTask()")]
            string TaskId { get; }

            [ModelScriptGetter("return this.onGetPeriod()")]
            string PeriodKeyData { get; }

            [ModelScriptGetter("return this.onGetPeriodMode()")]
            string PeroidMode { get; }

            [ModelScriptSetter("this.onSetAllTasks(value)")]
            string AllTasks { set; }

            [ModelScriptSetter("this.onSetAllSQs(value)")]
            string AllSQs { set; }

            [ModelScriptSetter("this.onSetPeriodMode(value)")]
            string SetPeriodMode { set; }

            bool HasError { get; set; }
        }
    }
}
