/*
 * Two message types: SynHistoryMsg carries one history string, set by the constructor or the
 * property, and BatchUploadAndSynConfirmMsg carries nothing.
 */
namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    public class SynHistoryMsg
    {
        public string HistoryStr
        {
            get;
            set;
        }

        public SynHistoryMsg(string historyStr)
        {
            this.HistoryStr = historyStr;
        }

        public SynHistoryMsg()
        {

        }
    }

    public class BatchUploadAndSynConfirmMsg
    {
        public BatchUploadAndSynConfirmMsg()
        {

        }
    }
}
