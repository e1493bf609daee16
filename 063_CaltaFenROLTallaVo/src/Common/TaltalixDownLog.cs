/*
 * Copies a set of log files into a temporary subfolder beside a target zip and packs that
 * subfolder into the zip, reusing the zip if it was written within the last 20 seconds.
 * GetDetailLogFilePath is the entry point: under the instance lock it checks freshness,
 * GetWorkFolder prepares and empties the temp folder and deletes the old zip, GetDownLogFile
 * copies each existing source, and ZipFile compresses the folder. GetWorkFolder sets the shared
 * _workFolder field, which GetTempFileName and ZipFile read, so it must run first.
 */
using System;
using System.IO;
using System.Threading;

namespace CaltaFen.ROL.TallaVo.Common
{
    class TaltalixDownLog
    {
        private const string LogTempFolder = "LogTempFolder";

        /// <summary>
        /// Freshness window: a zip younger than this is returned as is instead of being rebuilt.
        /// </summary>
        private TimeSpan Span = new TimeSpan(0, 0, 20);

        private object LockObj = new Object();

        private string _workFolder;

        /// <summary>
        /// True when the zip is missing or stale, e.g. last written 25 s ago gives 25 &gt; 20, so
        /// rebuild; 10 s ago reuses it.
        /// </summary>
        private bool IsUpdateLogFile(string logFileZipPath)
        {
            if (!File.Exists(logFileZipPath))
            {
                return true;
            }

            FileInfo fi = new FileInfo(logFileZipPath);
            DateTime lastTime = fi.LastWriteTime;

            if (DateTime.Now - lastTime > Span)
            {
                return true;
            }

            return false;
        }

        public string GetDetailLogFilePath(string[] downFilePath, string logFileZipPath)
        {
            // This check sits outside the try, so its ArgumentException reaches the caller
            // unwrapped.
            if ((downFilePath == null) || (downFilePath.Length == 0) || string.IsNullOrEmpty(logFileZipPath))
            {
                throw new ArgumentException("参数错误，日志文件的路径有误！");
            }

            try
            {
                // The lock covers check, delete and rebuild together, but only among callers
                // sharing this instance, since LockObj is per instance.
                lock (LockObj)
                {
                    if (!IsUpdateLogFile(logFileZipPath))
                    {
                        return logFileZipPath;
                    }
                    // The return value is ignored; the call matters for setting _workFolder,
                    // clearing the temp folder and deleting the old zip.
                    GetWorkFolder(logFileZipPath);

                    return GetDownLogFile(downFilePath, logFileZipPath);
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException(ex.Message, ex);
            }
        }

        private string GetWorkFolder(string logFileZipPath)
        {
            _workFolder = Path.GetDirectoryName(logFileZipPath);
            if (!Directory.Exists(_workFolder))
            {
                throw new ArgumentException("参数有误，压缩文件所在的文件夹不存在！");
            }
            _workFolder = Path.Combine(_workFolder, LogTempFolder);
            if (!Directory.Exists(_workFolder))
            {
                Directory.CreateDirectory(_workFolder);
            }

            // Emptying the folder keeps files from an earlier request out of the new zip; only
            // top-level files are deleted.
            string[] files = Directory.GetFiles(_workFolder);
            if ((files != null) && (files.Length != 0))
            {
                foreach (string fileName in files)
                {
                    File.Delete(fileName);
                }
            }

            if (File.Exists(logFileZipPath))
            {
                File.Delete(logFileZipPath);
            }
            return _workFolder;
        }

        private string GetTempFileName(string filePath)
        {
            string fileName = Path.GetFileName(filePath);
            return Path.Combine(_workFolder, fileName);
        }

        private string GetDownLogFile(string[] downFilePath, string logFileZipPath)
        {
            int count = 0;
            foreach (string srcPath in downFilePath)
            {
                if (File.Exists(srcPath))
                {
                    // Sources are flattened to file name only, so two sources with the same name
                    // leave one temp file, the later one in the array.
                    string destPath = GetTempFileName(srcPath);
                    if (File.Exists(destPath))
                    {
                        File.Delete(destPath);
                    }

                    byte[] bufferring = new byte[1024];
                    using (FileStream filePathWriter = new FileStream(destPath, FileMode.Create))
                    {
                        // FileShare.ReadWrite lets this read a log that another writer still holds
                        // open.
                        using (FileStream myFileStreamForDownLog = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, true))
                        {
                            int length = myFileStreamForDownLog.Read(bufferring, 0, 1024);
                            while (length > 0)
                            {
                                filePathWriter.Write(bufferring, 0, length);
                                length = myFileStreamForDownLog.Read(bufferring, 0, 1024);
                            }
                        }
                    }
                    count++;
                }
            }
            // Counts only sources that existed; if none did, nothing is zipped and the outer catch
            // wraps this exception.
            if (count == 0)
            {
                throw new ArgumentException("没有任何文件可供下载！");
            }
            ZipFile(logFileZipPath);

            return logFileZipPath;
        }

        private void ZipFile(string logFileZipPath)
        {
            var thread = Thread.CurrentThread;
            var currentCulture = thread.CurrentCulture;
            // CreateZip runs under the zh-CN culture; the previous culture is put back after it
            // returns.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("zh-CN");
            ICSharpCode.SharpZipLib.Zip.FastZip zip = new ICSharpCode.SharpZipLib.Zip.FastZip();
            // Recursive with no filter, so everything under the work folder goes into the zip.
            zip.CreateZip(logFileZipPath, _workFolder, true, null);
            Thread.CurrentThread.CurrentCulture = currentCulture;
        }
    }
}
