/*
 * Queues data-access log entries from any thread and writes them to daily files on a single
 * background thread. Callers run Config, then StartWriter, which resolves the log directory and
 * test-writes to it before starting the thread. LogSuccess, LogFailure and LogWarning queue
 * entries only while logging is enabled and a writer thread is registered. Entries go onto a
 * lock-free stack in DaLogInfo, and the writer takes the whole stack at once, writes it in logging
 * order and flushes. StopWriter interrupts the thread, which rethrows the interrupt from Get once
 * the stack is empty and so ends.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace CaltaFen.Nep.DA.Impl.Log
{
    internal static class DaLog
    {
        /// <summary>
        /// Captured once when the type initialises; the default "log" folder and any relative
        /// location are resolved against it.
        /// </summary>
        private static readonly string AppBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string DefaultLocation = Path.Combine(AppBaseDirectory, "log");
        private const string DateFormat = "yyyyMMdd";
        /// <summary>
        /// Config sets this even when it receives null, so StartWriter can tell that configuration
        /// happened. With null input, _daLogEnabled keeps its default false and logging stays off.
        /// </summary>
        private static volatile bool _configed = false;
        private static volatile bool _daLogEnabled;
        /// <summary>
        /// Holds the configured location until StartWriter succeeds. After that it holds the
        /// resolved directory that Writer reads.
        /// </summary>
        private static volatile string _daLogLocation;
        /// <summary>
        /// Non-null while a writer thread is registered. It is set and cleared with
        /// Interlocked.CompareExchange, so only one thread can register and a stopping thread
        /// clears only its own entry.
        /// </summary>
        private static volatile Thread _writer = null;

        internal static void LogSuccess(long xid, DaOp op, string sql)
        {
            // The _writer check drops entries while no writer is registered, so nothing piles up
            // on the queue with no thread to drain it.
            if (_daLogEnabled && _writer != null)
            {
                DaLogInfo.Put(new DaLogInfo(xid, LogType.Information, op, sql, "SUCCESS"));
            }
        }

        internal static void LogFailure(long xid, DaOp op, string sql, Exception e, string extraStackTrace4E)
        {
            if (_daLogEnabled && _writer != null)
            {
                DaLogInfo.Put(new DaLogInfo(xid, LogType.Error, op, sql, "FAILURE", e, extraStackTrace4E));
            }
        }

        internal static void LogWarning(long xid, DaOp op, string sql, string info)
        {
            if (_daLogEnabled && _writer != null)
            {
                DaLogInfo.Put(new DaLogInfo(xid, LogType.Warning, op, sql, info));
            }
        }

        internal static void Config(ILogConfigInfo logConfigInfo)
        {
            if (logConfigInfo != null)
            {
                _daLogEnabled = logConfigInfo.Enabled;
                _daLogLocation = logConfigInfo.Location;
            }
            _configed = true;
        }

        /// <summary>
        /// Thread body: it runs until Get throws on interrupt, and the catch clears the writer
        /// field if it still holds this thread and ends the thread quietly.
        /// </summary>
        private static void Writer()
        {
            try
            {
                // Reads the directory that StartWriter resolved and assigned before starting this
                // thread.
                string logFileDirectory = _daLogLocation;
                if (!Directory.Exists(logFileDirectory))
                {
                    Directory.CreateDirectory(logFileDirectory);
                }
                // The file for the current day is opened before any entry arrives. FileMode.Append
                // keeps earlier content, and FileShare.ReadWrite lets other handles open the same
                // file.
                DateTime date = DateTime.Now.Date;
                string fileName = Path.Combine(logFileDirectory, "DA" + date.ToString(DateFormat) + ".LOG");
                FileStream fileStream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                // 循环开始
                StreamWriter streamWriter = null;
                try
                {
                    streamWriter = new StreamWriter(fileStream, Encoding.UTF8);
                    while (true)
                    {
                        // Blocks until at least one entry is queued, then returns the batch oldest
                        // first, linked through Next.
                        DaLogInfo logInfo = DaLogInfo.Get();
                        do
                        {
                            // Rollover follows each entry's own timestamp, not the clock at write
                            // time. An entry stamped 23:59:59.900 and written after midnight still
                            // goes to the earlier day's file. Closing the StreamWriter also closes
                            // its FileStream.
                            if (logInfo.Time.Date != date)
                            {
                                streamWriter.Close();
                                date = logInfo.Time.Date;
                                fileName = Path.Combine(logFileDirectory, "DA" + date.ToString(DateFormat) + ".LOG");
                                fileStream = new FileStream(fileName, FileMode.Append, FileAccess.Write,
                                                            FileShare.ReadWrite);
                                streamWriter = new StreamWriter(fileStream, Encoding.UTF8);
                            }
                            logInfo.ToString(streamWriter);
                            streamWriter.WriteLine();
                            logInfo = logInfo.Next;
                        } while (logInfo != null);
                        // 批量输出
                        streamWriter.Flush();
                    }
                }
                finally
                {
                    // A null writer means the StreamWriter constructor failed, so the bare file
                    // stream must be closed here instead.
                    if (streamWriter != null)
                    {
                        streamWriter.Close();
                    }
                    else
                    {
                        fileStream.Close();
                    }
                }
                // 循环结束
            }
            catch
            {
                // The field is cleared only when it still holds this thread, so a writer
                // registered after StopWriter is not unregistered.
                Interlocked.CompareExchange(ref _writer, null, Thread.CurrentThread);
            }
        }

        internal static void StopWriter()
        {
            // The field is read once so the interrupt, the clear and the join all act on the same
            // thread, even if the field changes meanwhile.
            Thread thread = _writer;
            if (thread != null)
            {
                // The interrupt takes effect when the thread next blocks, which is the
                // Monitor.Wait inside DaLogInfo.Get.
                thread.Interrupt();
                Interlocked.CompareExchange(ref _writer, null, thread);
                // Waits until the thread has taken the remaining queued entries, rethrown the
                // interrupt and left Writer.
                thread.Join();
            }
        }

        internal static bool StartWriter()
        {
            // Config must run first, even with null, or this throws.
            if (!_configed)
            {
                throw new AssertionException();
            }
            if (!_daLogEnabled)
            {
                return false;
            }
            Thread thread = new Thread(Writer);
            thread.Name = "NEP_DALOGWRITER";
            thread.IsBackground = true;
            // The thread is created before this check but started only if it wins the slot. A
            // second call while one is registered returns false and drops its unstarted thread.
            if (Interlocked.CompareExchange(ref _writer, thread, null) != null)
            {
                return false;
            }
            // An empty or null location uses the "log" folder under the application base and a
            // rooted path is used as is. A relative one such as "logs\da" is joined to the
            // application base.
            string logFileDirectory = DefaultLocation;
            try
            {
                string location = _daLogLocation;
                if (!string.IsNullOrEmpty(location))
                {
                    if (Path.IsPathRooted(location))
                    {
                        logFileDirectory = location;
                    }
                    else
                    {
                        logFileDirectory = Path.Combine(AppBaseDirectory, location);
                    }
                }
                if (!Directory.Exists(logFileDirectory))
                {
                    Directory.CreateDirectory(logFileDirectory);
                }
                // Creating, flushing and deleting a throwaway file checks that the directory is
                // writable before the thread starts. A failure to delete it is ignored, but any
                // earlier failure lands in the outer catch.
                string testFileName = Path.Combine(logFileDirectory, "_dalogtest" + DateTime.Now.ToString(DateFormat) + "_");
                FileStream testFileStream = File.Open(testFileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                try
                {
                    testFileStream.Flush();
                }
                finally
                {
                    if (testFileStream != null) testFileStream.Dispose();
                }
                try
                {
                    File.Delete(testFileName);
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
                // Frees the slot won above so a later StartWriter call can try again.
                _writer = null;
                return false;
            }
            // Assigned before Start, so the new thread reads the resolved directory rather than
            // the raw configured one.
            _daLogLocation = logFileDirectory;
            thread.Start();
            return true;
        }
    }

    /// <summary>
    /// One log entry; its static members also form the queue between logging threads and the writer
    /// thread.
    /// </summary>
    internal sealed class DaLogInfo
    {
        internal const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// Set by the reader before it waits and cleared by the first Put that sees it. Puts made
        /// while the reader is busy therefore skip the lock and the Pulse.
        /// </summary>
        private static volatile bool _readerWaiting;

        /// <summary>
        /// Head of a lock-free stack that holds the newest entry, with older entries reached
        /// through _prev.
        /// </summary>
        private static volatile DaLogInfo _logInfos;

        private static readonly object Lock = new object();

        /// <summary>
        /// Static and cleared when rethrown: once the writer has been interrupted, its next empty
        /// Get throws.
        /// </summary>
        private static ThreadInterruptedException _interrupted;

        private DaLogInfo _prev;

        /// <summary>
        /// Filled in only by Get, pointing from each entry in a taken batch to the next newer one.
        /// </summary>
        private DaLogInfo _next;

        internal readonly DateTime Time;
        internal readonly long XId;
        internal readonly LogType LogType;
        internal readonly DaOp Op;
        internal readonly string Sql;
        internal readonly string Message;
        internal readonly Exception Exception;
        internal readonly string ExtraStackTrace4Exception;

        /// <summary>
        /// Pushes by retrying the compare-and-swap until the head is unchanged between reading it
        /// and swapping in the new entry. Each concurrent Put therefore links onto the current
        /// head.
        /// </summary>
        internal static void Put(DaLogInfo logInfo)
        {
            DaLogInfo logInfos;
            do
            {
                logInfos = _logInfos;
                logInfo._prev = logInfos;
            } while (Interlocked.CompareExchange(ref _logInfos, logInfo, logInfos) != logInfos);
            if (_readerWaiting)
            {
                _readerWaiting = false;
                lock (Lock)
                {
                    Monitor.Pulse(Lock);
                }
            }
        }

        internal static DaLogInfo Get()
        {
            DaLogInfo logInfos;
            for (;;)
            {
                logInfos = _logInfos;
                // With the stack empty, a stored interrupt is rethrown, so the writer ends only
                // after it has taken everything queued.
                if (logInfos == null)
                {
                    if (_interrupted != null)
                    {
                        ThreadInterruptedException interrupted = _interrupted;
                        _interrupted = null;
                        throw interrupted;
                    }
                    _readerWaiting = true;
                    lock (Lock)
                    {
                        try
                        {
                            // The 10-second timeout makes the reader recheck the stack
                            // periodically even when no Pulse arrives.
                            Monitor.Wait(Lock, 10000);
                        }
                        catch (ThreadInterruptedException e)
                        {
                            // The interrupt is stored rather than rethrown, so the loop first
                            // takes any entries still queued.
                            _interrupted = e;
                        }
                        catch (Exception)
                        {
                            // whatever
                        }
                    }
                    continue;
                }
                // Swapping the head for null takes the whole stack in one step. If a Put changed
                // the head meanwhile, the swap fails and the loop starts over.
                if (Interlocked.CompareExchange(ref _logInfos, null, logInfos) == logInfos)
                {
                    break;
                }
            }
            // Reverses the taken stack into oldest-first order: entries pushed A, B, C sit as C,
            // B, A through _prev and come out as A, B, C through _next.
            DaLogInfo daLogInfo = null;
            do
            {
                logInfos._next = daLogInfo;
                daLogInfo = logInfos;
                logInfos = logInfos._prev;
            } while (logInfos != null);
            return daLogInfo;
        }

        internal DaLogInfo Next
        {
            get { return this._next; }
        }

        internal DaLogInfo(long xid, LogType logType, DaOp op, string sql, string message)
            : this(xid, logType, op, sql, message, null, null)
        {
        }

        internal DaLogInfo(long xid, LogType logType, DaOp op, string sql, string message, Exception exception,
                           string extraStackTrace4Exception)
        {
            // The timestamp is taken when the entry is created, so the writer's choice of file
            // follows logging time, not write time.
            Time = DateTime.Now;
            XId = xid;
            LogType = logType;
            Op = op;
            Sql = sql;
            Message = message;
            Exception = exception;
            ExtraStackTrace4Exception = extraStackTrace4Exception;
        }

        /// <summary>
        /// Writes the time, the log type code, " - ", the xid as 16 uppercase hex digits (255 gives
        /// 00000000000000FF), the op code, the message, " - " and the SQL. Exception detail and any
        /// extra stack trace follow on new lines.
        /// </summary>
        internal void ToString(TextWriter textWriter)
        {
            // 时间 - 日志类别 - xid - 操作类别 - 消息内容 - sql（长文本）
            textWriter.Write(Time.ToString(DateTimeFormat));
            textWriter.Write(" ");
            textWriter.Write(LogType.Code);
            textWriter.Write(" - ");
            textWriter.Write(XId.ToString("X16"));
            textWriter.Write(" ");
            textWriter.Write(Op.Code);
            textWriter.Write(" ");
            textWriter.Write(Message);
            textWriter.Write(" - ");
            textWriter.Write(Sql);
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
        /// Same layout as the TextWriter overload, appended to a StringBuilder instead; the
        /// parameterless ToString builds on it.
        /// </summary>
        internal void ToString(StringBuilder stringBuilder)
        {
            // 时间 - 日志类别 - xid - 操作类别 - 消息内容 - sql（长文本）
            stringBuilder.Append(Time.ToString(DateTimeFormat));
            stringBuilder.Append(" ");
            stringBuilder.Append(LogType.Code);
            stringBuilder.Append(" - ");
            stringBuilder.Append(XId.ToString("X16"));
            stringBuilder.Append(" ");
            stringBuilder.Append(Op.Code);
            stringBuilder.Append(" ");
            stringBuilder.Append(Message);
            stringBuilder.Append(" - ");
            stringBuilder.Append(Sql);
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
    }

    internal sealed class DaOp
    {
        /// <summary>
        /// Each code is two characters, with "C ", "A " and "D " padded by a space, except the
        /// three-character DdlOps.
        /// </summary>
        internal static readonly DaOp QueryScalar = new DaOp("QS");
        internal static readonly DaOp QueryReader = new DaOp("QR");
        internal static readonly DaOp QueryDataSet = new DaOp("QC");
        internal static readonly DaOp NonQuery = new DaOp("NQ");
        internal static readonly DaOp Create = new DaOp("C ");
        internal static readonly DaOp Alter = new DaOp("A ");
        internal static readonly DaOp Drop = new DaOp("D ");
        internal static readonly DaOp Comment = new DaOp("CM");
        internal static readonly DaOp Commit = new DaOp("CT");
        internal static readonly DaOp Rollback = new DaOp("RT");
        internal static readonly DaOp OpenConnection = new DaOp("OC");
        internal static readonly DaOp CloseConnection = new DaOp("CC");
        [Obsolete("此方法是特殊方法，以后将会去掉。")]
        internal static readonly DaOp DdlOps = new DaOp("DDL");

        internal readonly string Code;

        /// <summary>
        /// The private constructor limits DaOp values to the static instances declared above.
        /// </summary>
        private DaOp(string code)
        {
            Code = code;
        }
    }

    /// <summary>
    /// Each code is four characters, and the private constructor limits instances to these three.
    /// </summary>
    internal sealed class LogType
    {
        internal static readonly LogType Information = new LogType("INFO");
        internal static readonly LogType Warning = new LogType("WARN");
        internal static readonly LogType Error = new LogType("ERRR");

        internal readonly string Code;

        private LogType(string code)
        {
            Code = code;
        }
    }
}
