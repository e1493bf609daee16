/*
 * Progress message for a running operation. It holds a StepMessageType, a text shown to the user
 * and an integer step value, all set together by the only constructor and changeable afterwards
 * through the properties.
 */
namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 程序进度状态
    /// </summary>
    [System.Serializable]
    public class StepRunInfo
    {
        /// <summary>
        /// 当前程序步骤状态
        /// </summary>
        private StepMessageType _stepMessageType;
        /// <summary>
        /// 用户前台显示界面状态信息
        /// </summary>
        private string _stepMessage;
        /// <summary>
        /// 当前执行步骤值,用来懂态提示进度条的进度状态
        /// </summary>
        private int _step;

        public StepMessageType StepMessageType
        {
            get { return _stepMessageType; }
            set { _stepMessageType = value; }
        }
        public string StepMessage
        {
            get { return _stepMessage; }
            set { _stepMessage = value; }
        }

        public int Step
        {
            get { return _step; }
            set { _step = value; }
        }

        /// <summary>
        /// There is no parameterless constructor, so every instance starts with all three values
        /// supplied by the caller.
        /// </summary>
        public StepRunInfo(StepMessageType stepMessageType, string stepMessage, int step)
        {
            _stepMessageType = stepMessageType;
            _stepMessage = stepMessage;
            _step = step;
        }
    }
}
