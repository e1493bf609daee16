using System;

namespace CaltaFen.JavaLib.CacheSynchronization
{
    /// <summary>
    /// A synchronization call as it is serialized to the cluster service: the method and its
    /// arguments.
    /// </summary>
    [Serializable]
    public class WcfParameter
    {
        private readonly SyncMethodInfo _methodInfo;
        private readonly object[] _objs;

        public WcfParameter(SyncMethodInfo methodInfo, object[] objs)
        {
            _methodInfo = methodInfo;
            _objs = objs;
        }

        public SyncMethodInfo MethodInfo
        {
            get { return _methodInfo; }
        }

        public object[] Objs
        {
            get { return _objs; }
        }
    }
}
