/*
 * Supplies fixed settings for the batch export log: its model name and type, a zip file-dialog
 * filter, the form title, and download enabled. Each action method joins ModelName, a dot and a
 * verb, so ActionDownloadLog returns "ModelNExportExcelLog.DownloadLog".
 */
namespace CaltaFen.ROL.Client.GuideCommon.LogUtil
{
    public class BatchExportExcelLog : IBatchOperateLog
    {
        public string ModelName
        {
            get
            {
                return "ModelNExportExcelLog";
            }
        }

        public string ModelType
        {
            get
            {
                return "ModelTExportExcelLog";
            }
        }

        public bool IsDownLoadEnable
        {
            get
            {
                return true;
            }
        }

        public string FileType
        {
            get
            {
                return "WinRAR ZIP 压缩文件(*.zip)|*.zip";
            }
        }

        public string FormTitle
        {
            get
            {
                return "批量导出日志";
            }
        }

        /// <summary>
        /// All three action names are built from ModelName, so changing ModelName renames every
        /// action this log sends.
        /// </summary>
        public string ActionUpdateLog()
        {
            return string.Format("{0}.{1}", this.ModelName, "UpdateLog");
        }

        public string ActionDownloadData()
        {
            return string.Format("{0}.{1}", this.ModelName, "DownloadData");
        }

        public string ActionDownloadLog()
        {
            return string.Format("{0}.{1}", this.ModelName, "DownloadLog");
        }
    }
}
