/*
 * Two pieces work together to run a batch EFDC data-fetch wizard. On the first request, the module
 * page builds the client script URLs, reads the domain id, and passes it to the embedded EFDC
 * pop-up control. The nested form model then builds four wizard steps in order: period selection,
 * unit selection, parameter settings and form selection. It stores the serialized wizard
 * definition in the domain's user state and sends a message that opens the wizard window.
 * BatchEfdcWizardDelegate supplies the callbacks that move between steps, decide when a step
 * reloads, and add the selected task and period to the URLs of the later steps.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Portal.API;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Wizard.Service;
using CaltaFen.ROL.UI.Common.TaskSelect;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.DataAccess;

using CaltaFen.Nep;

using CaltaFen.ROL.Portal.Modules.PastDataQuery;


namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc
{
    [UsingModels(typeof(BatchEfdcWizard.BatchEfdcWizardForm))]
    public partial class BatchEfdcWizard : Module
    {
        #region 控件对象定义
        /// <summary>
        /// Base URL of the shared wizard controls, resolved against the application root in
        /// Page_Load.
        /// </summary>
        protected string WizardUrl;
        /// <summary>
        /// Script folder URL, built from the application path and not from ResolveUrl.
        /// </summary>
        protected string BaseJsUrl;

        /// <summary>
        /// Domain id used by this page; it defaults to "BatchEfdc" when the query string has no
        /// Domain key.
        /// </summary>
        protected string DomainId;

        /// <summary>
        /// Resolved URL of the date picker folder, set only on the first request.
        /// </summary>
        protected string PastDataQueryUrl;

        /// <summary>
        /// EFDC弹出窗口模块
        /// </summary>
        protected WebFormControl EfdcPopWindow;
        #endregion
        #region 页面加载事件
        protected void Page_Load(object sender, EventArgs e)
        {
            // Fields are set only on the first GET, so their values on postbacks depend on how the
            // page is rebuilt.
            if (!IsPostBack)
            {
                WizardUrl = ResolveUrl("~/Modules/Common/Wizard/");
                // A root application path of "/" is replaced by an empty string to avoid
                // "//Modules"; for "/app" the result is "/app/Modules/Formula/DataCheck/js".
                this.BaseJsUrl = (Request.ApplicationPath != "/" ? Request.ApplicationPath : "") + "/Modules/Formula/DataCheck/js";
                DomainId = Request.QueryString["Domain"] == null ? "BatchEfdc" : Request.QueryString["Domain"].ToString();

                // Passes the same domain id on to the pop-up control before it renders.
                this.EfdcPopWindow.Domains = DomainId;
                PastDataQueryUrl = ResolveUrl("~/Modules/DataInput/PastDataQuery/DatePicker/");
            }
         }
        #endregion
        #region BatchEfdcWizardFormProvider
        /// <summary>
        /// EFDC批量取数向导Provider
        /// </summary>
        public class BatchEfdcWizardFormProvider : WebFromProvider, IBatchEfdcWizardFormProvider
        {

        }
        #endregion
        #region BatchEfdcWizardForm
        /// <summary>
        /// EFDC批量取数向导页面显示Form
        /// </summary>
        [Model]
        public class BatchEfdcWizardForm : WebForm<IBatchEfdcWizardFormProvider>
        {
            /// <summary>
            /// 初始化Form
            /// </summary>
            /// <param name="name"></param>
            /// <param name="scope"></param>
            public BatchEfdcWizardForm(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            /// <summary>
            /// 页面加载事件
            /// </summary>
            /// <param name="context"></param>
            public override void OnLoad(HttpContext context)
            {
                // Building the wizard and opening its window happens only on the first load, so a
                // postback does not open a second window.
                if (!IsPostBack)
                {
                    SetEfdcWizardParam();
                }
            }

            /// <summary>
            /// 设置EFDC批量取数向导的参数
            /// </summary>
            private void SetEfdcWizardParam()
            {
                #region 构建向导步骤的参数
                //表单选择步骤
                string SelectFomulaUrl = string.Format(@"~/Modules/DataInput/PastDataQuery/FormChooseCtrl_UserControl.axd?Domains={0}&CallModuleTitle=Efdc&IsGetFormsByOut=1&GetResultType=1",Domain.Id);
                // Title shown for the form selection step, which runs last.
                string StepWizardTitle = "EFDC批量取数表单选择";

                //表单选择页面参数
                ModelInfo secondModelInfo = new ModelInfo("UIWizardStepFormFormChoose", "CaltaFen.ROL.UI.Common.Wizard.StepForm", "CaltaFen.ROL.UI.Common.Wizard.IStepProvider", Domain.Id, "UIClientWizardStep");
                // Step index 3 is the form selection step; its control URL gets a TaskId appended
                // once the period step is done.
                StepParam secondStep = new StepParam(3, "~/Modules/Common/Wizard/WizardStepForm.ascx", SelectFomulaUrl, StepWizardTitle, "", secondModelInfo);

                // Period selection control; the domain id is passed as a one-element array literal
                // in the query string.
                string stateTimeUrl = string.Format(@"~/Modules/Common/Wizard/TaskSelect/TaskPeriod.ascx?Domains=['{0}']", Domain.Id);

                #region step3-参数
                // The model name comes from TaskSelectForWizard so the delegate can read the
                // result of this step as an MSGTaskSelect.
                ModelInfo Step3ModelInfo = new ModelInfo(TaskSelectForWizard.StepModelName, "CaltaFen.ROL.UI.Common.Wizard.StepForm", "CaltaFen.ROL.UI.Common.Wizard.IStepProvider", Domain.Id, "UIClientWizardStep");
                // Step index 0 is period selection, the step whose result drives the URLs of every
                // later step.
                StepParam Step3Param = new StepParam(0, "~/Modules/Common/Wizard/WizardStepForm.ascx", stateTimeUrl, "EFDC批量取数时期选择", "", Step3ModelInfo);
                #endregion

                #region step4-参数
                // The model name "CustomEntityDw" and the base "Dw" passed to step 1 and to the
                // URL must agree.
                ModelInfo Step4ModelInfo = new ModelInfo("CustomEntityDw", "CaltaFen.ROL.UI.Common.Wizard.CustomEntityStep", "CaltaFen.ROL.UI.Common.Wizard.ICustomEntityProvider", Domain.Id, "UIClientCustomEntityStep");
                // The domain here is fixed to "BatchEfdc" rather than Domain.Id, and the version
                // date is sent as the binary form of TableDefine.AllVersionsDate.
                string stateTimeBwUrl = string.Format(@"~/Modules/Entity/EntityTree/SelectEntitys.ascx?Domains=['{0}']&CanChangeView=true&DisplayMode=1&QueryVersionDate={1}&ModelNameBase={2}",
                    "BatchEfdc",
                    TableDefine.AllVersionsDate.ToBinary(),
                    "Dw");
                // Step index 1 is unit selection; it receives TaskId, Period, view and group ids
                // after step 0.
                StepParam Step4Param = new StepParam(1, "~/Modules/Common/Wizard/WizardStepForm.ascx", stateTimeBwUrl, "单位选择", "Dw", Step4ModelInfo);
                #endregion
                #region step2-参数
                ModelInfo step2ModelInfo = new ModelInfo("UIWizardStepFormBatchEfdcPostDataQuery", "CaltaFen.ROL.UI.Common.Wizard.StepForm", "CaltaFen.ROL.UI.Common.Wizard.IStepProvider", Domain.Id, "UIClientWizardStep");
                // Step index 2 shows the batch parameter control and later receives a TaskId.
                StepParam step2Param = new StepParam(2, "~/Modules/Common/Wizard/WizardStepForm.ascx", "~/Modules/DataInput/PastDataQuery/BatchEfdc/BatchEfdcPostDataQuery.ascx", "EFDC批量取数参数设置", "", step2ModelInfo);
                #endregion

                // The array order must match each StepParam's index (0, 1, 2, 3), because the
                // delegate addresses later steps by these positions.
                StepParam[] allSteps = new StepParam[] { Step3Param,Step4Param,step2Param, secondStep};
                ModelInfo WizardFormModelInfo = new ModelInfo("UIWizardForm", "CaltaFen.ROL.UI.Common.Wizard.WizardForm", "CaltaFen.ROL.UI.Common.Wizard.IWizardProvider", Domain.Id, "UIClientWizard");
                var url=Config.GetDefultPageUrl();
                var length = url.Length;
                url.Remove(0, 22).Substring(0, length - 24);
                // No values are given for the second and third arguments; the title and the wizard
                // model info complete the definition.
                WizardParam wizardParam = new WizardParam(allSteps, null, null, "Efdc批量提取", "", WizardFormModelInfo);
                // The serialized definition is stored under the "StepTempConfig" key before the
                // window that hosts the wizard is opened.
                Domain.UserState["StepTempConfig"] = wizardParam.ToString();
                //创建UI对象
                WebWindowDefine wp = new WebWindowDefine("", this.ResolveControlUrl("~/Modules/Common/Wizard/WizardForm.ascx" + "?Domain=" + Domain.Id), true);
                // The window size is fixed at 710 by 510 pixels, can be resized, and shows only a
                // close button.
                wp.Width = 710;
                wp.Height = 510;
                wp.Resizable = true;
                wp.Buttons = "close";
                //新建业务操作
                Domain.UserState["CreateType"] = 0;
                // The window-open message is sent after both user-state entries are written.
                SendMessage(new MSGWindowOpen(wp));
                #endregion
            }
        }
        #endregion
    }
    #region BatchEfdcWizardDelegate
    //订阅处理步骤逻辑运算模块的委托方法
    public class BatchEfdcWizardDelegate : IWizardDelegate
    {
        #region IWizardDelegate 成员
        /// <summary>
        /// Each property returns a private method of this class as the delegate the wizard calls.
        /// </summary>
        public IsReLoadNextStep IsReloadNextStep
        {
            get
            {
                return IsReLoadNextStepATSBFun;
            }
        }
        public ResultObjectEquals IsResultObjectEquals
        {
            get
            {
                return IsResultEqualsATSBFun;
            }
        }
        public ModifyInitParam ModifyInitParamFun
        {
            get
            {
                return GetATSBModifyInitParamFun;
            }
        }
        public GetNextPrevStepNum GetNextPrevStepNum
        {
            get
            {
                return ATSBNextPrevStepNum;
            }
        }
        public StepChangeEventFun GetSetEventChangeFun
        {
            get
            {
                return ATSBStepChangeEventFun;
            }
        }
        /// <summary>
        /// No finish callback is supplied, so this delegate adds nothing when the wizard completes.
        /// </summary>
        public WizardFinish GetWizardFinishFun
        {
            get
            {
                return null;
            }
        }
        #endregion
        #region 处理步骤排列逻辑运算的委托方法
        /// <summary>
        /// 向导步骤排列逻辑运算的委托函数
        /// </summary>
        /// <param name="currentStepNum"></param>
        /// <param name="eachStepValues"></param>
        /// <param name="isNext"></param>
        /// <returns></returns>
        private int ATSBNextPrevStepNum(int currentStepNum, object[] eachStepValues, bool isNext)
        {
            // Steps move strictly one at a time, for example 1 goes to 2 when going forward and to
            // 0 when going back, with no bounds check here.
            if (isNext)
            {
                return currentStepNum += 1;
            }
            return currentStepNum -= 1;
        }
        #endregion
        #region 步骤组装窗口对象数据源发生变化后所处理的逻辑运算的委托方法
        private void ATSBStepChangeEventFun(int currenStepNum, WizardForm form)
        {
            // Only a change in the period step resets the flags; changes in any other step leave
            // them untouched.
            if (currenStepNum == 0)
            {
                if (form.Provider.IsEachStepLoaded != null)
                {
                    // Step 0 stays marked as loaded and every later step is marked unloaded, so
                    // each one is rebuilt with the new task and period; a null flag array is left
                    // as it is.
                    form.Provider.IsEachStepLoaded[0] = true;
                    for (int i = 1; i < form.Provider.IsEachStepLoaded.Length; i++)
                    {
                        form.Provider.IsEachStepLoaded[i] = false;
                    }
                }
                else
                {
                    if (form.Provider.IsEachStepLoaded != null)
                    {
                        form.Provider.IsEachStepLoaded = new bool[form.Provider.IsEachStepLoaded.Length];
                    }
                    if (form.Provider.IsEachStepLoaded != null)
                    {
                        form.Provider.IsEachStepLoaded[0] = true;
                        for (int i = 1; i < form.Provider.IsEachStepLoaded.Length; i++)
                        {
                            form.Provider.IsEachStepLoaded[i] = false;
                        }
                    }
                }
            }
        }
        #endregion
        #region 操作步骤重新加载时做逻辑判断
        /// <summary>
        /// 操作步骤重新加载时做逻辑判断的委托函数
        /// </summary>
        /// <param name="nextStepNum"></param>
        /// <param name="isPrevStepChanged"></param>
        /// <param name="isEachStepLoaded"></param>
        /// <returns></returns>
        private bool IsReLoadNextStepATSBFun(int nextStepNum, bool[] isPrevStepChanged, bool[] isEachStepLoaded)
        {
            // The next step reloads only when step 0 changed, whatever the step number or the
            // other flags; an empty array would throw.
            return isPrevStepChanged[0];
        }
        #endregion
        #region 向导操作前后返回值做判断
        private bool IsResultEqualsATSBFun(object newValue, object oldValue, int stepNum)
        {
            switch (stepNum)
            {
                // For the period step, false is returned only when both values are non-null and
                // their task id, period key and data area code all match.
                case 0:
                    //判断步骤1结果是否改变
                    MSGTaskSelect firstStepNewMSGTaskSelect = (MSGTaskSelect)newValue;
                    MSGTaskSelect firstStepOldMSGTaskSelect = (MSGTaskSelect)oldValue;
                    if (firstStepNewMSGTaskSelect != null && firstStepOldMSGTaskSelect != null && firstStepNewMSGTaskSelect.TaskId == firstStepOldMSGTaskSelect.TaskId &&
                        firstStepNewMSGTaskSelect.PeriodKeyData == firstStepOldMSGTaskSelect.PeriodKeyData && firstStepNewMSGTaskSelect.DataAreaCode == firstStepOldMSGTaskSelect.DataAreaCode)
                    {
                        return false;
                    }
                    // A null value on either side, or any differing field, gives true.
                    return true;
                default:
                    // Results of steps other than 0 always count as changed.
                    return true;
            }
        }
        #endregion
        #region 步骤构建时修改URL的参数
        /// <summary>
        /// 时期选择步骤完成后修改后续步骤的URL参数
        /// </summary>
        /// <param name="currentStepNum"></param>
        /// <param name="currentValue"></param>
        /// <param name="initValue"></param>
        /// <param name="rolContext"></param>
        private void GetATSBModifyInitParamFun(int currentStepNum, object currentValue, object initValue,Nep.IContext rolContext)
        {
            // URL changes are made only when leaving the period step, and they change the shared
            // WizardParam in place.
            if (currentStepNum == 0)
            {
                MSGTaskSelect selectedTasks = ((MSGTaskSelect)currentValue);
                WizardParam Steps = (WizardParam)initValue;

                // The task is looked up through the access provider, which returns it only if this
                // user is allowed to see it.
                CaltaFen.ROL.DataAccess.IRunTimeViewCtlWithAuthority provider = DataAccess.DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
                Definitions.TaskDefine selectedTask = provider.QueryTaskDefine(selectedTasks.TaskId);

                // A missing or unauthorized task stops the wizard with a message naming the user
                // id and the task id.
                if (selectedTask == null)
                    throw new NullReferenceException(string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", Nep.Context.GetRolContext(rolContext).UserID, selectedTasks.TaskId));
                // The id of the task that was looked up is used for every parameter below.
                int taskId = selectedTask.ID;

                //任务
                Steps.StepParams[1].CtrlUrl = PublicFun.BuildUrl(Steps.StepParams[1].CtrlUrl, "TaskId", taskId.ToString());

                //时期
                Steps.StepParams[1].CtrlUrl = PublicFun.BuildUrl(Steps.StepParams[1].CtrlUrl, "Period", selectedTasks.PeriodKeyData);

                // Default entity view and group ids for the task are filled in by EntityViewUtil
                // and added to the unit step's URL.
                int entityViewId;
                int entityGroupId;
                EntityViewUtil.GetDefaultDisplayIDs(rolContext, taskId, out entityViewId, out entityGroupId);
                //窗格列表是否显示
                Steps.StepParams[1].CtrlUrl = PublicFun.BuildUrl(Steps.StepParams[1].CtrlUrl, "CanChangeView", true.ToString());
                //实体视图
                Steps.StepParams[1].CtrlUrl = PublicFun.BuildUrl(Steps.StepParams[1].CtrlUrl, "EntityViewId", entityViewId.ToString());
                //实体组
                Steps.StepParams[1].CtrlUrl = PublicFun.BuildUrl(Steps.StepParams[1].CtrlUrl, "EntityGroupId", entityGroupId.ToString());

                // The parameter step and the form selection step need only the task id.
                Steps.StepParams[2].CtrlUrl = PublicFun.BuildUrl(Steps.StepParams[2].CtrlUrl, "TaskId", taskId.ToString());
                //表单选择
                Steps.StepParams[3].CtrlUrl = PublicFun.BuildUrl(Steps.StepParams[3].CtrlUrl, "TaskId", taskId.ToString());
            }
        }
        #endregion
    }
    #endregion
}
