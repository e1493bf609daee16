/*
 * State of the single write-back dialog. SingleWriteBackModel.OnLoad fills the task settings,
 * entity key and title, auditor, stored text, reject reason and error-formula info. Command reads
 * TaskId, Period, DataArea, EntityKey and InvokeModel when saving.
 */
using CaltaFen.ROL.BLL.FinalAccountsAudit;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    public class SingleWriteBackProvider : Controls.WebFromProvider, ISingleWriteBackProvider
    {
        public int TaskId { get; set; }

        public string Period { get; set; }

        public string DataArea { get; set; }

        public int SchemeId { get; set; }

        public bool HasErrorFormulas { get; set; }

        public string InvokeModel { get; set; }

        public string EntityKey { get; set; }

        public string EntityTitle { get; set; }

        public string Auditor { get; set; }

        public int AuditResult { get; set; }

        public string OriginalValue { get; set; }

        public string RejectReason { get; set; }

        public string SetErrorFmlsInfo { get; set; }
    }
}
