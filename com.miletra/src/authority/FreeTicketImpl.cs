using System;
using System.Collections.Generic;

namespace com.miletra.authority
{
    /// <summary>
    /// 不受权限控制时的凭据：任何资源、任何操作都可以执行。它不列举资源，
    /// getCanActResourceKeys 给出空集合，GetAllResourceCount 给出 -1（不是资源数）。
    /// </summary>
    public sealed class FreeTicketImpl : AuthorityTicket
    {
        public static readonly FreeTicketImpl Singleton = new FreeTicketImpl();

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

        public int GetAllResourceCount()
        {
            return -1;
        }
    }
}
