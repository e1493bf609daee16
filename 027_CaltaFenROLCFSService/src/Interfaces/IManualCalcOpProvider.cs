using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// Contract for starting, cancelling and polling manual consolidation runs and opening-balance
    /// calculations. Each run is keyed by entity code, period, task id and data area, and
    /// CancelManualCalculate and CancelManualCompleted take the same four values. A cancel can only
    /// reach the run that was started with exactly that key. GetCalculateInfo and
    /// GetCompleteCalcInfo report the runs in progress, and IsCanCalc is the gate to ask before a
    /// new run is started. ManualCalculate takes rule group ids and rule ids as separate lists, so
    /// a caller can pick whole groups, single rules or both. When calcAgain is true, the group
    /// opening balances of the related task's consolidating parties are calculated as well.
    /// RunCalculate and RunCompleted are the worker entry points. They carry an IContext and a
    /// parameter object in place of the long argument lists.
    /// </summary>
    public interface IManualCalcOpProvider
    {
        /// <summary>
        /// 获取主体公司
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="compVersion"></param>
        /// <param name="entityCode"></param>
        /// <returns></returns>
        CldCompanyModel[] GetCompanys(int taskId, string period, string dataAreaCode, int compVersion, string entityCode);

        /// <summary>
        /// 获取计算规则集
        /// </summary>
        /// <param name="cldSysId"></param>
        /// <returns></returns>
        CFSRuleGroup[] GetRuleGroups(int cldSysId);

        /// <summary>
        /// 获取计算规则
        /// </summary>
        /// <param name="ruleGroupId"></param>
        /// <returns></returns>
        CFSRule[] GetRules(int ruleGroupId);

        /// <summary>
        /// 获取规则集合下面的所有规则
        /// </summary>
        /// <param name="parentGroupId"></param>
        /// <returns></returns>
        CFSRuleGroup[] GetRuleGroupByParentGroup(int parentGroupId);

        /// <summary>
        ///自动合并手工合并执行「新」
        /// </summary>
        /// <param name="ruleGroupIds">规则集合编码</param>
        /// <param name="calcAgain">是否补充计算关联任务合并方的集团期初数据</param>
        void ManualCalculate(int cldSysId, List<int> ruleGroupIds, List<int> ruleIds, int taskId, string period, string dataAreaCode, string cldCompId, int cldCompVersionId, bool calcAgain);

        /// <summary>
        /// 取消正在手工执行合并或审计调整的线程
        /// </summary>
        /// <param name="entityCode"></param>
        /// <param name="period"></param>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        void CancelManualCalculate(string entityCode, string period, int taskId, string dataAreaCode);

        /// <summary>
        /// 自动合并/手工合并具体执行方法
        /// </summary>
        /// <param name="lContext"></param>
        /// <param name="cldparam"></param>
        void RunCalculate(IContext lContext, CalculateParam cldparam);



        /// <summary>
        /// 期初数据计算
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="compVersionId"></param>
        /// <param name="cldCompanyModel"></param>
        /// <param name="cldParsCompids"></param>
        /// <param name="formulacalc"></param>
        /// <param name="gatherNode"></param>
        /// <param name="isBackWriteSegmentData"></param>
        /// <param name="segmentIdList"></param>
        /// <param name="ruleGroupList"></param>
        void ManualCompleted(int taskId, string period, string dataAreaCode, int compVersionId, CldCompanyModel cldCompanyModel, List<string> cldParsCompids, bool formulacalc, bool gatherNode, bool isBackWriteSegmentData, List<string> segmentIdList, List<int> ruleGroupList);


        /// <summary>
        ///期初计算
        /// </summary>
        /// <param name="context"></param>
        /// <param name="cldparam"></param>
        void RunCompleted(IContext context, CompletedCalcParam cldparam);

        /// <summary>
        /// 取消正在手工执行合并期初数据计算的线程
        /// </summary>
        /// <param name="entityCode"></param>
        /// <param name="period"></param>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        void CancelManualCompleted(string entityCode, string period, int taskId, string dataAreaCode);

        /// <summary>
        /// 获取期次列表
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        CldProject[] GetCompanyVersions(int taskId, string period);

        /// <summary>
        /// 根据当前的Entity 获取主体公司信息
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="compVersionId"></param>
        /// <param name="entityCode"></param>
        /// <returns></returns>
        CfsCompany GetCompanyByEntityCode(string entityCode, int taskId, string period,
            string dataAreaCode, int compVersionId);

        /// <summary>
        /// 获取计算信息
        /// </summary>
        /// <returns></returns>
        CalcRtInfo[] GetCalculateInfo();

        /// <summary>
        /// 获取集团系统信息实体
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        CldSystem GetSysIdByTaskAndPeriod(int taskId, string period, string dataAreaCode);

        /// <summary>
        /// 获取期初数据正在计算的主体信息
        /// </summary>
        /// <returns></returns>
        CalcRtInfo[] GetCompleteCalcInfo();

        /// <summary>
        /// 获取公司的审计调整数据状态
        /// </summary>
        /// <param name="entityCode"></param>
        /// <param name="period"></param>
        /// <param name="compVersionId"></param>
        /// <param name="taskId"></param>
        /// <param name="dataArea"></param>
        /// <returns></returns>
        CompCldStatus GetCompCldStatus(string entityCode, string period, int compVersionId, int taskId, string dataArea);

        /// <summary>
        /// 获取其他公司数据
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">期间</param>
        /// <param name="dataAreaCode">数据范围</param>
        /// <param name="formId">报表Id</param>
        /// <param name="entityCode">实体编码</param>
        /// <returns></returns>
        DataTable GetOtherCompanyData(int taskId, string period, string dataAreaCode, int formId, string entityCode);

        /// <summary>
        /// 是否允许计算
        /// </summary>
        /// <returns></returns>
        bool IsCanCalc();

        /// <summary>
        /// 获取多个公司的审计调整数据状态
        /// </summary>
        /// <param name="period"></param>
        /// <param name="compVersionId"></param>
        /// <param name="entityList"></param>
        /// <param name="taskId"></param>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        CompCldStatus[] GetCompanyStatus(string period, int compVersionId, List<string> entityList, int taskId, string dataAreaCode);

        /// <summary>
        /// 检查数据状态
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">期间</param>
        /// <param name="entityId">实体编码</param>
        /// <returns></returns>
        bool GetEntityDataState(int taskId, string period, string entityId);
    }
}
