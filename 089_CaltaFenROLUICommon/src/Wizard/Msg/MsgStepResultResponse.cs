/*
 * Step form's reply to the wizard, carrying the step number, the result and a validation message.
 * A null result with a message means the step failed, as when CustomEntityStep has no entity keys.
 * StepForm sets the result only after its own ValidationResult has run, and that method's text
 * goes into the message.
 */
namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgStepResultResponse
    {
        private int _stepNum;
        private object _stepResult;
        private string _validationErrorMsg;

        public int StepNum
        {
            get
            {
                return _stepNum;
            }
            set
            {
                this._stepNum = value;
            }
        }

        public object StepResult
        {
            get
            {
                return this._stepResult;
            }
            set
            {
                this._stepResult = value;
            }
        }

        public string ValidationErrorMsg
        {
            get
            {
                return _validationErrorMsg;
            }
            set
            {
                _validationErrorMsg = value;
            }
        }

        public MsgStepResultResponse(int stepNum, object result, string validationErrorMsg) 
        {
            this.StepNum = stepNum;
            
            this.StepResult = result;
            
            this.ValidationErrorMsg = validationErrorMsg;
        }
    }
}
