/*
 * Exposes manuscript styles and their subject items as two read operations, each forwarding its
 * arguments unchanged to a new ManuscriptStyleManager run inside Do.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 稿件样式服务（webservice/ManuscriptStyle.asmx，客户端接口 IManuscriptStyle），转到 027 的 ManuscriptStyleManager
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class ManuscriptStyle : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// The entity type is written in full because this service class is also named
        /// ManuscriptStyle.
        /// </summary>
        [WebMethod]
        public List<CaltaFen.ROL.CFS.Service.Entities.ManuscriptStyle> GetAllManuscriptStyles(int cldSystemId)
        {
            // The manager is built inside the lambda, so a new one is made for each call within
            // Do; ctx itself is not used.
            return Do(ctx => new ManuscriptStyleManager().GetAllManuscriptStyles(cldSystemId));
        }

        [WebMethod]
        public List<SubjectItem> GetSubjectIItems(int cldSystemId, int manuscriptStyleId)
        {
            return Do(ctx => new ManuscriptStyleManager().GetSubjectIItems(cldSystemId, manuscriptStyleId));
        }
    }
}
