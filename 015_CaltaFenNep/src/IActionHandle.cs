namespace CaltaFen.Nep
{
    /// <summary>
    /// 表示一个操作句柄。
    /// </summary>
    public interface IActionHandle
    {
        /// <summary>
        /// 执行当前句柄所承载的操作。
        /// </summary>
        /// <param name="context">
        /// 执行操作的环境。
        /// </param>
        void DoAction(IContext context);
    }
}
