using System;
using System.Reflection;

namespace CaltaFen.JavaLib.CacheSynchronization
{
    /// <summary>
    /// Names a method of a cache registered with CacheSynchronizationManager: the cache's
    /// registration name, the method's name and the binding flags to find it with. It travels to
    /// the other nodes of a cluster, so it is serializable.
    /// </summary>
    [Serializable]
    public class SyncMethodInfo
    {
        private readonly string _strGuid;
        private readonly string _mehthodName;
        private readonly BindingFlags _bindingFlags;

        public SyncMethodInfo(string strGuid, string mehthodName, BindingFlags bindingFlags)
        {
            _strGuid = strGuid;
            _mehthodName = mehthodName;
            _bindingFlags = bindingFlags;
        }

        /// <summary>The name the receiving cache registered under.</summary>
        public string StrGuid
        {
            get { return _strGuid; }
        }

        public string MehthodName
        {
            get { return _mehthodName; }
        }

        public BindingFlags BindingFlags
        {
            get { return _bindingFlags; }
        }
    }
}
