using System;

namespace CaltaFen.Nep.Async
{
    /// <summary>
    /// 异步操作句柄。
    /// </summary>
    public interface IAsyncHandle
    {
        /// <summary>
        /// 获取异步操作状态。
        /// </summary>
        AsyncState State { get; }
        /// <summary>
        /// 获取异步操作进度。
        /// </summary>
        float Progress { get; }
        /// <summary>
        /// 获取异常信息，如果有的话。
        /// 注：如果是非正常结束（比如状态为 <see cref="F:CaltaFen.Nep.Async.EAsyncState.Error">Error</see>）
        /// 那么应该有值。
        /// </summary>
        Exception Exception { get; }
        /// <summary>
        /// 获取一个值，表示异步操作是否已停止，停止原因可以是由于外部请求
        /// （请参阅 <see cref="M:CaltaFen.Nep.Impl.AsyncContext.Cancel">Cancel()</see>），也可以是
        /// 异步操作本身因素导致已经执行完成。
        /// </summary>
        bool IsStopped { get; }
        /// <summary>
        /// 取消当前异步操作，如果异步操作已经执行完成则忽略取消请求。
        /// </summary>
        void Cancel();
    }
    /// <summary>
    /// 异步操作句柄，带泛型。
    /// </summary>
    /// <typeparam name="TResult">
    /// 异步操作执行完成后返回的值的类型。
    /// </typeparam>
    public interface IAsyncHandle<out TResult> : IAsyncHandle
    {
        /// <summary>
        /// 获取异步操作的返回结果值。
        /// 注：如果当前异步操作未完成，则应返回默认值。
        /// </summary>
        TResult Result { get; }
    }
}
