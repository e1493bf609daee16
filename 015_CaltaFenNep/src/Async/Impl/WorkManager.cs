using System;
using System.Collections.Generic;
using System.Threading;
using CaltaFen.Nep.Impl;
using CaltaFen.Nep.Impl.XLog;
using CaltaFen.Nep.Util;

namespace CaltaFen.Nep.Async.Impl
{
    sealed class WorkManager : IDisposable
    {
        /// <summary>
        /// Twice the processor count, e.g. 4 logical processors gives a cap of 8 threads.
        /// </summary>
        internal static readonly int DefaultMaxThreadCount = Environment.ProcessorCount * 2;
        internal const int DefaultMinIdleThreadCount = 2;
        /// <summary>
        /// 60 × 60 × 1000 = 3,600,000 ms, i.e. one hour of idleness before a surplus thread may
        /// exit.
        /// </summary>
        internal const int DefaultMaxIdleMilliseconds = 60 * 60 * 1000;
        
        readonly object _syncRoot = new object();
        volatile int _maxThreadCount = DefaultMaxThreadCount;
        volatile int _minIdleThreadCount = DefaultMinIdleThreadCount;
        volatile int _maxIdleMilliseconds = DefaultMaxIdleMilliseconds;
        readonly HashSet<WorkerThread> _threads = new HashSet<WorkerThread>();
        /// <summary>
        /// Points at the last queued work; tail.Next is the head, so both ends are reached from one
        /// field and an empty queue is null.
        /// </summary>
        volatile Work _todoWorksTail;
        /// <summary>
        /// Head of a stack of idle threads linked through WorkerThread.NextIdle; the most recently
        /// idled thread is handed work first.
        /// </summary>
        volatile WorkerThread _idleThreads;
        volatile int _idleThreadCount;
        volatile int _allThreadCount;
        int _workerXIdGenerator;
        volatile bool _disposing;

        internal WorkManager(Application application)
        {
            if (application == null) { throw new ArgumentNullException("application"); }
        }

        internal WorkManager(Application application, IAsyncConfigInfo asyncConfigInfo)
            : this(application)
        {
            if (asyncConfigInfo == null) { throw new ArgumentNullException("asyncConfigInfo"); }
            if (asyncConfigInfo.MaxThreadCount > 0) { _maxThreadCount = asyncConfigInfo.MaxThreadCount; }
            _minIdleThreadCount = asyncConfigInfo.MinIdleThreadCount;
            // Any negative value becomes -1, which Monitor.Wait treats as an infinite wait, so
            // idle threads then never time out.
            _maxIdleMilliseconds = asyncConfigInfo.MaxIdleMilliseconds < 0 ? -1 : asyncConfigInfo.MaxIdleMilliseconds;
        }

        /// <summary>
        /// 投递工作。
        /// </summary>
        /// <param name="work"></param>
        internal void PostWork(Work work)
        {
            // Posting is called before the lock is taken; Queuing is only called when the work
            // really goes into the queue.
            work.Posting();
            lock (_syncRoot)
            {
                WorkerThread idleThread = _idleThreads;
                if (idleThread == null)
                {
                    work.Queuing();
                    var tail = _todoWorksTail;
                    if (tail == null)
                    {
                        // A single queued work points to itself. Appending B to [A]: B.Next =
                        // A.Next = A, A.Next = B, tail = B, so the head is still A.
                        work.Next = work;                  // circular list
                    }
                    else
                    {
                        work.Next = tail.Next;
                        tail.Next = work;
                    }
                    _todoWorksTail = work;
                    // The new thread starts at once but blocks on _syncRoot inside GetWorkToDo
                    // until this method releases it, then takes the queued work.
                    if (_threads.Count < _maxThreadCount) { NewWorkerThread(); }
                }
                else
                {
                    // The idle thread is popped from the stack before it is signalled, so no other
                    // PostWork can hand it a second work.
                    _idleThreads = idleThread.NextIdle;
                    _idleThreadCount--;
                    idleThread.NextIdle = null;
                    // _syncRoot is taken before the thread's own lock here, and the waiting worker
                    // holds only its own lock, so the two cannot deadlock.
                    lock (idleThread)
                    {
                        idleThread.Todo = work;
                        Monitor.Pulse(idleThread);
                    }
                }
            }
        }

