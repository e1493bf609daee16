/*
 * Exposes rules as two read operations, each forwarding to a new RuleManager inside Do: one lists
 * the rules of a rule group, the other the rules of one RuleType within a system.
 */
using System.Collections.Generic;
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 合并规则服务（webservice/Rule.asmx，客户端接口 IRule），转到 027 的 RuleManager
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class Rule : CaltaFen.Nep.Web.Services.WebService
    {
        [WebMethod]
        public List<CFSRule> GetAllRuleList(int ruleGroupId)
        {
            return Do(ctx => new RuleManager().GetAllRuleList(ruleGroupId));
        }

        [WebMethod]
        public List<CFSRule> GetAllOneKindRuleList(int sysId, RuleType ruleType)
        {
            // ruleType travels as the RuleType enum, which the XML serializer writes by member
            // name.
            return Do(ctx => new RuleManager().GetAllOneKindRuleList(sysId, ruleType));
        }
    }
}
