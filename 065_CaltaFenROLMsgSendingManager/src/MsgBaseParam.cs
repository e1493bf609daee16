using System.Collections.Generic;

namespace CaltaFen.ROL.MsgSendingManager
{
    /// <summary>
    /// Settings shared by one send call. The constructor sets every string to empty and every ID to
    /// 0, so the checks for 0 and for empty values elsewhere work without null checks.
    /// </summary>
    public class MsgBaseParam
    {
        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// 消息标题，辅助人员识别消息
        /// </summary>
        public string MsgTitle { get; set; }

        /// <summary>
        /// 发送人员信息
        /// </summary>
        public int CurrentUserId { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 时期
        /// </summary>
        public string Peroid { get; set; }

        /// <summary>
        /// 时间ID
        /// </summary>
        public string DataArea { get; set; }

        /// <summary>
        /// 扩展参数，用于根据需求自定义添加扩展其他所需字段，通过在MsgSendingParam添加同名属性可数据传输
        /// </summary>
        public Dictionary<string, string> ExtParam { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public MsgBaseParam()
        {
            ModuleName = MsgTitle = Peroid = DataArea = string.Empty;
            CurrentUserId = TaskId = 0;
            ExtParam = new Dictionary<string, string>();
        }

    }
}
