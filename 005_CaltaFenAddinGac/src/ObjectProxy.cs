using System;

namespace CaltaFen.Addin.Gac
{
    /// <summary>
    /// 代理对象。
    /// </summary>
    public class ObjectProxy : MarshalByRefObject
    {
        /// <summary>
        /// 对象代理。
        /// </summary>
        public IObjectProxy Proxy { get; private set; }

        /// <summary>
        /// 获取代理对象。
        /// </summary>
        /// <param name="proxy">代理。</param>
        protected ObjectProxy(IObjectProxy proxy)
        {
            Proxy = proxy;
        }

        /// <summary>
        /// Returning null gives this remoting object an infinite lease, so a proxy held from
        /// another domain never expires while the add-in runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
