using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 每一个步骤的消息记录对象
    /// </summary>
    public class StepMessage
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public StepMessageType MessageType { get; set; }
        /// <summary>
        /// 消息文本
        /// </summary>
        public string MessageText { get; set; }
    }
}
