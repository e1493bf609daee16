/*
 * Exposes one read operation that forwards cldId to a new SubjectManager inside Do and returns its
 * list of subjects unchanged.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 会计科目服务（webservice/Subject.asmx，客户端接口 ISubject），转到 027 的 SubjectManager
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class Subject : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// The return type is fully qualified because this web service class is also called
        /// Subject.
        /// </summary>
        [WebMethod]
        public List<CaltaFen.ROL.CFS.Service.Entities.Subject> GetDefaultSubjectVersion(int cldId)
        {
            return Do(ctx => new SubjectManager().GetDefaultSubjectVersion(cldId));
        }
    }
}