        /// <summary>
        /// 获取下一个工作。调用该方法时，假定<paramref name="workerThread"/>已执行完自己的<see cref="Work"/>。
        /// </summary>
        /// <param name="workerThread"></param>
        /// <returns></returns>
        internal Work GetWorkToDo(WorkerThread workerThread)
        {
            lock (_syncRoot)
            {
                #region 获取任务或者成为空闲线程。

                // Returning null makes the caller exit; this shrinks the pool when the cap is
                // lowered.
                if (_threads.Count > _maxThreadCount)
                {
                    // 避免运行期间修改最大线程数变小后，某些线程仍处于无限循环中。
                    return null;
                }

                Work work = _todoWorksTail;
                if (work != null)
                {
                    // Removes the head. With queue [A, B] (tail B): head = A, B.Next = A.Next = B,
                    // leaving [B]; when head is tail, the queue becomes empty.
                    var head = work.Next;
                    work.Next = head.Next;
                    head.Next = null;
                    if (ReferenceEquals(head, work)) { _todoWorksTail = null; }
                    return head;
                }

                // The thread registers itself as idle while still holding _syncRoot, so PostWork
                // can find it before it starts waiting.
                workerThread.NextIdle = _idleThreads;       // enqueue
                _idleThreads = workerThread;
                _idleThreadCount++;

                #endregion
            }

            while (true)
            {
                Work work;
                try
                {
                    lock (workerThread)
                    {
                        work = workerThread.Todo;
                        if (work == null)
                        {
                            Monitor.Wait(workerThread, _maxIdleMilliseconds);
                            work = workerThread.Todo;
                        }
                        workerThread.Todo = null;
                    }
                }
                catch (ThreadInterruptedException)
                {
                    lock (_syncRoot)
                    {
                        // An interrupt can arrive after PostWork has handed over a work; that work
                        // is collected here so it is not lost.
                        work = workerThread.Todo;
                        workerThread.Todo = null;
                        DequeueIdleThread(workerThread);
                    }
                    // repost work
                    if (_disposing || work == null) { return null; }
                    try
                    {
                        PostWork(work);
                    }
                    catch (Exception ex)
                    {
                        XLog.Log(-1, Nep.Impl.Context.ContextKind.System, XLogType.Error, "[AsyncManager] 重新提交任务时出现异常。", ex);
                    }
                    return null;
                }
                if (work != null) { return work; }
                lock (_syncRoot)
                {
                    work = workerThread.Todo;
                    workerThread.Todo = null;
                    if (work != null) { return work; }
                    // Only threads above the minimum idle count leave on timeout; the rest stay on
                    // the idle stack and loop to wait again.
                    if (_idleThreadCount > _minIdleThreadCount)
                    {
                        DequeueIdleThread(workerThread);
                        return null;
                    }
                }
            }
        }

        internal void ThreadExit(WorkerThread workerThread)
        {
            lock (_syncRoot)
            {
                bool? removed = null;
                // The nullable removed is set only when the first two checks pass, so the message
                // reports a failed removal only when Remove was actually called.
                if (workerThread.NextIdle != null || workerThread.Todo != null || (removed = _threads.Remove(workerThread)) == false)
                {
                    string msg = "";
                    if (workerThread.NextIdle != null) { msg = "workerThread.NextIdle != null"; }
                    if (workerThread.Todo != null) { msg += (msg.Length == 0 ? "" : " && ") + "workerThread.Todo != null"; }
                    if (removed == false) { msg += (msg.Length == 0 ? "" : " && ") + "threads.Remove(workerThread) == false"; }
                    throw new AssertionException("Assertion Error : " + msg);
                }
                Interlocked.Decrement(ref _allThreadCount);
                // Wakes Dispose, which waits on _syncRoot until the thread set is empty.
                if (_threads.Count == 0) { Monitor.PulseAll(_syncRoot); }
            }
        }

        internal int NextWorkerXId
        {
            // The first id handed out is 1.
            get { return Interlocked.Increment(ref _workerXIdGenerator); }
        }

        /// <summary>
        /// 新建一个执行工作的线程对象，并将其加入线程集合。
        /// </summary>
        void NewWorkerThread()
        {
            _threads.Add(new WorkerThread(this));
            Interlocked.Increment(ref _allThreadCount);
        }

        /// <summary>
        /// 将工作线程移除出等待任务的队列。
        /// </summary>
        /// <param name="idleThread"></param>
        void DequeueIdleThread(WorkerThread idleThread)
        {
            // Linear walk of the idle stack, keeping prev so a thread in the middle can be
            // unlinked.
            for (WorkerThread thread = _idleThreads, prev = null; thread != null; thread = thread.NextIdle)
            {
                if (ReferenceEquals(thread, idleThread))
                {
                    if (prev == null) { _idleThreads = idleThread.NextIdle; }
                    else { prev.NextIdle = idleThread.NextIdle; }
                    idleThread.NextIdle = null;
                    _idleThreadCount--;
                    return;
                }
                prev = thread;
            }
            // A thread not found on the stack is logged with a stack trace rather than thrown.
            XLog.Log(-1, Nep.Impl.Context.ContextKind.System, XLogType.Error, "[AsyncManager] 未找到要离队的空闲线程对象。", new AssertionException(), StackTrace.ToString(true, 1));
        }

        internal bool IsDisposing
        {
            get { return _disposing; }
        }

        public void Dispose()
        {
            lock (_syncRoot)
            {
                // Repeated calls return at once, so Dispose runs its shutdown only once.
                if (_disposing) { return; }
                _disposing = true;
                // clear all works to do.
                _todoWorksTail = null;
                if (_threads.Count == 0) { return; }
                // terminate all threads
                foreach (WorkerThread thread in _threads)
                {
                    // Each thread gets ThreadInterruptedException when it next blocks, which leads
                    // it to ThreadExit.
                    thread.Thread.Interrupt();
                }
                while (_threads.Count > 0)
                {
                    // Monitor.Wait releases _syncRoot, letting exiting threads enter ThreadExit
                    // and remove themselves.
                    Monitor.Wait(_syncRoot);
                }
                if (_idleThreads != null) { throw new AssertionException("Assertion Error : The count of idle threads is not zero after disposed."); }
            }
        }
    }
}
