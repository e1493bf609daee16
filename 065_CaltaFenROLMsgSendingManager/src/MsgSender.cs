using CaltaFen.Nep;
using System.Collections.Generic;

namespace CaltaFen.ROL.MsgSendingManager
{
    /// <summary>
    /// 消息发送器
    /// </summary>
    public abstract class MsgSender
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public MsgSendingType SendingType { get; set; }

        /// <summary>
        /// 获取发送器名字
        /// </summary>
        /// <returns></returns>
        public abstract string GetSenderName();

        /// <summary>
        /// 根据配置读取方法和配置读取逻辑直接获取该发送器的配置
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public abstract Dictionary<string, string> GetMsgConfig(IContext context);

        /// <summary>
        /// 发送消息抽象方法
        /// </summary>
        /// <param name="context">NEP的上下文</param>
        /// <param name="msgList">发送对象和消息内容</param>
        /// <param name="msgBaseParam">消息发送基本参数</param>
        /// <param name="message">如果失败，返回异常信息</param>
        /// <returns></returns>
        public abstract bool SendMsg(IContext context, List<KeyValuePair<int, string>> msgList, MsgBaseParam msgBaseParam, out string message);
    }
}
