namespace CaltaFen.Nep
{
    /// <summary>
    /// 表示一个会话对象。
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// 获取会话对象标识符。
        /// </summary>
        string SessionId { get; }

        /// <summary>
        /// 获取当前会话对象所属应用程序对象。
        /// </summary>
        IApplication Application { get; }

        /// <summary>
        /// 创建一个执行环境。
        /// </summary>
        /// <param name="disposerMask">
        /// 如果该参数不为 <see cref="F:CaltaFen.Nep.Impl.Context.DISPOSER_MASK_COMMIT_OR_ROLLBACK_TRANSACTION">全0</see>
        /// 那么返回的环境将忽略“释放环境”时对事务的处理。
        /// </param>
        /// <returns>
        /// 执行环境对象。
        /// </returns>
        IContext NewContext(out int disposerMask);

        /// <summary>
        /// 废弃并清理已有的会话对象。
        /// </summary>
        void Abandon();
    }
}
