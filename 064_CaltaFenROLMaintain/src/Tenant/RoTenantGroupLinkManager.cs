using System.Collections.Generic;
using System.Data;

namespace CaltaFen.ROL.Maintain.Tenant
{
    /// <summary>
    /// 租户与租户组的链接（IRoTenantGroupLinkManager 的服务端）：表 RO_TENANTGROUPLINK。
    /// 表名、列名为此处所定。
    /// </summary>
    public class RoTenantGroupLinkManager : IRoTenantGroupLinkManager
    {
        private const string Select = "select TGL_ID, TGL_GROUPID, TGL_TENANTID from RO_TENANTGROUPLINK ";

        private static RoTenantGroupLink Read(IDataRecord r)
        {
            return new RoTenantGroupLink(MaintainDao.Str(r, "TGL_ID")) { GroupId = MaintainDao.Str(r, "TGL_GROUPID"), TenantId = MaintainDao.Str(r, "TGL_TENANTID") };
        }

        public List<RoTenantGroupLink> FindByGid(string gid)
        {
            return MaintainDao.Query(Select + "where TGL_GROUPID = :gid", Read, MaintainDao.Param("gid", gid));
        }

        public List<RoTenantGroupLink> FindByTid(string tid)
        {
            return MaintainDao.Query(Select + "where TGL_TENANTID = :tid", Read, MaintainDao.Param("tid", tid));
        }

        public RoTenantGroupLink QueryById(string id)
        {
            return MaintainDao.QueryOne(Select + "where TGL_ID = :id", Read, MaintainDao.Param("id", id));
        }

        /// <summary>
        /// 新增链接（Id 为空时取一个 Guid）；租户已在该组中时不再增加，返回已有的链接
        /// </summary>
        public RoTenantGroupLink Insert(RoTenantGroupLink link)
        {
            RoTenantGroupLink existing = QueryByTidAndGid(link.TenantId, link.GroupId);
            if (existing != null)
            {
                return existing;
            }
            link.Id = MaintainDao.NewId(link.Id);
            MaintainDao.Dao.ExecuteNonQuery("insert into RO_TENANTGROUPLINK (TGL_ID, TGL_GROUPID, TGL_TENANTID) values (:id, :gid, :tid)",
                MaintainDao.Param("id", link.Id), MaintainDao.Param("gid", link.GroupId), MaintainDao.Param("tid", link.TenantId));
            return QueryById(link.Id);
        }

        public RoTenantGroupLink Update(RoTenantGroupLink link)
        {
            MaintainDao.Dao.ExecuteNonQuery("update RO_TENANTGROUPLINK set TGL_GROUPID = :gid, TGL_TENANTID = :tid where TGL_ID = :id",
                MaintainDao.Param("gid", link.GroupId), MaintainDao.Param("tid", link.TenantId), MaintainDao.Param("id", link.Id));
            return QueryById(link.Id);
        }

        /// <summary>
        /// 在某个组中的租户 id，各一次
        /// </summary>
        public List<string> FindAllTid()
        {
            return MaintainDao.Query("select distinct TGL_TENANTID from RO_TENANTGROUPLINK", r => MaintainDao.Str(r, "TGL_TENANTID"));
        }

        public bool DeleteById(string id)
        {
            return MaintainDao.Dao.ExecuteNonQuery("delete from RO_TENANTGROUPLINK where TGL_ID = :id", MaintainDao.Param("id", id)) > 0;
        }

        public bool DeleteByTidAndGid(string tid, string gid)
        {
            return MaintainDao.Dao.ExecuteNonQuery("delete from RO_TENANTGROUPLINK where TGL_TENANTID = :tid and TGL_GROUPID = :gid",
                MaintainDao.Param("tid", tid), MaintainDao.Param("gid", gid)) > 0;
        }

        public RoTenantGroupLink QueryByTidAndGid(string tid, string gid)
        {
            return MaintainDao.QueryOne(Select + "where TGL_TENANTID = :tid and TGL_GROUPID = :gid", Read,
                MaintainDao.Param("tid", tid), MaintainDao.Param("gid", gid));
        }
    }
}
