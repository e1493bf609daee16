using System.Collections.Generic;
using System.Data;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 规则明细的接口
    /// </summary>
    public interface IRuleDetail
    {
        /// <summary>
        /// 插入规则明细信息
        /// </summary>
        /// <param name="ruleDetail">CFSRuleDetail</param>
        /// <returns>插入行的编码</returns>
        int InsertRuleDetail(CFSRuleDetail ruleDetail);

        /// <summary>
        /// 删除规则明细信息
        /// </summary>
        /// <param name="ruleDetailId">规则明细编码</param>
        void DeleteRuleDetail(int ruleDetailId);

        /// <summary>
        /// 修改规则明细信息
        /// </summary>
        /// <param name="ruleDetail">CFSRuleDetail</param>
        void UpdateRuleDetail(CFSRuleDetail ruleDetail);

        /// <summary>
        /// 获取所有RuleDetail信息
        /// </summary>
        /// <returns>Datatable</returns>
        DataTable GetAllRuleDetail(int ruleId);

        /// <summary>
        /// 交换执行顺序
        /// </summary>
        /// <param name="ruleDetailId1">RuleDetail1</param>
        /// <param name="ruleDetailId2">RuleDetail2</param>
        void ExchangeRuleDetailOrder(int ruleDetailId1, int ruleDetailId2);

        /// <summary>
        /// 获取一个规则下的所有明细
        /// </summary>
        /// <param name="ruleId"></param>
        /// <returns></returns>
        IList<CFSRuleDetail> GetAllRuleDetailList(int ruleId);

        /// <summary>
        /// 规则配置科目(当集团方案发生变化时使用，单个批量处理均可)
        /// </summary>
        /// <param name="addedRuleDetails"></param>
        /// <param name="modifiedRuleDetails"></param>
        /// <param name="deletedRuleDetailIds"></param>
        void DoRuleDetailSubjectConfiguration(IList<CFSRuleDetail> addedRuleDetails, IList<CFSRuleDetail> modifiedRuleDetails, IList<int> deletedRuleDetailIds);

        /// <summary>
        /// 提交事物
        /// </summary>
        void Commit();

        /// <summary>
        /// 回滚事物
        /// </summary>
        void RollBack();

        /// <summary>
        /// 通过集团方案编码,获取相关报表及科目
        /// </summary>
        /// <param name="cldSetupId">集团方案编码</param>
        /// <returns></returns>
        DataSet GetFormGroupFormAndSubjectBySetupID(int cldSetupId);

        /// <summary>
        /// 通过集团方案ID获取报表数据
        /// </summary>
        /// <param name="cldSetup"></param>
        /// <returns></returns>
        DataSet GetFormGroupFormAndDataRegionBySetupID(int cldSetup);

        /// <summary>
        /// 执行查询获取规则明细，返回规则明细列表
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        List<CFSRuleDetail> GetRuleDetailList(string sql, params CaltaFen.Nep.DA.IDaParameter[] parameters);
    }
}
