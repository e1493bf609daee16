/*
 * Wraps one dedicated OS thread of the WorkManager pool, together with the links the manager uses
 * to track it. The constructor takes an id from the manager and starts the thread immediately. The
 * thread's loop asks the manager for work, runs each work with itself as the executor, and calls
 * ThreadExit when the manager returns null. Exceptions thrown in the loop are logged and the loop
 * restarts, except that an interrupt during disposal makes the thread exit.
 */
using System;
using System.Threading;
using CaltaFen.Nep.Impl;
using CaltaFen.Nep.Impl.XLog;
using CaltaFen.Nep.Util;

namespace CaltaFen.Nep.Async.Impl
{
    /// <summary>
    /// 工作的管理类。
    /// </summary>
    sealed class WorkerThread
    {
        /// <summary>
        /// Hand-off slot: PostWork writes a work here under this object's lock, and the owning
        /// thread reads and clears it.
        /// </summary>
        internal volatile Work Todo;
        /// <summary>
        /// Link to the next thread on the manager's idle stack; null when this thread is not in the
        /// middle of that stack.
        /// </summary>
        internal volatile WorkerThread NextIdle;
        internal readonly int Xid;
        internal readonly WorkManager WorkManager;
        internal readonly Thread Thread;

        internal WorkerThread(WorkManager workManager)
        {
            if (workManager == null) { throw new ArgumentNullException("workManager"); }
            WorkManager = workManager;
            Xid = workManager.NextWorkerXId;
            // The thread is started before WorkManager adds this object to its set; Run's first
            // call blocks on the manager's lock until the add is done.
            Thread = new Thread(Run);
            // The id is formatted as four lowercase hex digits, e.g. Xid 26 gives NEP_WORKER_001a.
            Thread.Name = "NEP_WORKER_" + Xid.ToString("x4");
            Thread.Start();
        }

        void Run()
        {
            // The outer loop restarts the main loop after any logged exception, so a failing work
            // does not end the thread.
            while (true)
            {
                try
                {
                    #region main loop
                    while (true)
                    {
                        // 获取工作。
                        Work work = WorkManager.GetWorkToDo(this);
                        if (work == null)
                        {
                            WorkManager.ThreadExit(this); // 退出。
                            return;
                        }
                        // 执行工作。
                        work.Do(this);
                    }
                    #endregion
                }
                catch (ThreadAbortException ex) // ignored
                {
                    // ResetAbort cancels the pending abort so the thread keeps serving work.
                    Thread.ResetAbort();
                    XLog.Log(-1, Nep.Impl.Context.ContextKind.System, XLogType.Warning, string.Format("Abortion of thread [{0}]{1} is ignored.", Thread.ManagedThreadId, Thread.Name), ex);
                }
                catch (ThreadInterruptedException ex) // ignoerd
                {
                    // Interrupts reaching this point come from outside GetWorkToDo's own wait, for
                    // example while a work was running.
                    if (WorkManager.IsDisposing)
                    {
                        try
                        {
                            WorkManager.ThreadExit(this);
                            XLog.Log(-1, Nep.Impl.Context.ContextKind.System, XLogType.Information, string.Format("Thread [{0}]{1} exit for interrupted.", Thread.ManagedThreadId, Thread.Name), null);
                            break;
                        }
                        catch (Exception ex1)
                        {
                            XLog.Log(-1, Nep.Impl.Context.ContextKind.System, XLogType.Warning, string.Format("Interruption of thread [{0}]{1} is ignored for exception thrown by exitprocess.", Thread.ManagedThreadId, Thread.Name), ex1);
                            // If ThreadExit throws, the exit is abandoned and the loop goes back
                            // to asking the manager for work.
                            continue;
                        }
                    }
                    // Outside disposal an interrupt is only logged and the thread continues.
                    XLog.Log(-1, Nep.Impl.Context.ContextKind.System, XLogType.Warning, string.Format("Interruption of thread [{0}]{1} is ignored.", Thread.ManagedThreadId, Thread.Name), ex);
                }
                catch (Exception ex)
                {
                    // Any other exception, including one thrown by a work, is logged and the loop
                    // resumes.
                    XLog.Log(-1, Nep.Impl.Context.ContextKind.System, XLogType.Error, "[AsyncThread] 出现了未预期的异常：", ex);
                }
            }
        }
    }
}
