/*
 * Action name strings for batch data download and log operations.
 */
namespace CaltaFen.ROL.Client.GuideCommon.LogUtil
{
    public class BatchOperateActionConst
    {
        public const string ActionDownloadData = "DownloadData";
        public const string ActionDownloadLog = "DownloadLog";
        public const string ActionUpdateLog = "UpdateLog";
    }
}
