using System.Collections.Generic;

namespace CaltaFen.JavaLib.CacheSynchronization
{
    /// <summary>
    /// Joins the caches of a node to the cluster synchronization. A cache registers itself under
    /// a name; a change is announced with NotifyDataChanged, which hands it to the cluster
    /// notifier when one is set and switched on (the notifier brings it back to the registered
    /// cache of every node), or else calls the named method of the registered cache here.
    /// </summary>
    public class CacheSynchronizationManager
    {
        private static readonly CacheSynchronizationManager Instance = new CacheSynchronizationManager();

        private readonly Dictionary<string, object> _receivers = new Dictionary<string, object>();
        private IDataChangedNotifier _notifier;
        private bool _clusterNotifierOn;

        private CacheSynchronizationManager()
        {
        }

        public static CacheSynchronizationManager CacheSyncManager
        {
            get { return Instance; }
        }

        /// <summary>Registers a cache under a name; a later cache of the same name replaces it.</summary>
        public void Register(object receiver, string strGuid)
        {
            lock (_receivers)
            {
                _receivers[strGuid] = receiver;
            }
        }

        /// <summary>The cache registered under the name, or null.</summary>
        public object GetReceiver(string strGuid)
        {
            lock (_receivers)
            {
                object receiver;
                return _receivers.TryGetValue(strGuid, out receiver) ? receiver : null;
            }
        }

        public void SetCacheDataChangedNotifier(IDataChangedNotifier notifier)
        {
            _notifier = notifier;
        }

        public void SwitchOnClusterNotifier(bool on)
        {
            _clusterNotifierOn = on;
        }

        public void NotifyDataChanged(string cacheType, SyncMethodInfo methodInfo, params object[] @params)
        {
            IDataChangedNotifier notifier = _notifier;
            if (_clusterNotifierOn && notifier != null)
            {
                notifier.NotifyDataChanged(cacheType, methodInfo, @params);
                return;
            }
            object receiver = GetReceiver(methodInfo.StrGuid);
            if (receiver != null)
            {
                receiver.GetType().InvokeMember(methodInfo.MehthodName, methodInfo.BindingFlags, null, receiver, @params);
            }
        }
    }
}
