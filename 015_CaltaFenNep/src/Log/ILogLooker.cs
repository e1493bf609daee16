/*
 * Queries stored log entries of one LogInfo type through a given IDao: by id parts, all entries,
 * by filter predicate, or by a query object.
 */
using System.Collections.Generic;
using CaltaFen.Nep.DA;

namespace CaltaFen.Nep.Log
{
    internal interface ILogLooker<TLogInfo> where TLogInfo: LogInfo
    {
        TLogInfo QueryOne(IDao dao, params object[] id);
        IList<TLogInfo> QueryAll(IDao dao);
        IList<TLogInfo> Query(IDao dao, LogInfoFilter<TLogInfo> logInfoFilter);
        IList<TLogInfo> QueryX(IDao dao, object queryBy);
    }
}
