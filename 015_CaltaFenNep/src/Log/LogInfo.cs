/*
 * Base class for log entries persisted through a log manager, plus a nested holder that queues
 * entries between producers and a consumer. LogsHolder.Put records the manager on the entry and
 * pushes the entry onto a lock-free stack. Get takes the whole stack and returns it oldest first,
 * linked by Next. Write then passes each entry, with a data-access object, to the manager recorded
 * on it.
 */
using System;
using System.Threading;

namespace CaltaFen.Nep.Log
{
    public abstract class LogInfo
    {
        #region Fields
        /// <summary>
        /// Set only by LogsHolder.Put; Write asserts it, so an entry must pass through a holder
        /// before it is written.
        /// </summary>
        private volatile ILogManager _logManager;

        /// <summary>
        /// The head that was current when this entry was pushed; Get walks these links to rebuild
        /// the order.
        /// </summary>
        private LogInfo _prev;

        /// <summary>
        /// Forward link filled in only when Get reverses a batch.
        /// </summary>
        private LogInfo _next;
        #endregion

        #region Constructors

        protected LogInfo()
        {
        }
        #endregion

        #region Methods

        public abstract override string ToString();

        internal LogInfo Next
        {
            get { return _next; }
        }

        internal void Write(DA.IDao dao)
        {
            ILogManager logManager = _logManager;

            if (logManager == null)
            {
                throw new AssertionException("实现错误");
            }

            logManager.Log(dao, this);
        }
        #endregion

        /// <summary>
        /// 日志持有器
        /// </summary>
        internal sealed class LogsHolder : LogInfo
        {
            #region Fields

            private volatile bool _readerWaiting;

            private volatile LogInfo _logInfos;

            /// <summary>
            /// An interrupt caught while waiting is kept here and thrown by Get only once the stack
            /// is empty, so queued entries are returned first.
            /// </summary>
            private ThreadInterruptedException _interrupted;
            #endregion

            #region Constructors

            internal LogsHolder()
            {
            }
            #endregion

            #region Methods

            internal void Put(LogInfo logInfo, ILogManager logManager)
            {
                logInfo._logManager = logManager;

                LogInfo head;

                do
                {
                    head = _logInfos;
                    // Linked before each CAS attempt, so a successful swap publishes an entry that
                    // already points at the old head.
                    logInfo._prev = head;
                }
                while (!object.ReferenceEquals(
                    Interlocked.CompareExchange(
                        ref _logInfos, logInfo, head), head));

                if (_readerWaiting)
                {
                    _readerWaiting = false;

                    // The holder instance itself is the monitor for both pulse and wait, so each
                    // holder queues independently of the others.
                    lock (this)
                    {
                        Monitor.Pulse(this);
                    }
                }
            }

            internal LogInfo Get()
            {
                LogInfo head;

                while (true)
                {
                    head = _logInfos;

                    if (head == null)
                    {
                        ThreadInterruptedException interrupted = Interlocked.Exchange(ref _interrupted, null);

                        if (interrupted != null)
                        {
                            throw interrupted;
                        }

                        _readerWaiting = true;

                        lock (this)
                        {
                            try
                            {
                                // Timed wait: after at most 10 seconds the loop checks the stack
                                // again, even without a pulse.
                                Monitor.Wait(this, 10000);
                            }
                            catch (ThreadInterruptedException e)
                            {
                                _interrupted = e;
                            }
                            catch (Exception e)
                            {
                                //ignore it
                            }

                            continue;
                        }
                    }

                    // Detaches the whole stack at once; a concurrent Put makes the CAS fail, and
                    // the loop rereads the head.
                    if (object.ReferenceEquals(
                        Interlocked.CompareExchange(ref _logInfos, null, head), head))
                    {
                        break;
                    }
                }

                LogInfo tail = null;

                // Reverses the detached chain, so the first entry pushed comes out first.
                do
                {
                    head._next = tail;
                    tail = head;
                    head = head._prev;
                }
                while (head != null);

                return tail;
            }

            public override string ToString()
            {
                // A holder is only a queue and has no text form.
                throw new NotSupportedException();
            }
            #endregion
        }
    }
}
