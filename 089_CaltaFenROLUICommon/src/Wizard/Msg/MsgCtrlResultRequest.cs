/*
 * Asks the control of the given step for its result; the step number is fixed at construction.
 */
namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgCtrlResultRequest
    {
        private int _stepNum;

        public int StepNum
        {
            get
            {
                return _stepNum;
            }
        }

        public MsgCtrlResultRequest(int stepNum)
        {
            this._stepNum = stepNum;
        }
    }
}
