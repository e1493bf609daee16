/*
 * Builds the disk path of the log file for one batch-delete run and holds the string keys that the
 * batch-delete form uses to share values through the model's Provider. InitLogPath gives each run
 * its own subfolder, named by the order string, under a fixed data folder of the application root.
 * It creates that folder when needed, so a later reader can find the file from the returned path
 * alone.
 */
namespace CaltaFen.ROL.FmlRun.CS.BatchDelete {
    using System;
    using System.Web;
    using CaltaFen.ROL.UI.Core;
    using System.IO;
    
    
    public class BatchDeleteFormConst {
        
        public const string ModelType = "ModelTBatchDeleteFormCtrl";
        public const string ModelName = "ModelNBatchDeleteFormCtrl";
        public const string ActionEntityCheck = "EntityCheck";
        public const string ActionSubmit = "Submit";
        public const string ActionTaskCheck = "TaskCheck";
        public const string TaskSelectInfo = "TaskSelectInfo";
        public const string SelectEntityKeys = "SelectEntityKeys";
        public const string FormSelectResult = "FormSelectResult";
        public const string CurStep = "CurStep";
        public const string AlertMessage = "AlertMessage";
        public const string LogPath = "LogPath";
        private const string FileName = "BatchDeleteLog.txt";

        /// <summary>
        /// Returns root\Data\TmpFile\BatchDelete\{order}\BatchDeleteLog.txt, or null when no root
        /// folder can be found. Only the folder is created here, not the file.
        /// </summary>
        public static string InitLogPath(string order) {
            string realPath = null;
            // Inside a web request the request's physical application path is used; outside one,
            // the application domain's base folder is used instead.
            if (HttpContext.Current != null && HttpContext.Current.Request != null) {
                realPath = HttpContext.Current.Request.PhysicalApplicationPath;
            } else if (AppDomain.CurrentDomain.BaseDirectory != null) {
                realPath = AppDomain.CurrentDomain.BaseDirectory;
            }
            if (realPath != null) {
                string Dir = Path.Combine(realPath, GetDeleteDic());
                string newDir = Path.Combine(Dir, order);
                if (!Directory.Exists(newDir)) {
                    Directory.CreateDirectory(newDir);
                }
                return Path.Combine(newDir, FileName);
            }
            return null;
        }

        /// <summary>
        /// This folder must match the one BatchDeleteLogConst.IsInLogFolder checks against, or
        /// later log reads are refused.
        /// </summary>
        private static string GetDeleteDic() {
            return "Data\\TmpFile\\BatchDelete";
        }
    }
}
