using System.Collections.Generic;
using System.Data;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 规则表的接口
    /// </summary>
    public interface IRule
    {
        /// <summary>
        /// 插入规则信息
        /// </summary>
        /// <param name="rule">CFSRule</param>
        /// <returns>插入行的编码</returns>
        int InsertRule(CFSRule rule);

        /// <summary>
        /// 删除规则信息
        /// </summary>
        /// <param name="ruleId">规则编码</param>
        void DeleteRule(int ruleId);

        /// <summary>
        /// 修改规则信息
        /// </summary>
        /// <param name="rule">CFSRule</param>
        void UpdateRule(CFSRule rule);

        /// <summary>
        /// 获取所有Rule信息
        /// </summary>
        /// <returns>Datatable</returns>
        DataTable GetAllRule(int ruleGroupId);

        /// <summary>
        /// 交换执行顺序
        /// </summary>
        /// <param name="ruleId1">Rule1</param>
        /// <param name="ruleId2">Rule2</param>
        void ExchangeRuleOrder(int ruleId1, int ruleId2);

        /// <summary>
        /// 获取所有的CFSRule
        /// </summary>
        /// <returns>所有的CFSRule</returns>
        IList<CFSRule> GetAllRuleList(int ruleGroupId);

        /// <summary>
        /// 通过ID获取规则。
        /// </summary>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        CFSRule GetRuleInfoById(int ruleId);

        /// <summary>
        /// 获取所有的父集报表分组
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        IList<FormGroup> GetFormGroupRootByTask(int taskId);

        /// <summary>
        /// 通过父编码获取其所有的子报表分组
        /// </summary>
        /// <param name="groupId">groupFormateId</param>
        /// <returns>FormGroup</returns>
        IList<FormGroup> GetChildFormGroupByGroupId(int groupId);

        /// <summary>
        /// 通过任务ID获取其下所有的报表
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        IList<FormDefine> GetAllFormDefineByTask(int taskId);

        /// <summary>
        /// 获取分组下的所有报表
        /// </summary>
        /// <param name="groupId">groupId</param>
        /// <param name="isRecursion">是否递归，</param>
        /// <returns>FormDefine</returns>
        IList<FormDefine> GetAllFormDefineByGroup(int groupId, bool isRecursion);

        /// <summary>
        /// 获取合并关系的报表Id
        /// </summary>
        /// <param name="formId"></param>
        /// <returns></returns>
        IList<DataRegionDefine> GetDataRegionByFormId(int formId);


        /// <summary>
        /// 检查是否已存在(新建时候使用，修改时候使用)
        /// </summary>
        /// <param name="rule">CFSRule</param>
        /// <returns>如果存在返回True,否则返回False</returns>
        bool CheckRuleNameIsExist(CFSRule rule);

        /// <summary>
        /// 获取设置了规则方向的抵消科目编码
        /// </summary>
        /// <returns></returns>
        IList<string> GetAllSubjectCodesUsedInOtherComegoRules(int ruleID);

        /// <summary>
        /// 判断规则是否允许删除
        /// </summary>
        /// <param name="rule">规则</param>
        /// <returns></returns>
        bool IsRuleUsed(CFSRule rule);

        /// <summary>
        /// 根据规则的ID和关联方案的ID获取设置了规则方向的抵消科目编码
        /// </summary>
        /// <param name="ruleID"></param>
        /// <param name="cldSetupID"></param>
        /// <returns></returns>
        IEnumerable<string> GetAllSubjectCodesUsedInOtherComegoRules(int ruleID, int cldSetupID);

        /// <summary>
        /// 计算期初获取规则列表
        /// </summary>
        /// <param name="sysId"></param>
        /// <param name="ruleType"></param>
        /// <returns></returns>
        IList<CFSRule> GetAllOneKindRuleList(int sysId, RuleType ruleType);

        /// <summary>
        /// 批量创建集团方案获取自身(正在批量创建的)或上期集团方案的规则列表
        /// </summary>
        /// <param name="sysId"></param>
        /// <returns></returns>
        IList<CFSRule> GetAllRuleInOneSys(int sysId);

        /// <summary>
        /// 判断规则是否允许修改
        /// </summary>
        /// <param name="ruleId">规则Id</param>
        /// <returns></returns>
        bool IsThisServerCanOperateThisRuleGroup(int ruleId);
    }
}
