/*
 * Sends and receives cache synchronization requests between nodes, and moves the main-node role
 * when a request cannot be delivered. On the sending side, RequestCacheSynchronization first
 * records a lock row in the CacheLock table through CacheLock. It then serializes the method info
 * and arguments with BinaryFormatter and sends them through the static WCF Proxy. If that call
 * throws, DealError marks this machine as main in the SysCollect table, notifies every registered
 * node through web service proxies compiled at run time, and the request is sent once more. On the
 * receiving side, Synchronization deserializes with a binder that limits the allowed types and
 * passes the result to the static Synchronizer. Errors are swallowed, logged when IsUseCacheSynLog
 * is set and reported as false or null, and the database helpers also mark them on the shared
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.OleDb;
using System.Data;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.ServiceModel;
using CaltaFen.CacheSynchronization.CacheSynLib.Interface;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.JavaLib.CacheSynchronization;

namespace CaltaFen.CacheSynchronization.CacheSynLib.Impl
{
    /// <summary>
    /// 【CacheSynPublic类】缓存同步发送请求类
    /// </summary>
    public class CacheSynPublic : ICacheSynPublic,ICacheSynchronizationServiceCallBack
    {
        #region 变量

        #region 多线程锁obj
        /// <summary>
        /// 多线程锁
        /// </summary>
        private static readonly object ObjLock = new object();
        #endregion

        #region 表名

        /// <summary>
        /// 服务器表
        /// </summary>
        public const string TableName = "CacheLock";

        /// <summary>
        /// 粒度
        /// </summary>
        public const string CacheLockGranularity = "CacheLockStandby";

        #endregion

        #region Proxy客户端代理
        /// <summary>
        /// 客户端代理
        /// </summary>
        public static CacheSynchronizationServiceClient Proxy = null;
        #endregion

        #region Synchronizer
        /// <summary>
        /// Synchronizer
        /// </summary>
        public static ISynchronizer Synchronizer = null;
        #endregion

        #endregion

        #region 释放资源
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            
        }  
        #endregion

        #region 申请插入或修改缓存锁定列表
        /// <summary>
        /// 申请插入或修改缓存锁定列表
        /// 客户端调用
        /// </summary>
        /// <param name="cacheLockGranularity">缓存锁定编码</param>
        /// <returns>上下文环境</returns>
        private IContext CacheLock(string cacheLockGranularity)
        {            
            // The current context is fetched before the try so it can be returned even when the
            // SQL fails. Its Dao runs every statement here, and the caller reuses the same context
            // for the switchover queries.
            IContext context = AppUtils.CurrentContext;
            IDao dao = context.Dao;
            try
            {
                // The argument is split at the first '|': for "Update|42" the type is "Update" and
                // the key is "42". A string with no '|' makes IndexOf return -1, so Substring(0,
                // -1) throws and control lands in the catch below.
                string strLockType = cacheLockGranularity.Substring(0, cacheLockGranularity.IndexOf("|"));
                string pkValue = string.Format("{0}", cacheLockGranularity.Substring(cacheLockGranularity.IndexOf("|") + 1));
                // The constant CacheLockGranularity holds the column name CacheLockStandby, so the
                // key is matched against that column. 'for update' locks the matched row for the
                // rest of the transaction, and single quotes are doubled to keep the key inside
                // the SQL literal.
                string strSql = " SELECT * FROM {0} WHERE {1} ='{2}' for update";
                strSql = string.Format(strSql, TableName, CacheLockGranularity, pkValue.Replace("'", "''"));
                DataSet ds = dao.ExecuteDataSet(strSql);
                // An existing row is rewritten with the full string unless the type is exactly
                // "Delete" (case-sensitive), in which case the row is removed.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    if (strLockType != "Delete")
                    {
                        // This statement names the CacheLockGranularity column literally and
                        // stores the full 'type|key' string in it, while the WHERE clause still
                        // uses the standby column.
                        strSql = " UPDATE {0} SET CacheLockGranularity = '{3}' WHERE {1} ='{2}'";
                        strSql = string.Format(strSql
                          , TableName, CacheLockGranularity, pkValue.Replace("'", "''"), cacheLockGranularity.Replace("'", "''"));
                        dao.ExecuteNonQuery(strSql);
                    }
                    else
                    {
                        strSql = " DELETE FROM {0} WHERE {1} ='{2}'";
                        strSql = string.Format(strSql
                          , TableName, CacheLockGranularity, pkValue.Replace("'", "''"));
                        dao.ExecuteNonQuery(strSql);
                    }
                }
                else
                {
                    // When no row matches, a new one is inserted for every type, "Delete"
                    // included, storing the full string and the key. Here ':'-prefixed parameters
                    // are used instead of quoted literals.
                    strSql = string.Format("INSERT INTO {0} (CACHELOCKGRANULARITY,CACHELOCKSTANDBY) " +
                        "values(:CacheLockGranularity, :CacheLockStandby)", TableName);
                    IDaParameter p1 = dao.CreateParameter("CacheLockGranularity", System.Data.DbType.String, cacheLockGranularity);
                    IDaParameter p2 = dao.CreateParameter(CacheLockGranularity, System.Data.DbType.String, pkValue);
                    dao.ExecuteNonQuery(strSql, p1, p2);
                }
            }
            catch (Exception ex)
            {
                // Failures are marked on the context rather than thrown, so the caller still
                // receives the context and goes on to send the request.
                context.MarkException(ex);
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog cel = new CacheErrorLog())
                    {
                        cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:CacheLock", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                    }
                }
            }
            // The context is returned whether or not the statements succeeded.
            return context;
        }
        #endregion

        #region 序列化和反序列化对象
        /// <summary>
        /// 序列化对象
        /// </summary>
        /// <param name="objdata"> 对象</param>
        /// <returns>操作结果</returns>
        private byte[] SerializeData(WcfParameter objdata)
        {
            try
            {
                // The whole WcfParameter graph is written with BinaryFormatter, so every object in
                // it must be serializable. On failure the method returns null, which
                // RequestCacheSynchronization wraps in ParameterData without checking.
                MemoryStream ms = new MemoryStream();
                IFormatter format = new BinaryFormatter();
                format.Serialize(ms, objdata);
                ms.Flush();
                byte[] bresult = ms.ToArray();
                ms.Close();
                return bresult;
            }
            catch (Exception ex)
            {
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog cel = new CacheErrorLog())
                    {
                        cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:SerializeData", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 反序列化对象
        /// </summary>
        /// <param name="objdata">序列化对象</param>
        /// <returns>操作结果</returns>
        private object DeserializeData(byte[] objdata)
        {
            try
            {
                byte[] byts = objdata;
                BinaryFormatter binFormat = new BinaryFormatter();
                // The binder limits which types the stream may name. A rejected type raises
                // SerializationException inside Deserialize, which is caught below, so the method
                // returns null.
                binFormat.Binder = new WcfParameterBinder();
                MemoryStream mStream = new MemoryStream(byts);
                object obj = binFormat.Deserialize(mStream);
                return obj;
            }
            catch (Exception ex)
            {
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog cel = new CacheErrorLog())
                    {
                        cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:DeserializeData", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// 只允许反序列化同步参数所带的类型：WcfParameter、SyncMethodInfo 及缓存方法的参数（本程序集的定义对象与简单值）
        /// </summary>
        private sealed class WcfParameterBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the type from its assembly-qualified name without throwing. A type that
            /// cannot be resolved or is not allowed stops deserialization with
            /// SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Unexpected type in synchronization data: " + typeName);
            }

            /// <summary>
            /// Checks a type recursively. Arrays are judged by their element type, generic types by
            /// their definition and every argument, and a fixed set of simple types always passes.
            /// Any other type passes only if it lives in WcfParameter's assembly. For example,
            /// List&lt;string&gt; passes, while Dictionary&lt;string, Stream&gt; fails because
            /// Stream lives in the core library.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                // Enums pass whatever assembly they come from, as do all primitive types, object,
                // string, decimal, DateTime, TimeSpan and Guid.
                if (type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid))
                    return true;
                if (type.IsGenericType)
                {
                    Type def = type.GetGenericTypeDefinition();
                    // Core-library types whose names end in EqualityComparer`1 are let through
                    // because a serialized Dictionary carries its comparer, which appears in the
                    // stream under such a type.
                    bool known = def.Assembly == typeof(WcfParameter).Assembly
                        || def == typeof(Dictionary<,>) || def == typeof(List<>) || def == typeof(KeyValuePair<,>) || def == typeof(Nullable<>)
                        || (def.Assembly == typeof(object).Assembly && def.Namespace == "System.Collections.Generic" && def.Name.EndsWith("EqualityComparer`1"));
                    if (!known)
                        return false;
                    // Every generic argument must pass too, so KeyValuePair<string, int> is
                    // accepted but List<Uri> is rejected.
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                            return false;
                    }
                    return true;
                }
                // A non-generic class or struct that is not in the simple list is accepted only
                // from WcfParameter's own assembly.
                return type.Assembly == typeof(WcfParameter).Assembly;
            }
        }
        #endregion

        #region 更新同步实现
        /// <summary>
        /// 调用更新同步实现--客户端调用
        /// 服务端调用
        /// </summary>
        /// <param name="objlib">对象实现</param>
        /// <param name="strmethod">方法名</param>
        /// <param name="methodparams">参数数组</param>
        /// <returns>操作结果</returns>
        public bool SynchronizationDeal(object objlib, string strmethod, object[] methodparams)
        {            
            bool bResult = false;
            try
            {
                // The method is looked up by name among the public instance members of objlib's
                // runtime type, and an overload is picked by the argument types. Its return value
                // is discarded, so true only means the call did not throw. A null objlib, an
                // unknown name or an exception from the target all give false.
                Type al = objlib.GetType();
                al.InvokeMember(strmethod, System.Reflection.BindingFlags.Instance
                       | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod, null, objlib, methodparams);
                bResult = true;
            }
            catch (Exception ex)
            {
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog cel = new CacheErrorLog())
                    {
                        cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:SynchronizationDeal", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                    }
                }
                bResult = false;
            }
            return bResult;
        }
        #endregion

        #region 发送缓存同步请求
        /// <summary>
        /// 发送缓存同步请求至SERVER
        /// 客户端调用
        /// </summary>
        /// <param name="cacheType">同步类型</param>
        /// <param name="methodInfo">方法信息</param>
        /// <param name="methodparams">方法参数</param>
        /// <returns>操作结果</returns>
        public bool RequestCacheSynchronization(string cacheType, SyncMethodInfo methodInfo, object[] methodparams)
        {
            bool returnValue = false;
            try
            {
                // The lock row is written before sending. The returned context is kept so that the
                // switchover below runs its SQL on the same Dao.
                IContext context = CacheLock(cacheType);
                // Method info and arguments travel as one serialized WcfParameter inside
                // ParameterData, and Synchronization on the receiving side reverses this.
                WcfParameter methodPara = new WcfParameter(methodInfo, methodparams);
                byte[] bResult = SerializeData(methodPara);
                ParameterData objData = new ParameterData(bResult);
                try
                {
                    // Proxy is a static field that must be assigned before this call. Any
                    // exception from it is taken to mean the main node is down.
                    returnValue = Proxy.CacheSynchronization(objData);
                }
                catch (Exception)
                //通信异常抛出而不报错（说明主节点已经挂掉）
                {
                    // The failed endpoint's host is treated as the old main node and this
                    // machine's IP as the new one. The request is then sent once more through
                    // Proxy, and if that also fails the outer catch logs it and false is returned.
                    DealError(Proxy.Endpoint.Address.Uri.Host, CacheSynParameter.LocalIp, context);
                    returnValue = Proxy.CacheSynchronization(objData);
                }
            }
            catch (Exception ex)
            {
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog cel = new CacheErrorLog())
                    {
                        cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:RequestCacheSynchronization", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                    }
                }
            }
            return returnValue;
        }
        #endregion
        #region 处理请求出错（切换主节点IP）

        /// <summary>
        /// 切换主节点IP
        /// </summary>
        /// <param name="strOldMainHostIp">当前供客户端连接主机ip</param>
        /// <param name="strNewMainHostIp">本机ip</param>
        /// <param name="context">上下文环境，无事务时为null</param>
        public void DealError(string strOldMainHostIp, string strNewMainHostIp, IContext context)
        {
            //由于访问频率过大可能产生错误,所以添加此步骤
            lock (ObjLock)
            {
                // The static lock lets only one thread of this process run a switchover at a time.
                // Together with the check in NotifyNewMainHostIp, threads that fail together
                // switch the main node once, because later threads find the old host no longer
                // marked as main.
                NotifyNewMainHostIp(strOldMainHostIp, strNewMainHostIp, context);
            }
        }

        /// <summary>
        /// 切换主节点IP更新服务器状态
        /// 当客户端提供的IP端口连接不通时
        /// 修改原主节点为备份节点
        /// </summary>
        /// <param name="strOldMainHostIp">当前供客户端连接主机ip</param>
        /// <param name="context">上下文环境，无事务时为null</param>
        private void UpdateOldMainNode(string strOldMainHostIp, IContext context)
        {
            // context must not be null, because its Dao is read before the try.
            IDao dao = context.Dao;
            try
            {
                // string.Format with an empty argument array returns each literal unchanged,
                // giving "update SysCollect set SysCollectIsMain=:IsMain where
                // SysCollectIP=:HOSTIP".
                StringBuilder strUpdate = new StringBuilder();
                strUpdate.Append(string.Format("update {0} ", "SysCollect"));
                strUpdate.Append(string.Format(" set SysCollectIsMain=:IsMain", new object[0]));
                strUpdate.Append(string.Format(" where SysCollectIP=:HOSTIP", new object[0]));

                // Every row whose IP equals the old host gets IsMain 0.
                IDaParameter p1 = dao.CreateParameter("IsMain", System.Data.DbType.Int32, 0);
                IDaParameter p2 = dao.CreateParameter("HOSTIP", System.Data.DbType.String, strOldMainHostIp);

                dao.ExecuteNonQuery(strUpdate.ToString(), p1, p2);
            }
            catch (Exception ex)
            {
                context.MarkException(ex);
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog cel = new CacheErrorLog())
                    {
                        cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:UpdateOldMainNode", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                    }
                }
            }
        }

        /// <summary>
        /// 切换主节点IP更新服务器状态
        /// 当客户端提供的IP端口连接不通时
        /// 修改新主节点为IP为提供IP
        /// </summary>
        /// <param name="strNewMainHostIp">新主机ip</param>
        /// <param name="context">上下文环境，无事务时为null</param>
        private void UpdateNewMainNode(string strNewMainHostIp, IContext context)
        {
            IDao dao = context.Dao;
            try
            {
                StringBuilder strUpdate = new StringBuilder();
                strUpdate.Append(string.Format("update {0} ", "SysCollect"));
                strUpdate.Append(string.Format(" set SysCollectIsMain=:IsMain", new object[0]));
                strUpdate.Append(string.Format(" where SysCollectIP=:HOSTIP", new object[0]));

                // This runs after UpdateOldMainNode, so when the old and new IPs are equal the row
                // ends up marked main (1) again.
                IDaParameter p1 = dao.CreateParameter("IsMain", System.Data.DbType.Int32, 1);
                IDaParameter p2 = dao.CreateParameter("HOSTIP", System.Data.DbType.String, strNewMainHostIp);

                dao.ExecuteNonQuery(strUpdate.ToString(), p1, p2);
            }
            catch (Exception ex)
            {
                context.MarkException(ex);
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog cel = new CacheErrorLog())
                    {
                        cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:UpdateNewMainNode", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                    }
                }
            }
        }

        /// <summary>
        /// 通知service端，更改主节点标识
        /// </summary>
        /// <param name="strOldMainHostIp">原主节点ip</param>
        /// <param name="strNewMainHostIp">当前服务端ip</param>
        /// <param name="context">上下文环境，无事务时为null</param>
        private void NotifyNewMainHostIp(string strOldMainHostIp, string strNewMainHostIp, IContext context)
        {
            // context must not be null: its Dao is read outside the try, so a null here throws out
            // of this method.
            IDao dao = context.Dao;
            //客户端连接不通，调用WEBSERVICE    
            try
            {
                string strSql = " SELECT * FROM {0} WHERE {1} ={2}";
                // Selects the rows flagged as main (SysCollectIsMain = 1); only the first returned
                // row is compared.
                strSql = string.Format(strSql, "SysCollect", "SysCollectIsMain", 1);
                DataSet ds = dao.ExecuteDataSet(strSql);
                // The switch goes ahead only if that row's SysCollectIP equals the failed host by
                // exact string match. With no main row, or with a different main already recorded,
                // nothing changes.
                if (ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["SysCollectIP"].ToString() == strOldMainHostIp)
                {
                    // The order is demote the old node, promote the new one, then tell every node
                    // the new IP.
                    UpdateOldMainNode(strOldMainHostIp, context);
                    UpdateNewMainNode(strNewMainHostIp, context);
                    NotifyMainNode(strNewMainHostIp, context);
                }
            }
            catch (Exception ex)
            {
                // Errors here are only logged, not marked on the context, unlike the update
                // methods.
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog cel = new CacheErrorLog())
                    {
                        cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:NotifyNewMainHostIp", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                    }
                }
            }
        }

        /// <summary>
        /// 通知其它节点主节点IP发生了变化
        /// 调用其它节点的WebSerivce
        /// </summary>
        /// <param name="strHostIp">新主节点ip</param>
        /// <param name="context">上下文环境，无事务时为null</param>
        private void NotifyMainNode(string strHostIp, IContext context)
        {
            // GetNotifyList returns an empty DataSet with no tables on failure. Tables[0] then
            // throws, and NotifyNewMainHostIp logs the error.
            DataSet dsService = GetNotifyList(context);
            // Every SysCollect row is notified, including the old and new main nodes. A failed
            // call for one row returns null and the loop goes on to the next row.
            for (int i = 0; i < dsService.Tables[0].Rows.Count; i++)
            {
                string webserviceURL = dsService.Tables[0].Rows[i]["SysCollectWsAddress"].ToString();
                string @namespace = "CaltaFen.ROL.WebService";
                string className = "NotifyMainNode";
                string methodName = "SetInstanceRegister";
                string[] args = new string[2];
                args[0] = strHostIp;
                // Each node receives the new main IP and its own SysCollectPort value as the two
                // string arguments to SetInstanceRegister.
                args[1] = dsService.Tables[0].Rows[i]["SysCollectPort"].ToString();
                this.InvokeWebservice(webserviceURL, @namespace, className, methodName, args);
            }
        }

        /// <summary>
        /// 通知Service的通知列表
        /// </summary>
        /// <param name="context">上下文环境，无事务时为null</param>
        /// <returns>结果集</returns>
        private DataSet GetNotifyList(IContext context)
        {
            DataSet dsService = new DataSet();
            IDao dao = context.Dao;
            try
            {
                // There is no filter, so every registered node is returned.
                string strSql = " SELECT * FROM {0}";
                strSql = string.Format(strSql, "SysCollect");
                dsService = dao.ExecuteDataSet(strSql);
            }
            catch (Exception ex)
            {
                context.MarkException(ex);
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog cel = new CacheErrorLog())
                    {
                        cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:GetNotifyList", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                    }
                }
            }
            return dsService;
        }

        /// <summary>
        /// 调用WebService
        /// </summary>
        /// <param name="url">WebService路径</param>
        /// <param name="namespace">命名空间</param>
        /// <param name="className">类名</param>
        /// <param name="methodName">方法名</param>
        /// <param name="args">传入参数</param>
        /// <returns>操作结果</returns>
        private object InvokeWebservice(string url, string @namespace, string className, string methodName, object[] args)
        {
            try
            {
                System.Net.WebClient wc = new System.Net.WebClient();
                // The service description is downloaded from url with "?WSDL" appended and
                // imported into a CodeDom namespace, which produces client proxy classes for the
                // service.
                Stream stream = wc.OpenRead(url + "?WSDL");
                System.Web.Services.Description.ServiceDescription sd = System.Web.Services.Description.ServiceDescription.Read(stream);
                System.Web.Services.Description.ServiceDescriptionImporter sdi = new System.Web.Services.Description.ServiceDescriptionImporter();
                sdi.AddServiceDescription(sd, "", "");
                System.CodeDom.CodeNamespace cn = new System.CodeDom.CodeNamespace(@namespace);//命名空间名
                System.CodeDom.CodeCompileUnit ccu = new System.CodeDom.CodeCompileUnit();
                ccu.Namespaces.Add(cn);
                sdi.Import(cn, ccu);
                System.CodeDom.Compiler.CompilerParameters cp = new System.CodeDom.Compiler.CompilerParameters();
                cp.GenerateExecutable = false;
                // The proxy is compiled in memory with the C# provider on every call. Nothing is
                // cached, so each notification downloads and compiles again.
                cp.GenerateInMemory = true;
                System.CodeDom.Compiler.CompilerParameters cpa = cp;
                cpa.ReferencedAssemblies.Add("System.dll");
                cpa.ReferencedAssemblies.Add("System.XML.dll");
                cpa.ReferencedAssemblies.Add("System.Web.Services.dll");
                cpa.ReferencedAssemblies.Add("System.Data.dll");
                System.CodeDom.Compiler.CodeDomProvider icc = System.CodeDom.Compiler.CodeDomProvider.CreateProvider("C#");
                System.CodeDom.CodeCompileUnit[] ccus = new System.CodeDom.CodeCompileUnit[1];
                ccus[0] = ccu;
                System.CodeDom.Compiler.CompilerResults cr = icc.CompileAssemblyFromDom(cpa, ccus);
                // Compiler errors are joined one per line and thrown; the catch logs them and the
                // method returns null.
                if (cr.Errors.HasErrors)
                {
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    foreach (System.CodeDom.Compiler.CompilerError ce in cr.Errors)
                    {
                        sb.Append(ce.ToString());
                        sb.Append(System.Environment.NewLine);
                    }
                    throw new Exception(sb.ToString());
                }
                System.Reflection.Assembly assembly = cr.CompiledAssembly;
                // The class is looked up case-insensitively and must exist, then it is created
                // with its parameterless constructor. GetMethod by name alone throws if the method
                // is overloaded, and that is caught below.
                Type t = assembly.GetType(@namespace + "." + className, true, true);
                object domain = Activator.CreateInstance(t);
                System.Reflection.MethodInfo mi = t.GetMethod(methodName);
                // The remote method's result is returned as it is. A null from this method
                // therefore means either a failure or a null result.
                object result = mi.Invoke(domain, args);
                return result;
            }
            catch (Exception ex)
            {
                if (CacheSynParameter.IsUseCacheSynLog)
                {
                    using (ICacheErrorLog cel = new CacheErrorLog())
                    {
                        cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:GetNotifyList", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                    }
                }
                return null;
            }
        }
        #endregion

        #region 处理请求数据类实现区
        /// <summary>
        /// 数据同步
        /// </summary>
        /// <param name="dataObj">数据对象</param>
        /// <returns>操作结果</returns>
        public bool Synchronization(ParameterData dataObj)
        {            
            bool bResult = false;
            try
            {
                // Synchronizer is static and must be set before requests arrive; otherwise this
                // throws and the method returns false.
                if (Synchronizer == null)
                {
                    throw new InvalidOperationException("Synchronizer");
                }
                object objConversionData = dataObj.ParameterObject;
                // ParameterObject must hold the byte array built by RequestCacheSynchronization;
                // any other type makes this cast throw.
                byte[] bTempResult = (byte[])objConversionData;
                // DeserializeData returns null on failure. Casting null to WcfParameter succeeds,
                // so the error shows up as a NullReferenceException on the member access below and
                // is logged.
                object sendResultObj = DeserializeData(bTempResult);
                WcfParameter methodPara = (WcfParameter)sendResultObj;
                bResult = Synchronizer.DoSynchronization(methodPara.MethodInfo, (object[])methodPara.Objs);
            }
            catch (Exception ex)
            {
                // Unlike the other handlers, this one logs whether or not IsUseCacheSynLog is set.
                using (ICacheErrorLog cel = new CacheErrorLog())
                {
                    cel.WriteErrorLog("CaltaFen.CacheSynchronization.ClientLib.Impl:CacheSynPublic:Synchronization", ex.Message, ex.StackTrace, ex.Source, DateTime.Now);
                }
            }
            return bResult;
        }
        #endregion
    }
}
