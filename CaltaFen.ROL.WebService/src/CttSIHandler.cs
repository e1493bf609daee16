/*
 * Forwards offset-entry, rule, subject and common sub-item calls to a CttSIManager that is created
 * anew on every access, running each call through the base class's Do. The session-enabled methods
 * must be called in order: GetCttSiInfo or GetNonCttInfo first fills the session, then
 * GetPartCttItems or GetPartNonCttItems is called repeatedly to take the stored items, and
 * SessionClear drops them at the end. Any dictionary the manager returns goes through Pairs first,
 * because ASMX XML serialization cannot write a Dictionary. Every other result is returned as the
 * manager gives it.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Communicate;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 抵销分录服务（webservice/CttSIHandler.asmx，客户端接口 ICttSIHandler），转到 027 的 CttSIHandler。
    /// 查出的往来分录与明细按会话暂存、分批取走，这些调用带 ASP.NET 会话（客户端代理的 Cookie）；
    /// 返回字典的成员以键值数组（KeyValue）传输
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class CttSIHandler : CaltaFen.Nep.Web.Services.WebService
    {
        private static CaltaFen.ROL.CFS.Service.Common.CttSIManager Handler
        {
            // Each read creates a new manager, so no instance state carries from one web method to
            // the next. Anything kept across calls has to live in the session, which is reached
            // through ctx.
            get { return new CaltaFen.ROL.CFS.Service.Common.CttSIManager(); }
        }

        /// <summary>
        /// 金额是否显示千分位分隔符：系统选项“数据录入/显示千分位分隔符”（DataOptions.UseGroupingForNumber）
        /// </summary>
        [WebMethod]
        public bool IsSetPermillage()
        {
            // Reads the system option directly and needs no manager.
            return Do(ctx => DataOptions.UseGroupingForNumber);
        }

        [WebMethod]
        public List<CFSRuleGroup> GetAllRuleGroup(string systemId)
        {
            // systemId is passed through as a string, unchanged.
            return Do(ctx => Handler.GetAllRuleGroup(systemId));
        }

        [WebMethod]
        public List<CFSRule> GetAllRules(List<int> ruleGroupIds)
        {
            return Do(ctx => Handler.GetAllRules(ruleGroupIds));
        }

        [WebMethod]
        public DataTable GetSujectRuleDirec(List<int> ruleIDList)
        {
            return Do(ctx => Handler.GetSujectRuleDirec(ruleIDList));
        }

        [WebMethod]
        public KeyValue<string, CaltaFen.ROL.CFS.Service.Entities.Subject>[] GetSubjectInfo(int taskId, string period)
        {
            return Do(ctx => Pairs(Handler.GetSubjectInfo(taskId, period)));
        }

        [WebMethod]
        public List<CommonSubItem> GetCommonSI(string compCode, int taskId, string period)
        {
            return Do(ctx => Handler.GetCommonSI(compCode, taskId, period));
        }

        [WebMethod]
        public bool AddCommonSI(CommonSubItem args, string dwzdm, string period)
        {
            return Do(ctx => Handler.AddCommonSI(args, dwzdm, period));
        }

        [WebMethod]
        public bool DeleteCommonSI(List<int> args, string dwzdm, string period)
        {
            return Do(ctx => Handler.DeleteCommonSI(args, dwzdm, period));
        }

        [WebMethod]
        public bool IsAllowCtt(List<int> cttSiIdList, int IsAllow)
        {
            return Do(ctx => Handler.IsAllowCtt(cttSiIdList, IsAllow));
        }

        /// <summary>
        /// EnableSession is set here because the queried entries must survive until the client's
        /// later GetPartCttItems calls. A client proxy that does not keep its session cookie starts
        /// a new, empty session on every request.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public int GetCttSiInfo(int taskId, string period, string dataArea, List<string> joinCompanies, string marginCompany, int compVersion)
        {
            // The manager receives ctx so it can store the entries it finds in the session. The
            // int it returns goes back unchanged.
            return Do(ctx => Handler.GetCttSiInfo(ctx, taskId, period, dataArea, joinCompanies, marginCompany, compVersion));
        }

        [WebMethod(EnableSession = true)]
        public int GetNonCttInfo(int taskId, string period, string dataArea, List<string> joinCompanies, int compVersion)
        {
            // Fills the session in the same way as GetCttSiInfo, but for the non-offset entries
            // that GetPartNonCttItems later reads.
            return Do(ctx => Handler.GetNonCttInfo(ctx, taskId, period, dataArea, joinCompanies, compVersion));
        }

        [WebMethod(EnableSession = true)]
        public List<CttSubItems> GetPartCttItems()
        {
            // Only reads what an earlier GetCttSiInfo stored in the same session, through ctx.
            // Call it after that method, within one session.
            return Do(ctx => Handler.GetPartCttItems(ctx));
        }

        [WebMethod(EnableSession = true)]
        public List<CommonCldModel> GetPartNonCttItems()
        {
            // Depends on GetNonCttInfo in the same way that GetPartCttItems depends on
            // GetCttSiInfo.
            return Do(ctx => Handler.GetPartNonCttItems(ctx));
        }

        [WebMethod(EnableSession = true)]
        public void SessionClear()
        {
            // Call this after the last batch has been taken, so the session no longer holds the
            // stored entries. Nothing is returned to the client.
            Do(ctx => Handler.SessionClear(ctx));
        }

        [WebMethod]
        public CttSubItems ManualCtt(CttSubItems cttSubItems, int taskId, string dataAreaCode, string dwzdm, string period)
        {
            return Do(ctx => Handler.ManualCtt(ctx, cttSubItems, taskId, dataAreaCode, dwzdm, period));
        }

        [WebMethod]
        public bool DeleteCttSI(List<CttSubItems> cttSubItemses, int taskId, string dataAreaCode, string dwzdm, string period)
        {
            return Do(ctx => Handler.DeleteCttSI(ctx, cttSubItemses, taskId, dataAreaCode, dwzdm, period));
        }

        [WebMethod]
        public List<CttSubItems> ModifyInputSI(List<CttSubItems> cttSubItemsList, int taskId, string dataAreaCode, string dwzdm, string period)
        {
            return Do(ctx => Handler.ModifyInputSI(ctx, cttSubItemsList, taskId, dataAreaCode, dwzdm, period));
        }

        [WebMethod]
        public int GetEntityInfo(int taskId)
        {
            return Do(ctx => Handler.GetEntityInfo(ctx, taskId));
        }

        [WebMethod]
        public List<QueryField> GetFieldInfo(int tableID, int taskId)
        {
            return Do(ctx => Handler.GetFieldInfo(tableID, taskId));
        }

        [WebMethod]
        public string GetBaseInfoFilter(int taskID, CommonCldModel cldModelArgs)
        {
            return Do(ctx => Handler.GetBaseInfoFilter(taskID, cldModelArgs));
        }

        [WebMethod]
        public CommonCldModel QueryBaseData(CommonCldModel cldModel, int taskId)
        {
            return Do(ctx => Handler.QueryBaseData(ctx, cldModel, taskId));
        }

        [WebMethod]
        public KeyValue<string, bool>[] CanModifyBaseData(int taskId, string period, string areaCode, List<string> joinCompanies)
        {
            // The manager's dictionary becomes a KeyValue array with one pair per entry. For
            // example, {"A01": true} becomes [("A01", true)].
            return Do(ctx => Pairs(Handler.CanModifyBaseData(ctx, taskId, period, areaCode, joinCompanies)));
        }

        [WebMethod]
        public KeyValue<string, KeyValue<string, CldCompanyModel>[]>[] GetCompaniesDict(int taskId, string period, string dataAreaCode, List<string> joinCldCompanies, int compVersion)
        {
            // Both levels of the nested dictionary are flattened. The outer entries are mapped
            // here, and each inner dictionary goes through Pairs. For example, {"G": {"C1": m}}
            // becomes [("G", [("C1", m)])].
            return Do(ctx => Handler.GetCompaniesDict(ctx, taskId, period, dataAreaCode, joinCldCompanies, compVersion)
                .Select(p => new KeyValue<string, KeyValue<string, CldCompanyModel>[]>(p.Key, Pairs(p.Value))).ToArray());
        }

        private static KeyValue<TKey, TValue>[] Pairs<TKey, TValue>(Dictionary<TKey, TValue> dictionary)
        {
            // Keeps the dictionary's enumeration order, and ToArray builds the pairs while still
            // inside the Do call. An empty dictionary gives an empty array, and a null one makes
            // Select throw ArgumentNullException.
            return dictionary.Select(p => new KeyValue<TKey, TValue>(p.Key, p.Value)).ToArray();
        }
    }
}
