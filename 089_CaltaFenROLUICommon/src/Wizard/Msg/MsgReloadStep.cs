/*
 * Asks the step form with this number to reload its control; both values are fixed at
 * construction.
 */
namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgReloadStep
    {
        private int _stepNum;
        private object[] _stepResultValue;

        public int StepNum
        {
            get
            {
                return _stepNum;
            }
        }

        /// <summary>
        /// StepForm.ReloadStep reads element 0 as text holding the wizard parameters, so the array
        /// must have that element.
        /// </summary>
        public object[] StepResultValue
        {
            get
            {
                return _stepResultValue;
            }
        }

        public MsgReloadStep(int stepNum, object[] stepResultValue)
        {
            this._stepNum = stepNum;
            this._stepResultValue = stepResultValue;
        }
    }
}
