/*
 * Forwards plan and field-mapping requests to FetchCoverCodeDao. Every method that takes an
 * IContext builds a new FetchCoverCodeDao for that single call and returns its result unchanged.
 * No DAO instance or other state is kept between calls. The IContext passes straight through, so
 * the DAO alone decides how it is used. Plans and their field mappings are written through
 * separate calls: mappings are added, changed and removed with their plan's ID.
 */
using System.Collections.Generic;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.BasicBizServices.FetchCoverData.DAO;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.Nep.Log;
using System.Web;
using CaltaFen.Nep.Resource;

namespace CaltaFen.ROL.BasicBizServices.FetchCoverData
{
    /// <summary>
    /// 单据互取管理器
    /// </summary>
    public class FetchCoverCodeDaoManagerImpl : IFetchCoverCodeDaoManager
    {
        #region 方案
        /// <summary>
        /// 新增方案
        /// </summary>
        public int InsertToPlan(int sourceTaskId, int targetTaskId, int defaultFlag,string planName,IContext context)
        {
            // The five arguments are passed in the same order. The int returned by the DAO goes
            // back to the caller untouched.
            return new FetchCoverCodeDao().InsertToPlan(sourceTaskId, targetTaskId, defaultFlag, planName, context);
        }

        /// <summary>
        /// 插入字段对应类
        /// </summary>
        public int InsertToTaskMapp(int fcctm_fccp_Id, string fcctm_SourceTaskFieldId, string fcctm_TargetTaskFieldId,IContext context)
        {
            // The source and target field IDs arrive as strings and are passed on unchanged, even
            // though the mapping entity holds them as ints.
            return new FetchCoverCodeDao().InsertToTaskMapp(fcctm_fccp_Id, fcctm_SourceTaskFieldId, fcctm_TargetTaskFieldId, context);         
        }

        /// <summary>
        /// 根据方案id获取方案
        /// </summary>
        public FetchCoverCodePlans GetPlanById(int planId, IContext context)
        {
            return new FetchCoverCodeDao().GetPlanById(planId, context);
        }

        /// <summary>
        /// 获取某一张单据相关的计划
        /// </summary>
        public List<FetchCoverCodePlans> GetPlansByTaskId(int targetTaskId,IContext context)
        {
            // Only a target task ID is accepted here. To look up plans by source task, use
            // GetListPlansByTask, which takes a flag as well.
            return new FetchCoverCodeDao().GetPlansByTaskId(targetTaskId, context);
        }

        /// <summary>
        /// 删除方案
        /// </summary>
        public int DeletePlan(int id, IContext context)
        {
            // This call takes only the plan ID. The plan's field mappings are removed through
            // DeleteMapping, which is also keyed by plan ID.
            return new FetchCoverCodeDao().DeletePlan(id, context);
        }

        /// <summary>
        /// 删除字段对应
        /// </summary>
        public int DeleteMapping(int fcctm_fccp_Id, IContext context)
        {
            // The argument is the owning plan's ID, not a mapping row's ID, so the call targets
            // every mapping filed under that plan.
            return new FetchCoverCodeDao().DeleteMapping(fcctm_fccp_Id, context);
        }

        /// <summary>
        /// 修改方案
        /// </summary>
        public int UpdatePlan(int id, int sourceTaskId, int targetTaskId, int defaultFlag, IContext context)
        {
            // This overload identifies the plan by ID and does not touch the plan name.
            return new FetchCoverCodeDao().UpdatePlan(id, sourceTaskId, targetTaskId, defaultFlag, context);
        }

        /// <summary>
        /// 目标单据是否已存在方案
        /// </summary>
        public bool IsExistPlanByTargetTaskId(int targetTaskId,IContext context)
        {
            return new FetchCoverCodeDao().IsExistPlanByTargetTaskId(targetTaskId, context);
        }

        /// <summary>
        /// 修改方案
        /// </summary>
        public int UpdatePlan(int id, int sourceTaskId, int targetTaskId, int defaultFlag, string planName, IContext context,bool isPlanNameChanged)
        {
            // This overload adds the plan name and an isPlanNameChanged flag. Both go to the DAO
            // exactly as given.
            return new FetchCoverCodeDao().UpdatePlan(id, sourceTaskId, targetTaskId, defaultFlag, planName, context, isPlanNameChanged);
        }

        /// <summary>
        /// 根据原单据ID、目标单据ID去修改方案
        /// </summary>
        public int UpdatePlan(int sourceTaskId, int targetTaskId, int defaultFlag, IContext context)
        {
            // This overload has no plan ID. It identifies the plan by its source/target task pair.
            return new FetchCoverCodeDao().UpdatePlan(sourceTaskId, targetTaskId, defaultFlag, context);
        }

        /// <summary>
        /// 修改方案详情
        /// </summary>
        public int UpdateMapping(int fcctm_fccp_Id, string fcctm_SourceTaskField, string fcctm_TargetTaskField, IContext context)
        {
            // Keyed by plan ID, with both the source and the target field.
            return new FetchCoverCodeDao().UpdateMapping(fcctm_fccp_Id, fcctm_SourceTaskField, fcctm_TargetTaskField, context);
        }

        /// <summary>
        /// 变更方案详情
        /// </summary>
        public int UpdateMapping(int id, string fcctm_SourceTaskField, IContext context)
        {
            // Keyed by a parameter named id rather than the plan ID used in the overload above,
            // and it carries only the source field.
            return new FetchCoverCodeDao().UpdateMapping(id, fcctm_SourceTaskField, context);
        }

        /// <summary>
        /// 根据参数获取单据互取方案ID
        /// </summary>
        public int GetFCCP_ID(int sourceTaskId,int targetTaskId,IContext context)
        {
            // The public name GetFCCP_ID maps to the DAO's GetFccpId. It finds the plan from the
            // source/target pair, the same pair that the four-argument UpdatePlan uses.
            return new FetchCoverCodeDao().GetFccpId(sourceTaskId, targetTaskId, context);
        }

        public List<int> GetPlansMappSouTskFieldCodes(int fcctmFccpId)
        {
            return new List<int>(fcctmFccpId);
        }

        public List<int> GetPlansMappTarTskFieldCodes(int fcctmFccpId)
        {
            return new List<int>(fcctmFccpId);
        }

        /// <summary>
        /// 获取单据互取所有方案
        /// </summary>
        public List<FetchCoverCodePlans> GetListAllFetchCoverCodePlans(IContext context)
        {
            return new FetchCoverCodeDao().GetListAllFetchCoverCodePlans(context);
        }

        /// <summary>
        /// 根据单据的ID获取对应的方案
        /// </summary>
        public List<FetchCoverCodePlans> GetListPlansByTask(int taskID,bool isTargetTsk,IContext context)
        {
            // This call carries a bool alongside the task ID, and both go to the DAO untouched, so
            // the flag's meaning lives in the DAO.
            return new FetchCoverCodeDao().GetListPlansByTask(taskID, isTargetTsk, context);
        }

        /// <summary>
        /// 根据方案ID获取字段对应关系字典
        /// </summary>
        public Dictionary<FieldDefine, FieldDefine> GetTaskMappingDictionary(int fcctmFccpId,IContext context)
        {
            // The result is keyed by FieldDefine objects rather than the int field IDs held in
            // FetchCoverCodeFieldId.
            return new FetchCoverCodeDao().GetTaskMappingDictionary(fcctmFccpId, context);
        }
        #endregion
    }
}
