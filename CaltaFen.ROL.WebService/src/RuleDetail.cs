/*
 * Exposes the details of one rule as a single read operation that forwards ruleId to a new
 * RuleDetailManager inside Do and returns its list unchanged.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 合并规则明细服务（webservice/RuleDetail.asmx，客户端接口 IRuleDetail），转到 027 的 RuleDetailManager
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class RuleDetail : CaltaFen.Nep.Web.Services.WebService
    {
        [WebMethod]
        public List<CFSRuleDetail> GetAllRuleDetailList(int ruleId)
        {
            // The manager is made per call; ctx is not used.
            return Do(ctx => new RuleDetailManager().GetAllRuleDetailList(ruleId));
        }
    }
}
