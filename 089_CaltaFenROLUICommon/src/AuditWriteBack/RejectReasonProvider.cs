/*
 * Holds the entity key RejectReasonModel reads and the error-formula info it sets.
 */
namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    public class RejectReasonProvider : Controls.WebFromProvider, IRejectReasonProvider
    {
        public string EntityKey { get; set; }

        public string SetErrorFmlsInfo { get; set; }
    }
}
