/*
 * Drives a multi-step wizard on the server. Its step state (current and total step, loaded and
 * updated flags, button states, client instructions) lives in the provider, and step values live
 * in a session-backed WizardResultCach whose slot -1 holds the starting WizardParam. First load
 * reads WizardParam from user state and initialises everything, and client commands then arrive
 * through Command. Next and Finish send MsgStepResultRequest to the current step form, and the
 * returning MsgStepResultResponse reaches OnResultResponse, which saves the value and either
 * finishes or moves to the next step. Per-wizard behaviour comes from delegates looked up by
 * wizard title on each use.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System.Web;
using CaltaFen.Framework.UI;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls.Tool;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.Framework;
using CaltaFen.Framework.XmlParsers.UIHelper;
using CaltaFen.ROL.UI.Common.Wizard.Msg;
using CaltaFen.ROL.UI.Common.Wizard.Service;
using CaltaFen.ROL.UI.Controls.Extension;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Modules.DxlBackup;
using CaltaFen.Nep;
using CaltaFen.Nep.Aop;
using CaltaFen.ROL.UI.Modules.SourceManage;
using CaltaFen.ROL.UI.Common.Analysis.Msg;


namespace CaltaFen.ROL.UI.Common.Wizard
{
    /// <summary>
    /// 向导表单，用于向导的点击事件，改变当前向导步骤数。多重向导的最外层ascx文件。
    /// <![CDATA[

    /// 下一步的过程：（通过向导表单发给每个向导步骤的消息进行的）
    /// 1.点击下一步，WizardForm发给响应的WizardStepForm一个消息要求WizardStepForm来验证并返回当前向导步骤的值
    /// 2.触发WizardStepForm的HandlerMessage方法，该方法会调用BLL（业务逻辑）方法来进行验证，
    ///   如果正确则返回正确响应消息，如果有错误则返回第一个错误信息，相应的处理完之后将消息WizardStepResultResponse，发送给WizardForm
    /// 3.触发WizardForm的HandlerMessage方法，该方法会将WizardStepForm的返回值保存到Session中，
    ///   并且发送WizardStepResultResponse消息给自己（防止消息丢失），同时加载下一个向导
    /// 4.WizardForm的HandlerMessage会同时进行HandlerMessage消息方法中ReLoad消息的处理，将下一个WizardStepForm加载进来
    ///   并且发送MsgReloadStep消息给下一个向导WizardStepForm,这样下一个WizardStepForm就会得到该向导传来的值，然后根据value值获取判断当前应该往哪步走
    /// 5.WizardForm触发向导的显示与隐藏来显示当前向导页面
    /// ]]>
    /// </summary>
    [Model]
    public class WizardForm : WebForm<IWizardProvider>
    {
        public const string DefaultProviderFormType = "CaltaFen.ROL.UI.Common.Wizard.IWizardProvider";
        public const string DefaultModelType = "CaltaFen.ROL.UI.Common.Wizard.WizardForm";
        public const string DefaultModelName = "UIWizardForm";
        public const string DefaultClientType = "UIClientWizard";
        public const string DefaultDomainId = "Client_UIWizard";

        public const string DefaultWizardUrl = "~/Modules/Common/Wizard/WizardForm.ascx";
        public const string DefaultWizardJsUrl = "~/Modules/Common/Wizard/WizardForm.js";


        //定义Form操作点击的事件常量
        private const string NextClick = "OnNext";
        private const string PrevClick = "OnPrev";
        private const string CancelClick = "OnCancel";
        private const string DefaultFinishClick = "OnFinish";//仅仅用来完成向导，没有自定义
        private const string UnLoadCmd = "OnUnLoad";
        private const string InitStepTempFinish = "InitStepTempFinish";
        public const string StepTempConfig = "StepTempConfig";//用来进行临时解析配置并且保存在Session中，由Provider传回到Form

        /// <summary>
        /// Sent as the next button's title on the last step; NextTitle is used on every other step
        /// (see ChangeNextBtnTitle).
        /// </summary>
        private const string FinishTitle = "Finish";
        private const string NextTitle = "Next";

        /// <summary>
        /// These delegate fields are reassigned from WizardDelegateFactory each time they are used,
        /// so no value is carried over from an earlier lookup.
        /// </summary>
        private ModifyInitParam modifyInitPara;
        private WizardResultCach _resultCach;//总的向导的值,resultValue[0]用来保存启动向导时传入的WizardParam类型值,每个步骤的值保存该步骤返回的值
        private StepChangeEventFun _stepChangeEvent;

        private ResultObjectEquals _delResultObjectEquals;
        private GetNextPrevStepNum _getNextPrevStepNumFun;
        private IsReLoadNextStep _delReLoadNextStep;
        /// <summary>
        /// Set by OnDefaultFinishClick; while it is true, OnResultResponse finishes the wizard at
        /// whatever step is current.
        /// </summary>
        private bool _isFinishClick;

        #region Override methods

        /// <summary>
        /// The handlers are registered on every load, postbacks included, so responses sent during
        /// any request reach this form.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            Register<MsgStepResultResponse>(OnResultResponse);
            Register<MsgProcessFinish>(OnProcessFinish);
            if (!IsPostBack)
            {
                object tmp = null;
                // StepTempConfig is a one-shot hand-off that is removed once read, so a later
                // non-postback load without a new hand-off ends in the 'no configuration' alert.
                if (Domain.UserState.TryGetValue(StepTempConfig, out tmp))
                {
                    // Relies on an explicit conversion from string on WizardParam; the stored
                    // object is turned into its string form first.
                    WizardParam wizardParam = (WizardParam)tmp.ToString();
                    #region 用户操作日志记录
                    ROLContext rolContext = Nep.Context.GetRolContext(Context);
                    Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.UserOperation, "进入" + wizardParam.WizardTitle + "向导", "进入" + wizardParam.WizardTitle + "向导", rolContext.UserID, wizardParam.WizardTitle + "向导"));
                    #endregion
                    //处理每个步骤以及过程步骤的Url,准备将WizardParam传回给Form，让Form赋值给Provider，在前台文件WizardForm.ascx.cs driver中得到该值
                    WizardParamResolveUrl(wizardParam);
                    //对该Session值进行清除
                    Domain.UserState.Remove(StepTempConfig);
                    // -1 also makes the setter skip the finish-button logic, because
                    // GetInitWizardParam has nothing stored until InitWizard runs;
                    // OnInitStepTempFinish later moves -1 to the first step.
                    CurrentStepNum = -1; //为了确保向最后一步走的过程中IsEachStepLoaded值每次都相同，关键点：CurrentStepNum=-1
                    InitWizard(wizardParam);
                    //保存调用向导时传过来的信息用于以向导为中心的场景切换
                    OnInitStepTemp(wizardParam);
                }
                else
                {
                    AlertMessage("没有传入配置信息！");
                }
            }
        }

        /// <summary>
        /// 处理每个步骤的Url,准备将WizardParam传回给Form，让Form赋值给Provider，在前台文件WizardForm.ascx.cs driver中得到该值
        /// </summary>
        /// <param name="param"></param>
        private void WizardParamResolveUrl(WizardParam param)
        {
            // The URLs are rewritten in place, so the same WizardParam that InitWizard stores and
            // OnInitStepTemp serializes carries the resolved paths; this is why it runs before
            // both.
            for (int i = 0; i < param.StepParams.Length; i++)
            {
                param.StepParams[i].StepUrl = ResolveControlUrl(param.StepParams[i].StepUrl);
                param.StepParams[i].CtrlUrl = ResolveControlUrl(param.StepParams[i].CtrlUrl);
            }
            if (param.ProcessParam != null)//如果有过程向导也需要进行Url处理
            {
                param.ProcessParam.ProcessUrl = ResolveControlUrl(param.ProcessParam.ProcessUrl);
            }
        }

        private void InitWizard(WizardParam param)
        {
            // Returning here leaves TotalStep and the result cache unset.
            if (param == null)
            {
                AlertMessage("InitWizard参数异常！");
                return;
            }
            // Set first because the ResultCach getter sizes a newly created cache from
            // TotalStepNum, and SaveResult below may be what creates it.
            TotalStepNum = param.StepParams.Length;//向导的总步骤数，赋值给Provider，在EntityProvider创建时传递到Form定义各步骤的默认值
            // Without this, stale values from an earlier wizard would be non-null, so
            // OnResultResponse would compare new answers against them instead of treating each
            // step as new.
            OnUnload();//先卸载原SESSION里的参数
            // Stored under -1, where GetInitWizardParam reads it back; SaveResult also runs the
            // ModifyInitParam delegate for this -1 entry.
            SaveResult(-1, param); //保存传入的WizardParam参数
            // A false in IsEachStepLoaded means ReloadNextStep still has to send MsgReloadStep
            // before that step is first shown.
            IsEachStepUpdate = new bool[TotalStepNum];//为每一个向导步骤都初始化一个值
            IsEachStepLoaded = new bool[TotalStepNum];//默认值都是false，赋值给Provider
            Provider.QuitUrl = param.QuitTransferUrl;
            Provider.WizardName = param.WizardTitle;//向导名，传到前台js的alert中，后面可以用来显示向导界面的标题
            Provider.ChangeFinishBtnStatus = new bool[] { false, true };
        }
        private void OnInitStepTemp(WizardParam wizardParam)
        {
            // Sends the serialized WizardParam, with resolved URLs, to the provider; the
            // InitStepTempFinish command later triggers OnInitStepTempFinish.
            Provider.InitStepTemp = wizardParam.ToString();//步骤配置参数传送至WizardForm加载各步骤
        }

        /// <summary>
        /// With CurrentStepNum still -1, ReloadNextStep sends MsgReloadStep to the first step
        /// (GetNextStepNum(-1) is 0 without a delegate) and marks it loaded, and
        /// ChangeCurrentStep(true) then moves to it.
        /// </summary>
        private void OnInitStepTempFinish()
        {
            ReloadNextStep();
            ChangeCurrentStep(true);
        }

        /// <summary>
        /// 将每个步骤的返回值保存到Session中
        /// </summary>
        /// <param name="step"></param>
        /// <param name="value"></param>
        protected virtual void SaveResult(int step, object value)
        {
            // The value is stored before the delegate runs, so ModifyInitParam already sees it in
            // GetAllResultValue; the delegate is looked up again by title on every save.
            ResultCach.RegisterResultValue(step, value);
            modifyInitPara = WizardDelegateFactory.GetGetModifyInitParamFun(GetInitWizardParam().WizardTitle);
            if (modifyInitPara != null)//如果委托不为Null
            {
                //调用委托方法modifyInitParamFun去修改某些步骤的属性
                modifyInitPara.Invoke(step, value, GetAllResultValue()[0], Context);
            }
        }

        protected virtual object GetCurrentResult(int step)
        {
            return ResultCach.GetResultValue(step);
        }

        public virtual object[] GetAllResultValue()
        {
            return ResultCach.GetAllResultValue();
        }

        protected WizardParam GetInitWizardParam()
        {
            // Every per-wizard delegate lookup in this class uses this value's WizardTitle, so
            // InitWizard must have stored it before any step handling.
            return (WizardParam)ResultCach.GetResultValue(-1);
        }

        /// <summary>
        /// 每一个向导步骤的返回值，resultValue[0]用于保存传入向导的WizardParam值
        /// </summary>
        private WizardResultCach ResultCach
        {
            get 
            {
                // Created once per form instance from the session and the TotalStepNum at that
                // moment; the instance is not recreated if TotalStepNum changes later.
                if (_resultCach==null)
                {
                    _resultCach = new WizardResultCach(HttpContext.Current.Session, TotalStepNum);
                }
                return _resultCach;
            }
        }

        #endregion

        #region PetShop Msg

        /// <summary>
        /// 当向导步骤返回值返回时运行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnResultResponse(object sender, MsgStepResultResponse msg)
        {
            if (msg == null)
            {
                return;
            }
            // A validation error stops here, so the value is not saved and the step does not
            // change.
            if (!string.IsNullOrEmpty(msg.ValidationErrorMsg))//向导步骤返回验证失败，弹出验证失败信息
            {
                AlertMessage(msg.ValidationErrorMsg);
                return;
            }
            // The provider's array is changed and then assigned back so the provider holds the new
            // flags.
            bool[] isEachStepUpdate = IsEachStepUpdate;//获取是否往下个步骤填值的标志数组变量
            //验证当前值是否发生变化，如果没有改变，则不需要往下传递返回的消息（PetShop消息响应机制）
            object oldResultValue = GetCurrentResult(CurrentStepNum); //获取当前步骤的值
            // No earlier value (first pass) or a changed value sets the flag to true, and an equal
            // value sets it to false; for example, answering 'A' again on a revisited step that
            // held 'A' gives false.
            if (oldResultValue == null)
            {
                isEachStepUpdate[CurrentStepNum] = true;
            }
            else if (IsStepResultChange(oldResultValue, msg.StepResult, CurrentStepNum))//判断返回值与当前步骤的原始值相比较是否发生变化了
            {
                isEachStepUpdate[CurrentStepNum] = true;
            }
            else
            {
                isEachStepUpdate[CurrentStepNum] = false;
            }
            IsEachStepUpdate = isEachStepUpdate;//重新赋值是否往下个步骤填值的标志数组变量

            // The step-change delegate runs only for a new or changed value, and before
            // SaveResult, so it still sees the old value through the cache.
            if (isEachStepUpdate[CurrentStepNum])
            {
                _stepChangeEvent = WizardDelegateFactory.GetStepChangeEventFun(GetInitWizardParam().WizardTitle);
                if (_stepChangeEvent != null)
                {
                    _stepChangeEvent.Invoke(CurrentStepNum, this);
                }
            }

            //保存传回的Step值
            SaveResult(CurrentStepNum, msg.StepResult);
            // Finishing happens on the last step or after the finish button, whichever comes
            // first; the button can only be used early when CanDefaultFinish is set.
            if (IsLastStep() || _isFinishClick)//最后一步完成时的处理
            {
                WizardParam wizardParam = GetInitWizardParam();
                if (wizardParam.ProcessParam != null)//如果有过程的话，运行过程的程序Ctrl
                {
                    // With a process, the client gets the current step index for the process
                    // control and the process title, and closing waits for MsgProcessFinish.
                    Provider.LoadProcessStep = CurrentStepNum.ToString();
                    Provider.ChangeWizardTitle = wizardParam.ProcessParam.ProcessTitle;
                }
                // The buttons get {false, true} while finishing and go back to {true, true} if
                // OnFinsh returns an error, so the user can correct input and try again.
                Provider.ChangeFinishBtnStatus = new bool[] { false, true };
                Provider.ChangePrevBtnStatus = new bool[] { false, true };
                Provider.ChangeCancelBtnStatus = new bool[] { false, true };
                // OnFinsh returns an empty string on success, or the error text a receiver set on
                // MsgWizardFinish.
                object msgTemp = OnFinsh();//完成向导后操作
                if (!string.IsNullOrEmpty(msgTemp.ToString()))
                {
                    AlertMessage(msgTemp.ToString());
                    //由于CloseWizardAndToDefaultUrl有值，点击确定后会直接关闭向导，所以要避免这种情况，在AlertMessage后
                    //需要把相应的按钮重新设置可见
                    Provider.ChangeFinishBtnStatus = new bool[] { true, true };
                    Provider.ChangePrevBtnStatus = new bool[] { true, true };
                    Provider.ChangeCancelBtnStatus = new bool[] { true, true };
                    return;
                }
                if (wizardParam.ProcessParam == null)//如果没有过程则直接关闭窗口（如果有过程则等过程结束后关闭）
                {
                    // "Cancel" is the same value OnCancelClick uses to close; with a process,
                    // OnProcessFinish sets this field instead.
                    Provider.CloseWizardAndToDefaultUrl = "Cancel";
                }
                return;
            }
            // GetNextStepNum is called again by ReloadNextStep, LoadNextStep and
            // ChangeCurrentStep, so a custom delegate must return the same number for unchanged
            // inputs. A step already loaded is shown again without a second MsgReloadStep.
            if (IsReloadNextStep())//进行下一个向导步骤
            {
                ReloadNextStep();//发送消息给向导的下一步（如判断一个点是否属于该片区，如果属于则加载下一步，如果不属于则重新加载下一步）
            }
            // LoadNextStep sends the current and next indexes before ChangeCurrentStep advances
            // CurrentStepNum, so both are computed from the step just answered.
            LoadNextStep();//发给Provider显示下一步向导，并发送消息在Form.cs中显示下一步向导
            ChangeCurrentStep(true);//更改当前步骤值
        }

        /// <summary>
        /// 向导每个步骤完成后发送的消息
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="msgFinish"></param>
        private void OnProcessFinish(object obj, MsgProcessFinish msgFinish)
        {
            // Either error text or an exception counts as failure, with the text preferred for the
            // alert; HideProcessStep then returns the user to the current step.
            if (!string.IsNullOrEmpty(msgFinish.ErrorMsg) || msgFinish.ErrorException != null)//向导步骤完成有错误
            {
                Provider.AlertMessage = (string.IsNullOrEmpty(msgFinish.ErrorMsg)) ? 
                    msgFinish.ErrorException.Message : 
                    msgFinish.ErrorMsg;
                HideProcessStep();
                return;
            }
            // A message with no error and IsFinish false changes nothing; on finish, the success
            // text goes to CloseWizardAndToDefaultUrl.
            if (msgFinish.IsFinish)
            {
                Provider.CloseWizardAndToDefaultUrl = msgFinish.SuccessMsg;
            }
        }

        #endregion


        /// <summary>
        /// 提供判断返回值是否变化的方法而进行委托，
        /// 可以编写方法（相关实现方法逻辑）传入进行判断向导的每个返回值是否变化。
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        /// <param name="currentStepNum"></param>
        /// <returns></returns>
        protected virtual bool IsStepResultChange(object oldValue, object newValue, int currentStepNum)
        {
            // The custom delegate gets (new, old, step), and its result is returned as is, so true
            // must mean the value changed, as in the default below.
            _delResultObjectEquals = WizardDelegateFactory.GetIsResultObjectEqualsFun(GetInitWizardParam().WizardTitle);
            if (_delResultObjectEquals != null)//如果委托不为Null
            {
                //调用委托中的方法resultObjectEquals，传入检查的值
                return _delResultObjectEquals.Invoke(newValue, oldValue, currentStepNum);
            }
            // oldValue is non-null here because OnResultResponse handles a null old value before
            // calling this.
            return !oldValue.Equals(newValue);
        }

        protected void ChangeNextBtnTitle()
        {
            // For example, with 4 steps, index 3 shows FinishTitle and indexes 0 to 2 show
            // NextTitle.
            Provider.ChangeNextBtnTitle = (CurrentStepNum == TotalStepNum - 1) ? FinishTitle : NextTitle;
        }

        /// <summary>
        /// 设置向导的Title为向导的步骤的Title(显示在主体显示部分Content2)
        /// </summary>
        protected void ChangeWizardFormTitle()
        {
            WizardParam wizardParam = GetInitWizardParam();
            // CurrentStepNum must be a valid index into StepParams; ChangeCurrentStep calls this
            // only after moving to a step from GetNextStepNum or GetPrevStepNum.
            Provider.ChangeWizardTitle = wizardParam.StepParams[CurrentStepNum].StepTitle;
        }

        /// <summary>
        /// 当处理完Event后根据返回值来判断设置否可用
        /// </summary>
        protected void ChangeNextBtnStatus()//包括了Enable, Visible.
        {
        }
        protected void ChangePrevBtnStatus()
        {
        }

        #region Process Client Events

        /// <summary>
        /// CommandName comes from the client, and unknown names are ignored; Cancel also clears the
        /// stored values, which is the only work UnLoadCmd does.
        /// </summary>
        public override void Command()
        {
            switch (Provider.CommandName)
            {
                case NextClick:
                    OnNextClick();
                    break;
                case PrevClick:
                    OnPrevClick();
                    break;
                case DefaultFinishClick:
                    OnDefaultFinishClick();
                    break;
                case InitStepTempFinish:
                    OnInitStepTempFinish();
                    break;
                case CancelClick:
                    OnCancelClick();
                    OnUnload();
                    break;
                case UnLoadCmd:
                    OnUnload();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 向导的中间操作

        /// <summary>
        /// 获取下一步的值
        /// </summary>
        /// <param name="currentStep"></param>
        /// <returns></returns>
        protected virtual int GetNextStepNum(int currentStep)
        {
            // Without a delegate the wizard is linear (step + 1). A delegate may jump, but its
            // result must lie in 0..TotalStepNum-1; for example, with 5 steps a returned 5 throws
            // ArgumentOutOfRangeException.
            _getNextPrevStepNumFun = WizardDelegateFactory.GetGetNextPrevStepNumFun(GetInitWizardParam().WizardTitle);
            if (_getNextPrevStepNumFun == null)//如果委托为Null,传入向导的变量非root节点
            {
                return currentStep + 1;
            }
            //调用委托中的方法
            int tmp = _getNextPrevStepNumFun.Invoke(currentStep, ResultCach.GetAllResultValue(), true);
            if (tmp >= TotalStepNum)
            {
                throw new ArgumentOutOfRangeException("返回的下一步的值超过了最大步骤值！");
            }
            if (tmp < 0)
            {
                throw new ArgumentOutOfRangeException("返回的下一步的值小于最小步骤值！");
            }
            return tmp;
        }
        /// <summary>
        /// 获取上一步的值
        /// </summary>
        /// <param name="currentStep"></param>
        /// <returns></returns>
        protected virtual int GetPrevStepNum(int currentStep)
        {
            // Same delegate and range rule as GetNextStepNum; the default is step - 1.
            _getNextPrevStepNumFun = WizardDelegateFactory.GetGetNextPrevStepNumFun(GetInitWizardParam().WizardTitle);
            if (_getNextPrevStepNumFun == null)//如果委托为Null,传入向导的变量非root节点
            {
                return currentStep - 1;
            }
            //调用委托中的方法
            int tmp = _getNextPrevStepNumFun.Invoke(currentStep, ResultCach.GetAllResultValue(), false);
            if (tmp < 0)
            {
                throw new ArgumentOutOfRangeException("返回的上一步的值小于最小步骤值！");
            }
            if (tmp >= TotalStepNum)
            {
                throw new ArgumentOutOfRangeException("返回的上一步的值大于最大步骤值！");
            }
            return tmp;
        }

        /// <summary>
        /// 更改每个步骤的按钮情况
        /// </summary>
        /// <param name="isNext"></param>
        protected virtual void ChangeCurrentStep(bool isNext)
        {
            if (isNext)
            {
                // The lower bound -1 admits the start state, and on the last index nothing moves;
                // with 3 steps and no delegate, -1 goes to 0, 0 to 1, 1 to 2, and 2 stays.
                if (CurrentStepNum >= -1 && CurrentStepNum < TotalStepNum - 1)//由于在最开始进入向导时CurrentStepNum值为-1，所以判断的时候要加以考虑
                {
                    CurrentStepNum = GetNextStepNum(CurrentStepNum);
                    ChangeNextBtnTitle();
                    ChangeWizardFormTitle();
                }
            }
            else
            {
                // Going back from 0 does nothing; the check looks at the current index, not the
                // target.
                if (CurrentStepNum > 0 && CurrentStepNum < TotalStepNum)
                {
                    CurrentStepNum = GetPrevStepNum(CurrentStepNum);
                    ChangeNextBtnTitle();
                    ChangeWizardFormTitle();
                }
            }
        }

        public virtual int CurrentStepNum
        {
            get
            {
                // Stored as a string in the provider rather than in a field, so each read parses
                // Provider.CurrentStep.
                return Convert.ToInt32(Provider.CurrentStep);
            }
            protected set
            {
                // Setting the step also recomputes the buttons: next gets {false, true} on the
                // last step and {true, true} elsewhere, prev does the same on step 0, and finish
                // gets {true, true} on the last step or when CanDefaultFinish is set.
                Provider.CurrentStep = value.ToString();
                bool isLastStep = IsLastStep();
                Provider.ChangeNextBtnStatus = (isLastStep) ? new bool[] { false, true } : new bool[] { true, true };
                Provider.ChangePrevBtnStatus = (IsFirstStep()) ? new bool[] { false, true } : new bool[] { true, true };
                //第一个向导步骤的时候不需要把Finish按钮置为可用，第一次加载向导的时候会把该按钮置为可用状态（setCurrentStepNum=-1），
                //之后根据CanDefaultFinish属性控制其可用性。
                if (value >= 0)
                {
                    // Skipped for -1, when InitWizard has not stored the WizardParam yet.
                    WizardParam p = GetInitWizardParam();
                    Provider.ChangeFinishBtnStatus = ((isLastStep || p.CanDefaultFinish) ? new bool[] { true, true } : new bool[] { false, true });
                }
            }
        }

        public virtual int TotalStepNum
        {
            get
            {
                return Convert.ToInt32(Provider.TotalStep);
            }
            protected set
            {
                Provider.TotalStep = value.ToString();
            }
        }

        protected virtual bool IsLastStep()
        {
            return CurrentStepNum == TotalStepNum - 1;
        }

        private bool IsFirstStep()
        {
            return CurrentStepNum == 0;
        }

        /// <summary>
        /// 是否重新加载向导下一步界面
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsReloadNextStep()
        {
            // Uses the same next-step lookup as navigation, so the loaded flag checked is the one
            // for the step Next will really show.
            int nexStep = GetNextStepNum(CurrentStepNum);
            return IsEachStepLoaded[nexStep] == false;
        }
        /// <summary>
        /// 是否往下个步骤填值的标志数组变量
        /// (在没有清空WizardForm.ascx.cs中的Session时，
        ///  如果加载新的向导，当点击Next，WizardForm.ascx.cs中evenChange会运行并初始化IsEachStepUpdate，导致报出错误)
        /// </summary>
        public virtual bool[] IsEachStepUpdate
        {
            get
            {
                return Provider.IsEachStepResultUpdate;
            }
            set
            {
                Provider.IsEachStepResultUpdate = value;
            }
        }

        protected virtual bool[] IsEachStepLoaded
        {
            get
            {
                return Provider.IsEachStepLoaded;
            }
            set
            {
                Provider.IsEachStepLoaded = value;
            }
        }

        /// <summary>
        /// 发送消息给向导的下一步（判断一个点是否属于该片区，如果属于则加载下一步，如果不属于则重新加载下一步）
        /// </summary>
        protected virtual void ReloadNextStep()
        {
            // The step is marked loaded after the message is sent, so IsReloadNextStep returns
            // false for it later and no second MsgReloadStep is sent.
            int nextStepNum = GetNextStepNum(CurrentStepNum);
            //通过向导发给下一个向导步骤WizardStepForm一个MsgReloadStep消息，传入下一步，以及所有步骤返回的值的数组，
            SendMessage(new MsgReloadStep(nextStepNum, GetAllResultValue()));//--->WizardStepForm
            bool[] isEachStepLoaded = Provider.IsEachStepLoaded;
            isEachStepLoaded[nextStepNum] = true;
            Provider.IsEachStepLoaded = isEachStepLoaded;
        }

        /// <summary>
        /// 前台显示下一步的向导，驱动前台方法，传入要显示的下一步的参数
        /// </summary>
        protected virtual void LoadNextStep()
        {
            if (IsLastStep()) //向导的最后一步不需要再进行向导步骤后有判断下一个向导步骤进行加载
                return;//You can not load the next when the cuurent step is the last.
            // Sends {from, to} as strings, for example {"1", "2"} when moving from index 1 to 2;
            // CurrentStepNum has not advanced yet.
            Provider.LoadNextStep = new string[] { CurrentStepNum.ToString(), GetNextStepNum(CurrentStepNum).ToString() };
        }

        protected virtual void HideProcessStep()
        {
            // Called when a process reports an error: it hides the process control and restores
            // finish, prev, the step title, and next unless on the last step.
            Provider.HideProcessStep = new string[] { CurrentStepNum.ToString() };
            Provider.ChangeFinishBtnStatus = new bool[] { true, true };
            Provider.ChangePrevBtnStatus = new bool[] { true, true };
            WizardParam p = GetInitWizardParam();
            Provider.ChangeWizardTitle = p.StepParams[CurrentStepNum].StepTitle;
            if (!IsLastStep())
                Provider.ChangeNextBtnStatus = new bool[] { true, true };
        }

        /// <summary>
        /// 前台加载向上一步的向导，驱动前台方法
        /// </summary>
        protected virtual void LoadPrevStep()
        {
            if (IsFirstStep())
                return;//You can not load the prev when the cuurent step is the first.
            // Like LoadNextStep, it sends {from, to} before ChangeCurrentStep(false) changes
            // CurrentStepNum.
            Provider.LoadPrevStep = new string[] { CurrentStepNum.ToString(), GetPrevStepNum(CurrentStepNum).ToString() };
        }

        /// <summary>
        /// 下一步按钮Click时的向导消息
        /// </summary>
        protected virtual void OnNextClick()
        {
            //发送请求获取向导步骤的值
            SendMessage(new MsgStepResultRequest(CurrentStepNum));
        }
        /// <summary>
        /// 向前
        /// </summary>
        protected virtual void OnPrevClick()
        {
            // Going back sends no request to the current step, so its pending input is neither
            // validated nor saved.
            LoadPrevStep();
            ChangeCurrentStep(false);
        }
        /// <summary>
        /// 取消按钮单击时候执行
        /// </summary>
        protected virtual void OnCancelClick()
        {
            WizardParam wizardParam = GetInitWizardParam();
            #region 用户操作日志记录
            ROLContext rolContext = Nep.Context.GetRolContext(Context);
            Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.UserOperation, "用户取消" + wizardParam.WizardTitle, "用户取消 " + wizardParam.WizardTitle, rolContext.UserID, wizardParam.WizardTitle + "向导"));
            #endregion
            Provider.CloseWizardAndToDefaultUrl = "Cancel";//关闭向导Welcome
        }
        /// <summary>
        /// 完成按钮Click时候执行，如果最后一步不是向导的最后一步则提前完成向导
        /// </summary>
        protected virtual void OnDefaultFinishClick()//也发TriggerNextClick，主要是取得向导最后一步返回的值
        {
            // Finish reuses the Next round trip, so the current step's value is still validated
            // and saved before OnResultResponse finishes.
            _isFinishClick = true;
            //发送请求获取向导步骤的值（也需要通过获取向导步骤的值进行验证）
            SendMessage(new MsgStepResultRequest(CurrentStepNum));
        }
        /// <summary>
        /// 卸载时释放向导点击过的所有步骤的值
        /// </summary>
        protected virtual void OnUnload()
        {
            // Called on cancel, on the unload command, from InitWizard, and after a finish with no
            // process and no error.
            ResultCach.UnRegisterResultValue();
        }
        /// <summary>
        /// 完成整个向导的提交工作，包括完成向导的最后一步
        /// </summary>
        protected virtual object OnFinsh()
        {
            ROLContext rolContext = Nep.Context.GetRolContext(Context);
            WizardParam wizardParam = GetInitWizardParam();
            #region 用户操作日志记录
            Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.UserOperation, "用户点击" + wizardParam.WizardTitle + "向导完成按钮", "用户点击" + wizardParam.WizardTitle + "向导完成按钮", rolContext.UserID, wizardParam.WizardTitle + "向导"));
            #endregion
            // Receivers report by setting HasError and ErrorMsg on this object, which is read
            // right after SendMessage returns, so they must do so during the send.
            MsgWizardFinish msgFinish = new MsgWizardFinish(GetAllResultValue(), CurrentStepNum, IsEachStepLoaded);
            SendMessage(msgFinish);//将向导的步骤值数组传递回向导的最后一步，
            // A finish error also keeps the values, so a retry through OnResultResponse still has
            // them.
            if (wizardParam.ProcessParam == null && !msgFinish.HasError) //如果执行正常、并且没有过程向导
            {
                OnUnload();//等过程结束之后再释放资源。
            }
            if (!string.IsNullOrEmpty(msgFinish.ErrorMsg))
            {
                return msgFinish.ErrorMsg;
            }
            return "";
        }

        #endregion

        /// <summary>
        /// 弹出对话框信息
        /// </summary>
        /// <param name="alertMessage"></param>
        protected void AlertMessage(String alertMessage)
        {
            // Empty text leaves any earlier AlertMessage in place.
            if (!string.IsNullOrEmpty(alertMessage))
            {
                Provider.AlertMessage = alertMessage;
            }
        }
    }
}
