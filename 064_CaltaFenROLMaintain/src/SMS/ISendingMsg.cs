/*
 * Remote contract for the SMS log. It inserts a batch of MsgLog entries, reads them back by id,
 * status, user, tenant or date range, and produces per-user and per-tenant totals. Dates are
 * passed as strings, not DateTime.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Maintain.SMS
{
    public interface ISendingMsg
    {
        /// <summary>
        /// Takes a list, so several messages are stored in one call, and a single bool reports the
        /// outcome.
        /// </summary>
        bool Insert(List<MsgLog> msg);
        List<MsgLog> GetAllMsgLog();                                        //获取短消息记录
        MsgLog GetLogById(string id);                                       //根据ID获取短消息记录
        List<MsgLog> GetLogByStatus(string _status, string username, string tenantcode);   //根据发送状态获取短消息记录
        List<MsgLog> GetLogByDate(string aDateStart, string aDateEnd, string aStatus, string aUserName, string aTenantCode);   //根据发送时间获取短消息历史记录
        List<MsgLog> GetMsgLogByUserName(string username, string tenantcode);   //获取短消息记录

        //*****按员工统计发送短信*****
        List<User_MsgLog> GetUserInfoInTenant(string Tenant, string UserName, string aDateStart, string aDateEnd, int aOrder);   //统计条件为Tenant和UserName
        /// <summary>
        /// The overloads narrow the same report: no filter, tenant plus aOrder, or tenant, user and
        /// date range plus aOrder.
        /// </summary>
        List<User_MsgLog> GetUserInfoInTenant(string Tenant, int aOrder);                               //统计条件只为Tenant
        List<User_MsgLog> GetUserInfoInTenant();                                                        //没有统计条件

        //*****按铺网统计发送短信*****
        List<Tenant_MsgLog> GetTenantInfo(string tenantid);                                     //统计条件为铺网的ID
        List<Tenant_MsgLog> GetTenantInfoByGroup(string tenantgroupid);                         //统计条件为铺网组的ID
        /// <summary>
        /// Returns the same Tenant_MsgLog shape as GetTenantInfo; the two overloads differ only in
        /// whether a group id is given.
        /// </summary>
        List<Tenant_MsgLog> GetTenantInfoByRootGroup(string tenantgroupid);                     //统计条件加铺网组的ID为从根组开始
        List<Tenant_MsgLog> GetTenantInfoByRootGroup();                                         //统计条件不设置             
    }
}
