/*
 * Exposes SMS send logs and per-user and per-tenant statistics as web service operations; each
 * forwards its arguments unchanged, dates and status included as strings, to a new
 * maintenance-layer SendingMsg inside Do and returns its result as is.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.Maintain.SMS;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 短信记录与统计服务（webservice/SendingMsg.asmx，客户端接口 ISendingMsg），转到 064 的 SendingMsg。
    /// 客户端的重载以同一个操作名调用，只带各自的参数：未带的条件为空，即不限。
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class SendingMsg : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Each read makes a new log object; the full name avoids the clash with this service
        /// class, also called SendingMsg.
        /// </summary>
        private static ISendingMsg Log
        {
            get { return new CaltaFen.ROL.Maintain.SMS.SendingMsg(); }
        }

        [WebMethod]
        public bool Insert(List<MsgLog> msg)
        {
            // A whole list of logs is inserted in one call, and the manager's single bool is
            // returned for all of them.
            return Do(ctx => Log.Insert(msg));
        }

        [WebMethod]
        public List<MsgLog> GetAllMsgLog()
        {
            return Do(ctx => Log.GetAllMsgLog());
        }

        [WebMethod]
        public MsgLog GetLogById(string id)
        {
            return Do(ctx => Log.GetLogById(id));
        }

        [WebMethod]
        public List<MsgLog> GetLogByStatus(string _status, string username, string tenantcode)
        {
            return Do(ctx => Log.GetLogByStatus(_status, username, tenantcode));
        }

        [WebMethod]
        public List<MsgLog> GetLogByDate(string aDateStart, string aDateEnd, string aStatus, string aUserName, string aTenantCode)
        {
            // aDateStart and aDateEnd stay strings; no parsing happens at this layer.
            return Do(ctx => Log.GetLogByDate(aDateStart, aDateEnd, aStatus, aUserName, aTenantCode));
        }

        [WebMethod]
        public List<MsgLog> GetMsgLogByUserName(string username, string tenantcode)
        {
            return Do(ctx => Log.GetMsgLogByUserName(username, tenantcode));
        }

        [WebMethod]
        public List<User_MsgLog> GetUserInfoInTenant(string Tenant, string UserName, string aDateStart, string aDateEnd, int aOrder)
        {
            // aOrder is forwarded as an int with no interpretation at this layer.
            return Do(ctx => Log.GetUserInfoInTenant(Tenant, UserName, aDateStart, aDateEnd, aOrder));
        }

        [WebMethod]
        public List<Tenant_MsgLog> GetTenantInfo(string tenantid)
        {
            return Do(ctx => Log.GetTenantInfo(tenantid));
        }

        [WebMethod]
        public List<Tenant_MsgLog> GetTenantInfoByGroup(string tenantgroupid)
        {
            // GetTenantInfoByGroup and GetTenantInfoByRootGroup take the same string id and differ
            // only in which manager method receives it.
            return Do(ctx => Log.GetTenantInfoByGroup(tenantgroupid));
        }

        [WebMethod]
        public List<Tenant_MsgLog> GetTenantInfoByRootGroup(string tenantgroupid)
        {
            return Do(ctx => Log.GetTenantInfoByRootGroup(tenantgroupid));
        }
    }
}
