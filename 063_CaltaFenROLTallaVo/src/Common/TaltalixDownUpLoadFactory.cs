/*
 * Supplies shared helpers: a logger and the path of TaltalixInfo.ini under the save directory from
 * TaltalixDownConst. The returned TaltalixLog discards every entry, because WriteLog has an empty
 * body.
 */
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.TallaVo.NbTransferBusiness;


namespace CaltaFen.ROL.TallaVo.Common
{
    public class TaltalixDownUpLoadFactory
    {
        public static ITaltalixLog NewLogInstance()
        {
            return new TaltalixLog();
        }

        public static string GetConfigFileName()
        {
            string saveDir = TaltalixDownConst.GetSaveDir();
            // Joined with a literal backslash rather than Path.Combine.
            return saveDir + "\\TaltalixInfo.ini";
        }
    }

    class TaltalixLog : ITaltalixLog
    {
        #region ITaltalixLog 成员

        public void WriteLog(LogKind logKind, string description, string detail, string moduleName, int taskId, string dataAreaCode)
        {
        }

        #endregion
    }
}
