namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 模型登记的消息接收方法：域中有模型发送 TMessage 类型的消息时被调用。
    /// </summary>
    public delegate void MessageListener<in TMessage>(TMessage message);

    /// <summary>
    /// 按消息类型名登记的消息接收方法。
    /// </summary>
    public delegate void MessageListener(object message);
}
