namespace CaltaFen.Nep
{
    /// <summary>
    /// 外部会话对象，一般是对具体的 HttpSessionState 对象的包装，
    /// 当然也可以包装自己的对象以实现其他类型。
    /// </summary>
    public interface ISessionX
    {
        /// <summary>
        /// 从会话状态集合中移除所有对象，并取消当前会话。
        /// </summary>
        void Abandon();

        /// <summary>
        /// 获取会话对象的标识符。
        /// </summary>
        string SessionId { get; }

        /// <summary>
        /// 获取或设置超时时长（单位：分）。
        /// </summary>
        int Timeout { get; }
    }
}
