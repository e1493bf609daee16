/*
 * Attribute that tags an extension with a sending type and the sender class to create.
 * MsgSendingManager.Register reads both values and rejects an exact repeat of the pair.
 */
using CaltaFen.Framework.Asm;
using System;

namespace CaltaFen.ROL.MsgSendingManager
{
    public class MsgSenderRegister : ExtensionAttribute
    {
        /// <summary>
        /// 消息发送类型
        /// </summary>
        public MsgSendingType MsgType { get; set; }

        /// <summary>
        /// 消息发送类型类型
        /// </summary>
        public Type SenderType { get; set; }

        /// <summary>
        /// 初始化消息发送类型属性
        /// </summary>
        /// <param name="sendingType">消息发送类型</param>
        /// <param name="type">消息发送类型类型</param>
        public MsgSenderRegister(MsgSendingType sendingType, Type type)
        {
            this.MsgType = sendingType;
            this.SenderType = type;
        }
    }
}
