/*
 * Connects the cache manager to the synchronization transport in both directions. On construction
 * it registers itself as the manager's data-changed notifier, so local changes reach
 * NotifyDataChanged, which sends them through a new CacheSynPublic. Incoming requests arrive at
 * DoSynchronization, which looks up the receiver registered under the method's Guid and invokes
 * the named method on it with the given arguments and binding flags.
 */
using System.ServiceModel;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.CacheSynchronization.CacheSynLib.Interface;
using CaltaFen.JavaLib.CacheSynchronization;
using System.Reflection;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Impl
{
    /// <summary>
    /// 缓存服务提供者
    /// </summary>
    public class CacheSyncServiceProvider : ISynchronizer, CaltaFen.JavaLib.CacheSynchronization.IDataChangedNotifier
    {
        /// <summary>
        /// 缓存服务提供者构造函数
        /// </summary>
        public CacheSyncServiceProvider()
        {
            // Creating an instance is what wires it to the manager; there is no separate
            // registration call.
            CacheSynchronizationManager.CacheSyncManager.SetCacheDataChangedNotifier(this);
        }     

        /// <summary>
        /// 调用更新
        /// services端调用
        /// </summary>
        /// <param name="methodInfo">方法信息</param>
        /// <param name="params">参数数组</param>
        /// <returns>操作结果</returns>
        public bool DoSynchronization(SyncMethodInfo methodInfo, params object[] @params)
        {
            // When no receiver is registered for the Guid, nothing is invoked and false is
            // returned. Exceptions from the invoked method are not caught here and reach the
            // caller.
            object proccessor = CacheSynchronizationManager.CacheSyncManager.GetReceiver(methodInfo.StrGuid);
            if (proccessor != null)
            {
                proccessor.GetType().InvokeMember(
                    methodInfo.MehthodName,
                    methodInfo.BindingFlags,
                    null, proccessor, @params);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 发送缓存请求
        /// </summary>
        /// <param name="cacheType">缓存类型</param>
        /// <param name="methodInfo">方法信息</param>
        /// <param name="params">参数数组</param>
        private void SendRequest(string cacheType, SyncMethodInfo methodInfo, params object[] @params)
        {
            // A fresh CacheSynPublic per request is enough because the proxy and synchronizer it
            // uses are static; the send result is discarded.
            using (CacheSynPublic csp = new CacheSynPublic())
            {
                csp.RequestCacheSynchronization(cacheType, methodInfo, @params);
            }
        } 

        #region 该方法不在供客户端调用
        /// <summary>
        /// 发送请求到Service
        /// </summary>
        /// <param name="cacheType">缓存类型</param>
        /// <param name="methodInfo">方法信息</param>
        /// <param name="params">参数</param>
        public void NotifyDataChanged(string cacheType, SyncMethodInfo methodInfo, params object[] @params)
        {
            SendRequest(cacheType, methodInfo, @params);
        }

        #endregion
    }
}
