namespace CaltaFen.Nep.Async
{
    /// <summary>
    /// Values are grouped by range: below 0x10 is before running, 0x11 to 0x18 is active, and 0x80
    /// and above are final states.
    /// </summary>
    public enum EAsyncState: byte
    {
        /// <summary>
        /// 状态未知。
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 正在初始化。
        /// </summary>
        Initializing = 1,
        /// <summary>
        /// 正在提交异步操作。
        /// </summary>
        Posting = 2,
        /// <summary>
        /// 当前任务位于任务队列中，并等待被分配线程资源以开始运行。
        /// </summary>
        Queuing = 3,
        /// <summary>
        /// 异步操作已开始执行（注意：也可能已经结束，即 <see cref="P:CaltaFen.Nep.Impl.AsyncContext.State">状态</see>
        /// 的取值可以为 <see cref="F:CaltaFen.Nep.Async.EAsyncState.Completed">Completed</see>）。
        /// 对于耗时操作请向 <see cref="F:CaltaFen.Nep.Impl.AsyncContext.Progress">进度</see> 中报告进度。
        /// </summary>
        Running = 0x11,    //17
        /// <summary>
        /// 请求对异步操作的取消操作已被接受并且正在处于最终取消阶段。
        /// </summary>
        Canceling = 0x18,   //24
        /// <summary>
        /// 异步操作执行过程中出现的错误，具体错误信息通过 <see cref="P:CaltaFen.Nep.Impl.AsyncContext.Exception">异常</see> 获取。
        /// </summary>
        Error = 0x80,   //128
        /// <summary>
        /// 异步操作被取消。
        /// </summary>
        Canceled = 0x88,   //136
        /// <summary>
        /// 异步操作已执行完成。
        /// </summary>
        Completed = 0x8f    //143
    }
}
