/*
 * Declares the handler for offset sub items (CttSubItems), extending IRecordsDao: reading rule
 * groups and rules, loading common sub items, running the offset and non-offset info queries,
 * manual offset, deleting and allowing items, editing input items, and querying base data, filters
 * and fields.
 */
using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    public interface ICttSIHandler : IRecordsDao
    {
        bool IsSetPermillage();

        List<CFSRuleGroup> GetAllRuleGroup(string systemId);

        /// <summary>
        /// Fetches rules for a list of rule group ids in one call.
        /// </summary>
        List<CFSRule> GetAllRules(List<int> ruleGroupIds);

        List<CommonSubItem> GetCommonSI(string compCode, int taskId, string period);

        /// <summary>
        /// GetCttSiInfo and GetNonCttInfo take the same keys and company list, but only
        /// GetCttSiInfo also takes marginCompany; both return an int.
        /// </summary>
        int GetCttSiInfo(int taskId, string period, string dataArea, List<string> joinCompanies, string marginCompany, int compVersion);

        int GetNonCttInfo(int taskId, string period, string dataArea, List<string> joinCompanies, int compVersion);

        List<CttSubItems> GetPartCttItems();

        List<CommonCldModel> GetPartNonCttItems();

        /// <summary>
        /// ManualCtt, DeleteCttSI and ModifyInputSI end with the same four values: task id, data
        /// area code, dwzdm and period.
        /// </summary>
        CttSubItems ManualCtt(CttSubItems cttSubItems, int taskId, string dataAreaCode, string dwzdm, string period);

        bool DeleteCttSI(List<CttSubItems> cttSubItemses, int taskId, string dataAreaCode, string dwzdm, string period);

        /// <summary>
        /// IsAllow is passed as an int, not a bool, and applies to every id in cttSiIdList.
        /// </summary>
        bool IsAllowCtt(List<int> cttSiIdList, int IsAllow);

        List<CttSubItems> ModifyInputSI(List<CttSubItems> cttSubItemsList, int taskId, string dataAreaCode, string dwzdm, string period);

        bool AddCommonSI(CommonSubItem args, string dwzdm, string period);

        bool DeleteCommonSI(List<int> args, string dwzdm, string period);

        int GetEntityInfo(int taskId);

        string GetBaseInfoFilter(int taskID, CommonCldModel cldModelArgs);

        CommonCldModel QueryBaseData(CommonCldModel cldModel, int taskId);

        List<QueryField> GetFieldInfo(int tableID, int taskId);

        /// <summary>
        /// 根据是否在试算表中且任何一个公司已经反映了相应的发生额,检查相应单体公司可以修改的额外交易变动调整！其它的项目不允许调整
        /// </summary>
       /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="joinCompanies"></param>
        /// <returns></returns>
        Dictionary<string, bool> CanModifyBaseData(int taskId, string period, string areaCode, List<string> joinCompanies);
    }
}
