/*
 * Runs one asynchronous unit of work on a worker thread inside its own context, and tracks its
 * lifecycle through the shared AsyncState singletons. The state is switched with
 * Interlocked.CompareExchange, so a concurrent cancel and start cannot both succeed. The owner
 * moves the work from Initializing to Posting and Queuing; Do claims it for one WorkerThread, sets
 * Running, opens an AsyncWorker context and calls the subclass's DoWork. Cancel turns a queued
 * work straight into Canceled, or marks a running one Canceling, interrupts its thread and waits
 * for Do's finally block to report the cancel finished. _syncLock wakes TryWaitToStop waiters when
 * the work stops, and Lock4Canceling hands cancel completion back to the canceling thread.
 */
using System;
using System.Threading;

using CaltaFen.Nep.Impl;

using UContext = CaltaFen.Nep.Impl.Context;
using XLog = CaltaFen.Nep.Impl.XLog;

namespace CaltaFen.Nep.Async.Impl
{
    // CaltaFen.Nep.Session (the extension class) would hide the implementation type here.
    using Session = CaltaFen.Nep.Impl.Session;
    internal abstract class Work
    {
        /// <summary>
        /// Link to another Work; nothing in this class reads or writes it.
        /// </summary>
        internal volatile Work Next;

        protected Work(Session session, SimpleMap simpleMap)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // Every work starts in Initializing, and Cancel rejects that state, so a work must be
            // posted before it can be canceled.
            _state = AsyncState.Initializing;
            _session = session;
            _simpleMap = simpleMap;
        }

        #region -- 状态切换与处理
        internal void Posting()
        {
            _state = AsyncState.Posting;
        }

        internal void Queuing()
        {
            _state = AsyncState.Queuing;
        }

        protected internal AsyncState WorkState
        {
            get { return _state; }
        }

        /// <summary>
        /// Only Posting or Queuing may become Running. Each compare-exchange succeeds only if no
        /// other thread changed the state first; any other state, such as Canceled set by
        /// CancelQueuing, returns false so that Do skips the work.
        /// </summary>
        private bool SetRunning()
        {
            if (ReferenceEquals(_state, AsyncState.Posting))
            {// 排队之前被取消。    
                return ReferenceEquals(Interlocked.CompareExchange(ref _state, AsyncState.Running,
                    AsyncState.Posting), AsyncState.Posting);
            }

            return (ReferenceEquals(_state, AsyncState.Queuing)
                && ReferenceEquals(Interlocked.CompareExchange(ref _state, AsyncState.Running,
                    AsyncState.Queuing), AsyncState.Queuing)
            );
        }
        #endregion

        #region -- 取消作业
        private bool CancelQueuing()
        {
            // Succeeds only while the work is still Queuing, so a work a worker has just moved to
            // Running is left for CancelRunning; waiters on _syncLock are woken because Canceled
            // counts as stopped.
            if (ReferenceEquals(Interlocked.CompareExchange(ref _state, AsyncState.Canceled,
                AsyncState.Queuing), AsyncState.Queuing))
            {
                lock (_syncLock)
                {
                    Monitor.PulseAll(_syncLock);
                }
                return true;
            }
            return false;
        }

        private object Lock4Canceling
        {
            get
            {
                // Created lazily; if two threads race, the compare-exchange keeps the first object
                // and both then read that same one.
                if (_lock4Canceling == null)
                {
                    Interlocked.CompareExchange(ref _lock4Canceling, new object(), null);
                }
                return _lock4Canceling;
            }
        }

        private bool CancelRunning()
        {
            // Only the thread whose compare-exchange moves Running to Canceling carries out the
            // cancel.
            if (ReferenceEquals(Interlocked.CompareExchange(ref _state,
                        AsyncState.Canceling, AsyncState.Running),
                AsyncState.Running))
            {
                WorkerThread worker = _worker;
                if (worker != null)
                {
                    // Interrupt makes a blocking wait or sleep in DoWork throw
                    // ThreadInterruptedException, which Do treats as the end of the cancel;
                    // WaitCanceling then blocks until Do has cleaned up.
                    worker.Thread.Interrupt();
                    WaitCanceling();
                }
                // Moves to Canceled only if the state is still Canceling, then wakes the threads
                // waiting for the work to stop.
                Interlocked.CompareExchange(ref _state, AsyncState.Canceled, AsyncState.Canceling);
                lock (_syncLock)
                {
                    Monitor.PulseAll(_syncLock);
                }
                return true;
            }
            return false;
        }

