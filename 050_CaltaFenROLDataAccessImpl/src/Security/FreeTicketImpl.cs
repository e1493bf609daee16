/*
 * An AuthorityTicket that allows every operation on every resource, whether asked with a date, a
 * date range or no date. It holds no state and is shared through one Singleton.
 */
using System;
using System.Collections.Generic;
using com.miletra.authority;

namespace CaltaFen.ROL.DataAccess.Impl.Security
{
    /// <summary>
    /// 不受权限限制时使用的凭据：任何资源、任何操作都可执行。
    /// 它不列举资源，可执行的资源集合为 null，即不加限制。
    /// </summary>
    public sealed class FreeTicketImpl : AuthorityTicket
    {
        public static readonly FreeTicketImpl Singleton = new FreeTicketImpl();

        /// <summary>
        /// The private constructor keeps Singleton the only instance.
        /// </summary>
        private FreeTicketImpl()
        {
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

        public HashSet<object> getCanActResourceKeys(int operationID, DateTime date)
        {
            // All three overloads return null, never an empty set, so callers have to test for
            // null before they enumerate the result.
            return null;
        }

        public HashSet<object> getCanActResourceKeys(int operationID, DateTime fromDate, DateTime toDate)
        {
            return null;
        }

        public HashSet<object> getCanActResourceKeys(int operationID)
        {
            return null;
        }

        /// <summary>不属于哪一类资源，没有资源总数，为 -1</summary>
        public int GetAllResourceCount()
        {
            return -1;
        }
    }
}
