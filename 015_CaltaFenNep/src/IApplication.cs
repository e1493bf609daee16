namespace CaltaFen.Nep
{
    /// <summary>
    /// Entry point that owns sessions, looked up by session identifier.
    /// </summary>
    public interface IApplication
    {
        /// <summary>
        /// 关闭应用程序。
        /// </summary>
        void Shutdown();
        /// <summary>
        /// 根据会话标识查找已存在的会话对象（如果存在）。
        /// </summary>
        /// <param name="sessionId">
        /// 要查找的会话对象的标识。
        /// </param>
        /// <returns>
        /// 如果找到则返回指定的会话对象；否则返回 null。
        /// </returns>
        ISession FindSession(string sessionId);
        /// <summary>
        /// 尝试创建一个会话对象，创建会话对象类型取决于指定的外部会话对象。
        /// </summary>
        /// <param name="sessionX">
        /// 外部会话对象。
        /// </param>
        /// <param name="session">
        /// 接收已创建的会话对象。
        /// </param>
        /// <returns>
        /// 如果成功则返回 true；否则返回 false。
        /// </returns>
        bool TryNewSession(ISessionX sessionX, out ISession session);
    }
}