        private void WaitCanceling()
        {
            lock (Lock4Canceling)
            {
                // Waits in 100 ms slices and rechecks both conditions, until Do sets
                // _isCancelFinished or the state leaves Canceling.
                while (ReferenceEquals(_state, AsyncState.Canceling) && !_isCancelFinished)
                {
                    Monitor.Wait(Lock4Canceling, 100);
                }
            }
        }

        internal void Cancel()
        {
            // Loops because a failed compare-exchange in CancelQueuing or CancelRunning means the
            // state moved in between; the next pass handles the new state, so a Queuing work that
            // just became Running is canceled as a running one.
            while (true)
            {
                switch (_state.Value)
                {
                    case EAsyncState.Canceling:
                        WaitCanceling();
                        return;
                    case EAsyncState.Completed:
                    case EAsyncState.Canceled:
                    case EAsyncState.Error:
                        // 已经结束，不需要再取消。
                        return;
                    // Canceling a work that has not been queued yet is treated as a caller error.
                    case EAsyncState.Posting:
                        throw new IllegalStateException("异步任务处在不合理的状态："
                            + EAsyncState.Posting);
                    case EAsyncState.Initializing:
                        throw new IllegalStateException("异步任务处在不合理的状态："
                            + EAsyncState.Initializing);
                    case EAsyncState.Queuing:
                        if (CancelQueuing())
                        {
                            return;
                        }
                        break;
                    case EAsyncState.Running:
                        if (CancelRunning())
                        {
                            return;
                        }
                        break;
                    default:
                        throw new IllegalStateException("异步任务处在无法识别的状态："
                            + _state.Value);
                }
            }
        }
        #endregion

        #region -- 等待停止

        /// <summary>
        /// 延时等待任务结束，时间为指定的毫秒数。
        /// </summary>
        /// <param name="millisecondsTimeout">
        /// 要等待的毫秒数，如果该值为 -1，则无限期等待。
        /// </param>
        /// <returns>如果在指定的时间内任务结束了，则返回 true，否则返回 false。</returns>
        internal bool TryWaitToStop(int millisecondsTimeout)
        {
            if (_state.IsStopped)
            {
                return true;
            }
            long ticksToExit;
            int waitTime;
            // One millisecond is 10000 ticks. With -1 the wait wakes every 60000 ms and gives up
            // after 3600000 ms with TimeoutException; with 500 the deadline is now plus 5,000,000
            // ticks and each wait lasts up to 500 ms.
            if (millisecondsTimeout == -1)
            {
                waitTime = WaitTimeOnInfinite;
                ticksToExit = DateTime.UtcNow.Ticks + TimeoutOnInfinite * 10000;
            }
            else
            {
                waitTime = millisecondsTimeout;
                // The long literal keeps the product from overflowing int for large timeouts; a
                // negative value other than -1 puts the deadline in the past, so the loop returns
                // false at once unless the work has already stopped.
                ticksToExit = DateTime.UtcNow.Ticks + waitTime * 10000L;
            }
            lock (_syncLock)
            {
                while (!_state.IsStopped)
                {
                    if (DateTime.UtcNow.Ticks >= ticksToExit)
                    {
                        if (millisecondsTimeout == -1)
                        {// 超时了
                            throw new TimeoutException("等待时间过长，已超过了一个小时");
                        }
                        else
                        {// 就是延时等待
                            return false;
                        }
                    }
                    // The state is rechecked after every pulse or timed-out slice.
                    Monitor.Wait(_syncLock, waitTime);
                }
                return true;
            }
        }

        private readonly Object _syncLock = new Object();
        #endregion

        /// <summary>
        /// Thread-local and set only while Do runs on this thread, so Asyncs.IsCurrentInterrupted
        /// sees the work of the calling thread.
        /// </summary>
        [ThreadStatic] private static volatile Work _current;

        internal static Work Current
        {
            get { return _current; }
        }

