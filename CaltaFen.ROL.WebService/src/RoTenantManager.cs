/*
 * Exposes tenants and the applications to join a tenant as web service operations. Each operation
 * forwards its arguments unchanged to a new maintenance-layer RoTenantManager inside Do and
 * returns the manager's value as is, so lookups, inserts, updates and deletes keep whatever null
 * or false results the manager gives.
 */
using System;
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.Maintain.Tenant;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 租户服务（webservice/RoTenantManager.asmx，客户端接口 IRoTenantManager），转到 064 的 RoTenantManager
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class RoTenantManager : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Static, but each read constructs a new manager; the full name is needed because this web
        /// service class is also called RoTenantManager.
        /// </summary>
        private static IRoTenantManager Tenants
        {
            get { return new CaltaFen.ROL.Maintain.Tenant.RoTenantManager(); }
        }

        [WebMethod]
        public RoTenant FindById(string id)
        {
            return Do(ctx => Tenants.FindById(id));
        }

        [WebMethod]
        public bool InsertTenant(RoTenant newTenant)
        {
            // Tenant writes return the manager's bool, while the application writes below return
            // an application object.
            return Do(ctx => Tenants.InsertTenant(newTenant));
        }

        [WebMethod]
        public bool Delete(string tenantId)
        {
            return Do(ctx => Tenants.Delete(tenantId));
        }

        [WebMethod]
        public bool Update(RoTenant roTenant)
        {
            return Do(ctx => Tenants.Update(roTenant));
        }

        [WebMethod]
        public RoTenant FindByCode(string code)
        {
            return Do(ctx => Tenants.FindByCode(code));
        }

        [WebMethod]
        public List<RoTenant> QueryAllTenants()
        {
            return Do(ctx => Tenants.QueryAllTenants());
        }

        [WebMethod]
        public List<String> QueryAllTenantId()
        {
            return Do(ctx => Tenants.QueryAllTenantId());
        }

        [WebMethod]
        public bool IsTenantAdmin(string tenantId, int userId)
        {
            return Do(ctx => Tenants.IsTenantAdmin(tenantId, userId));
        }

        [WebMethod]
        public RoAddToTenantApplication FindApplicationById(string appId)
        {
            return Do(ctx => Tenants.FindApplicationById(appId));
        }

        [WebMethod]
        public List<RoAddToTenantApplication> QueryApplicationsByApplicant(int applicant)
        {
            return Do(ctx => Tenants.QueryApplicationsByApplicant(applicant));
        }

        [WebMethod]
        public List<RoAddToTenantApplication> QueryApplicantionByTenantIdAndUkey(string tenantId, int ukey)
        {
            // QueryApplicantionByTenantIdAndUkey and QueryApplicantionByTenantIDAndUkey take the
            // same arguments and each forwards to the manager method of exactly its own spelling;
            // since SOAP names are case-sensitive, they are two separate operations.
            return Do(ctx => Tenants.QueryApplicantionByTenantIdAndUkey(tenantId, ukey));
        }

        [WebMethod]
        public List<RoAddToTenantApplication> QueryApplicantionByTenantId(string tenantId)
        {
            return Do(ctx => Tenants.QueryApplicantionByTenantId(tenantId));
        }

        [WebMethod]
        public List<RoAddToTenantApplication> QueryApplicantionByTenantIDAndUkey(string tenantId, int ukey)
        {
            // Forwards to the manager's TenantIDAndUkey method, not the TenantIdAndUkey one above.
            return Do(ctx => Tenants.QueryApplicantionByTenantIDAndUkey(tenantId, ukey));
        }

        [WebMethod]
        public RoAddToTenantApplication QueryApplicationByInvitecodeAndUkey(string icode, int ukey)
        {
            // Returns a single application rather than a list.
            return Do(ctx => Tenants.QueryApplicationByInvitecodeAndUkey(icode, ukey));
        }

        [WebMethod]
        public RoAddToTenantApplication QueryApplicationByTenantIdAndUtitle(string tenantid, string utitle)
        {
            return Do(ctx => Tenants.QueryApplicationByTenantIdAndUtitle(tenantid, utitle));
        }

        [WebMethod]
        public List<RoAddToTenantApplication> QueryApplicationsByPersonApproving(int personApproving)
        {
            // Looks applications up by the int personApproving, where QueryApplicationsByApplicant
            // uses the int applicant.
            return Do(ctx => Tenants.QueryApplicationsByPersonApproving(personApproving));
        }

        [WebMethod]
        public RoAddToTenantApplication InsertApplication(RoAddToTenantApplication application)
        {
            return Do(ctx => Tenants.InsertApplication(application));
        }

        [WebMethod]
        public RoAddToTenantApplication UpdateApplication(RoAddToTenantApplication application)
        {
            return Do(ctx => Tenants.UpdateApplication(application));
        }

        [WebMethod]
        public bool DeleteApplicationById(string applicationId)
        {
            // Applications are deleted by their string id and tenants by tenantId, each returning
            // the manager's bool.
            return Do(ctx => Tenants.DeleteApplicationById(applicationId));
        }
    }
}
