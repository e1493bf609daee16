/*
 * The wizard's request for one step's result. StepForm handles it only when the step number
 * matches and then forwards it to the step's control.
 */
namespace CaltaFen.ROL.UI.Common.Wizard.Msg
{
    public class MsgStepResultRequest
    {
        private int _stepNum;

        public int StepNum
        {
            get
            {
                return _stepNum;
            }
            set 
            {
                _stepNum = value;
            }
        }

        /// <summary>
        /// 接受 Wizard 请求结果的消息
        /// </summary>
        /// <param name="stepNum">步骤序号</param>
        public MsgStepResultRequest(int stepNum)
        {
            this._stepNum = stepNum;
        }
    }
}
