/*
 * Exposes tenant groups as web service operations, from the root groups down through child groups
 * and child tenants, plus insert, update and delete; each forwards its arguments unchanged to a
 * new maintenance-layer RoTenantGroupManager run inside Do.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.Maintain.Tenant;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 租户组服务（webservice/RoTenantGroupManager.asmx，客户端接口 IRoTenantGroupManager），
    /// 转到 064 的 RoTenantGroupManager
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class RoTenantGroupManager : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// A fresh manager per read, fully qualified since this web service class shares the short
        /// name RoTenantGroupManager.
        /// </summary>
        private static IRoTenantGroupManager Groups
        {
            get { return new CaltaFen.ROL.Maintain.Tenant.RoTenantGroupManager(); }
        }

        [WebMethod]
        public List<RoTenantGroup> GetAllRootGroups()
        {
            return Do(ctx => Groups.GetAllRootGroups());
        }

        [WebMethod]
        public List<RoTenantGroup> GetChildrenGroups(string groupId)
        {
            // Groups and tenants under a group come from separate operations, GetChildrenGroups
            // and GetChildrenTenants, each taking the same groupId.
            return Do(ctx => Groups.GetChildrenGroups(groupId));
        }

        [WebMethod]
        public List<RoTenant> GetChildrenTenants(string groupId)
        {
            return Do(ctx => Groups.GetChildrenTenants(groupId));
        }

        [WebMethod]
        public RoTenantGroup QueryById(string id)
        {
            return Do(ctx => Groups.QueryById(id));
        }

        [WebMethod]
        public List<RoTenantGroup> QueryAllGroups()
        {
            return Do(ctx => Groups.QueryAllGroups());
        }

        [WebMethod]
        public RoTenantGroup Insert(RoTenantGroup group)
        {
            // Insert and Update send back the group the manager returns, not the object the client
            // sent.
            return Do(ctx => Groups.Insert(group));
        }

        [WebMethod]
        public RoTenantGroup Update(RoTenantGroup group)
        {
            return Do(ctx => Groups.Update(group));
        }

        [WebMethod]
        public bool DeleteById(string groupId)
        {
            return Do(ctx => Groups.DeleteById(groupId));
        }
    }
}
