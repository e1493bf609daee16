namespace CaltaFen.ROL.UI.Model
{
    /// <summary>
    /// 模型登记的消息接收方法：域中有模型发送 TMessage 类型的消息时被调用；sender 是发送消息的模型
    /// （从域外发送时为 null）。
    /// </summary>
    public delegate void MessageListener<in TMessage>(object sender, TMessage message);
}
