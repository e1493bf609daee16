/*
 * Plain data holder that records a user ID, the time of an operation and a free-text note about
 * it.
 */
using System;

namespace CaltaFen.ROL.BLL.FinalAccountsAudit
{
    public class AuditInfo
    {
        public int UserID
        {
            get;
            set;
        }

        public DateTime OperationTime
        {
            get;
            set;
        }

        public string Info
        {
            get;
            set;
        }
    }
}
