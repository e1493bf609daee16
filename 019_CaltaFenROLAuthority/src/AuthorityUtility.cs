/*
 * Connects this server to the root (group headquarters) server of the multi-stage deploy network
 * for global user checks and upkeep. Every call gets the data manager from MSDManagerFactory,
 * finds the root server and passes its URL to the synch service. MSDCheck reports false when there
 * is no root server, while the other methods throw through RootServerUrl in that case.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataManage;

namespace CaltaFen.ROL.Authority
{
    /// <summary>
    /// 多级部署下的用户维护：多级网络内全局用户表（存于集团总部服务器）的检查与登记。
    /// </summary>
    public static class AuthorityUtility
    {
        /// <summary>
        /// 多级网络是否连通：未启用多级部署时为真，否则集团总部服务器能连上时为真。
        /// </summary>
        public static bool MSDCheck()
        {
            IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
            // With multi-stage deploy off, the result is true, and the root server is neither
            // looked up nor contacted.
            if (!dm.AllowMultiStageDeploy)
            {
                return true;
            }
            Server root = dm.ServerManager.FindRootServer();
            // A missing root server gives false without attempting a connection.
            return root != null && dm.SynchServiceManager.TestConnect(root.ServerUrl);
        }

        /// <summary>
        /// 登录名在多级网络内是否已经存在；存在时 serverName 为用户所在的服务器
        /// </summary>
        public static bool ExistsUserCode(string userCode, out string serverName)
        {
            IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
            // When no root server exists, RootServerUrl throws before the service is called, so
            // serverName is never assigned by that service call.
            return dm.SynchServiceManager.ExistsUserCode(RootServerUrl(dm), userCode, out serverName);
        }

        /// <summary>
        /// 把本服务器的用户登记到全局用户表
        /// </summary>
        public static bool InsertGUser(string userCode, int userKey, out string errMsg)
        {
            IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
            // The local server's code, turned into a string, is sent along so that the global
            // entry records which server the user belongs to.
            return dm.SynchServiceManager.InsertUser(RootServerUrl(dm), userKey, userCode, dm.LocalServer.Code.ToString(), out errMsg);
        }

        /// <summary>
        /// 更新全局用户表中本服务器用户的登录名
        /// </summary>
        public static bool UpdateGUser(int userKey, string userCode, out string errMsg)
        {
            IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
            return dm.SynchServiceManager.Update(RootServerUrl(dm), userKey, userCode, dm.LocalServer.Code.ToString(), out errMsg);
        }

        /// <summary>
        /// 从全局用户表删除用户
        /// </summary>
        public static bool DeleteGUser(string userCode)
        {
            IMSDDataManager dm = MSDManagerFactory.GetDataManageInstance();
            // Only the user code is sent, without the local server code or the user key.
            return dm.SynchServiceManager.DeleteUser(RootServerUrl(dm), userCode);
        }

        private static string RootServerUrl(IMSDDataManager dm)
        {
            // Shared by the methods above and looked up again on each call; it throws an
            // AuthorityException instead of returning null.
            Server root = dm.ServerManager.FindRootServer();
            if (root == null)
            {
                throw new com.miletra.authority.AuthorityException("多级网络中没有集团总部服务器");
            }
            return root.ServerUrl;
        }
    }
}
