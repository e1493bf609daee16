/*
 * Records and looks up cache-synchronization hosts in the SysCollect table, and connects this
 * process to the main host's duplex WCF service. The three instance methods each take an IDao from
 * the caller and run one SQL statement. Any exception becomes a false or null result, and it is
 * written to CacheErrorLog only when CacheSynParameter.IsUseCacheSynLog is on. The static
 * RegisterSysInfo does not touch the table. Given the main host's address and port, it builds a
 * reliable-session net.tcp client and stores it in the shared static CacheSynPublic.Proxy. It then
 * opens that client, calling DealError once if the open fails, and sends RegisterSyn so the server
 * can call back into a CacheSynPublic instance.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using CaltaFen.Nep.GlobalConfiguration;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.CacheSynchronization.CacheSynLib.Interface;
using System.ServiceModel;
using System.Web;
using System.Diagnostics;
using CaltaFen.JavaLib.CacheSynchronization;
using CaltaFen.CacheSynchronization.CacheSynLib.Impl;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Impl
{
    public class SysCollectionInfo : ISysCollectionInfo
    {
        /// <summary>
        /// 添加WCF服务机器IP地址
        /// </summary>
        /// <param name="strHostIp">IP地址</param>
        /// <param name="strPort">端口</param>
        /// <param name="wsAddress">web serviceAddress</param>
        /// <param name="isMain">是否主机</param>
        /// <param name="dao">数据访问对象</param>
        public bool InsertSysCollect(string strHostIp, string strPort, string wsAddress, bool isMain, IDao dao)
        {
            bool returnValue = false;
            IDaParameter dbPmtSystemCollectIsMain;
            try
            {

                StringBuilder sqlBuilder = new StringBuilder();
                // The statement inserts one row with five colon-prefixed placeholders, and each
                // one is paired with the CreateParameter call of the same name below.
                sqlBuilder.Append(string.Format("insert into {0} (SysCollectIP,SysCollectPort,SysCollectIsMain,SysCollectIsUse,SysCollectWsAddress) ", "SysCollect"));
                sqlBuilder.Append(string.Format(" values(:SysCollectIP, :SysCollectPort,:SysCollectIsMain, :SysCollectIsUse,:SysCollectWsAddress)"));

                IDaParameter dbPmtSystemCollectIP = dao.CreateParameter("SysCollectIP", DbType.String, strHostIp);
                IDaParameter dbPmtSystemCollectPort = dao.CreateParameter("SysCollectPort", DbType.String, strPort);
                // The bool is stored as an Int32 flag, with true becoming 1 and false becoming 0;
                // SelectWcfCollect later looks for rows whose flag is 1.
                if (!isMain)
                {
                    dbPmtSystemCollectIsMain = dao.CreateParameter("SysCollectIsMain", DbType.Int32, 0);
                }
                else
                {
                    dbPmtSystemCollectIsMain = dao.CreateParameter("SysCollectIsMain", DbType.Int32, 1);
                }

                // Every inserted row is marked in use with 1, and no value for this column comes
                // from the caller.
                IDaParameter dbPmtSystemCollectIsUse = dao.CreateParameter("SysCollectIsUse", DbType.Int32, 1);
                IDaParameter dbPmtSystemCollectWsAddress = dao.CreateParameter("SysCollectWsAddress", DbType.String, wsAddress);
                dao.ExecuteNonQuery(sqlBuilder.ToString(), dbPmtSystemCollectIP, dbPmtSystemCollectPort, dbPmtSystemCollectIsMain, dbPmtSystemCollectIsUse, dbPmtSystemCollectWsAddress);
                // Reached only when ExecuteNonQuery returns without throwing; the affected-row
                // count is not checked.
                returnValue = true;
            }
            catch (Exception e)
            {
                // Failures never propagate. The exception becomes false and, if IsUseCacheSynLog
                // is on, its message, stack trace and source are written before the log object is
                // disposed.
                returnValue = false;

                #region 记录日志
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog caltaFenCacheLog = new CacheErrorLog())
                    {
                        caltaFenCacheLog.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:SysCollectionInfo:InsertSysCollect", e.Message, e.StackTrace, e.Source, DateTime.Now);
                    }
                }
                #endregion
            }
            return returnValue;

        }
        /// <summary>
        /// 通过数据库查找wcf主机
        /// </summary>
        public string SelectWcfCollect(IDao dao)
        {
            string returnValue = null;
            string sqlString = " SELECT * FROM {0} WHERE {1} ={2}";

            // All three format arguments are constants, so the query is always SELECT * FROM
            // SysCollect WHERE SysCollectIsMain =1.
            object[] sqlParams = { "SysCollect", "SysCollectIsMain", "1" };
            sqlString = string.Format(sqlString, sqlParams);
            try
            {

                var ds = dao.ExecuteDataSet(sqlString);

                // When several rows carry the main flag, only the first row the query returns is
                // used; when none do, the result is null.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    returnValue = ds.Tables[0].Rows[0]["SysCollectIP"].ToString();
                }
                else
                {
                    returnValue = null;
                }


            }
            catch (Exception e)
            {

                // A failed query also yields null, the same result as finding no main host.
                returnValue = null;

                #region 记录日志
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog caltaFenCacheLog = new CacheErrorLog())
                    {
                        caltaFenCacheLog.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:SysCollectionInfo:SelectWcfCollect", e.Message, e.StackTrace, e.Source, DateTime.Now);
                    }
                }
                #endregion 

            }

            return returnValue;
        }

        /// <summary>
        /// 通过获取的服务器主机IP，查数据库中SysCollect是否存在
        /// </summary>
        /// <param name="strHostIp">主机Ip</param>
        /// <param name="dao">数据访问对象</param>
        public bool SelectSysCollectByIp(string strHostIp, IDao dao)
        {
            bool returnValue = false;
            string sqlString = " SELECT * FROM {0} WHERE {1} ={2}";

            // The IP is wrapped in single quotes and any quote inside it is doubled, so it forms
            // one SQL string literal; null is treated as the empty string. For input a'b the
            // clause becomes SysCollectIP ='a''b'.
            object[] sqlParams = { "SysCollect", "SysCollectIP", "'" + (strHostIp ?? string.Empty).Replace("'", "''") + "'"};
            sqlString = string.Format(sqlString, sqlParams);
            try
            {
                var ds = dao.ExecuteDataSet(sqlString);
                // Only presence matters, so any number of matching rows gives true.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            catch (Exception e)
            {
                // A query failure also returns false, the same result as finding no match.
                returnValue = false;

                #region 记录日志
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog caltaFenCacheLog = new CacheErrorLog())
                    {
                        caltaFenCacheLog.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:SysCollectionInfo:SelectSysCollectByIp", e.Message, e.StackTrace, e.Source, DateTime.Now);
                    }
                }
                #endregion 
            }
            return returnValue;
        }


        /// <summary>
        /// 注册信息
        /// </summary>
        public static void RegisterSysInfo(string wcfMainIp, string wcfPort, IContext context)
        {
            try
            {
                CacheSynPublic clientCallBack = new CacheSynPublic();

                EndpointAddress address = new EndpointAddress("net.tcp://" + wcfMainIp + ":" + wcfPort + "/Server");
                NetTcpBinding tcpClientBinding = new NetTcpBinding();
                // Sends time out after 1 minute 30 seconds, and opening the channel times out
                // after 30 seconds.
                tcpClientBinding.SendTimeout = TimeSpan.Parse("00:01:30");
                tcpClientBinding.TransactionFlow = false;
                tcpClientBinding.Name = "DuplexBinding";
                tcpClientBinding.OpenTimeout = TimeSpan.Parse("00:00:30");

                tcpClientBinding.Security.Mode = SecurityMode.None;
                tcpClientBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.Windows;
                tcpClientBinding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
                // The reliable session is on, and both receive and inactivity timeouts are
                // TimeSpan.MaxValue, so an idle session waiting for server callbacks is not
                // closed.
                tcpClientBinding.ReliableSession.Enabled = true;
                tcpClientBinding.ReceiveTimeout = TimeSpan.MaxValue;
                tcpClientBinding.ReliableSession.InactivityTimeout = TimeSpan.MaxValue;
                // The InstanceContext routes incoming callback calls to clientCallBack. The new
                // proxy goes into the static CacheSynPublic.Proxy, shared process-wide, and
                // replaces any earlier one.
                InstanceContext context2 = new InstanceContext(clientCallBack);
                CacheSynPublic.Proxy = new CacheSynchronizationServiceClient(context2, tcpClientBinding, address);
                CacheSynPublic.Proxy.Endpoint.Name = "clientEndPoint";

                try
                {
                    CacheSynPublic.Proxy.Open();
                }
                catch (Exception)
                {
                    //注册失败，进入错误自动切换到辅机的逻辑处理
                    CacheSynPublic dealBackUpCollect = new CacheSynPublic();
                    // DealError receives the failed main host's address and this machine's IP.
                    // CacheSynPublic.Proxy is read again on the next line, so whichever proxy
                    // DealError leaves there is the one reopened. If that Open also throws,
                    // control goes to the outer catch and RegisterSyn is never sent.
                    dealBackUpCollect.DealError(wcfMainIp, CacheSynParameter.LocalIp, context);
                    //重新注册
                    CacheSynPublic.Proxy.Open();
                }

                // RegisterSyn is one-way in the service contract, so this call returns once the
                // message is sent, without waiting for the server to handle it.
                CacheSynPublic.Proxy.RegisterSyn();

            }
            catch (Exception e)
            {

                #region 记录日志
                // The error is logged when logging is enabled and dropped otherwise; the method
                // returns normally in both cases, so callers get no failure signal.
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog caltaFenCacheLog = new CacheErrorLog())
                    {
                        caltaFenCacheLog.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:SysCollectionInfo:RegisterSysInfo", e.Message, e.StackTrace, e.Source, DateTime.Now);
                    }
                }
                #endregion 

            }


        }
    }
}
