using System;

namespace CaltaFen.Addin.Gac
{
    /// <summary>
    /// 插件。
    /// </summary>
    public class Plugin : MarshalByRefObject
    {
        /// <summary>
        /// 上下文对象。
        /// </summary>
        public IPluginContext Context { get; set; }

        /// <summary>
        /// 连接。
        /// </summary>
        public virtual void OnConnection()
        {
        }

        /// <summary>
        /// 断连。
        /// </summary>
        public virtual void OnDisconnection()
        {
        }

        /// <summary>
        /// A null lease keeps the plugin reachable across domain boundaries for as long as the host
        /// holds it, with no lease renewal needed.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
