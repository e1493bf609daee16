/*
 * Provides a process-wide file logger. Callers enqueue entries with Log, and one background writer
 * thread drains them into a daily file named NEP plus the date and .LOG. Config must run before
 * StartWriter, which asserts this. StartWriter claims a single writer slot, resolves the log
 * directory and checks that it can write there, then starts the thread. Log calls are dropped
 * silently unless logging is enabled and a writer thread is recorded. StopWriter interrupts the
 * thread and waits for it to end.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace CaltaFen.Nep.Impl.XLog
{
    internal static class XLog
    {
        #region Fields

        /// <summary>
        /// Eight digits of year, month and day, used for the daily file name and the probe file
        /// name, so files roll over once per calendar day.
        /// </summary>
        private const string DateFormat = "yyyyMMdd";

        /// <summary>
        /// Substituted when a null argument array reaches the format overload, so string.Format
        /// always gets an array.
        /// </summary>
        private static readonly object[] EmptyObjects = new object[0];

        private static readonly string AppBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Fallback: a log folder under the application base directory, used when no location is
        /// configured.
        /// </summary>
        private static readonly string DefaultLocation = Path.Combine(AppBaseDirectory, "log");

        /// <summary>
        /// Set by Config; StartWriter throws AssertionException if Config was never called.
        /// </summary>
        private static volatile bool _configed;

        private static volatile bool _logEnabled;

        /// <summary>
        /// Holds the configured value until StartWriter replaces it with the resolved absolute
        /// directory, which Writer then reads.
        /// </summary>
        private static volatile string _logLocation;

        /// <summary>
        /// Non-null while a writer thread is claimed or running; Log checks it, so entries produced
        /// before StartWriter succeeds, or after a stop, are discarded.
        /// </summary>
        private static volatile Thread _writer;

        #endregion

        #region Methods

        #region Logging

        internal static void Log(
            long xid,
            Context.ContextKind contextKind,
            XLogType logType,
            string message,
            Exception exception)
        {
            if (_logEnabled && _writer != null)
            {
                XLogInfo.Put(new XLogInfo(xid, contextKind, logType, message, exception));
            }
        }

        internal static void Log(
            long xid,
            Context.ContextKind contextKind,
            XLogType logType,
            string message,
            Exception exception,
            string extraStackTrace4E)
        {
            if (_logEnabled && _writer != null)
            {
                XLogInfo.Put(new XLogInfo(xid, contextKind, logType, message, exception, extraStackTrace4E));
            }
        }

        internal static void Log(
            long xid,
            Context.ContextKind contextKind,
            XLogType logType,
            Exception exception,
            string msgFormat,
            params object[] msgArgs)
        {
            // The null check runs before the enabled check, so a null format throws even while
            // logging is disabled.
            if (msgFormat == null)
            {
                throw new ArgumentNullException("msgFormat");
            }

            if (_logEnabled && _writer != null)
            {
                XLogInfo.Put(
                    new XLogInfo(
                        xid,
                        contextKind,
                        logType,
                        string.Format(msgFormat, msgArgs ?? EmptyObjects),
                        exception));
            }
        }

        /// <summary>
        /// A null argument leaves enabled and location unchanged but still marks the logger
        /// configured; with nothing set, StartWriter then returns false because logging stays
        /// disabled.
        /// </summary>
        internal static void Config(ILogConfigInfo logConfigInfo)
        {
            if (logConfigInfo != null)
            {
                _logEnabled = logConfigInfo.Enabled;
                _logLocation = logConfigInfo.Location;
            }

            _configed = true;
        }

        /// <summary>
        /// Body of the writer thread. It drains batches from the queue forever, and any exception,
        /// including the interrupt raised by StopWriter, ends the thread through the catch, which
        /// clears the writer field if it still holds this thread.
        /// </summary>
        private static void Writer()
        {
            try
            {
                string logLocation = _logLocation;

                if (!Directory.Exists(logLocation))
                {
                    Directory.CreateDirectory(logLocation);
                }

                // The first file is chosen by today's date; after that, each entry's own timestamp
                // decides whether to switch files.
                DateTime date = DateTime.Now.Date;

                string filePath = Path.Combine(logLocation, "NEP" + date.ToString(DateFormat) + ".LOG");

                // Append mode keeps earlier entries of the same day, and ReadWrite sharing lets
                // others open the file while this thread holds it.
                FileStream fileStream = new FileStream(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);

                StreamWriter streamWriter = null;

                try
                {
                    streamWriter = new StreamWriter(fileStream, Encoding.UTF8);

                    XLogInfo logInfo;

                    while (true)
                    {
                        // Blocks until at least one entry is queued, then returns the whole batch
                        // oldest first, linked through Next.
                        logInfo = XLogInfo.Get();

                        do
                        {
                            // Uses the entry's creation date, not the current time, so an entry
                            // made at 23:59:59 but written after midnight still goes into the
                            // earlier day's file.
                            if (logInfo.Time.Date != date)
                            {
                                // Closing the StreamWriter also closes its stream before the next
                                // file is opened.
                                streamWriter.Close();

                                date = logInfo.Time.Date;

                                filePath = Path.Combine(logLocation, "NEP" + date.ToString(DateFormat) + ".LOG");

                                fileStream = new FileStream(
                                    filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);

                                streamWriter = new StreamWriter(fileStream, Encoding.UTF8);
                            }

                            logInfo.ToString(streamWriter);

                            streamWriter.WriteLine();

                            logInfo = logInfo.Next;
                        }
                        while (logInfo != null);

                        // Flushed once per batch rather than once per entry.
                        streamWriter.Flush();
                    }
                }
                finally
                {
                    // If the StreamWriter was never created, the raw stream is closed directly;
                    // otherwise closing the writer closes the stream too.
                    if (streamWriter != null)
                    {
                        streamWriter.Close();
                    }
                    else
                    {
                        fileStream.Close();
                    }
                }
            }
            catch
            {
                Interlocked.CompareExchange(ref _writer, null, Thread.CurrentThread);
            }
        }

        /// <summary>
        /// The interrupt takes effect when the thread next blocks, normally while it waits for
        /// entries in XLogInfo.Get. The field is cleared before Join, so Log calls made while the
        /// thread finishes are dropped.
        /// </summary>
        internal static void StopWriter()
        {
            Thread writer = _writer;
            if (writer != null)
            {
                writer.Interrupt();
                Interlocked.CompareExchange(ref _writer, null, writer);
                writer.Join();
            }
        }

        internal static bool StartWriter()
        {
            if (!_configed)
            {
                throw new AssertionException();
            }

            if (!_logEnabled)
            {
                return false;
            }

            // The thread is built before the slot is claimed; if another caller already holds the
            // slot, this thread is never started.
            Thread th = new Thread(Writer);
            th.Name = "NEP_XLOGWRITER";

            if (Interlocked.CompareExchange(ref _writer, th, null) != null)
            {
                return false;
            }

            // Starts from the default folder. A rooted configured path replaces it, and a relative
            // one is combined with the application base directory, e.g. logs\nep under C:\app
            // becomes C:\app\logs\nep.
            string defaultLogLocation = DefaultLocation;

            try
            {
                string logLocation = _logLocation;

                if (!string.IsNullOrEmpty(logLocation))
                {
                    if (Path.IsPathRooted(logLocation))
                    {
                        defaultLogLocation = logLocation;

                    }
                    else
                    {
                        defaultLogLocation = Path.Combine(AppBaseDirectory, logLocation);
                    }
                }

                if (!Directory.Exists(defaultLogLocation))
                {
                    Directory.CreateDirectory(defaultLogLocation);
                }

                // Opening this probe file for append and then deleting it shows the directory is
                // writable before the thread starts; a failed delete is ignored.
                string fileName = Path.Combine(defaultLogLocation, "_neplogtest" + DateTime.Now.ToString(DateFormat) + "_");

                using (FileStream fileStream = File.Open(fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                {
                    fileStream.Flush();
                }

                try
                {
                    File.Delete(fileName);
                }
                catch (Exception e)
                {
                    //ignore it
                }
            }
            catch (Exception e)
            {
                // Any failure while resolving, creating or probing the directory releases the
                // claimed slot and reports false, and the thread is never started.
                _writer = null;
                return false;
            }

            // Must be stored before Start, because Writer reads it as its first step.
            _logLocation = defaultLogLocation;
            th.Start();

            // The first entry written is the printed configuration, logged as System-context
            // information with id -1.
            using (StringWriter stringWriter = new StringWriter())
            {
                stringWriter.WriteLine("NEP CONFIGURATION");

                ConfigInfoProvider.Instance.Print(stringWriter);

                Log(
                    -1,
                    Context.ContextKind.System,
                    XLogType.Information,
                    stringWriter.ToString(),
                    null);
            }
            return true;
        }

        #endregion

        #endregion
    }
}
