/*
 * Exposes one web operation that looks up a CldSystem entity by id through CldSystemManager, run
 * inside the base web service's Do, and returns the entity unchanged.
 */
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 合并体系服务（webservice/CldSystem.asmx，客户端接口 ICldSystem），转到 027 的 CldSystemManager
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class CldSystem : CaltaFen.Nep.Web.Services.WebService
    {
        [WebMethod]
        public CaltaFen.ROL.CFS.Service.Entities.CldSystem GetCldSystemById(int id)
        {
            return Do(ctx => new CldSystemManager().GetCldSystemById(id));
        }
    }
}
