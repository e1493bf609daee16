/*
 * Logs sent text messages in RO_MSGLOG and answers filtered lists and per-tenant or per-user
 * totals from it. Every list query goes through Logs, which builds a where clause with Where from
 * pairs of column-plus-operator and value, skips empty values, and always sorts by sending date.
 * The statistics either group rows in SQL by tenant and receiver, or run one count-and-sum query
 * for each tenant. The tenant sets come from RoTenantManager and RoTenantGroupManager, including a
 * breadth-first walk of a group tree.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Maintain.Tenant;

namespace CaltaFen.ROL.Maintain.SMS
{
    /// <summary>
    /// 短信记录与统计（ISendingMsg 的服务端）：表 RO_MSGLOG。记录的 Tenant 为铺网（租户）代码，
    /// Receiver 为发短信的用户（员工）。查询条件为空时不作限制。表名、列名为此处所定。
    /// </summary>
    public class SendingMsg : ISendingMsg
    {
        /// <summary>
        /// The column order here must match the order of the values list in Insert, which relies on
        /// position.
        /// </summary>
        private const string Columns = "ML_KEY, ML_SENDERPHONE, ML_GETERPHONE, ML_MSGTYPE, ML_MODULE, ML_TENANT, ML_RECEIVER, ML_USERNAME, ML_CONTENT, ML_QFTS, " +
            "ML_FAILNAME, ML_SENDINGDATE, ML_STATUS, ML_COST, ML_CGTS, ML_LASTSENDINGDATE";

        private static MsgLog Read(IDataRecord r)
        {
            return new MsgLog
            {
                Key = DaoQuery.Str(r, "ML_KEY"),
                SendermobilePhone = DaoQuery.Str(r, "ML_SENDERPHONE"),
                GetermobilePhone = DaoQuery.Str(r, "ML_GETERPHONE"),
                Type = DaoQuery.Str(r, "ML_MSGTYPE"),
                Module = DaoQuery.Str(r, "ML_MODULE"),
                Tenant = DaoQuery.Str(r, "ML_TENANT"),
                Receiver = DaoQuery.Str(r, "ML_RECEIVER"),
                UserName = DaoQuery.Str(r, "ML_USERNAME"),
                MsgContent = DaoQuery.Str(r, "ML_CONTENT"),
                QFTS = DaoQuery.Int(r, "ML_QFTS"),
                FailName = DaoQuery.Str(r, "ML_FAILNAME"),
                SendingDate = DaoQuery.Date(r, "ML_SENDINGDATE"),
                Status = DaoQuery.Str(r, "ML_STATUS"),
                Cost = DaoQuery.Dbl(r, "ML_COST"),
                Cgts = DaoQuery.Int(r, "ML_CGTS"),
                Lastsendingdate = DaoQuery.Date(r, "ML_LASTSENDINGDATE")
            };
        }

        /// <summary>
        /// 记下发出的短信（Key 为空时取一个 Guid）
        /// </summary>
        public bool Insert(List<MsgLog> msg)
        {
            foreach (MsgLog m in msg)
            {
                // The caller's MsgLog objects are changed in place, so they come back holding the
                // key that was written.
                m.Key = DaoQuery.NewId(m.Key);
                DaoQuery.Execute("insert into RO_MSGLOG (" + Columns + ") values (:k, :sp, :gp, :t, :m, :tn, :r, :u, :c, :q, :f, :sd, :s, :cost, :cg, :ld)",
                    DaoQuery.Param("k", m.Key), DaoQuery.Param("sp", m.SendermobilePhone), DaoQuery.Param("gp", m.GetermobilePhone),
                    DaoQuery.Param("t", m.Type), DaoQuery.Param("m", m.Module), DaoQuery.Param("tn", m.Tenant), DaoQuery.Param("r", m.Receiver),
                    DaoQuery.Param("u", m.UserName), DaoQuery.Param("c", m.MsgContent), DaoQuery.Param("q", m.QFTS), DaoQuery.Param("f", m.FailName),
                    DaoQuery.Param("sd", m.SendingDate), DaoQuery.Param("s", m.Status), DaoQuery.Param("cost", m.Cost), DaoQuery.Param("cg", m.Cgts),
                    DaoQuery.Param("ld", m.Lastsendingdate));
            }
            // The result is true for any list the loop finishes, including an empty one; the
            // counts from Execute are not inspected.
            return true;
        }

        /// <summary>
        /// 条件：列名与值，值为空的条件不加
        /// </summary>
        private static string Where(List<IDaParameter> parameters, params object[] columnsAndValues)
        {
            List<string> conditions = new List<string>();
            // Arguments come in pairs of column text with its operator, then the value; the count
            // must be even. For example ("ML_STATUS =", "1", "ML_TENANT =", null) gives " where
            // ML_STATUS = :p0" with one parameter.
            for (int i = 0; i < columnsAndValues.Length; i += 2)
            {
                string column = (string)columnsAndValues[i];
                object value = columnsAndValues[i + 1];
                if (value == null || (value is string && ((string)value).Length == 0))
                {
                    continue;
                }
                // Names follow the list size, so p0, p1 and so on stay distinct even if the list
                // already holds parameters.
                string name = "p" + parameters.Count;
                conditions.Add(column + " :" + name);
                // Date bounds arrive as strings and are converted here, so a date string that
                // cannot be parsed throws FormatException.
                parameters.Add(DaoQuery.Param(name, column.StartsWith("ML_SENDINGDATE") ? Convert.ToDateTime(value) : value));
            }
            return conditions.Count == 0 ? string.Empty : " where " + string.Join(" and ", conditions);
        }

        private static List<MsgLog> Logs(params object[] columnsAndValues)
        {
            List<IDaParameter> parameters = new List<IDaParameter>();
            string where = Where(parameters, columnsAndValues);
            // The where text holds only placeholders; the values travel as parameters in the order
            // they were named.
            return DaoQuery.Query("select " + Columns + " from RO_MSGLOG" + where + " order by ML_SENDINGDATE", Read, parameters.ToArray());
        }

        public List<MsgLog> GetAllMsgLog()
        {
            return Logs();
        }

        public MsgLog GetLogById(string id)
        {
            // FirstOrDefault gives null when no row is returned.
            return Logs("ML_KEY =", id ?? string.Empty).FirstOrDefault();
        }

        public List<MsgLog> GetLogByStatus(string _status, string username, string tenantcode)
        {
            return Logs("ML_STATUS =", _status, "ML_RECEIVER =", username, "ML_TENANT =", tenantcode);
        }

        public List<MsgLog> GetLogByDate(string aDateStart, string aDateEnd, string aStatus, string aUserName, string aTenantCode)
        {
            // Both bounds are inclusive, and either may be left empty for an open range.
            return Logs("ML_SENDINGDATE >=", aDateStart, "ML_SENDINGDATE <=", aDateEnd, "ML_STATUS =", aStatus, "ML_RECEIVER =", aUserName, "ML_TENANT =", aTenantCode);
        }

        public List<MsgLog> GetMsgLogByUserName(string username, string tenantcode)
        {
            return Logs("ML_RECEIVER =", username, "ML_TENANT =", tenantcode);
        }

        /// <summary>
        /// 按铺网和员工统计：条数、话费、最后发送时间。aOrder 为 0 时按条数、否则按话费，从多到少
        /// （排序的取值为此处所定）。
        /// </summary>
        public List<User_MsgLog> GetUserInfoInTenant(string Tenant, string UserName, string aDateStart, string aDateEnd, int aOrder)
        {
            List<IDaParameter> parameters = new List<IDaParameter>();
            string where = Where(parameters, "ML_TENANT =", Tenant, "ML_RECEIVER =", UserName, "ML_SENDINGDATE >=", aDateStart, "ML_SENDINGDATE <=", aDateEnd);
            // Only 0 sorts by message count; any other value, such as 1 or -1, sorts by total
            // cost.
            return DaoQuery.Query("select ML_TENANT, ML_RECEIVER, count(*) N, sum(ML_COST) COST, max(ML_SENDINGDATE) LAST from RO_MSGLOG" + where +
                " group by ML_TENANT, ML_RECEIVER order by " + (aOrder == 0 ? "count(*)" : "sum(ML_COST)") + " desc",
                r => new User_MsgLog
                {
                    Tenant = DaoQuery.Str(r, "ML_TENANT"),
                    User = DaoQuery.Str(r, "ML_RECEIVER"),
                    MsgNumber = DaoQuery.Int(r, "N"),
                    Cost = DaoQuery.Dbl(r, "COST"),
                    LastSendTime = DaoQuery.Date(r, "LAST")
                }, parameters.ToArray());
        }

        public List<User_MsgLog> GetUserInfoInTenant(string Tenant, int aOrder)
        {
            // Null filters are skipped by Where, so this covers the tenant's whole history.
            return GetUserInfoInTenant(Tenant, null, null, null, aOrder);
        }

        public List<User_MsgLog> GetUserInfoInTenant()
        {
            // Covers all tenants and users, sorted by message count.
            return GetUserInfoInTenant(null, null, null, null, 0);
        }

        /// <summary>
        /// 各租户发出的短信条数与话费（没有发过的租户为 0）
        /// </summary>
        private static List<Tenant_MsgLog> TenantInfo(IEnumerable<RoTenant> tenants)
        {
            List<Tenant_MsgLog> result = new List<Tenant_MsgLog>();
            foreach (RoTenant tenant in tenants)
            {
                // An aggregate without group by always returns one row, so a tenant that never
                // sent a message still gets an entry with a count of 0.
                Tenant_MsgLog log = DaoQuery.QueryOne("select count(*) N, sum(ML_COST) COST from RO_MSGLOG where ML_TENANT = :code",
                    r => new Tenant_MsgLog { MsgNumber = DaoQuery.Int(r, "N"), Cost = DaoQuery.Dbl(r, "COST") }, DaoQuery.Param("code", tenant.Code));
                // The code and title come from the tenant object, not from the query.
                log.Code = tenant.Code;
                log.Title = tenant.Title;
                result.Add(log);
            }
            return result;
        }

        public List<Tenant_MsgLog> GetTenantInfo(string tenantid)
        {
            RoTenant tenant = new RoTenantManager().FindById(tenantid);
            // An unknown id gives an empty list instead of an error.
            return TenantInfo(tenant == null ? new RoTenant[0] : new[] { tenant });
        }

        public List<Tenant_MsgLog> GetTenantInfoByGroup(string tenantgroupid)
        {
            return TenantInfo(new RoTenantGroupManager().GetChildrenTenants(tenantgroupid));
        }

        /// <summary>
        /// 组及其各级下级组中的租户；不给组时为全部租户
        /// </summary>
        public List<Tenant_MsgLog> GetTenantInfoByRootGroup(string tenantgroupid)
        {
            if (string.IsNullOrEmpty(tenantgroupid))
            {
                // No group means every tenant, through the overload without arguments.
                return GetTenantInfoByRootGroup();
            }
            RoTenantGroupManager groups = new RoTenantGroupManager();
            List<RoTenant> tenants = new List<RoTenant>();
            // Walks the group tree breadth first. For a root R with a child group G, it takes R's
            // tenants, then G's, then those of G's subgroups.
            Queue<string> pending = new Queue<string>(new[] { tenantgroupid });
            while (pending.Count > 0)
            {
                string groupId = pending.Dequeue();
                // A tenant linked to several groups in the tree is added once, compared by Id; the
                // check scans the list, so each tenant costs a pass over it.
                tenants.AddRange(groups.GetChildrenTenants(groupId).Where(t => tenants.All(x => x.Id != t.Id)));
                foreach (RoTenantGroup child in groups.GetChildrenGroups(groupId))
                {
                    pending.Enqueue(child.Id);
                }
            }
            return TenantInfo(tenants);
        }

        public List<Tenant_MsgLog> GetTenantInfoByRootGroup()
        {
            return TenantInfo(new RoTenantManager().QueryAllTenants());
        }
    }
}
