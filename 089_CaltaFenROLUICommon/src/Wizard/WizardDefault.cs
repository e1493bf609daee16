/*
 * Base class that holds a wizard's step count, current-step index and per-step arrays of values
 * and initial info, plus step objects registered by number. ClickNext and ClickPrev move the index
 * by one, and derived classes override the virtual step actions they need.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    /// <summary>
    /// 向导默认的操作
    /// </summary>
    public class WizardDefault
    {
        protected int _totalStepCount;   //总的步骤的数量
        protected int _currentStep;//当前步骤
        protected object[] _eachStepValue;  //每个步骤的值
        protected object[] _eachStepInitInfo; //每个步骤初始信息,其中第一个值用于记录调用向导时传入的信息
        /// <summary>
        /// Keyed by step number; the numbers are not checked against the step count.
        /// </summary>
        protected Dictionary<int, IWizardStep> _wizardStepDic = new Dictionary<int, IWizardStep>(5);

        /// <summary>
        /// Both arrays get length step, and eachStepUrl is copied in order from index 0 into
        /// _eachStepInitInfo. More urls than steps makes the loop throw IndexOutOfRangeException,
        /// and with fewer urls the remaining slots stay null; for example, step 3 with two urls
        /// leaves index 2 null.
        /// </summary>
        public WizardDefault(int step, string[] eachStepUrl)
        {
            this._totalStepCount = step;
            _eachStepValue = new object[step];
            _eachStepInitInfo = new object[step];
            int i = 0;
            foreach (var s in eachStepUrl)
            {
                this._eachStepInitInfo[i++] = s;
            }
        }
        /// <summary>
        /// 获取总的步骤个数
        /// </summary>
        public int TotalStepCount
        {
            get
            {
                return _totalStepCount;
            }
        }
        /// <summary>
        /// 当前的步骤
        /// </summary>
        public int CurrentStep
        {
            get
            {
                return _currentStep;
            }
        }
        /// <summary>
        /// 每个步骤的值
        /// </summary>
        public object[] EachStepValue
        {
            get { return _eachStepValue; }
        }
        /// <summary>
        /// 每个步骤初始化信息
        /// </summary>
        public object[] EachStepInitInfo
        {
            get { return _eachStepInitInfo; }
        }
        public void RegisterStep(IWizardStep step, int stepNum)
        {
            // The indexer assignment replaces a step already registered under stepNum, where Add
            // would throw.
            _wizardStepDic[stepNum] = step;
        }
        public virtual void LoadStep()
        {
            throw new NotImplementedException();
        }

        protected virtual void LoadNextStep()
        {
        }

        protected virtual void LoadPrevStep()
        {
        }

        public virtual void ClickNext()
        {
            // _currentStep starts at 0 by field default, so the first call makes CurrentStep 1.
            _currentStep++;//当前第几个页面
        }

        public virtual void ClickPrev()
        {
            // Mirrors ClickNext; calling it at step 0 gives -1.
            _currentStep--;
        }

        public virtual void ClickDefaultFinish()
        {
            throw new NotImplementedException();
        }

        public virtual void ClickCancel()
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// enable表示能不能使用，isVisible表示可见性
        /// </summary>
        /// <param name="enable"></param>
        public void SetNextStatus(bool enable, bool isVisible, bool isLastStep)
        {
            throw new NotImplementedException();
        }

        public void SetPreStatus(bool enable, bool isVisible)
        {
            throw new NotImplementedException();
        }

        public void SetDefaultFinishStatus(bool enable, bool isVisible)
        {
            throw new NotImplementedException();
        }
    }
}
