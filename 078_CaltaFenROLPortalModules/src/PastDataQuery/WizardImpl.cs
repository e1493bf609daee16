/*
 * Drives one wizard step at a time for WizardFormModel. GetCurrentStep maps a step number to an
 * IStepManager (1 task/period, 2 entities, 3 forms) and keeps it in stepManager. Request sends
 * that manager's message, and Response passes the reply back to the same manager, so a Request or
 * Init call must come first on the same instance. Saved step data is read from the provider of the
 * client model named at construction and indexed by step number, with slot 0 left empty.
 */
using System;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Portal.Modules.PastDataQuery;
using CaltaFen.ROL.ModelDefine.CheckCal;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class WizardImpl
    {
        private int _MaxStep;
        public int MaxStep
        {
            get { return _MaxStep; }
        }
        private int _MinStep;
        public int MinStep
        {
            get { return _MinStep; }
        }
        private ModelDomain _currenDomain;
        private string _clientWizardModelName;
        /// <summary>
        /// Set only by GetCurrentStep; null until a step has been chosen.
        /// </summary>
        protected IStepManager stepManager;
        public WizardImpl(int maxStep, int minStep, ModelDomain domain, string clientWizardModelName)
        {
            this._MinStep = minStep;
            this._MaxStep = maxStep;
            this._currenDomain = domain;
            this._clientWizardModelName = clientWizardModelName;
        }

        #region 向导体前后台交互逻辑
        /// <summary>
        /// 根据步骤选择逻辑类
        /// </summary>
        public void GetCurrentStep(int step)
        {
            switch (step)
            {
                case 1:
                    stepManager = CreateTaskSelectFactory(step, _currenDomain);
                    break;
                case 2:
                    stepManager = new EntityStep(step, _currenDomain);
                    break;
                case 3:
                    stepManager = new FormStep(step, _currenDomain);
                    break;
                default:
                    // Any step outside 1 to 3 throws, whatever MaxStep was given.
                    throw new ApplicationException("步骤不对！");

            }
        }
        /// <summary>
        /// 创建任务选择逻辑
        /// </summary>
        protected TaskPeriodStep CreateTaskSelectFactory(int step, ModelDomain curDomain)
        {
            // The source/destination variant is chosen only when the domain holds both models;
            // with one or neither, the single task-select step is used.
            if (curDomain.FindModel<SourTaskSelectModel>() != null && curDomain.FindModel<DesTaskSelectModel>() != null)
            {
                return new SourDesTaskPeriodStep(step, curDomain);
            }
            return new TaskPeriodStep(step, curDomain);
        }



        public object OnFinish(object currentStepInfo, Model model)
        {
            StepInfo endInfo = new StepInfo(this.MaxStep, currentStepInfo);
            StepInfo[] allStepInfo = GetAllStepInfo(this.MaxStep, endInfo);

            string[] selectEntitys = ((IWizardFormProvider)_currenDomain[_clientWizardModelName].Provider).SelectEntity;
            string[] formIds = ((MsgGetResult)allStepInfo[2]._info).IdArray;
            return null;
        }
        /// <summary>
        /// 初始化现在步
        /// </summary>
        public void InitCurrentStep(int step, StepInfo info)
        {
            GetCurrentStep(step);
            // Init receives the saved steps with the slot for step replaced by info.
            this.stepManager.Init(GetAllStepInfo(step, info));
        }
        /// <summary>
        /// 保存现在步信息
        /// </summary>
        public StepInfo[] SaveCurrentStep(int step, StepInfo currentStepInfo, StepInfo[] allStepInfo)
        {
            // The array is changed in place and the same instance is returned; step must be within
            // its bounds.
            allStepInfo[step] = currentStepInfo;
            return allStepInfo;
        }
        /// <summary>
        /// 初始化下一步
        /// </summary>
        public void InitNextStep(int nextStep, StepInfo[] stepInfos)
        {
            // A nextStep above MaxStep does nothing; one below 1 reaches GetCurrentStep and
            // throws.
            if (nextStep <= this.MaxStep)
            {
                GetCurrentStep(nextStep);
                this.stepManager.Init(stepInfos);
            }
        }
        /// <summary>
        /// 获得所有步骤中间信息
        /// </summary>
        private StepInfo[] GetAllStepInfo(int step, StepInfo info)
        {
            // Uses the same decoding as WizardFormModel.GetStepInfo. Example: three saved strings
            // give an array of length 4, and with step 2, slot 2 is then replaced by info whatever
            // was saved there.
            string[] stepInfoArr = ((IWizardFormProvider)_currenDomain[_clientWizardModelName].Provider).AllStepInfo;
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
            allStep[step] = info;
            return allStep;
        }

        /// <summary>
        /// 根据是否有改变确认是否向下一步执行命令
        /// </summary>
        public void DealEachStep(int step, bool isChanged)
        {
            // An unchanged step sends nothing, so no reply reaches the model.
            if (!isChanged)
                return;
            else
                this.Request(step);
        }
        /// <summary>
        /// 向发出消息
        /// </summary>
        public void Request(int step)
        {
            // The step number is used only when no manager has been chosen yet; an existing
            // manager is reused even if step differs.
            if (stepManager == null)
                GetCurrentStep(step);
            stepManager.Request();
        }
        /// <summary>
        /// 对current step进行回调
        /// </summary>
        public StepInfo Response(object info)
        {
            // Throws NullReferenceException if no step manager has been chosen on this instance.
            return stepManager.Response(info);
        }
        #endregion
    }
}
