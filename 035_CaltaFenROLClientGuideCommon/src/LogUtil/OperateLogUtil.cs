/*
 * Maps a BatchOperateLogType to a new settings object: DownLoad and Upload give the Taltalix
 * download and upload logs, Export the export log.
 */
using CaltaFen.ROL.FmlRun.CS.GuideCommon;

namespace CaltaFen.ROL.Client.GuideCommon.LogUtil
{
    public static class OperateLogUtil
    {
        public static IBatchOperateLog GetLogType(BatchOperateLogType logType)
        {
            switch (logType)
            {
                case BatchOperateLogType.DownLoad:
                    return new BatchTaltalixDownloadLog();
                case BatchOperateLogType.Upload:
                    return new BatchTaltalixUploadLog();
                case BatchOperateLogType.Export:
                    return new BatchExportExcelLog();
                // Any other value gives null, so callers must check the result.
                default:
                    return null;
            }
        }
    }
}
