/*
 * Reads back the text log of a batch-delete run for display. UpdateLog accepts a path only when it
 * resolves inside the application's batch-delete data folder and the file exists. It then reads
 * the whole file while allowing other writers, strips two level tags from the text, and reports
 * completion when the finish marker appears. Both results come back through ref and out parameters
 * instead of a return value.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using CaltaFen.ROL.UI.Core;
using com.miletra.util;

namespace CaltaFen.ROL.FmlRun.CS.BatchDelete {
    public class BatchDeleteLogConst {
        public const string ModelType = "ModelTBatchDeleteLogCtrl";
        public const string ModelName = "ModelNBatchDeleteLogCtrl";
        public const string ActionUpdateLog = "UpdateLog";
        public const string LogPath = "LogPath";
        public const string TxtLog = "TxtLog";
        public const string AlertMessage = "AlertMessage";

        /// <summary>
        /// Resolves the same root as BatchDeleteFormConst.InitLogPath and tests whether the full
        /// form of logPath lies under its batch-delete folder. A missing root, an empty path or any
        /// path error counts as outside.
        /// </summary>
        private static bool IsInLogFolder(string logPath) {
            string realPath = null;
            if (HttpContext.Current != null && HttpContext.Current.Request != null) {
                realPath = HttpContext.Current.Request.PhysicalApplicationPath;
            } else if (AppDomain.CurrentDomain.BaseDirectory != null) {
                realPath = AppDomain.CurrentDomain.BaseDirectory;
            }
            if (realPath == null || string.IsNullOrEmpty(logPath)) {
                return false;
            }
            try {
                string baseDir = Path.GetFullPath(Path.Combine(realPath, "Data\\TmpFile\\BatchDelete"));
                // The trailing separator keeps a sibling folder whose name only begins with
                // BatchDelete, such as BatchDeleteOld, from passing the prefix test.
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())) {
                    baseDir += Path.DirectorySeparatorChar;
                }
                // GetFullPath resolves ".." segments first, so a path that climbs out of the
                // folder fails the StartsWith check.
                string fullPath = Path.GetFullPath(logPath);
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            } catch (Exception) {
                return false;
            }
        }

        public static void UpdateLog(string logPath, ref string alertMessage, out string logMessage) {
            if (!IsInLogFolder(logPath) || !File.Exists(logPath)) {
                alertMessage = "批量删除日志文件不存在，请重新尝试";
                logMessage = string.Empty;
                return;
            }
            string logWholeMessage = string.Empty;
            // FileShare.ReadWrite lets this read succeed while the background delete still holds
            // the file open for writing.
            FileStream FStream = new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            StreamReader sr = new StreamReader(FStream);
            try {
                logWholeMessage = sr.ReadToEnd();
                logWholeMessage = logWholeMessage.Replace("Infomation\t", "");
                logWholeMessage = logWholeMessage.Replace("Exception\t", "");
            } catch (Exception) {
            } finally {
                sr.Close();
                sr = null;
                FStream.Close();
            }
            // The finish text is the only completion signal; until it appears, alertMessage keeps
            // the value the caller passed in.
            if (logWholeMessage.Contains("批量删除完成")) {
                alertMessage = "批量删除完成。";
            }
            logMessage = logWholeMessage;
        }
    }
}
