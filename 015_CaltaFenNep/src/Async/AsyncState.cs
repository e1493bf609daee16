/*
 * Models the eight states of an asynchronous work item as singleton objects, so that code can
 * compare states by reference, as Work does with ReferenceEquals and Interlocked.CompareExchange.
 * Each singleton carries its EAsyncState value and two flags: stopped is set for Error, Canceled
 * and Completed, and started is set for Running, Canceling, Error, Canceled and Completed. The
 * constructor is private, so only the nested subclasses can derive, and each of them is
 * instantiated once in a static field. EAsyncStateExtensions.Instance maps an enum value back to
 * its singleton.
 */
namespace CaltaFen.Nep.Async
{
    /// <summary>
    /// Gives EAsyncState an Instance() extension, so an enum value can be turned back into the
    /// singleton that reference comparisons expect.
    /// </summary>
    public static class EAsyncStateExtensions
    {
        /// <summary>
        /// 根据枚举值获取异步类的实例。
        /// </summary>
        /// <param name="eAsyncState">异步状态枚举值。</param>
        /// <returns>指定的枚举相关联的异步类的实例。</returns>
        public static AsyncState Instance(this EAsyncState eAsyncState)
        {
            // Each defined enum value maps to its shared instance; any other value, such as a cast
            // integer, reaches the default branch.
            switch (eAsyncState)
            {
                case EAsyncState.Running:
                    return AsyncState.Running;
                case EAsyncState.Completed:
                    return AsyncState.Completed;
                case EAsyncState.Queuing:
                    return AsyncState.Queuing;
                case EAsyncState.Error:
                    return AsyncState.Error;
                case EAsyncState.Posting:
                    return AsyncState.Posting;
                case EAsyncState.Initializing:
                    return AsyncState.Initializing;
                case EAsyncState.Canceling:
                    return AsyncState.Canceling;
                case EAsyncState.Canceled:
                    return AsyncState.Canceled;
                default:
                    // Throwing here keeps callers from ever receiving a null state.
                    throw new IllegalStateException("无法识别的异步状态值：" + eAsyncState);
            }
        }
    }

    /// <summary>
    /// 异步状态。
    /// </summary>
    public abstract class AsyncState
    {
        /// <summary>
        /// 初始中。
        /// </summary>
        public static readonly AsyncState Initializing = new EInitializing();

        /// <summary>
        /// 提交过程中。
        /// </summary>
        public static readonly AsyncState Posting = new EPosting();

        /// <summary>
        /// 已经提交到执行队列中等待被调度执行。
        /// 已经提交到异步执行队列，但是异步工作池没有足够的线程供新加到此异步执行队列，处在等待状态中。
        /// </summary>
        public static readonly AsyncState Queuing = new EQueuing();

        /// <summary>
        /// 正在执行中。
        /// </summary>
        public static readonly AsyncState Running = new ERunning();

        /// <summary>
        /// 取消过程中。
        /// </summary>
        public static readonly AsyncState Canceling = new ECanceling();

        /// <summary>
        /// 出现错误。
        /// </summary>
        public static readonly AsyncState Error = new EError();

        /// <summary>
        /// 已被取消。
        /// </summary>
        public static readonly AsyncState Canceled = new ECanceled();

        /// <summary>
        /// 处理完成。
        /// </summary>
        public static readonly AsyncState Completed = new ECompleted();

        /// <summary>
        /// 状态值。
        /// </summary>
        private readonly EAsyncState _value;

        /// <summary>
        /// 是否处在已停止的状态。
        /// </summary>
        private readonly bool _stopped;

        /// <summary>
        /// 是否已经开始。
        /// </summary>
        private readonly bool _started;

        /// <summary>
        /// 构造异步状态。
        /// </summary>
        /// <param name="value">状态码。</param>
        /// <param name="stopped">是否处在已停止的状态。</param>
        /// <param name="started">是否已经开始。</param>
        private AsyncState(EAsyncState value, bool stopped, bool started)
        {
            // The flags are fixed per subclass and never change, which is why one shared instance
            // per state is enough.
            _value = value;
            _stopped = stopped;
            _started = started;
        }

        /// <summary>
        /// 获取状态值。
        /// </summary>
        /// <value>状态值。</value>
        public EAsyncState Value
        {
            // Work switches on this value in Cancel while still comparing the state objects
            // themselves by reference elsewhere.
            get { return _value; }
        }

        /// <summary>
        /// 是否处在已停止的状态。
        /// </summary>
        public bool IsStopped
        {
            // True for Error, Canceled and Completed; Work.TryWaitToStop stops waiting as soon as
            // the state reports this.
            get { return _stopped; }
        }

        /// <summary>
        /// Work.CurrentProgress returns 0 while this is false, that is, in Initializing, Posting or
        /// Queuing.
        /// </summary>
        internal bool IsStarted
        {
            get { return _started; }
        }

        /// <summary>
        /// 初始化阶段。
        /// </summary>
        private class EInitializing : AsyncState
        {
            /// <summary>
            /// 创建状态对象。
            /// </summary>
            public EInitializing()
                : base(EAsyncState.Initializing, false, false)
            { }
        }

        /// <summary>
        /// 提交中。
        /// </summary>
        private class EPosting : AsyncState
        {
            /// <summary>
            /// 创建状态对象。
            /// </summary>
            public EPosting()
                : base(EAsyncState.Posting, false, false)
            { }
        }

        /// <summary>
        /// 排队中。
        /// </summary>
        private class EQueuing : AsyncState
        {
            /// <summary>
            /// 创建状态对象。
            /// </summary>
            public EQueuing()
                : base(EAsyncState.Queuing, false, false)
            { }
        }

        /// <summary>
        /// 正在执行。
        /// </summary>
        private class ERunning : AsyncState
        {
            /// <summary>
            /// 创建状态对象。
            /// </summary>
            public ERunning()
                : base(EAsyncState.Running, false, true)
            { }
        }

        /// <summary>
        /// 取消过程中。
        /// </summary>
        private class ECanceling : AsyncState
        {
            /// <summary>
            /// 创建状态对象。
            /// </summary>
            public ECanceling()
                : base(EAsyncState.Canceling, false, true)
            { }
        }

        /// <summary>
        /// 错误。
        /// </summary>
        private class EError : AsyncState
        {
            /// <summary>
            /// 创建状态对象。
            /// </summary>
            public EError()
                : base(EAsyncState.Error, true, true)
            { }
        }

        /// <summary>
        /// 已取消。
        /// </summary>
        private class ECanceled : AsyncState
        {
            /// <summary>
            /// 创建状态对象。
            /// </summary>
            public ECanceled()
                : base(EAsyncState.Canceled, true, true)
            { }
        }

        /// <summary>
        /// 完成。
        /// </summary>
        private class ECompleted : AsyncState
        {
            /// <summary>
            /// 创建状态对象。
            /// </summary>
            public ECompleted()
                : base(EAsyncState.Completed, true, true)
            { }
        }
    }
}
