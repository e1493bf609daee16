/*
 * Fulfils AuthorityTicket with fixed answers. Every canAct overload returns true, whatever the
 * resource key, operation or dates. Each getCanActResourceKeys overload returns a new empty set,
 * so a caller that adds to its set affects no other caller. GetAllResourceCount returns -1. No
 * method reads any state, so results never depend on arguments or call order.
 */
using System;
using System.Collections.Generic;
using com.miletra.authority;

namespace CaltaFen.ROL.CFS.Service.Common
{
    public class CfsAuthorityTicketImpl : AuthorityTicket
    {
        private static readonly CfsAuthorityTicketImpl Singleton = new CfsAuthorityTicketImpl();

        public HashSet<object> getCanActResourceKeys(int operationID, DateTime date)
        {
            return new HashSet<object>();
        }

        public HashSet<object> getCanActResourceKeys(int operationID, DateTime fromDate, DateTime toDate)
        {
            return new HashSet<object>();
        }

        public HashSet<object> getCanActResourceKeys(int operationID)
        {
            return new HashSet<object>();
        }

        public bool canAct(object resourceKey, int operationID, DateTime date)
        {
            return true;
        }

        public bool canAct(object resourceKey, int operationID, DateTime fromDate, DateTime toDate)
        {
            return true;
        }

        public bool canAct(object resourceKey, int operationID)
        {
            return true;
        }

        public int GetAllResourceCount()
        {
            return -1;
        }
    }
}
