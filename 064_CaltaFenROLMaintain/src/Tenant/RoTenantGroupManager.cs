/*
 * Stores tenant groups as a tree in RO_TENANTGROUP, each row pointing at its parent through
 * TG_PARENTID, and ties tenants to groups through rows in RO_TENANTGROUPLINK. Every group query
 * reuses the Select column list and Read, so a new column must be added to both. Writes return the
 * row read back through QueryById. Deletion walks the tree downward and removes links before rows.
 */
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Maintain.Tenant
{
    /// <summary>
    /// 租户组（IRoTenantGroupManager 的服务端）：表 RO_TENANTGROUP，组的上级为 ParentId，
    /// 根组没有上级；组下的租户由 RO_TENANTGROUPLINK 连接。表名、列名为此处所定。
    /// </summary>
    public class RoTenantGroupManager : IRoTenantGroupManager
    {
        /// <summary>
        /// Ends with a space so a where or order by clause can be appended directly.
        /// </summary>
        private const string Select = "select TG_ID, TG_TITLE, TG_PARENTID from RO_TENANTGROUP ";

        private static RoTenantGroup Read(IDataRecord r)
        {
            return new RoTenantGroup(DaoQuery.Str(r, "TG_ID")) { Title = DaoQuery.Str(r, "TG_TITLE"), ParentId = DaoQuery.Str(r, "TG_PARENTID") };
        }

        public List<RoTenantGroup> GetAllRootGroups()
        {
            // A null and an empty TG_PARENTID both mark a root, so groups saved either way are
            // listed here, ordered by title.
            return DaoQuery.Query(Select + "where TG_PARENTID is null or TG_PARENTID = '' order by TG_TITLE", Read);
        }

        public List<RoTenantGroup> GetChildrenGroups(string groupId)
        {
            return DaoQuery.Query(Select + "where TG_PARENTID = :pid order by TG_TITLE", Read, DaoQuery.Param("pid", groupId));
        }

        public List<RoTenant> GetChildrenTenants(string groupId)
        {
            // Selects t.* and hands each row to RoTenantManager.ReadTenant, which reads columns by
            // name, so every column ReadTenant asks for must exist in RO_TENANT.
            return DaoQuery.Query("select t.* from RO_TENANT t, RO_TENANTGROUPLINK l where l.TGL_TENANTID = t.TN_ID and l.TGL_GROUPID = :gid order by t.TN_CODE",
                RoTenantManager.ReadTenant, DaoQuery.Param("gid", groupId));
        }

        public RoTenantGroup QueryById(string id)
        {
            return DaoQuery.QueryOne(Select + "where TG_ID = :id", Read, DaoQuery.Param("id", id));
        }

        public List<RoTenantGroup> QueryAllGroups()
        {
            return DaoQuery.Query(Select + "order by TG_TITLE", Read);
        }

        /// <summary>
        /// 新增组（Id 为空时取一个 Guid），返回存下的组
        /// </summary>
        public RoTenantGroup Insert(RoTenantGroup group)
        {
            group.Id = DaoQuery.NewId(group.Id);
            DaoQuery.Execute("insert into RO_TENANTGROUP (TG_ID, TG_TITLE, TG_PARENTID) values (:id, :title, :pid)",
                DaoQuery.Param("id", group.Id), DaoQuery.Param("title", group.Title), DaoQuery.Param("pid", group.ParentId));
            // Returns the row as read back rather than the object passed in, so the caller sees
            // the stored values, including the id NewId chose.
            return QueryById(group.Id);
        }

        public RoTenantGroup Update(RoTenantGroup group)
        {
            DaoQuery.Execute("update RO_TENANTGROUP set TG_TITLE = :title, TG_PARENTID = :pid where TG_ID = :id",
                DaoQuery.Param("title", group.Title), DaoQuery.Param("pid", group.ParentId), DaoQuery.Param("id", group.Id));
            return QueryById(group.Id);
        }

        /// <summary>
        /// 删除组、它的下级组，以及这些组与租户的链接（租户本身不删）
        /// </summary>
        public bool DeleteById(string groupId)
        {
            // Depth-first: for A → B → C the order is C's links and row, then B's, then A's, so no
            // group row is left pointing at a deleted parent. Only the result for groupId itself
            // is returned; the children's results are ignored.
            foreach (RoTenantGroup child in GetChildrenGroups(groupId))
            {
                DeleteById(child.Id);
            }
            DaoQuery.Execute("delete from RO_TENANTGROUPLINK where TGL_GROUPID = :gid", DaoQuery.Param("gid", groupId));
            return DaoQuery.Execute("delete from RO_TENANTGROUP where TG_ID = :id", DaoQuery.Param("id", groupId)) > 0;
        }
    }
}
