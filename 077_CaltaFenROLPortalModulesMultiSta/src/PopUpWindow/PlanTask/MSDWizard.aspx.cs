/*
 * Runs a multi-step popup wizard that sets up a manual data synchronization for a plan task. On
 * first load the page resolves the script and popup URLs and reads the plan task id from the query
 * string. The nested model handles client messages that choose a scheme, sync type, increment flag
 * and task/period. It pushes those results to the browser through provider setters and keeps the
 * serialized scheme and task choices in Domain.UserState. Command checks each step's sub-form as
 * the user moves on, and on finish rebuilds the stored choices into a SynchManualPara saved
 * against the plan task.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.TaskSetting;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.MultiStageDeploy;
namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow.PlanTask
{
    [UsingModels(typeof(MSDWizard.MSDWizardModel))]
    public class MSDWizard : Module
    {
        /// <summary>
        /// Assigned only on the first, non-postback request, so on postbacks it keeps its default
        /// of null.
        /// </summary>
        protected string PlanTaskId;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                BaseJsUrl = ResolveUrl("~/Modules/MultiStageDeploy/Script/");
                TaskSelectUrl = ResolveUrl("~/Modules/MultiStageDeploy/PopUpWindow/");
                EntitySelectUrl = ResolveUrl("~/Modules/Entity/EntityTree/");
                SynPlanSelectUrl = ResolveUrl("~/Modules/MultiStageDeploy/PopUpWindow/PlanTask/");
                // A missing query parameter becomes an empty string, so markup reading PlanTaskId
                // after the first load never sees null.
                PlanTaskId = Request.QueryString["planTaskId"] == null ? string.Empty : Request.QueryString["planTaskId"];
                
            }
           
        }
        /// <summary>
        /// Each URL stays empty until the first, non-postback load resolves it to an
        /// application-rooted folder path.
        /// </summary>
        protected string BaseJsUrl = "";
        protected string TaskSelectUrl = "";
        protected string EntitySelectUrl = "";
        protected string SynPlanSelectUrl = "";

        /// <summary>
        /// Server-side value holder for the model; values assigned here are carried to the client
        /// by the script setters declared on IMSDWizardProvider, and getter values are read back
        /// from client script.
        /// </summary>
        public class MSDWizardProvider : WebFromProvider, IMSDWizardProvider
        {
            public string[] TaskSelectResult { get; set; }

            public string[] NoTaskSelectResult { get; set; }

            public string[] EntityIds { get; set; }

            public string SchemeId { get; set; }
           
            public string PlanTaskID { get; set; }

            public int SynType { get; set; }

            public bool IsIncrement { get; set; }

            public bool GoNext { set; get; }
        }

        [Model]
        public class MSDWizardModel : WebForm<IMSDWizardProvider>
        {
            private int StepTag { get; set; }

            public MSDWizardModel(string name, Model.ScopeCode scope)
                : base(name, scope)
            {

            }

            public override void OnLoad(HttpContext context)
            {
                // Maps each client message type to its handler, so the wizard's selections only
                // reach the server after this registration has run for the current load.
                Register<TaskSQSelectMsg>(OnTaskSelected);
                Register<SelectSchemesMsg>(OnSchemesSelected);
                Register<SelectSynType>(OnSchemType);
                Register<SelectSynIncrement>(OnSchemIncrement);
                StepTag = 0;
            }

            private void OnTaskSelected(object sender, TaskSQSelectMsg msg)
            {
                string[] str = new string[2];
                JavaScriptSerializer js = new JavaScriptSerializer();
                // Element 0 is the whole task message as JSON and element 1 the entity view id
                // from GetEntityViewId; the client receives both through onSetTaskSelectResult.
                str[0] = js.Serialize(msg);
                str[1] = GetEntityViewId(msg.TaskID, Context);
                Provider.TaskSelectResult = str;
                //该方法服务器端已经执行，如果该过程在服务器端内存中取值，就只需要序列化输出到客户端
                //序列化输出到客户端中的值不会再被反序列化在服务器端内存中的对象引用中
                Domain.UserState["TaskSelectResult"] = str[0];
                StepTag = 2;
            }

            private void OnSchemesSelected(object sender, SelectSchemesMsg msg)
            {
                JavaScriptSerializer js = new JavaScriptSerializer();
                string outMsg = js.Serialize(msg);
                //该方法服务器端已经执行，如果该过程在服务器端内存中取值，就只需要序列化输出到客户端,下文与此句代码相同的解释见上文
                Domain.UserState["SynSelectResult"] = outMsg;
                // GetSynType reads the SynSelectResult entry written just above, so the write must
                // come first or the check would look at the previous selection.
                if (GetSynType() == SynchType.NoTask)
                {
                   GenNoTaskSelectResult();
                }
                Provider.SchemeId = outMsg;
                StepTag = 1;
            }

            private void OnSchemType(object sender, SelectSynType msg)
            {
                // The enum is sent as its integer value; the SynType script setter has no null
                // guard, so even 0 reaches onSetSchemeType.
                Provider.SynType = (int)msg.SynType;
            }

            private void OnSchemIncrement(object sender, SelectSynIncrement msg)
            {
                Provider.IsIncrement = msg.Increment;
            }

            /// <summary>
            /// Walks the task's master entities in order and returns the first whose table is not a
            /// period table; for master ids [5, 9] where 5 is periodic and 9 is not, the result is
            /// "9".
            /// </summary>
            private string GetEntityViewId(int taskId,IContext context)
            {
                IViewDefinitionsManager defMgr = ViewDefinitionsManagerFactory.NewInstance();
                IRunTimeViewController runtimeviewController = defMgr.GetRuntimeViewController();
                TaskDefine taskDefine = runtimeviewController.QueryTaskDefine(taskId);
                ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
                int entityViewId = 0;
                foreach (var entityId in taskDefine.MasterEntitiesID)
                {
                    EntityViewDefine evd = EntityUtil.GetEntityViewDefine(entityId);
                    var isPeriodEntity = simpleAccess.IsPeriodEntity(evd.TableID);
                    if (isPeriodEntity == false)
                    {
                        entityViewId = entityId;
                        break;
                    }
                }
                // When the task has no master entities, or all of them are period entities, the
                // result is "0".
                return entityViewId.ToString();
            }

            public override void Command()
            {
                // CommandName "0" and "1" are the step indexes being left, and "SetFinish" ends
                // the wizard; any other name does nothing.
                if (Provider.CommandName != "" && Provider.CommandName != null)
                {
                    if (Provider.CommandName == "0")
                    {
                        MSDPlanTaskParameter.msdPlanTaskFormModel modelPlan = (MSDPlanTaskParameter.msdPlanTaskFormModel)Domain["msdPlanTaskForm"];
                        modelPlan.Submit();
                        // The sub-form's Submit sets HasError, and GoNext tells the client whether
                        // it may leave the step.
                        bool HasError = ((Model<MSDPlanTaskParameter.ImsdPlanTaskFormProvider>)Domain["msdPlanTaskForm"]).Provider.HasError;
                        // 如果校验错误就禁止切换页面
                        Provider.GoNext = !HasError;
                        // The flag is cleared after it is read so the next submission of the same
                        // form starts without the old error.
                        if (HasError)
                        {
                            ((Model<MSDPlanTaskParameter.ImsdPlanTaskFormProvider>)Domain["msdPlanTaskForm"]).Provider.HasError = false;
                        }
                    }
                    else
                        if (Provider.CommandName == "1")
                        {
                            MSDTaskPeriod.MSDTaskPeriodModel modelPeriod = (MSDTaskPeriod.MSDTaskPeriodModel)Domain["MSDTaskPeriodModel"];
                            modelPeriod.Submit();
                            var periodHasError = ((Model<MSDTaskPeriod.IMSDTaskPeriodProvider>)Domain["MSDTaskPeriodModel"]).Provider.HasError;
                            Provider.GoNext = !periodHasError;
                            if (periodHasError)
                            {
                                ((Model<MSDTaskPeriod.IMSDTaskPeriodProvider>)Domain["MSDTaskPeriodModel"]).Provider.HasError = false;
                            }
                        }
                        else
                            if (Provider.CommandName == "SetFinish")
                            {
                                // CommandArgs names the step the user is on, so only that step's
                                // form is submitted before finishing.
                                if (Provider.CommandArgs == "0")
                                {
                                    MSDPlanTaskParameter.msdPlanTaskFormModel modelPlan = (MSDPlanTaskParameter.msdPlanTaskFormModel)Domain["msdPlanTaskForm"];
                                    modelPlan.Submit();
                                    // A task-type scheme needs a task and period from the later
                                    // step, so finishing from step 0 is refused with an alert.
                                    if (GetSynType() == SynchType.Task)
                                    {
                                        Domain.AfterScript = "jAlert('请设置数据同步的任务和时期！', '系统提示', null);";
                                        return;
                                    }
                                }
                                else if (Provider.CommandArgs == "1")
                                {
                                    MSDTaskPeriod.MSDTaskPeriodModel modelPeriod = (MSDTaskPeriod.MSDTaskPeriodModel)Domain["MSDTaskPeriodModel"];
                                    modelPeriod.Submit();
                                }
                                // Without a stored scheme selection nothing can be built, so the
                                // wizard stops with an alert and stays open.
                                if (!Domain.UserState.ContainsKey("SynSelectResult"))
                                {
                                    Domain.AfterScript = "jAlert('请设置数据同步的同步方案！', '系统提示', null);";
                                    return;
                                }
                                // The session key alone does not decide this: the check fires only
                                // for a task-type scheme, the same test that decides below
                                // whether the task selection is read.
                                if (!Domain.UserState.ContainsKey("TaskSelectResult") && GetSynType() == SynchType.Task)
                                {
                                    Domain.AfterScript = "jAlert('请设置数据同步的任务和时期！', '系统提示', null);";
                                    return;
                                }

                                // Because of the check above, isTask being true means
                                // TaskSelectResult is present in UserState, so the deserialization
                                // below has a value to read.
                                bool isTask = GetSynType() == SynchType.Task;
                                //获取选择的方案
                                object outMessage = Domain.UserState["SynSelectResult"];
                                string[] schemes = null;
                                if (outMessage != null)
                                {
                                    SelectSchemesMsg msg = new JavaScriptSerializer().Deserialize<SelectSchemesMsg>(outMessage.ToString());
                                    if (msg != null)
                                    {
                                        schemes = msg.Schemids;
                                    }
                                }
                                //获取选择的任务和时期
                                object outMessage2 = null;
                                TaskSQSelectMsg msg2 = null;
                                if (isTask)
                                {
                                    outMessage2 = Domain.UserState["TaskSelectResult"];
                                    msg2 = new JavaScriptSerializer().Deserialize<TaskSQSelectMsg>(outMessage2.ToString());
                                }
                                //方案相关信息
                                SynchScheme scheme = null;
                                if (schemes != null && schemes.Length > 0)
                                {
                                    // Only the first selected scheme id is looked up, with the
                                    // same second argument GetSynType uses, to supply mode, type
                                    // and increment.
                                    scheme = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(Convert.ToInt32(schemes[0]), 1);
                                }
                                
                                //值转换
                                SynchManualPara para = new SynchManualPara();
                                // For a non-task scheme the task fields become TaskId 0, an empty
                                // Period and PeriodMode -1.
                                para.TaskId = isTask ? msg2.TaskID : 0;
                                para.Period = isTask ? msg2.SQ : string.Empty;
                                para.PeriodMode = isTask ? msg2.PeriodMode : -1;
                                para.AreaCode = string.Empty;
                                para.EntityIds = Provider.EntityIds == null ? null : Provider.EntityIds.ToList();
                                para.SynchemIDS = schemes == null ? null : schemes.ToList<string>();
                                // The time is stored in DateTime.ToBinary form, so readers must
                                // use DateTime.FromBinary to restore it.
                                para.SynTime = DateTime.Now.ToBinary();
                                para.UserID = Context.GetRolContext().UserID;
                                para.SynSource = SynchSource.ManualSynch;
                                // If no scheme was found, SynMode, SynType and Increment keep
                                // whatever defaults SynchManualPara gives them.
                                if (scheme != null)
                                {
                                    para.SynMode = scheme.SynchMode;
                                    para.SynType = scheme.SynchType;
                                    para.Increment = scheme.IsIncrement;
                                }

                                // 设置任务类型的信息
                                int planTaskID = Convert.ToInt32(Provider.PlanTaskID);
                                // The plan task id comes from the client through
                                // onReturnPlanTaskId; Convert.ToInt32 turns null into 0 and throws
                                // FormatException for non-numeric text, before anything is saved.
                                new CommonMethod().SetTaskTypeSetInfo<object>(planTaskID, para);
                                // The window is closed only after saving; every failed check above
                                // returns before this script is set.
                                Domain.AfterScript = "$.m('MSDWizardModel').onCloseWindow(true);";

                            }
                }
            }


            /// <summary>
            /// Looks up the table with code "DW", takes its default entity view, and sends the
            /// client a three-element array: the view id, TableDefine.DateVersionForAll in ToBinary
            /// form as a string, and null.
            /// </summary>
            private void GenNoTaskSelectResult()
            {
                var definitionManager = DataDefinitionsManagerFactory.NewInstance();
                var runtimeController = definitionManager.GetRuntimeController();
                var dwTable = runtimeController.QueryTableDefineByCode("DW");
                var entityViewRuntimeController = definitionManager.GetEntityViewRuntimeController();
                var workDyView = entityViewRuntimeController.GetDefaultEntityViewByTable(dwTable.ID);
                string[] result = new string[3] { workDyView.ID.ToString(), TableDefine.DateVersionForAll.ToBinary().ToString(), null };
                Provider.NoTaskSelectResult = result;
            }

            /// <summary>
            /// Recomputes the sync type from the stored scheme selection on every call, querying
            /// the first selected scheme; with no selection, no ids or no matching scheme the
            /// result is SynchType.None.
            /// </summary>
            private SynchType GetSynType()
            {
                object message = null;
                Domain.UserState.TryGetValue("SynSelectResult",out message);
                SynchScheme scheme = null;
                string[] schemes = null;
                if (message != null)
                {
                    SelectSchemesMsg msg = new JavaScriptSerializer().Deserialize<SelectSchemesMsg>(message.ToString());
                    if (msg != null)
                    {
                        schemes = msg.Schemids;
                    }
                }
                if (schemes != null && schemes.Length > 0)
                {
                    scheme = MSDManagerFactory.GetDataManageInstance().SchemeManager.QuerySynchronization(Convert.ToInt32(schemes[0]), 1);
                }
                if (scheme == null)
                {
                    return SynchType.None;
                }
                return scheme.SynchType;
            }



        }

        /// <summary>
        /// Each attribute pairs a property with client script: setters run when the server assigns
        /// a value, and getters return what the client script supplies.
        /// </summary>
        [ModelProvider(typeof(MSDWizardProvider))]
        public interface IMSDWizardProvider : IWebFormProvider
        {
            /// <summary>
            /// The "if(value)" guard skips the client call when the assigned array is null.
            /// </summary>
            [ModelScriptSetter("if(value) this.onSetTaskSelectResult(value)")]
            string[] TaskSelectResult { set; }

            [ModelScriptSetter("if(value) this.onNoTaskSelectResult(value)")]
            string[] NoTaskSelectResult { set; }

            /// <summary>
            /// Entity ids come from the client's entity selection when the property is read, as the
            /// finish step does for para.EntityIds.
            /// </summary>
            [ModelScriptGetter("return this.onGetEntitySelectResult()")]
            string[] EntityIds { get; }

            [ModelScriptSetter("if(value) this.onSetSchemeSelectResult(value)")]
            string SchemeId { set; }

            [ModelScriptGetter("return this.onReturnPlanTaskId();")]
            string PlanTaskID { get; }

            [ModelScriptSetter("this.onSetSchemeType(value)")]
            int SynType { get; set; }

            [ModelScriptSetter("this.onSetSchemeIncrement(value)")]
            bool IsIncrement { get; set; }

            /// <summary>
            /// Set after each step check; the client uses the value to move forward or stay on the
            /// current step.
            /// </summary>
            [ModelScriptSetter("this.onGoNextStep(value)")]
            bool GoNext { set; }
        }
    }
}
