using System;

namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 在域中登记的一个消息接收方法；Dispose 后不再接收消息。
    /// </summary>
    public interface IMessageHandler<TMessage> : IDisposable
    {
        /// <summary>登记的接收方法。</summary>
        MessageListener<TMessage> Listener { get; }
    }
}
