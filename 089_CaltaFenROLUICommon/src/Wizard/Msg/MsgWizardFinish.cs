/*
 * Message that WizardForm.OnFinsh sends with every step value, the current step index and the
 * per-step loaded flags. Receivers report failure by setting HasError and ErrorMsg on the same
 * instance, and the sender reads those after SendMessage returns.
 */
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgWizardFinish
    {
        private object[] _eachStepInfo;
        private int _currentStepNum;
        private bool[] _isEachStepLoaded;

        public object[] EachStepInfo
        {
            get { return _eachStepInfo; }
        }

        public int CurrentStepNum
        {
            get { return _currentStepNum; }
        }

        public bool[] IsEachStepLoaded
        {
            get { return _isEachStepLoaded; }
        }

        /// <summary>
        /// 是否出错
        /// </summary>
        public bool HasError { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <param name="eachStepInfo">每个步骤的值</param>
        /// <param name="currentStepNum">当前步骤数</param>
        /// <param name="isEachStepLoaded">每个步骤是否被加载过了</param>
        public MsgWizardFinish(object[] eachStepInfo, int currentStepNum, bool[] isEachStepLoaded)
        {
            // The arrays are kept by reference, so a receiver works on the sender's own arrays.
            this._eachStepInfo = eachStepInfo;
            this._isEachStepLoaded = isEachStepLoaded;
            this._currentStepNum = currentStepNum;

        }

    }
}
