/*
 * Exposes two company queries as web methods. Each one builds a fresh company query controller
 * from the CFS service layer and passes its arguments on unchanged. The call runs through the base
 * class's Do, whose lambda receives the call context.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Company;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 合并单位查询服务（webservice/CompanyQueryController.asmx，客户端接口 ICompanyQueryController），
    /// 转到 027 的 CompanyQueryController
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class CompanyQueryController : CaltaFen.Nep.Web.Services.WebService
    {
        private static ICompanyQueryController Controller
        {
            // Every read returns a new controller. Because the read happens inside the lambda
            // given to Do, the controller is always created within that Do call.
            get { return new CaltaFen.ROL.CFS.Service.Company.CompanyQueryController(); }
        }

        [WebMethod]
        public CfsCompanyInfo GetCompanyInfoByCode(int taskId, string period, string dataAreaCode, int compVersionId, int sysId, string dwzdm)
        {
            return Do(ctx => Controller.GetCompanyInfoByCode(taskId, period, dataAreaCode, compVersionId, sysId, dwzdm));
        }

        [WebMethod]
        public List<CfsCompany> GetAllChildrenCompanys(int taskId, string period, string dataAreaCode, int compVersionId, int sysId, string dwzdm, bool initSelfAndMargin)
        {
            return Do(ctx => Controller.GetAllChildrenCompanys(taskId, period, dataAreaCode, compVersionId, sysId, dwzdm, initSelfAndMargin));
        }
    }
}
