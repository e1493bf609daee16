namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 引擎模型按消息名登记的消息接收方法：sender 是发送消息的模型的实例名，message 是消息。
    /// </summary>
    public delegate void MessageListener(string sender, object message);
}
