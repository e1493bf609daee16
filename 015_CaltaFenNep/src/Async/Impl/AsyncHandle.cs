/*
 * Exposes a Work as an asynchronous call handle. The non-generic handle maps the interface's
 * state, progress, exception and cancel operations onto inherited Work members. The generic handle
 * seals DoWork so that subclasses supply a result through DoWorkHavingResult. That result is kept
 * in a volatile field and returned by Result only after the work has stopped without failing or
 * being canceled.
 */
using System;
using CaltaFen.Nep.Impl;

namespace CaltaFen.Nep.Async.Impl
{
    // CaltaFen.Nep.Session (the extension class) would hide the implementation type here.
    using Session = CaltaFen.Nep.Impl.Session;
    /// <summary>
    /// 异步调用句柄，封装其调用状态并提供对异步调用的控制功能。
    /// </summary>
    abstract class AsyncHandle : Work, IAsyncHandle
    {
        #region 构造函数

        /// <summary>
        /// 构造异步调用句柄实例。
        /// </summary>
        /// <param name="session">应用会话实例。</param>
        /// <param name="simpleMap">简单映射。</param>
        protected AsyncHandle(Session session, SimpleMap simpleMap)
            : base(session, simpleMap)
        {
        }

        #endregion

        #region IAsyncHandle 成员

        /// <summary>
        /// 得到异步调用工作当前状态。
        /// </summary>
        public AsyncState State { get { return WorkState; } }

        /// <summary>
        /// 得到异步调用工作当前进度。
        /// </summary>
        public float Progress { get { return CurrentProgress; } }

        /// <summary>
        /// 得到异步调用中出现的异常。
        /// </summary>
        public Exception Exception { get { return WorkExceptions; } }

        /// <summary>
        /// 取消异步调用工作。
        /// </summary>
        new public void Cancel() { base.Cancel(); }

        /// <summary>
        /// 判断异步调用是否已经停止。
        /// </summary>
        public Boolean IsStopped { get { return WorkState.IsStopped; } }

        #endregion
    }

    /// <summary>
    /// Subclasses implement DoWorkHavingResult, and its return value becomes Result once the work
    /// finishes normally.
    /// </summary>
    abstract class AsyncHandle<TResult> : AsyncHandle, IAsyncHandle<TResult>
    {
        // 异步调用工作执行结果。
        private volatile Object _result;

        #region 构造函数

        /// <summary>
        /// 构造异步调用句柄实例。
        /// </summary>
        /// <param name="session">应用会话实例。</param>
        /// <param name="simpleMap">简单映射。</param>
        protected AsyncHandle(Session session,
            SimpleMap simpleMap)
            : base(session, simpleMap)
        {
        }

        #endregion

        #region 父类重写成员

        /// <summary>
        /// 异步调用工作执行方法。
        /// </summary>
        protected override sealed void DoWork(IContext context)
        {
            // The result is stored as Object in a volatile field so that a reader on another
            // thread sees the value the worker wrote.
            _result = DoWorkHavingResult(context);
        }

        #endregion

        #region IAsyncHandle<T> 成员

        /// <summary>
        /// 获取异步调用结果，如果工作尚未结束或者发生异常则引发异常。
        /// </summary>
        public TResult Result
        {
            get
            {
                // State is read once into a local so that every check below tests the same
                // snapshot, even if the work changes state concurrently.
                AsyncState state = WorkState;

                if (!state.IsStopped)
                    throw new IllegalStateException("异步调用工作执行过程尚未结束");

                // Error is checked before Canceled, so a failed call rethrows its stored exception
                // instead of returning a value.
                if (state == AsyncState.Error)
                    throw WorkExceptions;

                if (state == AsyncState.Canceled)
                    throw new WorkCanceledException();

                // This is reached only for a stopped state other than Error or Canceled, and the
                // cast returns what DoWorkHavingResult stored.
                return (TResult)_result;
            }
        }

        #endregion

        protected abstract TResult DoWorkHavingResult(IContext context);
    }
}
