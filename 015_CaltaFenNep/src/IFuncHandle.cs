namespace CaltaFen.Nep
{
    /// <summary>
    /// 表示一个函数句柄。
    /// </summary>
    /// <typeparam name="TResult">
    /// 函数返回参数类型。
    /// </typeparam>
    public interface IFuncHandle<out TResult>
    {
        /// <summary>
        /// 执行当前句柄所承载的函数。
        /// </summary>
        /// <param name="context">
        /// 执行函数的环境。
        /// </param>
        /// <returns>
        /// 执行函数后返回的结果值。
        /// </returns>
        TResult DoFunc(IContext context);
    }
}
