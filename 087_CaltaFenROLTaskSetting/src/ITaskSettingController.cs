using System.Collections.Generic;

using CaltaFen.ROL.Definitions;
using System.Data.SqlClient;

namespace CaltaFen.ROL.TaskSetting
{
    /// <summary>
    /// 任务设置控制器
    /// </summary>
    public interface ITaskSettingController
    {
        /// <summary>
        /// 创建一个任务组定义对象
        /// </summary>
        /// <returns></returns>
        TaskGroupDefine CreateTaskGroupDefine();

        /// <summary>
        /// 插入一个任务组定义对象
        /// </summary>
        /// <param name="taskGroupDefine"></param>
        /// <returns>任务组Id</returns>
        int InsertTaskGroupDefine(TaskGroupDefine taskGroupDefine);

        /// <summary>
        /// 更新一个任务组定义对象
        /// </summary>
        /// <param name="taskGroupDefine"></param>
        void UpdateTaskGroupDefine(TaskGroupDefine taskGroupDefine);

        /// <summary>
        /// 依据任务组Id，删除一个任务组定义
        /// </summary>
        /// <param name="taskGroupId"></param>
        void DeleteTaskGroupDefineById(int taskGroupId);

        /// <summary>
        /// 依据任务组编码，删除一个任务组定义
        /// </summary>
        /// <param name="taskGroupCode"></param>
        void DeleteTaskGroupDefineByCode(string taskGroupCode);

        /// <summary>
        /// 依据任务组Id，获取任务组对象
        /// </summary>
        /// <param name="taskGroupId"></param>
        /// <returns></returns>
        TaskGroupDefine GetTaskGroupById(int taskGroupId);

        /// <summary>
        /// 依据任务组编码，获取任务组对象
        /// </summary>
        /// <param name="taskGroupCode"></param>
        /// <returns></returns>
        TaskGroupDefine GetTaskGroupByCode(string taskGroupCode);

        /// <summary>
        /// 依据任务组标题，获取任务组对象
        /// </summary>
        /// <param name="taskGroupTitle"></param>
        /// <returns></returns>
        TaskGroupDefine GetTaskGroupByTitle(string taskGroupTitle);

        /// <summary>
        /// 判断一个编码是否已存在
        /// </summary>
        /// <param name="taskGroupCode"></param>
        /// <returns></returns>
        int JudgeGroupCodeIsExist(string taskGroupCode);

        /// <summary>
        /// 判断一个标题是否已存在
        /// </summary>
        /// <param name="taskGroupTitle"></param>
        /// <returns></returns>
        int JudgeGroupTitleIsExist(string taskGroupTitle);

        /// <summary>
        /// 交换两个任务组的顺序
        /// </summary>
        /// <param name="originalTaskGroupId">原始任务组Id</param>
        /// <param name="targetTaskGroupId">目标任务组Id</param>
        void SwapTaskGroupOrder(int originalTaskGroupId, int targetTaskGroupId);

        /// <summary>
        /// 返回所有的跟任务组
        /// </summary>
        /// <returns></returns>
        List<TaskGroupDefine> GetAllRootTaskGroups();

        /// <summary>
        /// 返回某个任务组下级的子任务组
        /// </summary>
        /// <param name="taskGroupId"></param>
        /// <returns></returns>
        List<TaskGroupDefine> GetAllTaskGroupsInCurrentGroup(int taskGroupId);

        /// <summary>
        /// 返回所有任务组
        /// </summary>
        /// <returns></returns>
        List<TaskGroupDefine> GetAllTaskGroups();

        #region 任务信息

        /// <summary>
        /// 创建一个任务计划定义对象
        /// </summary>
        /// <returns></returns>
        PlanTaskDefine CreatePlanTaskDefine();

        /// <summary>
        /// 插入一个任务计划定义对象
        /// </summary>
        /// <param name="planTaskDefine"></param>
        /// <returns>任务计划Id</returns>
        int InsertPlanTaskDefine(PlanTaskDefine planTaskDefine);

        /// <summary>
        /// 更新一个任务计划定义对象
        /// </summary>
        /// <param name="planTaskDefine"></param>
        void UpdatePlanTaskDefine(PlanTaskDefine planTaskDefine);

        /// <summary>
        /// 依据任务计划Id， 删除一个任务计划定义
        /// </summary>
        /// <param name="planTaskId"></param>
        void DeletePlanTaskDefineById(int planTaskId);

        /// <summary>
        /// 依据任务计划编码， 删除一个任务计划定义
        /// </summary>
        /// <param name="planTaskCode"></param>
        void DeletePlanTaskDefineByCode(string planTaskCode);

        /// <summary>
        /// 依据任务计划Id，获取任务计划对象
        /// </summary>
        /// <param name="planTaskId"></param>
        /// <returns></returns>
        PlanTaskDefine GetPlanTaskById(int planTaskId);

        /// <summary>
        /// 依据任务计划编码，获取任务计划对象
        /// </summary>
        /// <param name="planTaskCode"></param>
        /// <returns></returns>
        PlanTaskDefine GetPlanTaskByCode(string planTaskCode);

        /// <summary>
        /// 依据任务计划标题，获取任务计划对象
        /// </summary>
        /// <param name="planTaskTitle"></param>
        /// <returns></returns>
        PlanTaskDefine GetPlanTaskByTitle(string planTaskTitle);

        /// <summary>
        /// 判断一个编码是否已存在
        /// </summary>
        /// <param name="planTaskCode"></param>
        /// <returns></returns>
        int JudgeTaskCodeIsExist(string planTaskCode);

