using CaltaFen.ROL.FmlRun.CS.GuideCommon;

namespace CaltaFen.ROL.Client.GuideCommon.LogUtil
{
    /// <summary>
    /// Log settings for the Taltalix download job. Every action name is ModelName plus "." plus a verb,
    /// e.g. "ModelNTaltalixDownloadLog.UpdateLog", so renaming ModelName changes all three action
    /// strings.
    /// </summary>
    public class BatchTaltalixDownloadLog : IBatchOperateLog
    {
        public string ModelName
        {
            get
            {
                return "ModelNTaltalixDownloadLog";
            }
        }

        public string ModelType
        {
            get
            {
                return "ModelTTaltalixDownloadLog";
            }
        }

        /// <summary>
        /// Download is enabled here, so FileType is needed as the save-dialog filter.
        /// </summary>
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
                // Filter text in "description|pattern" form; the part after the bar is what limits
                // the files shown.
                return "Jio文件(*.taltalix)|*.taltalix";
            }
        }

        public string FormTitle
        {
            get
            {
                return "Jio下载日志";
            }
        }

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
