/*
 * Serializable settings of one planned Excel import: plan task and task IDs, data area, append
 * mode, and FTP source, whose fields stay null when no FTP source is set.
 */
using CaltaFen.ROL.FormDataIO.ImportFromExcel;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel.PlanTask
{
    [System.Serializable]
    public class ImportExcelPara
    {
        public int PlanTaskId { get; set; }

        public int TaskId { get; set; }

        public FtpInfo FtpInfo { get; set; }

        public string DataAreaCode { get; set; }

        public bool AppendMode { get; set; }
    }

    [System.Serializable]
    public class FtpInfo
    {
        public string Ip;
        public string Path;
        public string UserId;
        public string PassWord;
    }

}
