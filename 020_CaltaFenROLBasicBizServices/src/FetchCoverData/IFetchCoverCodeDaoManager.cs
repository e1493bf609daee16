/*
 * Declares the data-access contract for plans that pair a source task with a target task, and for
 * the field mappings stored under each plan's id. Plans are inserted, updated, fetched and deleted
 * by plan id or by task id. Mappings are inserted, updated, read back as code lists or as a
 * FieldDefine-to-FieldDefine dictionary, and deleted, all keyed by the plan id that GetFCCP_ID or
 * a fetched plan supplies. Every member takes an IContext except the two code-list getters.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.BasicBizServices.FetchCoverData.DAO;
using CaltaFen.ROL.Definitions;
using System.Collections.Generic;

namespace CaltaFen.ROL.BasicBizServices.FetchCoverData
{
    public interface IFetchCoverCodeDaoManager
    {
        /// <summary>
        /// Creates a plan row linking the two tasks; the returned int is the caller's only result
        /// from the insert.
        /// </summary>
        int InsertToPlan(int sourceTaskId, int targetTaskId, int defaultFlag, string planName, IContext context);

        /// <summary>
        /// 更新数据采集映射
        /// 主要用于解决一条PID记录对应多个字段代码的问题
        /// 条件：FCMAPP_SOURCETASKFIELD 或者 FCMAPP_TARGETTASKFIELD 为NULL
        /// </summary>
        int UpdateMapping(int id, string fcctm_SourceTaskField, IContext context);

        /// <summary>
        /// Adds one mapping pair under the plan id given as fcctm_fccp_Id.
        /// </summary>
        int InsertToTaskMapp(int fcctm_fccp_Id, string fcctm_SourceTaskFieldId, string fcctm_TargetTaskFieldId, IContext context);

        int DeletePlan(int id, IContext context);

        /// <summary>
        /// Takes a plan id rather than a mapping id, so it targets every mapping under that plan.
        /// </summary>
        int DeleteMapping(int fcctm_fccp_Id, IContext context);

        FetchCoverCodePlans GetPlanById(int planId, IContext context);

        List<FetchCoverCodePlans> GetPlansByTaskId(int targetTaskId, IContext context);

        int UpdatePlan(int id, int sourceTaskId, int targetTaskId, int defaultFlag, IContext context);

        bool IsExistPlanByTargetTaskId(int targetTaskId, IContext context);

        /// <summary>
        /// Same as the first UpdatePlan, plus a name and a flag telling whether the name differs
        /// from the stored one.
        /// </summary>
        int UpdatePlan(int id, int sourceTaskId, int targetTaskId, int defaultFlag, string planName, IContext context, bool isPlanNameChanged);

        /// <summary>
        /// 该方法会把該方案ID下的映射也统一更新
        /// </summary>
        int UpdatePlan(int sourceTaskId, int targetTaskId, int defaultFlag, IContext context);

        int UpdateMapping(int fcctm_fccp_Id, string fcctm_SourceTaskField, string fcctm_TargetTaskField, IContext context);

        /// <summary>
        /// Resolves the plan id for a source and target task pair, for use with the mapping
        /// members.
        /// </summary>
        int GetFCCP_ID(int sourceTaskId, int targetTaskId, IContext context);

        /// <summary>
        /// 获取特定方案下所有源code
        /// </summary>
        List<int> GetPlansMappSouTskFieldCodes(int fcctmFccpId);

        /// <summary>
        /// 获取特定方案下所有目标code
        /// </summary>
        List<int> GetPlansMappTarTskFieldCodes(int fcctmFccpId);

        /// <summary>
        /// 从数据库获取Key Value 格式的映射
        /// </summary>
        Dictionary<FieldDefine, FieldDefine> GetTaskMappingDictionary(int fcctmFccpId, IContext context);

        List<FetchCoverCodePlans> GetListAllFetchCoverCodePlans(IContext context);

        /// <summary>
        /// isTargetTsk chooses whether taskID is matched as the target task or as the source task
        /// of a plan.
        /// </summary>
        List<FetchCoverCodePlans> GetListPlansByTask(int taskID, bool isTargetTsk, IContext context);
    }
}
