using System.Collections.Generic;
using System.Data;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Common;


namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 规则表的接口
    /// </summary>
    public interface IRuleGroup
    {
        /// <summary>
        /// 插入规则信息
        /// </summary>
        /// <param name="ruleGroup">CFSRuleGroup</param>
        /// <returns>插入行的编码</returns>
        int InsertRuleGroup(CFSRuleGroup ruleGroup);

        /// <summary>
        /// 删除规则信息
        /// </summary>
        /// <param name="ruleGroupId">规则集合编码</param>
        void DeleteRuleGroup(int ruleGroupId);

        /// <summary>
        /// 修改规则信息
        /// </summary>
        /// <param name="ruleGroup">CFSRuleGroup</param>
        void UpdateRuleGroup(CFSRuleGroup ruleGroup);

        /// <summary>
        /// 获取所有RuleGroup信息
        /// </summary>
        /// <returns>Datatable</returns>
        DataTable GetAllRuleGroupBySetupID(int sysId);

        /// <summary>
        /// 获取所有RuleGroup信息
        /// </summary>
        /// <returns>Datatable</returns>
        DataTable GetAllSubRuleGroup(int ruleGroupId);

        /// <summary>
        /// 交换执行顺序
        /// </summary>
        /// <param name="ruleGroupId1">RuleGroup1</param>
        /// <param name="ruleGroupId2">RuleGroup2</param>
        void ExchangeRuleGroupOrder(int ruleGroupId1, int ruleGroupId2);

        /// <summary>
        /// 获取所有在顶层的SequenceGroup
        /// </summary>
        /// <returns></returns>
        IList<CFSRuleGroup> GetAllSuperRuleGroupList(int sysId);

        /// <summary>
        /// 在套账编制的时候获取所有的规则
        /// </summary>
        /// <param name="ruleGroupId"></param>
        /// <returns></returns>
        IList<CFSRuleGroup> GetAllSubRuleGroupList(int ruleGroupId);

        /// <summary>
        /// 获取ruleGroupID
        /// </summary>
        /// <param name="ruleGroupID">ruleGroupID</param>
        /// <returns>CFSRuleGroup</returns>
        CFSRuleGroup GetRuleGroupByID(int ruleGroupID);

        /// <summary>
        /// 检查是否已存在(新建时候使用，修改时候使用)
        /// </summary>
        /// <param name="group">CFSRuleGroup</param>
        /// <returns>如果存在返回True,否则返回False</returns>
        bool CheckRuleGroupNameIsExist(CFSRuleGroup group);

        /// <summary>
        /// 判断规则组是否允许删除
        /// </summary>
        /// <param name="ruleGroupID">规则组编码</param>
        /// <returns></returns>
        bool IsRuleGroupCanDelete(int ruleGroupID);

        /// <summary>
        /// 批量创建集团方案获取自身(正在批量创建的)或上期集团方案的规则集合列表
        /// </summary>
        /// <param name="sysId"></param>
        /// <returns></returns>
        IList<CFSRuleGroup> GetAllRuleGroupInOneSys(int sysId);

        /// <summary>
        /// 判断规则组是否允许修改
        /// </summary>
        /// <param name="ruleGroupId">规则组Id</param>
        /// <returns></returns>
        bool IsThisServerCanOperateThisRuleGroup(int ruleGroupId);
    }
}
