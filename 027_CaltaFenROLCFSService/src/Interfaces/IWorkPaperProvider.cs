using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service;
using CaltaFen.ROL.ParamCheck;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// Supplies the data behind the working-paper trial balance: root rule groups and report types
    /// per consolidation system, all subjects per account table, and trial-balance data per task,
    /// period and data area. The two GetSubjectWorkPaper overloads resolve the same kind of
    /// CttSubItems array, one starting from a subject code and the other from a rule ID. Both take
    /// the consolidated entity code, the list of participating entity codes, the task, period, data
    /// area, system ID and company version together. Callers must therefore pass a matching set of
    /// these values, or the items returned will belong to a different entity scope.
    /// </summary>
    public interface IWorkPaperProvider
    {
        /// <summary>
        /// 获取试算表所有的根级节点
        /// </summary>
        /// <param name="cldSysId"></param>
        /// <returns></returns>
        CFSRuleGroup[] GetAllRootRuleGroup(int cldSysId);
        /// <summary>
        /// 获取所有的科目
        /// </summary>
        /// <returns></returns>
        Subject[] GetAllSubject(int tableId);

        /// <summary>
        /// 根据子系统ID获取报表类型
        /// </summary>
        /// <param name="cldSysId"></param>
        /// <returns></returns>
        ManuscriptStyle[] GetReportType(int cldSysId);

        /// <summary>
        /// 获取工作底下通用的试算表数据
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        WorkPaperData GetCommonWorkPaperData(int taskId,int compVersioniId,string period, string dataAreaCode, CldCompanyModel cldComp,List<string> cldParCompIds);

        /// <summary>
        /// 获取投资数据的底稿试算表数据
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        WorkPaperData GetInvestWorkPaperSourceData(int taskId, string period, string dataAreaCode, List<string> subjects,int compVersionId,
            CldCompanyModel cldComp);

        
        /// <summary>
        /// 获取对应的底稿对象
        /// </summary>
        /// <param name="subjectCode"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        CttSubItems[] GetSubjectWorkPaper(string subjectCode, string cldEntityCode, List<string> joinEntityCode, int taskId,string period, string dataAreaCode, int cldSysId,int compVersionId);
       
        /// <summary>
        /// 根据规则的编号获取对应的底稿对象
        /// </summary>
        /// <param name="ruleId"></param>
        CttSubItems[] GetSubjectWorkPaperByRuleId(int ruleId, string cldEntityCode, List<string> joinEntityCode,
            int taskId, string period, string dataAreaCode, int cldSysId, int compVersionId);
    }
}
