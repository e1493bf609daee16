/*
 * Authority ticket that grants every request: each canAct overload returns true whatever the
 * resource, operation or dates. It lists no resource keys, since each getCanActResourceKeys call
 * returns a new empty set, and it reports -1 as the resource count.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class AuthorityTicketImpl : com.miletra.authority.AuthorityTicket
    {
        private static readonly AuthorityTicketImpl Singleton = new AuthorityTicketImpl();
        public AuthorityTicketImpl()
        {
            
        }

        public bool canAct(Object resourceKey, int operationID, DateTime date)
        {
            return true;
        }

        public bool canAct(Object resourceKey, int operationID, DateTime fromDate, DateTime toDate)
        {
            return true;
        }

        public bool canAct(Object resourceKey, int operationID)
        {
            return true;
        }

        /// <summary>
        /// A fresh empty set on each call, so callers that enumerate permitted keys find none, even
        /// though canAct allows every key.
        /// </summary>
        public HashSet<Object> getCanActResourceKeys(int operationID, DateTime date)
        {
            return new HashSet<object>();
        }

        public HashSet<Object> getCanActResourceKeys(int operationID, DateTime fromDate, DateTime toDate)
        {
            return new HashSet<object>();
        }

        public HashSet<Object> getCanActResourceKeys(int operationID)
        {
            return new HashSet<object>();
        }

        /// <summary>
        /// Returns -1 rather than an actual count.
        /// </summary>
        public int GetAllResourceCount()
        {
            return -1;
        }
    }
}
