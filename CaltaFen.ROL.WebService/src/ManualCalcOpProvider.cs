using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 手工合并计算服务（webservice/ManualCalcOpProvider.asmx，客户端接口 IManualCalcOpProvider），
    /// 转到 027 的 ManualCalcOpProvider
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class ManualCalcOpProvider : CaltaFen.Nep.Web.Services.WebService
    {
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
    }
}
