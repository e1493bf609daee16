namespace CaltaFen.JavaLib.CacheSynchronization
{
    /// <summary>
    /// Carries a cache change to the other nodes of a cluster (and back to this one).
    /// </summary>
    public interface IDataChangedNotifier
    {
        void NotifyDataChanged(string cacheType, SyncMethodInfo methodInfo, params object[] @params);
    }
}
