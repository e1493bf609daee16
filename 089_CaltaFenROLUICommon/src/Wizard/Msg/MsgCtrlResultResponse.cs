/*
 * Control's answer to a result request, carrying the step number, the result object and a
 * validation message. A non-empty message means failure.
 */
namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgCtrlResultResponse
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

        /// <summary>
        /// Null whenever the control's check or submission failed, as TaskSelectForWizard sends it.
        /// </summary>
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

        /// <summary>
        /// 下一步骤控件返回操作结果
        /// </summary>
        /// <param name="stepNum">步骤编号</param>
        /// <param name="result">返回结果数组下标和Wizard表达式结果数组下标相对应</param>
        public MsgCtrlResultResponse(int stepNum, object result, string validationErrorMsg)
        {
            // StepForm passes the result on only when the message is empty. When a message is
            // present it replies with a null result, even if a result was given here.
            this.StepNum = stepNum;
            this.StepResult = result;
            this.ValidationErrorMsg = validationErrorMsg;
        }
    }
}
