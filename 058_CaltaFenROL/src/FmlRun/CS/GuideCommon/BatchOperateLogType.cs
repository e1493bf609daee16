/*
 * Enumerates batch operation log kinds. DownLoad, Upload and Export are aliases for values 0, 1
 * and 2.
 */
namespace CaltaFen.ROL.FmlRun.CS.GuideCommon
{
    public enum BatchOperateLogType
    {
        TaltalixDownload = 0,
        TaltalixUpload = 1,
        ExportExcel = 2,
        DownLoad = TaltalixDownload,
        Upload = TaltalixUpload,
        Export = ExportExcel,
    }
}
