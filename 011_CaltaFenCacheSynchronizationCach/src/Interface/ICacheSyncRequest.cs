/*
 * NotifyDataChanged passes a receiving object, a method name, a cache type and any number of
 * arguments, and returns nothing.
 */
using CaltaFen.CacheSynchronization.CacheSynLib.Impl;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Interface
{
    /// <summary>
    /// Lib to WCF
    /// </summary>
    public interface ICacheSyncRequest
    {
        void NotifyDataChanged(object receiveObj, string methodName, CacheLockType.CacheType cacheType, params object[] @params);

    }
}
