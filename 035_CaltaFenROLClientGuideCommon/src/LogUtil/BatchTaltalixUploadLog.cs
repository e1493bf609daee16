/*
 * Supplies fixed settings for the Taltalix upload log: model name and type, form title, and no
 * download. Action names are ModelName, a dot and a verb, e.g.
 * "ModelNTaltalixUploadLog.UpdateLog".
 */
namespace CaltaFen.ROL.Client.GuideCommon.LogUtil
{
    /// <summary>
    /// Log settings for the Taltalix upload job; action names are built from ModelName the same way as
    /// the other log types.
    /// </summary>
    public class BatchTaltalixUploadLog : IBatchOperateLog
    {
        public string ModelName
        {
            get
            {
                return "ModelNTaltalixUploadLog";
            }
        }

        public string ModelType
        {
            get
            {
                return "ModelTTaltalixUploadLog";
            }
        }

        /// <summary>
        /// Download is off for this log type, and FileType below offers no filter to go with it.
        /// </summary>
        public bool IsDownLoadEnable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// An empty string rather than null, so a caller reading the filter gets no pattern but
        /// never null.
        /// </summary>
        public string FileType
        {
            get
            {
                return string.Empty;
            }
        }

        public string FormTitle
        {
            get
            {
                return "Jio上传日志";
            }
        }

        public string ActionUpdateLog()
        {
            return string.Format("{0}.{1}", this.ModelName, "UpdateLog");
        }

        /// <summary>
        /// The two download action names are still built even though IsDownLoadEnable is false.
        /// </summary>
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
