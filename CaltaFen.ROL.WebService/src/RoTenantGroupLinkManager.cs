/*
 * Exposes tenant-to-group links as web service operations: each takes the ids or link object sent
 * by the client, forwards them unchanged to a new maintenance-layer RoTenantGroupLinkManager
 * inside Do, and returns its result as is.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.Maintain.Tenant;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 租户与组的链接服务（webservice/RoTenantGroupLinkManager.asmx，客户端接口
    /// IRoTenantGroupLinkManager），转到 064 的 RoTenantGroupLinkManager
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class RoTenantGroupLinkManager : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// The property is static but holds no instance: every read builds a new manager, so no
        /// state carries over between calls.
        /// </summary>
        private static IRoTenantGroupLinkManager Links
        {
            // The class name is written in full because this service class has the same short
            // name.
            get { return new CaltaFen.ROL.Maintain.Tenant.RoTenantGroupLinkManager(); }
        }

        [WebMethod]
        public List<RoTenantGroupLink> FindByGid(string gid)
        {
            return Do(ctx => Links.FindByGid(gid));
        }

        [WebMethod]
        public List<RoTenantGroupLink> FindByTid(string tid)
        {
            return Do(ctx => Links.FindByTid(tid));
        }

        [WebMethod]
        public RoTenantGroupLink QueryById(string id)
        {
            return Do(ctx => Links.QueryById(id));
        }

        [WebMethod]
        public RoTenantGroupLink Insert(RoTenantGroupLink link)
        {
            return Do(ctx => Links.Insert(link));
        }

        [WebMethod]
        public RoTenantGroupLink Update(RoTenantGroupLink link)
        {
            return Do(ctx => Links.Update(link));
        }

        [WebMethod]
        public List<string> FindAllTid()
        {
            return Do(ctx => Links.FindAllTid());
        }

        [WebMethod]
        public bool DeleteById(string id)
        {
            // The bool from DeleteById is passed straight to the client; this layer adds no check
            // of its own.
            return Do(ctx => Links.DeleteById(id));
        }

        [WebMethod]
        public bool DeleteByTidAndGid(string tid, string gid)
        {
            return Do(ctx => Links.DeleteByTidAndGid(tid, gid));
        }

        [WebMethod]
        public RoTenantGroupLink QueryByTidAndGid(string tid, string gid)
        {
            return Do(ctx => Links.QueryByTidAndGid(tid, gid));
        }
    }
}