        /// <summary>
        /// 判断一个标题是否已存在
        /// </summary>
        /// <param name="planTaskTitle"></param>
        /// <returns></returns>
        int JudgeTaskTitleIsExist(string planTaskTitle);

        /// <summary>
        /// 交换两个任务计划的顺序
        /// </summary>
        /// <param name="originalPlanTaskId"></param>
        /// <param name="targetPlanTaskId"></param>
        void SwapPlanTaskOrder(int originalPlanTaskId, int targetPlanTaskId);

        /// <summary>
        /// 返回某个任务组下具体的某个任务信息
        /// </summary>
        /// <param name="taskGroupId"></param>
        /// <returns></returns>
        List<PlanTaskDefine> GetAllPlanTaskInGroup(int taskGroupId);

        /// <summary>
        /// 返回某个任务组下具体的某个使用的任务信息
        /// </summary>
        /// <param name="taskGroupId"></param>
        /// <returns></returns>
        List<PlanTaskDefine> GetAllInUsePlanTaskInGroup(int taskGroupId);

        #endregion

        #region 任务类型

        /// <summary>
        /// 插入一个任务类型定义对象
        /// </summary>
        /// <param name="taskTypeDefine"></param>
        /// <returns></returns>
        int InsertTaskTypeDefine(TaskTypeDefine taskTypeDefine);

        /// <summary>
        /// 更新一个任务类型定义对象
        /// </summary>
        /// <param name="taskTypeDefine"></param>
        void UpdateTaskTypeDefine(TaskTypeDefine taskTypeDefine);

        /// <summary>
        /// 依据任务类型Id，删除一个任务类型定义
        /// </summary>
        /// <param name="taskTypeId"></param>
        void DeleteTaskTypeById(int taskTypeId);

        /// <summary>
        /// 依据任务类型代码，删除一个任务类型定义
        /// </summary>
        /// <param name="taskTypeCode"></param>
        void DeleteTaskTypeByCode(string taskTypeCode);

        /// <summary>
        /// 依据任务类型Id，获取任务类型对象
        /// </summary>
        /// <param name="taskTypeId"></param>
        /// <returns></returns>
        TaskTypeDefine GetTaskTypeById(int taskTypeId);

        /// <summary>
        /// 依据任务类型编码，获取任务类型对象
        /// </summary>
        /// <param name="taskTypeCode"></param>
        /// <returns></returns>
        TaskTypeDefine GetTaskTypeByCode(string taskTypeCode);

        /// <summary>
        /// 依据任务类型标题，获取任务类型对象
        /// </summary>
        /// <param name="taskTypeTitle"></param>
        /// <returns></returns>
        TaskTypeDefine GetTaskTypeByTitle(string taskTypeTitle);

        /// <summary>
        /// 判断一个代码是否存在
        /// </summary>
        /// <param name="taskTypeCode"></param>
        /// <returns></returns>
        int JudgeTypeCodeIsExist(string taskTypeCode);

        /// <summary>
        /// 判断一个标题是否存在
        /// </summary>
        /// <param name="taskTypeTitle"></param>
        /// <returns></returns>
        int JudgeTypeTitleIsExist(string taskTypeTitle);

        /// <summary>
        /// 获取所有任务类型
        /// </summary>
        /// <returns></returns>
        List<TaskTypeDefine> GetAllTaskTypes();

        /// <summary>
        /// 判断一个任务类型是否被使用
        /// </summary>
        /// <param name="taskTypeId"></param>
        /// <returns></returns>
        int JudgeTaskTypeIsInUse(int taskTypeId);

        /// <summary>
        /// 判断一个任务类型是否已存在
        /// </summary>
        /// <param name="paramSetPageId"></param>
        /// <param name="implClassId"></param>
        /// <returns></returns>
        int JudgeTaskTypeIsExist(string paramSetPageId, string implClassId);

        #endregion

        #region 任务运行状态

        /// <summary>
        /// 插入一个任务运行状态对象
        /// </summary>
        /// <param name="taskStateDefine"></param>
        /// <returns></returns>
        int InsertTaskStateDefine(TaskStateDefine taskStateDefine);

        /// <summary>
        /// 更新一个任务运行状态对象
        /// </summary>
        /// <param name="taskStateDefine"></param>
        void UpdateTaskStateDefine(TaskStateDefine taskStateDefine);

        /// <summary>
        /// 依据任务运行状态Id，删除一个任务运行状态
        /// </summary>
        /// <param name="taskStateId"></param>
        void DeleteTaskStateById(int taskStateId);

        /// <summary>
        /// 依据任务运行状态Id，获取任务运行状态对象
        /// </summary>
        /// <param name="taskStateId"></param>
        /// <returns></returns>
        TaskStateDefine GetTaskStateById(int taskStateId);

        /// <summary>
        /// 获取所有的任务运行状态对象
        /// </summary>
        /// <returns></returns>
        List<TaskStateDefine> GetAllTaskStates();

        /// <summary>
        /// 依据任务计划Id，删除多个任务运行状态
        /// </summary>
        /// <param name="planTaskId"></param>
        void DeleteTaskStateByPlanTaskId(int planTaskId);

        /// <summary>
        /// 依据查询条件，获取相应的任务运行状态对象列表
        /// </summary>
        /// <param name="searchCondition"></param>
        /// <returns></returns>
        List<TaskStateDefine> SearchTaskStates(object searchCondition);

        #endregion
    }
}
