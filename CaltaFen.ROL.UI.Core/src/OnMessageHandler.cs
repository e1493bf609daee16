namespace CaltaFen.ROL.UI.Core
{
    /// <summary>
    /// 处理消息的方法（发送消息的模型的实例名，消息），用来构造 MessageListener。
    /// </summary>
    public delegate void OnMessageHandler(string sender, object message);
}
