/*
 * Passes one web method through to the investment work-paper provider, handing it the context from
 * Do along with the period, the task, the parent company and the company list.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 投资底稿数据服务（webservice/InvestWorkPaperProvider.asmx，客户端接口 IInvestWorkPaperProvider，
    /// 客户端 WorkPaperTask 的 GetInvestWorkPaperItems），转到 027 的 InvestWorkPaperProvider
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class InvestWorkPaperProvider : CaltaFen.Nep.Web.Services.WebService
    {
        [WebMethod]
        public InvestWorkPaperList GetInvestWorkPaperItems(string period, int taskID, CldCompanyModel MotherComp, List<CldCompanyModel> CompList)
        {
            // A new provider is made on every call, so nothing carries over between requests.
            return Do(ctx => new CaltaFen.ROL.CFS.Service.Common.InvestWorkPaperProvider().GetInvestWorkPaperItems(ctx, period, taskID, MotherComp, CompList));
        }
    }
}
