/*
 * Keeps the many-to-many links between tenants and tenant groups in RO_TENANTGROUPLINK, keyed by
 * TGL_ID. Lookups go by link id, group id, tenant id, or the tenant and group pair. Insert uses
 * the pair lookup to avoid duplicate links. Insert and Update both read the row again by id, so
 * callers get the stored state.
 */
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Maintain.Tenant
{
    /// <summary>
    /// 租户与租户组的链接（IRoTenantGroupLinkManager 的服务端）：表 RO_TENANTGROUPLINK。
    /// 表名、列名为此处所定。
    /// </summary>
    public class RoTenantGroupLinkManager : IRoTenantGroupLinkManager
    {
        /// <summary>
        /// Ends with a space so a where clause can be added directly.
        /// </summary>
        private const string Select = "select TGL_ID, TGL_GROUPID, TGL_TENANTID from RO_TENANTGROUPLINK ";

        private static RoTenantGroupLink Read(IDataRecord r)
        {
            return new RoTenantGroupLink(DaoQuery.Str(r, "TGL_ID")) { GroupId = DaoQuery.Str(r, "TGL_GROUPID"), TenantId = DaoQuery.Str(r, "TGL_TENANTID") };
        }

        public List<RoTenantGroupLink> FindByGid(string gid)
        {
            return DaoQuery.Query(Select + "where TGL_GROUPID = :gid", Read, DaoQuery.Param("gid", gid));
        }

        public List<RoTenantGroupLink> FindByTid(string tid)
        {
            return DaoQuery.Query(Select + "where TGL_TENANTID = :tid", Read, DaoQuery.Param("tid", tid));
        }

        public RoTenantGroupLink QueryById(string id)
        {
            return DaoQuery.QueryOne(Select + "where TGL_ID = :id", Read, DaoQuery.Param("id", id));
        }

        /// <summary>
        /// 新增链接（Id 为空时取一个 Guid）；租户已在该组中时不再增加，返回已有的链接
        /// </summary>
        public RoTenantGroupLink Insert(RoTenantGroupLink link)
        {
            // Checking the pair first means inserting tenant T into group G twice returns the
            // first link both times, and the second object's Id is left as it was.
            RoTenantGroupLink existing = QueryByTidAndGid(link.TenantId, link.GroupId);
            if (existing != null)
            {
                return existing;
            }
            link.Id = DaoQuery.NewId(link.Id);
            DaoQuery.Execute("insert into RO_TENANTGROUPLINK (TGL_ID, TGL_GROUPID, TGL_TENANTID) values (:id, :gid, :tid)",
                DaoQuery.Param("id", link.Id), DaoQuery.Param("gid", link.GroupId), DaoQuery.Param("tid", link.TenantId));
            // Reads the row again by id so the caller gets it as stored, not the object it passed
            // in.
            return QueryById(link.Id);
        }

        public RoTenantGroupLink Update(RoTenantGroupLink link)
        {
            // Rewrites both ends of the link chosen by Id.
            DaoQuery.Execute("update RO_TENANTGROUPLINK set TGL_GROUPID = :gid, TGL_TENANTID = :tid where TGL_ID = :id",
                DaoQuery.Param("gid", link.GroupId), DaoQuery.Param("tid", link.TenantId), DaoQuery.Param("id", link.Id));
            return QueryById(link.Id);
        }

        /// <summary>
        /// 在某个组中的租户 id，各一次
        /// </summary>
        public List<string> FindAllTid()
        {
            // distinct turns a tenant linked to several groups into a single entry.
            return DaoQuery.Query("select distinct TGL_TENANTID from RO_TENANTGROUPLINK", r => DaoQuery.Str(r, "TGL_TENANTID"));
        }

        public bool DeleteById(string id)
        {
            // Deletes report whether any row was removed, so false means nothing matched.
            return DaoQuery.Execute("delete from RO_TENANTGROUPLINK where TGL_ID = :id", DaoQuery.Param("id", id)) > 0;
        }

        public bool DeleteByTidAndGid(string tid, string gid)
        {
            return DaoQuery.Execute("delete from RO_TENANTGROUPLINK where TGL_TENANTID = :tid and TGL_GROUPID = :gid",
                DaoQuery.Param("tid", tid), DaoQuery.Param("gid", gid)) > 0;
        }

        public RoTenantGroupLink QueryByTidAndGid(string tid, string gid)
        {
            return DaoQuery.QueryOne(Select + "where TGL_TENANTID = :tid and TGL_GROUPID = :gid", Read,
                DaoQuery.Param("tid", tid), DaoQuery.Param("gid", gid));
        }
    }
}