        /// <summary>
        /// 执行任务。
        /// </summary>
        /// <param name="workerThread">工作线程。</param>
        /// <exception cref="ArgumentNullException">参数为空引用。</exception>
        internal void Do(WorkerThread workerThread)
        {
            if (workerThread == null)
            {
                throw new ArgumentNullException("workerThread");
            }
            // Claiming _worker first means a second thread calling Do on the same work returns
            // without running it.
            if (Interlocked.CompareExchange(ref _worker, workerThread, null) != null)
            {// 有别的线程在执行此工作了
                return;
            }
            if (!SetRunning())
            {// 排队之前被取消。
                return;
            }
            _current = this;
            UContext context = null;
            int contextStatus = 0;
            try
            {
                context = _session.NewContext(UContext.ContextKind.AsyncWorker, _simpleMap, out contextStatus);
                // Publishing the context lets CurrentProgress read live progress while DoWork
                // runs.
                _context = context;
                DoWork(context);
                _state = AsyncState.Completed;
            }
            catch (ThreadAbortException e)
            {
                this.CatchException(context, e);
                _state = AsyncState.Error;
            }
            catch (ThreadInterruptedException e)
            {
                // An interrupt that Cancel did not cause is recorded as an error and rethrown; an
                // interrupt caused by Cancel is marked on the context and ends the work quietly.
                if (!ReferenceEquals(_state, AsyncState.Canceling))
                {// 唤醒了，自然结束。
                    this.CatchException(context, e);
                    _state = AsyncState.Error;
                    throw;
                }
                if (context != null)
                {
                    context.MarkException(e);
                }
                _isCancelFinished = true;
            }
            catch (Exception e)
            {
                this.CatchException(context, e);
                _state = AsyncState.Error;
            }
            finally
            {
                if (context != null)
                {
                    // Progress at stop is 1.0 on success, the negated live progress on failure
                    // (0.4 done gives -0.4), and 0 when canceled, so the sign separates failure
                    // from success.
                    if (!ReferenceEquals(_state, AsyncState.Canceling))
                    {
                        if (_exception == null)
                        {
                            _progressAtStop = 1.0f;
                        }
                        else
                        {
                            _progressAtStop = -context.Progress;
                        }
                    }
                    else
                    {
                        _progressAtStop = 0f;
                    }
                    try
                    {
                        // Dispose failures are swallowed, and _context is cleared only when
                        // Dispose succeeds.
                        context.Dispose(contextStatus, _exception);
                        _context = null;
                    }
                    catch { }
                }
                // Wakes TryWaitToStop waiters; for a canceled work the final Canceled state is set
                // afterwards by CancelRunning, which pulses again.
                lock (_syncLock)
                {
                    Monitor.PulseAll(_syncLock);
                }
                _worker = null;
                if (ReferenceEquals(_state, AsyncState.Canceling))
                {
                    lock (Lock4Canceling)
                    {
                        // Releases the thread blocked in WaitCanceling inside CancelRunning.
                        _isCancelFinished = true;
                        Monitor.PulseAll(Lock4Canceling);
                    }
                }

                _current = null;
            }
        }

        protected abstract void DoWork(IContext context);

        protected float CurrentProgress
        {
            get
            {
                // Returns 0 before the work has started, the live context progress while it runs,
                // and the value saved at stop afterwards.
                if (!_state.IsStarted)
                {
                    return 0f;
                }
                UContext context = _context;
                if (context != null)
                {
                    return context.Progress;
                }
                return _progressAtStop;
            }
        }

        private readonly Session _session;
#pragma warning disable 649
        private readonly SimpleMap _simpleMap;
#pragma warning restore 649
        private volatile AsyncState _state;
        private volatile object _lock4Canceling;
        private volatile Boolean _isCancelFinished;
        private volatile WorkerThread _worker;
        private volatile UContext _context;
        private volatile float _progressAtStop;
        private volatile Exception _exception;

        #region -- 异常处理
        /// <summary>
        /// The first exception is wrapped in AsyncWorkException. Each later one is combined with
        /// the earlier ones in a MultiInnersException and logged as an error, under the context's
        /// id and kind, or under -1 and System when there is no context.
        /// </summary>
        private void CatchException(UContext context, Exception exception)
        {
            Exception excetionOnLast = _exception;
            if (excetionOnLast == null)
            {
                _exception = new AsyncWorkException("异步任务执行过程出现异常。", exception);
            }
            else
            {
                MultiInnersException exceptions = excetionOnLast as MultiInnersException;
                if (exceptions == null)
                {
                    exceptions = new MultiInnersException("Assertion Error");
                    exceptions.Add(excetionOnLast);
                    _exception = exceptions;
                }
                exceptions.Add(exception);
                if (context != null)
                {
                    XLog.XLog.Log(context.XId, context.TheContextKind,
                        XLog.XLogType.Error, "[AsyncWork.AssertionError] 捕获到了多于一个的异常：", exceptions);
                }
                else
                {
                    XLog.XLog.Log(-1L, UContext.ContextKind.System,
                        XLog.XLogType.Error, "[AsyncWork.AssertionError] 捕获到了多于一个的异常：", exceptions);
                }
            }
        }

        protected Exception WorkExceptions
        {
            get { return _exception; }
        }
        #endregion

        /// <summary>
        /// Wait slice and total limit, in milliseconds, that TryWaitToStop uses when given -1.
        /// </summary>
        private const int WaitTimeOnInfinite = 60000;
        private const long TimeoutOnInfinite = 3600000L;
    }
}
