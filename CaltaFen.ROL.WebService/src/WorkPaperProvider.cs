/*
 * Serves work-paper data over ASMX by handing each request to a new CFS-side WorkPaperProvider.
 * Unlike the task services, each call passes the context that Do gives its delegate as the first
 * argument, so the provider works within the current call's context. The remaining arguments are
 * forwarded unchanged and in the same order. Nothing is kept between calls.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 工作底稿数据服务（webservice/WorkPaperProvider.asmx，客户端接口 IWorkPaperProvider，客户端
    /// WorkPaperTask 的 GetData/GetInvestData），转到 027 的 WorkPaperProvider
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class WorkPaperProvider : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Returns common work-paper data for one company version, period and data area. cldComp
        /// and cldParCompIds are forwarded as they are, so nulls and empty lists reach the provider
        /// unchanged.
        /// </summary>
        [WebMethod]
        public WorkPaperData GetCommonWorkPaperData(int taskId, int compVersioniId, string period, string dataAreaCode, CldCompanyModel cldComp, List<string> cldParCompIds)
        {
            return Do(ctx => new CaltaFen.ROL.CFS.Service.Common.WorkPaperProvider().GetCommonWorkPaperData(ctx, taskId, compVersioniId, period, dataAreaCode, cldComp, cldParCompIds));
        }

        [WebMethod]
        public WorkPaperData GetInvestWorkPaperSourceData(int taskId, string period, string dataAreaCode, List<string> subjects, int compVersionId, CldCompanyModel cldComp)
        {
            return Do(ctx => new CaltaFen.ROL.CFS.Service.Common.WorkPaperProvider().GetInvestWorkPaperSourceData(ctx, taskId, period, dataAreaCode, subjects, compVersionId, cldComp));
        }

        /// <summary>
        /// Returns the subject's work-paper items as an array. GetSubjectWorkPaperByRuleId below
        /// forwards the same arguments but takes a rule id in place of the subject code.
        /// </summary>
        [WebMethod]
        public CttSubItems[] GetSubjectWorkPaper(string subjectCode, string cldEntityCode, List<string> joinEntityCode, int taskId, string period, string dataAreaCode, int cldSysId, int compVersionId)
        {
            return Do(ctx => new CaltaFen.ROL.CFS.Service.Common.WorkPaperProvider().GetSubjectWorkPaper(ctx, subjectCode, cldEntityCode, joinEntityCode, taskId, period, dataAreaCode, cldSysId, compVersionId));
        }

        [WebMethod]
        public CttSubItems[] GetSubjectWorkPaperByRuleId(int ruleId, string cldEntityCode, List<string> joinEntityCode, int taskId, string period, string dataAreaCode, int cldSysId, int compVersionId)
        {
            return Do(ctx => new CaltaFen.ROL.CFS.Service.Common.WorkPaperProvider().GetSubjectWorkPaperByRuleId(ctx, ruleId, cldEntityCode, joinEntityCode, taskId, period, dataAreaCode, cldSysId, compVersionId));
        }
    }
}
