/*
 * Forwards manual consolidation requests to the provider. These cover lookups of rule setup,
 * consolidation systems, companies and their status, and the starting and cancelling of the
 * calculation and its completion step, including reading their progress. Each call makes a new
 * provider inside Do. Some calls hand Do's context to the provider, while others pass only their
 * arguments. Only the calls that start, cancel or report on the calculation ask for session state.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 手工合并计算服务（webservice/ManualCalcOpProvider.asmx，客户端接口 IManualCalcOpProvider），
    /// 转到 027 的 ManualCalcOpProvider。计算、取消与取进度的调用带 ASP.NET 会话（客户端代理的 Cookie），
    /// 进度消息按会话排队
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class ManualCalcOpProvider : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// New on every read, so the provider instance keeps nothing between calls, and progress
        /// between ManualCalculate and GetCalculateInfo cannot live on it.
        /// </summary>
        private static CaltaFen.ROL.CFS.Service.Common.ManualCalcOpProvider Provider
        {
            get { return new CaltaFen.ROL.CFS.Service.Common.ManualCalcOpProvider(); }
        }

        [WebMethod]
        public CFSRuleGroup[] GetRuleGroups(int cldSysId)
        {
            return Do(ctx => Provider.GetRuleGroups(cldSysId));
        }

        [WebMethod]
        public CFSRule[] GetRules(int ruleGroupId)
        {
            return Do(ctx => Provider.GetRules(ruleGroupId));
        }

        [WebMethod]
        public CFSRuleGroup[] GetRuleGroupByParentGroup(int parentGroupId)
        {
            return Do(ctx => Provider.GetRuleGroupByParentGroup(parentGroupId));
        }

        [WebMethod]
        public CaltaFen.ROL.CFS.Service.Entities.CldSystem GetSysIdByTaskAndPeriod(int taskId, string period, string dataAreaCode)
        {
            return Do(ctx => Provider.GetSysIdByTaskAndPeriod(taskId, period, dataAreaCode));
        }

        [WebMethod]
        public CldProject[] GetCompanyVersions(int taskId, string period)
        {
            return Do(ctx => Provider.GetCompanyVersions(taskId, period));
        }

        [WebMethod]
        public CompCldStatus GetCompCldStatus(string entityCode, string period, int compVersionId, int taskId, string dataArea)
        {
            return Do(ctx => Provider.GetCompCldStatus(entityCode, period, compVersionId, taskId, dataArea));
        }

        [WebMethod]
        public CldCompanyModel[] GetCompanys(int taskId, string period, string dataAreaCode, int compVersion, string entityCode)
        {
            // Unlike the lookups around it, this one also receives the context.
            return Do(ctx => Provider.GetCompanys(ctx, taskId, period, dataAreaCode, compVersion, entityCode));
        }

        [WebMethod]
        public CfsCompany GetCompanyByEntityCode(string entityCode, int taskId, string period, string dataAreaCode, int compVersionId)
        {
            return Do(ctx => Provider.GetCompanyByEntityCode(entityCode, taskId, period, dataAreaCode, compVersionId));
        }

        [WebMethod]
        public CompCldStatus[] GetCompanyStatus(string period, int compVersionId, List<string> entityList, int taskId, string dataAreaCode)
        {
            return Do(ctx => Provider.GetCompanyStatus(period, compVersionId, entityList, taskId, dataAreaCode));
        }

        /// <summary>
        /// EnableSession makes ASP.NET load the caller's session for this method; without it the
        /// request's session would be null.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public bool IsCanCalc()
        {
            return Do(ctx => Provider.IsCanCalc(ctx));
        }

        /// <summary>
        /// Hands ctx to the provider together with the chosen rule groups and rules; calcAgain and
        /// the other arguments are passed through as given.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public void ManualCalculate(int cldSysId, List<int> ruleGroupIds, List<int> ruleIds, int taskId, string period, string dataAreaCode, string cldCompId, int cldCompVersionId, bool calcAgain)
        {
            Do(ctx => Provider.ManualCalculate(ctx, cldSysId, ruleGroupIds, ruleIds, taskId, period, dataAreaCode, cldCompId, cldCompVersionId, calcAgain));
        }

        [WebMethod(EnableSession = true)]
        public void CancelManualCalculate(string entityCode, string period, int taskId, string dataAreaCode)
        {
            // No context is passed: the run to cancel is identified only by entity code, period,
            // task and data area.
            Do(ctx => Provider.CancelManualCalculate(entityCode, period, taskId, dataAreaCode));
        }

        [WebMethod(EnableSession = true)]
        public CalcRtInfo[] GetCalculateInfo()
        {
            // Takes no arguments, so which progress messages come back is decided from ctx alone;
            // the caller must send the same session cookie it used to start the calculation.
            return Do(ctx => Provider.GetCalculateInfo(ctx));
        }

        [WebMethod(EnableSession = true)]
        public void ManualCompleted(int taskId, string period, string dataAreaCode, int compVersionId, CldCompanyModel cldCompanyModel, List<string> cldParsCompids, bool formulacalc, bool gatherNode, bool isBackWriteSegmentData, List<string> segmentIdList, List<int> ruleGroupList)
        {
            // The context goes in with all the flags and lists, which are passed through
            // unchanged.
            Do(ctx => Provider.ManualCompleted(ctx, taskId, period, dataAreaCode, compVersionId, cldCompanyModel, cldParsCompids, formulacalc, gatherNode, isBackWriteSegmentData, segmentIdList, ruleGroupList));
        }

        [WebMethod(EnableSession = true)]
        public void CancelManualCompleted(string entityCode, string period, int taskId, string dataAreaCode)
        {
            Do(ctx => Provider.CancelManualCompleted(entityCode, period, taskId, dataAreaCode));
        }

        [WebMethod(EnableSession = true)]
        public CalcRtInfo[] GetCompleteCalcInfo()
        {
            // Like GetCalculateInfo, reads progress only through ctx, here for the completion
            // step.
            return Do(ctx => Provider.GetCompleteCalcInfo(ctx));
        }

        [WebMethod]
        public System.Data.DataTable GetOtherCompanyData(int taskId, string period, string dataAreaCode, int formId, string entityCode)
        {
            // Runs without session state, though it still passes ctx to the provider.
            return Do(ctx => Provider.GetOtherCompanyData(ctx, taskId, period, dataAreaCode, formId, entityCode));
        }

        [WebMethod]
        public bool GetEntityDataState(int taskId, string period, string entityId)
        {
            return Do(ctx => Provider.GetEntityDataState(taskId, period, entityId));
        }
    }
}
