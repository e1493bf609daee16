/*
 * Describes the permission check for one actor on one resource category. Each question comes in
 * three forms: undated, for a single date, or for a date range.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.authority
{
    /// <summary>
    /// 一个参与者在一类资源上的权限凭据：回答能否对资源执行某个操作（可限定日期或日期区间），
    /// 以及能执行该操作的全部资源主键。
    /// </summary>
    public interface AuthorityTicket
    {
        bool canAct(object resourceKey, int operationID, DateTime date);

        bool canAct(object resourceKey, int operationID, DateTime fromDate, DateTime toDate);

        bool canAct(object resourceKey, int operationID);

        HashSet<object> getCanActResourceKeys(int operationID, DateTime date);

        HashSet<object> getCanActResourceKeys(int operationID, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Returns the keys of the resources the operation may be performed on, as a set, so each
        /// key appears once.
        /// </summary>
        HashSet<object> getCanActResourceKeys(int operationID);

        /// <summary>该类资源的资源总数</summary>
        int GetAllResourceCount();
    }
}
