/*
 * Builds and opens a three-step wizard that collects a task and period, a set of units and a set
 * of forms, then runs a standing-book extraction job. On first load the page model builds one
 * StepParam per step and bundles them into a WizardParam. It stores that WizardParam as a string
 * in the domain's user state and sends a message to open the wizard window. ATSBWizardDelegate
 * supplies the wizard's callbacks for step navigation, reload decisions, result comparison and URL
 * rewriting. Its finish callback reads the source task from ATSBSourceDataManager, then prepares
 * and runs ATSBRunnerNew.
 */
using System;
using System.Text;

using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.TaskSelect;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Wizard.Service;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook
{
    namespace Guide
    {
        /// <summary>
        /// Adds no members of its own; its behaviour comes from WebFromProvider, and it exists so
        /// the model's generic provider type resolves.
        /// </summary>
        public class AnalToStandingBookProvider : WebFromProvider, IAnalToStandingBookProvider
        {
            public AnalToStandingBookProvider()
            {
            }
        }

        [ModelAttribute]
        public class AnalToStandingBookModel : WebForm<IAnalToStandingBookProvider>
        {
            public override void OnLoad(System.Web.HttpContext context)
            {
                // Builds the wizard only on the first request, so a postback does not rebuild it
                // or open a second window.
                if (!IsPostBack)
                {
                    DealSteps();
                }
            }

            /// <summary>
            /// Returns the entity-selection control URL for one domain. For domainId "D1" and
            /// prefix "Dw" the result starts
            /// "~/Modules/Entity/EntityTree/SelectEntitys.ascx?Domains=['D1']&amp;DisplayMode=1&amp;QueryVersionDate="
            /// and then has the date's ToBinary long and "&amp;ModelNameBase=Dw".
            /// </summary>
            private string GetEntityUrl(string domainId, string modelNamePrefix)
            {
                // The all-versions date goes into the URL through DateTime.ToBinary, which yields
                // a long that keeps both the ticks and the Kind.
                DateTime qvd = CaltaFen.ROL.Definitions.TableDefine.AllVersionsDate;
                StringBuilder url = new StringBuilder(100);
                url.Append("~/Modules/Entity/EntityTree/SelectEntitys.ascx?Domains=['")
                    .Append(domainId)
                    .Append("']")
                    .Append("&DisplayMode=1")
                    .Append("&QueryVersionDate=").Append(qvd.ToBinary())
                    .Append("&ModelNameBase=").Append(modelNamePrefix);
                return url.ToString();
            }

            private void DealSteps()
            {
                // The domain id is wrapped in ['...'], the same form GetEntityUrl uses. The
                // AttachDelete select type is passed to the task-period control.
                string taskPeriodUrl = "~/Modules/Common/Wizard/TaskSelect/TaskPeriod.ascx?Domains=['" + this.Domain.Id +
                    "']&taskSelectType=AttachDelete";

                string entityDwUrl = GetEntityUrl(this.Domain.Id, "Dw");

                // Unlike the other two step URLs, this one passes the domain id without brackets
                // or quotes.
                string atsbStepFrom = "~/Modules/DataInput/PastDataQuery/FormChooseCtrl.ascx?Domains=" + this.Domain.Id;

                ModelInfo taskModelInfo = new ModelInfo(
                    TaskSelectForWizard.StepModelName,
                    "CaltaFen.ROL.UI.Common.Wizard.StepForm",
                    "CaltaFen.ROL.UI.Common.Wizard.IStepProvider",
                    this.Domain.Id,
                    "UIClientWizardStep");

                // Step 0 selects the task and period. Its result is what IsResultEqualsATSBFun and
                // GetATSBModifyInitParamFun inspect when the step number is 0.
                StepParam taskStep = new StepParam(0, "~/Modules/Common/Wizard/WizardStepForm.ascx",
                    taskPeriodUrl, "台账数据提取-任务时期选择", "", taskModelInfo);

                ModelInfo dwModelinfo = new ModelInfo("CustomEntityDw", "CaltaFen.ROL.UI.Common.Wizard.CustomEntityStep",
                    "CaltaFen.ROL.UI.Common.Wizard.ICustomEntityProvider",
                    this.Domain.Id,
                    "UIClientCustomEntityStep");

                // Step 1 selects units through the custom entity step and passes "Dw" where the
                // other steps pass an empty string. GetATSBModifyInitParamFun later edits this
                // step's URL through StepParams[1].
                StepParam dwStep = new StepParam(1, "~/Modules/Common/Wizard/WizardStepForm.ascx",
                   entityDwUrl, "台账数据提取-单位选择", "Dw", dwModelinfo);

                ModelInfo atsbStepModelInfo = new ModelInfo("UIWizardStepFormFormChoose",
                    "CaltaFen.ROL.UI.Common.Wizard.StepForm",
                    "CaltaFen.ROL.UI.Common.Wizard.IStepProvider",
                    this.Domain.Id,
                    "UIClientWizardStep");
                // Step 2 selects forms. Its URL gets a TaskId parameter added through
                // StepParams[2] once step 0 has a value.
                StepParam atsbStep = new StepParam(2, "~/Modules/Common/Wizard/WizardStepForm.ascx",
                    atsbStepFrom, "台账数据提取-表单选择", "", atsbStepModelInfo);

                // The array order must match the numbers given to each StepParam, because the
                // delegate reaches steps by index.
                StepParam[] param = new StepParam[]{taskStep,
                        dwStep,atsbStep};
                PopWizardForm(param);
            }

            /// <summary>
            /// Bundles the steps with the wizard and progress-form models, then opens the wizard in
            /// a popup window.
            /// </summary>
            private void PopWizardForm(StepParam[] stepParams)
            {
                ModelInfo wizarFormdModelInfo = new ModelInfo("UIWizardForm", "CaltaFen.ROL.UI.Common.Wizard.WizardForm",
                    "CaltaFen.ROL.UI.Common.Wizard.IWizardProvider",
                    this.Domain.Id,
                    "UIClientWizard");

                ModelInfo wizarFormProModelInfo = new ModelInfo("UIWizardProcessForm",
                "CaltaFen.ROL.UI.Common.Wizard.WizardProcessForm",
                "CaltaFen.ROL.UI.Common.Wizard.IWizardProcessProvider",
                this.Domain.Id,
                "UIClientWizardProcessStep");

                // Describes the progress form shown while the job runs; its title means "analysis
                // progress".
                ProcessParam processParam = new ProcessParam(wizarFormProModelInfo,
                    "~/Modules/Common/Wizard/WizardProcessForm.ascx",
                    "分析进度");

                // The wizard is given no analysis parameters.
                DataAccess.AnalyzeParams ap = null;

                // The SSO default page URL is passed to the WizardParam as its main form URL.
                string mainFormUrl = global::Portal.API.Config.SSOGetDefultPageUrl();

                WizardParam wizarFormParam = new WizardParam(stepParams,
                    processParam, ap, "台账数据提取", mainFormUrl, wizarFormdModelInfo);

                // The whole wizard configuration is kept in user state as a string under
                // "StepTempConfig", written before the window-open message is sent.
                this.Domain.UserState["StepTempConfig"] = wizarFormParam.ToString();

                // The window control gets only the domain id in its query string.
                WebWindowDefine window = new WebWindowDefine("",
                    base.ResolveControlUrl("~/Modules/Common/Wizard/WizardForm.ascx?Domain=" + this.Domain.Id),
                    true);
                window.Width = 710;
                window.Height = 510;
                window.Resizable = true;
                window.Buttons = "close";
                // CreateType is reset to 0 in user state each time the wizard is opened.
                this.Domain.UserState["CreateType"] = 0;
                SendMessage(new MSGWindowOpen(window));
            }
        }
    }

    /// <summary>
    /// 台账提取向导定义类
    /// </summary>
    class ATSBWizardDelegate : IWizardDelegate
    {
        #region IWizardDelegate 成员

        /// <summary>
        /// 获取下一步的实现
        /// </summary>
        public GetNextPrevStepNum GetNextPrevStepNum
        {
            // Each property hands the wizard framework a private method of this class as its
            // delegate.
            get { return ATSBNextPrevStepNum; }
        }

        /// <summary>
        /// 设置当前步骤发生改变的具体处理
        /// </summary>
        public StepChangeEventFun GetSetEventChangeFun
        {
            get { return ATSBStepChangeEventFun; }
        }

        /// <summary>
        /// 设置向导结束状态的具体处理
        /// </summary>
        public WizardFinish GetWizardFinishFun
        {
            get { return GetATSBWizardFinishFun; }
        }

        /// <summary>
        /// 是否重新加载具体处理
        /// </summary>
        public IsReLoadNextStep IsReloadNextStep
        {
            get { return IsReLoadNextStepATSBFun; }
        }

        /// <summary>
        /// ATSB结果是否相等的具体处理
        /// </summary>
        public ResultObjectEquals IsResultObjectEquals
        {
            get { return IsResultEqualsATSBFun; }
        }

        /// <summary>
        /// ATSB修改改变处理,修改初始化参数暂用作修改每次重复加载控制的参数条件
        /// </summary>
        public ModifyInitParam ModifyInitParamFun
        {
            get { return GetATSBModifyInitParamFun; }
        }
        #endregion

        #region IWizardDelegate 定义

        /// <summary>
        /// ATSB获取下一步的处理
        /// </summary>
        /// <param name="currentStepNum">当前步骤号</param>
        /// <param name="eachStepValues">当前每一步对象值</param>
        /// <param name="isNext">是下一步or上一步</param>
        /// <returns></returns>
        private int ATSBNextPrevStepNum(int currentStepNum, object[] eachStepValues, bool isNext)
        {
            // Moves exactly one step forward or back, with no bounds check. From step 1, next
            // gives 2 and previous gives 0. The step values are ignored.
            if (isNext)
            {
                currentStepNum = currentStepNum + 1;
                return currentStepNum;
            }
            else
            {
                currentStepNum = currentStepNum - 1;
                return currentStepNum;
            }
        }

        /// <summary>
        /// ATSB设置当前步骤发生改变的具体处理
        /// </summary>
        /// <param name="currenStepNum">当前步骤编号</param>
        /// <param name="form">向导窗体对象</param>
        private void ATSBStepChangeEventFun(int currenStepNum, WizardForm form)
        {
            // Only a change to step 0 has an effect: every later step is marked not loaded, so the
            // wizard has to load it again.
            if (currenStepNum == 0)
            {
                // If the flag array is null, nothing is reset.
                if (form.Provider.IsEachStepLoaded != null)
                {
                    form.Provider.IsEachStepLoaded[0] = true;

                    for (int i = 1; i < form.Provider.IsEachStepLoaded.Length; i++)
                    {
                        form.Provider.IsEachStepLoaded[i] = false;
                    }
                }
                else
                {
                    if (form.Provider.IsEachStepLoaded != null)
                        form.Provider.IsEachStepLoaded = new bool[form.Provider.IsEachStepLoaded.Length];
                }

                // Repeats the reset, leaving index 0 true and every other index false whenever the
                // array exists.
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

        /// <summary>
        /// ATSB分析流程结束后具体处理
        /// </summary>
        /// <param name="eachStepResult">每一步操作结果</param>
        /// <param name="otherInfo">上下文对象</param>
        private DataAccess.State.JobState GetATSBWizardFinishFun(object[] eachStepResult, object otherInfo)
        {
            // Finishing turns the collected step results into an ATSBRunParameter, adds the
            // configured source task, and returns the job state from the runner.
            ATSBRunnerNew atsbRunner = new ATSBRunnerNew();
            // Results are read at indexes 1, 2 and 3 as task info, unit keys and form ids. A value
            // of another type makes the cast throw InvalidCastException.
            MSGTaskSelect taskInfo = (MSGTaskSelect)eachStepResult[1];
            string[] entityDwKeys = (string[])eachStepResult[2];
            string[] formIds = (string[])eachStepResult[3];
            IContext context = (IContext)otherInfo;

            ATSBRunParameter atsbRunParam = new ATSBRunParameter();
            atsbRunParam.TaskId = taskInfo.TaskId;
            atsbRunParam.DataAreaCode = taskInfo.DataAreaCode;
            atsbRunParam.Period = taskInfo.PeriodKeyData;

            foreach (string str in formIds)
            {
                // Each form id string is parsed with Convert.ToInt32, so non-numeric text throws
                // FormatException.
                atsbRunParam.FormIds.Add(Convert.ToInt32(str));
            }
            foreach (string dwKey in entityDwKeys)
            {
                atsbRunParam.EntityKeys.Add(dwKey);
            }

            //来源任务,注意:从配置取
            CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook.SourceDataConfig.ATSBSourceDataConfig atsbSourceData =
                CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook.SourceDataConfig.ATSBSourceDataManager.Query(taskInfo.TaskId);

            // Without a saved source-data configuration for the selected task the job cannot
            // start, so this throws. The message says the current task has no source task set.
            if (atsbSourceData == null)
            {
                throw new Exception("当前任务没有设置来源任务！");
            }

            // Both the source task id and the unit query condition come from the saved
            // configuration, not from the wizard steps.
            atsbRunParam.SourceTaskId = Convert.ToInt32(atsbSourceData.ResourceTaskId);
            atsbRunParam.SourceEntityQueryCondition = atsbSourceData.EntityQueryCondition;

            // Prepare must run before ExecuteAndLog so the runner has its context and parameters.
            atsbRunner.Prepare(context, atsbRunParam);
            DataAccess.State.JobState jobState = atsbRunner.ExecuteAndLog(context);

            return jobState;
        }

        /// <summary>
        /// ATSB下一步是否重新加载的具体处理
        /// </summary>
        /// <param name="nextStepNum">下步步骤编号</param>
        /// <param name="isPrevStepChanged">上一步是否改变状态</param>
        /// <param name="isEachStepLoaded">每一步是否已经加载状态</param>
        private bool IsReLoadNextStepATSBFun(int nextStepNum, bool[] isPrevStepChanged, bool[] isEachStepLoaded)
        {
            // The decision ignores which step comes next and its loaded flag. Steps reload only
            // when step 0 changed, and an empty array throws IndexOutOfRangeException.
            return isPrevStepChanged[0];
        }

        /// <summary>
        /// ATSB结果是否相等的具体处理
        /// </summary>
        /// <param name="newValue">新值</param>
        /// <param name="oldValue">旧值</param>
        /// <param name="stepNum">步骤数</param>
        private bool IsResultEqualsATSBFun(object newValue, object oldValue, int stepNum)
        {
            // Only step 0 values are compared. Every other step number falls through and returns
            // true.
            switch (stepNum)
            {
                case 0:
                    MSGTaskSelect newTaskInfo = (MSGTaskSelect)newValue;
                    MSGTaskSelect oldTaskInfo = (MSGTaskSelect)oldValue;

                    // Returns false when both task selections are non-null and share task id,
                    // period and data area. A null on either side returns true.
                    if (newTaskInfo != null && oldTaskInfo != null)
                    {
                        if (newTaskInfo.TaskId == oldTaskInfo.TaskId &&
                            newTaskInfo.PeriodKeyData == oldTaskInfo.PeriodKeyData &&
                            newTaskInfo.DataAreaCode == oldTaskInfo.DataAreaCode)
                        {
                            return false;
                        }
                    }
                    break;
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// ATSB修改改变处理
        /// </summary>
        /// <param name="currentStepNum">当前步骤数</param>
        /// <param name="currentValue">当前步骤的值</param>
        /// <param name="initValue">初始值</param>
        private void GetATSBModifyInitParamFun(int currentStepNum, object currentValue,
            object initValue, IContext context)
        {
            // When step 0 has a value, rewrites the step 1 and step 2 URLs in the shared
            // WizardParam so those controls receive the chosen task.
            switch (currentStepNum)
            {
                case 0:
                    MSGTaskSelect taskInfo = (MSGTaskSelect)currentValue;
                    WizardParam wizarFormParam = (WizardParam)initValue;
                    // The task is looked up through a view that checks user authority. A null
                    // result therefore covers both a missing task and a task the user may not
                    // access, and the exception names the user and task.
                    IRunTimeViewCtlWithAuthority runtimeView = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
                    TaskDefine taskDefine = runtimeView.QueryTaskDefine(taskInfo.TaskId);
                    if (null == taskDefine)
                    {
                        throw new NullReferenceException(string.Format(
                            "用户{0}对任务{1}没有权限，或者任务{1}不存在",
                            Context.GetRolContext(context).UserID,
                            taskInfo.TaskId));
                    }

                    int id = taskDefine.ID;
                    // The entity view lookup needs AppUtils.CurrentContext, not the context
                    // parameter, so a missing current context throws here.
                    if (null == AppUtils.CurrentContext)
                    {
                        throw new NullReferenceException("ROLContext.CurrentRolContext 为空！");
                    }
                    // Gets the entity view for the task's ID; its own ID goes into the
                    // unit-selection URL.
                    EntityViewDefine viewDefine = AnalysisEntityHelper.GetEntityViewDefineExPeriod(
                        id,
                        AppUtils.CurrentContext);
                    // Three successive BuildUrl calls put TaskId, EntityViewId and Period on the
                    // step 1 URL, each call taking the previous result as input.
                    wizarFormParam.StepParams[1].CtrlUrl = CaltaFen.ROL.UI.Common.Wizard.PublicFun.BuildUrl(
                        wizarFormParam.StepParams[1].CtrlUrl,
                        "TaskId",
                        id.ToString());
                    wizarFormParam.StepParams[1].CtrlUrl = CaltaFen.ROL.UI.Common.Wizard.PublicFun.BuildUrl(
                      wizarFormParam.StepParams[1].CtrlUrl,
                      "EntityViewId",
                      viewDefine.ID.ToString());
                    wizarFormParam.StepParams[1].CtrlUrl = CaltaFen.ROL.UI.Common.Wizard.PublicFun.BuildUrl(
                       wizarFormParam.StepParams[1].CtrlUrl,
                       "Period",
                       taskInfo.PeriodKeyData);

                    // The form-selection step only needs the task id.
                    wizarFormParam.StepParams[2].CtrlUrl = CaltaFen.ROL.UI.Common.Wizard.PublicFun.BuildUrl(wizarFormParam.StepParams[2].CtrlUrl, "TaskId", id.ToString());
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
