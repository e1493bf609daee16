/*
 * Server-side model of the three-step past-data extraction wizard. OnLoad subscribes to the
 * replies of the step models and creates a WizardImpl. Command reacts to page commands by asking
 * WizardImpl to send the current step's request or to prepare the next step. Replies reach
 * OnGetInfo, which at step 1 checks that the destination period is writable, stores the step
 * result in the provider as a string, and at the last step opens the option window instead.
 * OnGetOption rebuilds the saved step data, runs the import and opens the log window.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Portal.Modules.Wizard;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.FmlRun;
using CaltaFen.Nep;
using CaltaFen.Framework;
using CaltaFen.ROL.ModelDefine.CheckCal;
using System.Web;
using CaltaFen.ROL.ModelDefine.CheckCal.Check.Model;
using CaltaFen.ROL.DataState;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    [Model]
    public class WizardFormModel : WebForm<IWizardFormProvider>
    {
        /// <summary>
        /// Module name attached to every log entry written by this model.
        /// </summary>
        const string ModuleName = "提取历史数据向导";
        private WizardImpl wizardManager;
        private int defaultStep;
        public WizardFormModel(string name, ScopeCode scope)
            : base(name, scope)
        {

        }
        public override void OnLoad(HttpContext context)
        {
            Register<MSGSelectEntitys>(OnGetInfo);
            Register<MsgGetResult>(OnGetInfo);
            Register<MsgOption>(OnGetOption);
            Register<MSGTaskSelect>(OnGetInfo);
            Register<MsgSourDesTaskSelect>(OnGetInfo);
            // The manager covers steps 1 to 3 and reads saved step data from the provider of the
            // client model named WizardManagerForm.
            if (wizardManager == null)
                wizardManager = new WizardImpl(3, 1, this.Domain, "WizardManagerForm");
            // Only the first request sets the step titles, the initial step result and the domain
            // user state; postbacks leave them as they are.
            if (!IsPostBack)
            {
                string[] title = new string[] { "提取历史数据——任务时期选择", "提取历史数据--实体选择", "提取历史数据--表单选择" };
                Provider.TitleArray = title;
                Provider.CurrentUrl = ResolveUrl("~/Modules/DataInput/PastDataQuery/");
                Provider.AfterGetStepInfo = StepResult.GetDefaultValueString();
                // The domain id and task id go into domain user state where other models can read
                // them. FormChooseTaskId is later replaced by the destination task id once step 1
                // completes.
                Domain.UserState["DomainId"] = Domain.Id;
                Domain.UserState["FormChooseTaskId"] = this.Provider.TaskId;
            }
        }
        #region 命令处理
        public override void Command()
        {
            switch (this.Provider.CommandName)
            {
                case "onNext":
                    // An unchanged selection on the last step reaches DealEachStep, which returns
                    // at once because isChanged is false. A changed one sends the current step's
                    // request, and the reply comes back through OnGetInfo.
                    if (!Provider .IsChanged  && Provider.Step != this.wizardManager.MaxStep)//如果实体没有真实改变过且不是最后一步则表示进行的是对下一步的初始化
                    {
                        OnGetInfo(null, null);
                        break;
                    }
                    wizardManager.DealEachStep(Provider.Step, Provider.IsChanged);
                    break;
                case "OnInitNext":
                    // The page's saved step strings are parsed into a step-indexed array and
                    // handed over for the step in Provider.Step; a step above MaxStep is ignored.
                    wizardManager.InitNextStep( Provider.Step , GetStepInfo (Provider .AllStepInfo));
                    break;
                case "onCancel":
                    WriteLog(LogKind.HistoryDataImport, "用户退出历史数据向导", "", GetUserId(this.Context), ModuleName);
                    Provider.Close = global::Portal.API.Config.SSOGetDefultPageUrl();
                    break;
                case "ServerCheck":
                    Provider.GoOnDefault = "true";
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Handles MsgOption by running the import. allStep[1] must hold the step-1 dictionary that
        /// MsgSourDesTaskSelect expects. The form ids come from the FormChooseForm model's
        /// provider, not from the saved step-3 data. isChoose is passed unchanged to
        /// HistoryImportWizard.
        /// </summary>
        protected void OnGetOption(object sender, MsgOption msg)
        {
            try
            {
                bool isChoose = msg.IsChoose;
                //获取右侧步骤信息
                StepInfo[] allStep = GetStepInfo(Provider.AllStepInfo);
                //获取左侧实体选择信息
                string[] selectEntity = Provider.SelectEntity;
                MsgSourDesTaskSelect sourDesTaskSelect = new MsgSourDesTaskSelect(allStep[1]);
                string[] formIds = ((FormChooseForm)this.Domain["FormChooseForm"]).Provider.ResultId;
                IHistoryImportWizard import = new HistoryImportWizard(this, selectEntity, formIds, sourDesTaskSelect, isChoose);
                import.HistoryImport();
                // The import log text is stored in domain user state under LogInfo before the
                // result window, whose URL carries the domain id, is opened.
                Domain.UserState["LogInfo"] = import.TxtInfo;
                
                PopResultForm();
                Provider.CloseWindow = "success";
            }
            catch (Exception ex)
            {
                // Any failure, including a malformed step-1 entry, is logged with its full text
                // and shown to the page as a warning with only the message; CloseWindow is not set
                // in this case.
                WriteLog(LogKind.HistoryDataImport, "提取历史数据失败", ex.ToString(), GetUserId(this.Context), ModuleName);
                this.Provider.Warning = "提取历史数据失败：" + ex.Message;
            }
        }
        protected void PopResultForm()
        {
            string url = string.Format("~/Modules/DataInput/PastDataQuery/ResultContainer.ascx?Domain={0}", this.Domain.Id);
            CaltaFen.ROL.UI.Controls.WebWindowDefine window = new CaltaFen.ROL.UI.Controls.WebWindowDefine("", ResolveControlUrl(url), true);
            window.Width = 720;
            window.Height = 490;
            window.Title = "历史数据提取——日志信息";
            window.Resizable = true;
            Domain.UserState["CreateType"] = 0;
            SendMessage(new MSGWindowOpen(window));
        }
        //处理右侧步骤信息，第一步信息为空
        StepInfo[] GetStepInfo( string[] stepInfoString)
        {
            string[] stepInfoArr = stepInfoString;
            // Slot 0 stays null and page string i lands in slot i+1, so entries are indexed by
            // step number: three strings give an array of length 4 with steps in slots 1 to 3.
            // Null or empty strings become null entries; any other string goes through StepInfo's
            // explicit conversion from string. A null input array throws.
            StepInfo[] allStep = new StepInfo[stepInfoArr.Length + 1];
            int index = 1;
            foreach (var item in stepInfoArr)
            {
                if (String.IsNullOrEmpty(item))
                {
                    allStep[index++] = null;
                }
                else
                    allStep[index++] = (StepInfo)item;
            }
            return allStep;
        }
        private void PopOptionWindow()
        {
            string url = string.Format("~/Modules/DataInput/PastDataQuery/WizardOption.ascx?Domain={0}", this.Domain.Id);
            CaltaFen.ROL.UI.Controls.WebWindowDefine window = new CaltaFen.ROL.UI.Controls.WebWindowDefine("", ResolveControlUrl(url), true);
            window.Width = 300;
            window.Title = "覆盖导入";
            window.Height = 150;
            window.Resizable = true;
            Domain.UserState["CreateType"] = 0;
            SendMessage(new MSGWindowOpen(window));
        }
        private static int GetUserId(IContext context)
        {
            // Looks up the user id of the current ROL context for log entries.
            ROLContext rolContext = CaltaFen.Nep.Context.GetRolContext(context);
            return rolContext.UserID;
        }
        private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            Context.LogInsideTransaction(LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));

        }
        #endregion
        #region 消息
        /// <summary>
        /// Handles every reply type registered in OnLoad, and is also called with null by onNext to
        /// reset the step result to its default. At the last step a reply finishes the wizard by
        /// logging and opening the option window, without storing a result. Otherwise the reply
        /// goes to the current step manager's Response, and the resulting StepInfo is stored in
        /// AfterGetStepInfo as a string.
        /// </summary>
        protected void OnGetInfo(object sender, object msg)
        {
            if (msg != null)
            {
                if (Provider.Step == wizardManager.MaxStep)
                {
                    WriteLog(LogKind.HistoryDataImportFinish, "完成提取历史数据向导", "", GetUserId(this.Context), ModuleName);
                    PopOptionWindow();
                    return;

                }
                else if (defaultStep == 0)
                {
                    //选择完任务时期后判断此时期下任务填报功能是否关闭
                    if (this.Provider.Step == 1)
                    {
                        // At step 1 the reply must be a MsgSourDesTaskSelect, so this cast throws
                        // for a plain MSGTaskSelect. Both the writability check and the entity
                        // view URL use the destination task and period.
                        MsgSourDesTaskSelect sourDess = (MsgSourDesTaskSelect)msg;
                        bool canWrite = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().IsCurrentPeriodCanWrite(sourDess.DesTaskSelect.TaskId, sourDess.DesTaskSelect.PeriodKeyData);
                        if (!canWrite)
                        {
                            this.Provider.Warning = "当前任务在此时期下填报功能关闭，不能进行历史数据提取";
                            // Returning here leaves AfterGetStepInfo unchanged, so no step result
                            // is stored for this reply.
                            return;
                        }
                        MSGTaskSelect sourTaskChoose = sourDess.DesTaskSelect;
                        int taskId = sourTaskChoose.TaskId;
                        string periodKeyData = sourTaskChoose.PeriodKeyData;
                        string dataAreaCode = sourTaskChoose.DataAreaCode;
                        this.Provider.EntityViewUrl = ManagerForm.GetEntityViewUrl(taskId, periodKeyData, dataAreaCode, this.Domain.Id, this.Context);
                    }

                    StepInfo currentStepInfo = wizardManager.Response(msg);
                    // FormChooseTaskId is updated only when the config shows step 1; with the
                    // default "111", JudgeStepIsShow reads "1" and returns true.
                    if (this.Provider.Step == 1
                        && WizardFormModel.ParseWizardConfig.JudgeStepIsShow(this.Provider.WizardConfig, 1))
                    {
                        Domain.UserState["FormChooseTaskId"] = ((MsgSourDesTaskSelect)msg).DesTaskSelect.TaskId;
                    }
                    Provider.AfterGetStepInfo = new StepResult (currentStepInfo).ToString();
                }
            }
            else
                Provider.AfterGetStepInfo = StepResult.GetDefaultValueString();
        }
        #endregion
        /// <summary>
        /// Config strings hold one character per step, with "1" meaning shown. Example:
        /// GetDefaultStepString(3) gives "111", and JudgeStepIsShow("101", 2) reads Substring(1, 1)
        /// = "0", so it returns false. A step of 0, a step past the string's end, or a count above
        /// 10 throws ArgumentOutOfRangeException.
        /// </summary>
        public class ParseWizardConfig
        {
            const string DefaultString = "1111111111";
            const string Show = "1";
            public static bool JudgeStepIsShow(string wizardConfig, int step)
            {
                return wizardConfig.Substring(step - 1, 1).Equals(Show);
            }
            public static string GetDefaultStepString(int totalStepCount)
            {
                return DefaultString.Substring(0, totalStepCount);
            }
        }
    }   
}
