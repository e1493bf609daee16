/*
 * Represents one log entry and also implements the queue between logging threads and the single
 * writer. Producers push entries onto a shared lock-free stack through Put, each linked to the
 * previous head. The writer takes the whole stack at once through Get, which reverses it into a
 * chain in push order linked by Next. A monitor with a timed wait lets the reader sleep while the
 * stack is empty. Each entry formats itself as one text record.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace CaltaFen.Nep.Impl.XLog
{
    internal class XLogInfo
    {
        #region Fields
        internal const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private static readonly object Lock = new object();

        /// <summary>
        /// Set by the reader just before it waits; Put takes the lock and pulses only when this
        /// flag is set, so producers skip the lock while the reader is busy.
        /// </summary>
        private static volatile bool _readerWaiting;

        /// <summary>
        /// Head of the pending stack, newest entry first; null when empty.
        /// </summary>
        private static volatile XLogInfo _logInfos;

        /// <summary>
        /// This is set once an interrupt arrives. After that, Get throws and clears it once the
        /// stack is empty, so the writer stops only after it has drained the queue.
        /// </summary>
        private static ThreadInterruptedException _interrupted;

        /// <summary>
        /// The entry pushed just before this one; set by Put and walked by Get.
        /// </summary>
        private XLogInfo _prev;

        /// <summary>
        /// Filled in only by Get, when the batch is reversed.
        /// </summary>
        private XLogInfo _next;

        /// <summary>
        /// Taken from DateTime.Now at construction, so it records when the entry was made, not when
        /// it was written; the writer picks the daily file from it.
        /// </summary>
        internal readonly DateTime Time;

        internal readonly long XId;

        internal readonly Context.ContextKind ContextKind;

        internal readonly XLogType LogType;

        internal readonly string Message;

        internal readonly Exception Exception;

        internal readonly string ExtraStackTrace4Exception;
        #endregion

        #region Methods

        internal static void Put(XLogInfo logInfo)
        {
            XLogInfo head;

            do
            {
                head = _logInfos;
                // The link is set before each CAS attempt, so a successful swap publishes an entry
                // that already points at the old head; a failed attempt retries with the fresh
                // head.
                logInfo._prev = head;
            }
            while (!object.ReferenceEquals(
                Interlocked.CompareExchange(ref _logInfos, logInfo, head), head));

            if (_readerWaiting)
            {
                _readerWaiting = false;

                // Monitor.Pulse requires owning the lock, so the pulse is sent inside it.
                lock (Lock)
                {
                    Monitor.Pulse(Lock);
                }
            }
        }

        internal static XLogInfo Get()
        {
            XLogInfo head;

            while (true)
            {
                head = _logInfos;

                if (head == null)
                {
                    // Exchange reads and clears the held interrupt in one step, so it is rethrown
                    // once and only when no entries remain.
                    ThreadInterruptedException interrupted = Interlocked.Exchange(ref _interrupted, null);

                    if (interrupted != null)
                    {
                        throw interrupted;
                    }

                    _readerWaiting = true;

                    lock (Lock)
                    {
                        try
                        {
                            // The 10-second timeout bounds the wait if a pulse is not received;
                            // after waking, the loop reads the head again.
                            Monitor.Wait(Lock, 10000);
                        }
                        catch (ThreadInterruptedException e)
                        {
                            // Stores the interrupt instead of throwing, so the loop goes on to
                            // drain entries that arrived.
                            _interrupted = e;
                        }
                        catch (Exception e)
                        {
                            //ignore it
                        }

                        continue;
                    }
                }

                // Detaches the whole stack by swapping in null; if a producer pushed in the
                // meantime, the CAS fails and the loop reads the new head.
                if (object.ReferenceEquals(
                    Interlocked.CompareExchange(ref _logInfos, null, head), head))
                {
                    break;
                }
            }

            XLogInfo tail = null;

            // Reverses the detached chain: pushes A, B, C form the stack C, B, A, and the walk
            // returns A with Next leading to B and then C.
            do
            {
                head._next = tail;
                tail = head;
                head = head._prev;
            }
            while (head != null);

            return tail;
        }

        internal XLogInfo Next
        {
            get { return _next; }
        }

        internal XLogInfo(
            long xid,
            Context.ContextKind contextKind,
            XLogType logType,
            string message,
            Exception exception)
            : this(xid, contextKind, logType, message, exception, null)
        {
        }

        internal XLogInfo(
            long xid,
            Context.ContextKind contextKind,
            XLogType logType,
            string message,
            Exception exception,
            string extraStackTrace4Exception)
        {
            this.Time = DateTime.Now;
            this.XId = xid;
            this.ContextKind = contextKind;
            this.LogType = logType;
            this.Message = message;
            this.Exception = exception;
            this.ExtraStackTrace4Exception = extraStackTrace4Exception;
        }

        /// <summary>
        /// Writes one record: time, level code, hex id, context kind in brackets, then the message,
        /// e.g. "&lt;time&gt; INFO - 00000000000000FF - [System] text".
        /// </summary>
        internal void ToString(TextWriter textWriter)
        {
            textWriter.Write(Time.ToString(DateTimeFormat));
            textWriter.Write(" ");
            textWriter.Write(LogType.Code);
            textWriter.Write(" - ");
            // Printed as 16 uppercase hex digits, so the system id -1 appears as FFFFFFFFFFFFFFFF.
            textWriter.Write(XId.ToString("X16"));
            textWriter.Write(" - [");
            textWriter.Write(ContextKind.ToString());
            textWriter.Write("] ");
            textWriter.Write(Message);

            // The exception detail and the extra stack trace are written only when an exception is
            // present; extra text without an exception is dropped.
            if (Exception != null)
            {
                textWriter.Write(Environment.NewLine);
                Exception.ToDetail(textWriter);

                if (!string.IsNullOrEmpty(ExtraStackTrace4Exception))
                {
                    textWriter.Write(Environment.NewLine);
                    textWriter.Write(ExtraStackTrace4Exception);
                }
            }
        }

        /// <summary>
        /// Builds the same record as the TextWriter overload; a layout change has to be made in
        /// both.
        /// </summary>
        internal void ToString(StringBuilder stringBuilder)
        {
            stringBuilder.Append(Time.ToString(DateTimeFormat));
            stringBuilder.Append(" ");
            stringBuilder.Append(LogType.Code);
            stringBuilder.Append(" - ");
            stringBuilder.Append(XId.ToString("X16"));
            stringBuilder.Append(" - [");
            stringBuilder.Append(ContextKind.ToString());
            stringBuilder.Append("] ");
            stringBuilder.Append(Message);

            if (Exception != null)
            {
                stringBuilder.Append(Environment.NewLine);
                Exception.ToDetail(stringBuilder);

                if (!string.IsNullOrEmpty(ExtraStackTrace4Exception))
                {
                    stringBuilder.Append(Environment.NewLine);
                    stringBuilder.Append(ExtraStackTrace4Exception);
                }
            }
        }

        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            ToString(stringBuilder);
            return stringBuilder.ToString();
        }
        #endregion
    }
}
