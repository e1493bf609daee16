/*
 * Gathers log entries per transaction context and hands committed ones to LogSavedEvent
 * subscribers on a background thread. Entries for a context are kept in a list stored under this
 * type's full name. On commit the list is moved into a shared buffer and the notifier thread is
 * pulsed; on rollback the list is dropped. All of this is skipped while no handler is attached,
 * and the first subscription starts the notifier thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace CaltaFen.Nep.Log
{
    public class LogCollector
    {
        #region Fields

        private static readonly string typeName = typeof(LogCollector).FullName;

        /// <summary>
        /// Guards the shared buffer and serves as the notifier's monitor. The notifier holds it
        /// except while waiting, so handlers run under it and NotifyLogInfos blocks until they
        /// return.
        /// </summary>
        private static object _lock = new object();

        private Thread _thread;

        /// <summary>
        /// Zero until the first subscription starts the notifier thread, then one; it is never
        /// reset.
        /// </summary>
        private int _isThreadStart;

        public static LogCollector Instance = new LogCollector();

        private List<LogInfo> _logInfos = new List<LogInfo>();
        #endregion

        #region Constructors

        private LogCollector()
        {
        }
        #endregion

        #region Methods

        private void Notify()
        {
            lock (_lock)
            {
                while (true)
                {
                    // Wakes on a pulse or after 10 seconds; a timed wake with an empty buffer just
                    // waits again.
                    Monitor.Wait(_lock, 10000);
                    if (_logInfos.Count == 0)
                    {
                        continue;
                    }

                    try
                    {
                        // Handlers receive a read-only copy, so clearing the buffer afterwards
                        // does not change what they got.
                        _logSavedEvent(this, new LogNotifyArgs(new List<LogInfo>(_logInfos).AsReadOnly()));
                    }
                    catch (Exception ex)
                    {
                        // A handler failure is written to the internal log and otherwise
                        // swallowed; the buffer is cleared either way, so those entries are not
                        // delivered again.
                        try
                        {
                            Impl.XLog.XLog.Log(-1, Impl.Context.ContextKind.System,
                                Impl.XLog.XLogType.Error, string.Format("日志保存后事件处理出现错误。错误为{0}。", ex.Message), ex);
                        }
                        catch (Exception e)
                        {
                            //ignore it
                        }
                    }

                    _logInfos.Clear();
                }
            }
        }

        internal void NotifyLogInfos(ICollection<LogInfo> logInfos)
        {
            if (this._logSavedEvent == null)
            {
                return;
            }

            lock (_lock)
            {
                _logInfos.AddRange(logInfos);
                Monitor.Pulse(_lock);
            }
        }

        internal void CollectLogInfos(IContext context, LogInfo logInfo)
        {
            if (this._logSavedEvent == null)
            {
                return;
            }

            // The per-context list is created on the first entry and stored through the context's
            // IKeyValue indexer.
            if (context[typeName] == null)
            {
                ((IKeyValue)context)[typeName] = new List<LogInfo>();
            }

            ((List<LogInfo>)context[typeName]).Add(logInfo);
        }

        internal void TransactionCommitLogInfos(IContext context, bool isCommit)
        {
            if (this._logSavedEvent == null)
            {
                return;
            }

            // Both outcomes clear the context slot, so a later transaction on the same context
            // starts with no entries.
            if (context[typeName] != null)
            {
                if (isCommit)
                {
                    NotifyLogInfos((List<LogInfo>)context[typeName]);
                    ((IKeyValue)context)[typeName] = null;
                }
                else
                {
                    ((IKeyValue)context)[typeName] = null;
                }
            }
        }
        #endregion

        #region event
        private event EventHandler<LogNotifyArgs> _logSavedEvent = null;

        public event EventHandler<LogNotifyArgs> LogSavedEvent
        {
            add
            {
                // The exchange succeeds only for the first subscriber, which starts the background
                // thread; later calls skip the loop body.
                while (Interlocked.CompareExchange(ref this._isThreadStart, 1, 0) == 0)
                {
                    _thread = new Thread(Notify);
                    _thread.IsBackground = true;
                    _thread.Start();
                }
                this._logSavedEvent += value;
            }
            remove
            {
                this._logSavedEvent -= value;
            }
        }
        #endregion
    }
}
