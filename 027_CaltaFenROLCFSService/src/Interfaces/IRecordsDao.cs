using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// Data access for the records used in elimination. Its state lives in the session, and
    /// SessionClear drops it.
    /// </summary>
    public interface IRecordsDao
    {
        /// <summary>
        /// Switches the sign convention for amounts. Because it is a settable property of the
        /// shared instance, changing it affects every later read through that instance until it is
        /// reset.
        /// </summary>
        bool IsMoneyReverse { get; set; }
        /// <summary>
        /// Clears cached session data. Call this between runs so that company and subject lookups
        /// are not served from a previous task or period.
        /// </summary>
        void SessionClear();

        /// <summary>
        /// 获取关联公司信息
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">期间</param>
        /// <param name="dataAreaCode">数据范围Code</param>
        /// <param name="joinCldCompanies">参与计算的范围</param>
        /// <param name="compVersion">公司版本</param>
        /// <returns></returns>
        Dictionary<string, Dictionary<string, CldCompanyModel>> GetCompaniesDict(int taskId, string period, string dataAreaCode, List<string> joinCldCompanies, int compVersion);


        /// <summary>
        /// 批量获取规则的取值方向
        /// </summary>
        /// <param name="ruleIDList">规则IDList</param>
        /// <returns>DataTable</returns>
        DataTable GetSujectRuleDirec(List<int> ruleIDList);

        /// <summary>
        /// 非往来科目抵消(对应科目)取值
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">期间</param>
        /// <param name="dataArea">数据范围</param>
        /// <param name="joinCompanies">参与合并的个别公司编码</param>
        /// <param name="compVersion">公司版本</param>
        /// <returns></returns>
        List<CommonCldModel> GetNonCttRecordInfo(int taskId, string period, string dataArea, List<string> joinCompanies, int compVersion);

        /// <summary>
        /// Reads intercompany balance items for the joined companies, using marginCompany as the
        /// party that absorbs differences. Non-intercompany offset values come from
        /// GetNonCttRecordInfo instead.
        /// </summary>
        List<CttSubItems> GetCttRecordInfo(int taskId, string period, string dataArea, List<string> joinCompanies, string marginCompany, int compVersion);

        /// <summary>
        /// 获取科目的信息
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">期间</param>
        /// <returns></returns>
        Dictionary<string, Subject> GetSubjectInfo(int taskId, string period);
    }
}
