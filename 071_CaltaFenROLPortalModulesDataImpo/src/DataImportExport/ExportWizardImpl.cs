/*
 * Drives the export wizard: GetCurrentStep maps a step number to its step handler, the Init
 * methods feed that handler the step data, and OnFinish hands the assembled data of the steps to
 * ExportFinish. Earlier steps' data is kept on the client wizard model's provider as strings,
 * which GetAllStepInfo turns back into a StepInfo array indexed by step number. The stepManager
 * field is shared state: Request, Response and the Init methods all act on whichever handler the
 * last GetCurrentStep call built.
 */
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.DataImportExport
{
    /// <summary>
    /// 导出向导的实现类
    /// </summary>
    public class ExportWizardImpl : IWizardManager
    {
        private int _MaxStep;
        private int _MinStep;
        private ModelDomain _currenDomain;
        private string _clientWizardModelName;

        /// <summary>
        /// Handler for the most recently selected step; null until GetCurrentStep, or Request
        /// through it, first builds one.
        /// </summary>
        protected IStepManager stepManager;

        public int MaxStep { get { return _MaxStep; } }

        public int MinStep { get { return _MinStep; } }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="maxStep">最大步骤数</param>
        /// <param name="minStep">最小步骤数</param>
        public ExportWizardImpl(int maxStep, int minStep, ModelDomain domain, string clientWizardModelName)
        {
            _MinStep = minStep;
            _MaxStep = maxStep;
            _currenDomain = domain;
            _clientWizardModelName = clientWizardModelName;
        }

        public void GetCurrentStep(int step)
        {
            // Steps 1 to 5 are valid, and 3 and 4 share the same form step class. Any other
            // number, including 0, throws CheckCalException.
            switch (step)
            {
                case 1:
                    stepManager = new DataCheckFirstStep(step, _currenDomain);
                    break;
                case 2:
                    stepManager = new DataCheckSecondStep(step, _currenDomain);
                    break;
                case 3:
                case 4:
                    stepManager = new DataCheckFormStep(step, _currenDomain);
                    break;
                case 5:
                    stepManager = new ExportOptionStep(step, _currenDomain);
                    break;
                default:
                    throw new CheckCalException("超出步骤范围");

            }
        }

        /// <summary>
        /// 最后一步,需要调用最后一步的具体的导出方式
        /// </summary>
        /// <param name="currentStepInfo">封装的数据</param>
        /// <returns>提示信息等</returns>
        public object OnFinish(object currentStepInfo, Model model)
        {
            // The info passed in is treated as the last step's data, so it is placed at index
            // MaxStep of the assembled array.
            StepInfo lastStepInfo = new StepInfo(MaxStep, currentStepInfo);
            StepInfo[] allInfo = GetAllStepInfo(MaxStep, lastStepInfo);

            // The selected entity names come from the client wizard provider and are copied into a
            // list keyed by the provider's EntityViewId, so a view 7 with names a and b becomes a
            // one-entry dictionary {7: [a, b]}.
            string[] entitySelectTrees = ((IExportWizardFormProvider)_currenDomain[_clientWizardModelName].Provider).SelectEntity;
            List<string> selectinfo=new List<string>();
            foreach (var item in entitySelectTrees)
            {
                selectinfo.Add(item);                
            }
           Dictionary<int, List<string>> dics = new Dictionary<int, List<string>>();
            dics.Add(((IExportWizardFormProvider)_currenDomain[_clientWizardModelName].Provider).EntityViewId,selectinfo);
            // Slot 2's data is replaced outright, with null when nothing is selected and otherwise
            // with the dictionary, so what step 2 saved is not passed on.
            if(entitySelectTrees.Length==0)
            {
                allInfo[2]._info = null;
            }
            else
            {
                 allInfo[2]._info = dics;
            }
           
            IFinishWizard finalManager = new ExportFinish();
            return finalManager.DealLastStep(allInfo, _currenDomain[_clientWizardModelName].Context, model);
        }

        /// <summary>
        /// 直接调用当前的具体方法
        /// </summary>
        /// <param name="step"></param>
        /// <param name="info"></param>
        public void InitCurrentStep(int step, StepInfo info)
        {
            // Unlike InitNextStep, the data is rebuilt from the provider, with this step's info
            // overlaid at its index.
            GetCurrentStep(step);
            stepManager.Init(GetAllStepInfo(step, info));
        }

        /// <summary>
        /// 当步骤超出步数范围,需要默认执行的方法,具体参见<see cref="ExportFinish"/>
        /// </summary>
        /// <param name="stepInfos"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public object DefaultExec(int step, StepInfo[] stepInfos, Model model)
        {
            // Uses the same finishing path as OnFinish but with the caller's data unchanged.
            IFinishWizard finalManager = new ExportFinish();
            return finalManager.DealLastStep(stepInfos, _currenDomain[_clientWizardModelName].Context, model);
        }
        
        /// <summary>
        /// 保存当前的数据,并返回当前的数据结果
        /// </summary>
        /// <param name="step"></param>
        /// <param name="currentStepInfo"></param>
        public StepInfo[] SaveCurrentStep(int step, StepInfo currentStepInfo, StepInfo[] allStepInfo)
        {
            // The caller's array is changed in place and returned, so step must be a valid index
            // of it.
            allStepInfo[step] = currentStepInfo;
            return allStepInfo;
        }

        /// <summary>
        /// 初始化下一步的数据
        /// </summary>
        /// <param name="nextStep"></param>
        /// <param name="stepInfos"></param>
        public void InitNextStep(int nextStep, StepInfo[] stepInfos)
        {
            // A next step beyond MaxStep is ignored rather than thrown on, and the array is passed
            // to the handler as given.
            if (nextStep <= MaxStep)
            {
                GetCurrentStep(nextStep);
                stepManager.Init(stepInfos);
            }
        }

        /// <summary>
        /// 聚集当前的数据
        /// </summary>
        /// <param name="step"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private StepInfo[] GetAllStepInfo(int step, StepInfo info)
        {
            // Index 0 stays null so that array indexes equal step numbers: with five stored
            // strings the array has length six and slots 1 to 5 are filled.
            string[] oldInfos = ((IExportWizardFormProvider)_currenDomain[_clientWizardModelName].Provider).AllStepInfo;

            StepInfo[] jsonInfo = new StepInfo[oldInfos.Length + 1];
            int count = 1;
            foreach (var item in oldInfos)
            {
                // Null or empty strings stand for steps without data. Any other string goes
                // through StepInfo's explicit conversion from string.
                if (String.IsNullOrEmpty(item))
                {
                    jsonInfo[count++] = null;
                }
                else
                {
                    jsonInfo[count++] = (StepInfo)item;
                }
            }
            // step must lie between 0 and the stored count, or this index throws; the given info
            // overrides what was stored for that step.
            jsonInfo[step] = info;
            return jsonInfo;
        }

        public void DealEachStep(int step, bool isChanged)
        {
            // An unchanged step sends nothing to the client model.
            if (!isChanged)
            {
                return;
            }
            this.Request(step);
        }

        /// <summary>
        /// 向前端输出,直接操作前台modelClass中的接口
        /// </summary>
        /// <param name="step"></param>
        public void Request(int step)
        {
            // When a handler already exists, the step argument is not used, so the request goes to
            // the step built last.
            if (stepManager == null)
            {
                GetCurrentStep(step);
            }
            stepManager.Request();
        }

        /// <summary>
        /// 返回前端的值
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public StepInfo Response(object info)
        {
            // Needs a handler built by an earlier GetCurrentStep, InitCurrentStep, InitNextStep or
            // Request call.
            return stepManager.Response(info);
        }
    }
}
