/*
 * Implements ITaskSettingController as a thin layer over four DAOs, one each for task groups, plan
 * tasks, task types and task states. All four are built in the constructor with the common
 * parameter type. Nearly every method passes its arguments straight to the matching DAO call and
 * returns the result unchanged, so validation, status codes and ordering rules come from the DAOs.
 * The Create methods are the exception: they build an empty definition and take its ID from
 * ParamTableProvider's sequence before anything is saved. The Swap methods first load both records
 * by id, so the DAO receives full definitions.
 */
using System;
using System.Collections.Generic;
using CaltaFen.JavaLib.ROLDBAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DefinitionImpl;

namespace CaltaFen.ROL.TaskSetting
{
    public class TaskSettingControllerImpl:ITaskSettingController
    {
        /// <summary>
        /// All four DAOs get the same CommonParamType, and they are the only state a controller
        /// instance carries.
        /// </summary>
        public TaskSettingControllerImpl()
        {
            tg_Dao = new TaskGroupDAO(Definitions.ParamType.CommonParamType);
            pt_Dao = new PlanTaskDAO(Definitions.ParamType.CommonParamType);
            tt_Dao = new TaskTypeDAO(Definitions.ParamType.CommonParamType);
            ts_Dao = new TaskStateDAO(Definitions.ParamType.CommonParamType);
        }

        /// <summary>
        /// Backs every method in the TaskGroup region.
        /// </summary>
        private readonly TaskGroupDAO tg_Dao;

        /// <summary>
        /// Backs every method in the PlanTask region.
        /// </summary>
        private readonly PlanTaskDAO pt_Dao;

        /// <summary>
        /// Backs every method in the TaskType region.
        /// </summary>
        private readonly TaskTypeDAO tt_Dao;

        /// <summary>
        /// Backs every method in the TaskState region.
        /// </summary>
        private readonly TaskStateDAO ts_Dao;

        #region TaskGroup

        /// <summary>
        /// 创建一个TaskGroupDefine
        /// </summary>
        /// <returns>TaskGroupDefine</returns>
        public TaskGroupDefine CreateTaskGroupDefine()
        {
            TaskGroupDefine taskGroupDefine = new TaskGroupDefine();
            // The ID is taken from the ROLTaskGroup sequence entry at creation, so it is known
            // before InsertTaskGroupDefine runs. Nothing is saved here.
            taskGroupDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.ROLTaskGroup);
            return taskGroupDefine;
        }

        /// <summary>
        /// 新建任务组方法
        /// 任务类型编号存在重复或者任务名称存在重复时，不允许新增，返回状态码为‘-1’
        /// 任务类型编号不存在重复或者任务名称不存在重复时，添加任务类型信息到表tROLTaskGroup，返回任务组的ID
        /// </summary>
        /// <param name="taskGroupDefine">任务组定义</param>
        /// <returns>任务组的ID</returns>
        public int InsertTaskGroupDefine(TaskGroupDefine taskGroupDefine)
        {
            // No duplicate check is made at this level, so the new ID or the -1 status comes
            // straight from AddTaskGroup.
            return tg_Dao.AddTaskGroup(taskGroupDefine);
        }

        /// <summary>
        /// 修改任务组
        /// </summary>
        /// <param name="taskGroupDefine">任务组定义</param>
        public void UpdateTaskGroupDefine(TaskGroupDefine taskGroupDefine)
        {
            // The whole definition goes to the DAO, which decides which columns are written.
            tg_Dao.UpdateTaskGroup(taskGroupDefine);
        }

        /// <summary>
        /// 根据任务组ID String deleteTaskGroupById(String taskGroupId)
        /// 删除当前任务组下面的定时任务/删除任务组
        /// </summary>
        /// <param name="taskGroupId">任务组ID</param>
        public void DeleteTaskGroupDefineById(int taskGroupId)
        {            
            // Nothing here removes the group's plan tasks, so whether they go with the group
            // depends on DeleteTaskGroupById.
            tg_Dao.DeleteTaskGroupById(taskGroupId);
        }

        /// <summary>
        /// 根据任务组编码String taskGroupCode
        /// 删除当前任务组下面的定时任务/删除任务组
        /// </summary>
        /// <param name="taskGroupCode">任务组编码</param>
        public void DeleteTaskGroupDefineByCode(string taskGroupCode)
        {
            // Same as the by-id delete, but matched on the group code.
            tg_Dao.DeleteTaskGroupByCode(taskGroupCode);   
        }

        /// <summary>
        /// 根据ID查询到任务组属性
        /// </summary>
        /// <param name="taskGroupId">任务组ID</param>
        /// <returns>任务组定义</returns>
        public TaskGroupDefine GetTaskGroupById(int taskGroupId)
        {
            TaskGroupDefine groupDefine;
            groupDefine = tg_Dao.GetTaskGroupById(taskGroupId);
            return groupDefine;
        }

        /// <summary>
        /// 根据任务组编码查询到任务组属性
        /// </summary>
        /// <param name="taskGroupCode">任务组编码</param>
        /// <returns>任务组定义</returns>
        public TaskGroupDefine GetTaskGroupByCode(string taskGroupCode)
        {
            // Lookup by code; the variant below matches on the group title instead.
            return tg_Dao.GetTaskGroupByCode(taskGroupCode);
        }

        /// <summary>
        /// 根据任务组名查询到任务组属性
        /// </summary>
        /// <param name="taskGroupTitle">任务组名</param>
        /// <returns>任务组定义</returns>
        public TaskGroupDefine GetTaskGroupByTitle(string taskGroupTitle)
        {
            return tg_Dao.GetTaskGroupByTitle(taskGroupTitle);
        }

        /// <summary>
        /// 判断编码是否存在
        /// </summary>
        /// <param name="taskGroupCode">任务组编码</param>
        /// <returns>存在返回1,不存在返回0</returns>
        public int JudgeGroupCodeIsExist(string taskGroupCode)
        {
            // Code and title are checked by separate calls, so a caller that needs both must make
            // both.
            return tg_Dao.JudgeCodeIsExist(taskGroupCode);
        }

        /// <summary>
        /// 判断名称是否存在
        /// </summary>
        /// <param name="taskGroupTitle">任务组名称</param>
        /// <returns>存在返回1,不存在返回0</returns>
        public int JudgeGroupTitleIsExist(string taskGroupTitle)
        {
            return tg_Dao.JudgeTitleIsExist(taskGroupTitle);
        }

        /// <summary>
        /// 交换任务组顺序
        /// </summary>
        /// <param name="originalTaskGroupId">任务组ID</param>
        /// <param name="targetTaskGroupId">任务组ID</param>
        public void SwapTaskGroupOrder(int originalTaskGroupId, int targetTaskGroupId)
        {
            // Both groups are read before the swap, so the DAO gets complete definitions rather
            // than bare ids. An unknown id reaches the swap as whatever GetTaskGroupById returns
            // for it.
            TaskGroupDefine originalTaskGroup = tg_Dao.GetTaskGroupById(originalTaskGroupId);
            TaskGroupDefine targetTaskGroup = tg_Dao.GetTaskGroupById(targetTaskGroupId);
            tg_Dao.SwapTaskGroup(originalTaskGroup, targetTaskGroup);
        }

        /// <summary>
        /// 得到最上层的任务组
        /// </summary>
        /// <returns>任务组集</returns>
        public List<TaskGroupDefine> GetAllRootTaskGroups()
        {
            // Returns only top-level groups. GetAllTaskGroupsInCurrentGroup returns the children
            // of a given group, and GetAllTaskGroups returns every group.
            return tg_Dao.GetAllRootTaskGroups();
        }

        /// <summary>
        /// 得到当前任务组下的所有子任务组
        /// </summary>
        /// <param name="taskGroupId">任务组ID</param>
        /// <returns>任务组集</returns>
        public List<TaskGroupDefine> GetAllTaskGroupsInCurrentGroup(int taskGroupId)
        {
            return tg_Dao.GetAllTaskGroupsInCurrentGroup(taskGroupId);
        }

        public List<TaskGroupDefine> GetAllTaskGroups()
        {
            return tg_Dao.GetAllTaskGroups();
        }
        #endregion

        #region PlanTask

        /// <summary>
        /// 创建一个PlanTaskDefine
        /// </summary>
        /// <returns>PlanTaskDefine</returns>
        public PlanTaskDefine CreatePlanTaskDefine()
        {
            PlanTaskDefine planTaskDefine = new PlanTaskDefine();
            // Same pattern as CreateTaskGroupDefine, but the ID comes from the ROLPlanTask
            // sequence entry.
            var Id = ParamTableProvider.GetSeqValueForNext(ParamTableType.ROLPlanTask);
            planTaskDefine.ID = Id;
            return planTaskDefine;
        }

        /// <summary>
        /// 新建任务方法
        /// 计划任务编号存在重复或者计划任务名称存在重复时，不允许新增，返回状态码为‘-1’
        /// 计划任务编号不存在重复和计划任务名称不存在重复时，添加计划任务信息到表tROLPlanTask，返回计划任务的ID
        /// </summary>
        /// <param name="planTaskDefine">计划任务定义</param>
        /// <returns>计划任务的ID</returns>
        public int InsertPlanTaskDefine(PlanTaskDefine planTaskDefine)
        {
            // No duplicate check is made here; the returned ID or status comes straight from
            // AddPlanTask.
            return pt_Dao.AddPlanTask(planTaskDefine);
        }

        /// <summary>
        /// 修改任务
        /// </summary>
        /// <param name="planTaskDefine">计划任务定义</param>
        public void UpdatePlanTaskDefine(PlanTaskDefine planTaskDefine)
        {
            pt_Dao.UpdatePlanTask(planTaskDefine);
        }

        /// <summary>
        ///通过任务Id删除计划任务
        /// 注意：默认删除的是该任务对应的所有历史任务，故在删除之前需要提示是否将该任务的历史任务一同删除。
        /// </summary>
        /// <param name="planTaskId">计划任务ID</param>
        public void DeletePlanTaskDefineById(int planTaskId)
        {
            // History removal happens inside DeletePlanTaskById, so any confirmation the summary
            // asks for must happen in the caller before this call.
            pt_Dao.DeletePlanTaskById(planTaskId);
        }

        /// <summary>
        ///通过任务编码删除计划任务
        ///注意：默认删除的是该任务对应的所有历史任务，故在删除之前需要提示是否将该任务的历史任务一同删除。
        /// </summary>
        /// <param name="planTaskCode">计划任务编码</param>
        public void DeletePlanTaskDefineByCode(string planTaskCode)
        {
            // Code-based twin of DeletePlanTaskDefineById, so the same caller-side confirmation
            // applies.
            pt_Dao.DeletePlanTaskByCode(planTaskCode);
        }

        /// <summary>
        /// 根据Id查询任务
        /// </summary>
        /// <param name="planTaskId">计划任务ID</param>
        /// <returns>计划任务定义</returns>
        public PlanTaskDefine GetPlanTaskById(int planTaskId)
        {
            // TaskSchedule uses this lookup through the runtime controller to compute each next
            // run time.
            return pt_Dao.GetPlanTaskById(planTaskId);
        }

        /// <summary>
        /// 根据编码得到任务
        /// </summary>
        /// <param name="planTaskCode">计划任务编码</param>
        /// <returns>计划任务定义</returns>
        public PlanTaskDefine GetPlanTaskByCode(string planTaskCode)
        {
            return pt_Dao.GetPlanTaskByCode(planTaskCode);
        }

        /// <summary>
        /// 根据名称得到查询
        /// </summary>
        /// <param name="planTaskTitle">计划任务名称</param>
        /// <returns>计划任务定义</returns>
        public PlanTaskDefine GetPlanTaskByTitle(string planTaskTitle)
        {
            return pt_Dao.GetPlanTaskByTitle(planTaskTitle);
        }

        /// <summary>
        /// 判断编码是否重复
        /// </summary>
        /// <param name="planTaskCode">计划任务编码</param>
        /// <returns>返回值为1时表示已存在了该编码，为0时表示不存在该编码</returns>
        public int JudgeTaskCodeIsExist(string planTaskCode)
        {
            return pt_Dao.JudgeCodeIsExist(planTaskCode);
        }

        /// <summary>
        /// 判断名称是否重复
        /// </summary>
        /// <param name="planTaskTitle">计划任务名称</param>
        /// <returns>返回值为1时表示已存在了该名称，为0时表示不存在该名称</returns>
        public int JudgeTaskTitleIsExist(string planTaskTitle)
        {
            return pt_Dao.JudgeTitleIsExist(planTaskTitle);
        }

        /// <summary>
        /// 交换任务顺序
        /// </summary>
        /// <param name="originalPlanTaskId">计划任务ID</param>
        /// <param name="targetPlanTaskId">计划任务ID</param>
        public void SwapPlanTaskOrder(int originalPlanTaskId, int targetPlanTaskId)
        {
            // Mirrors SwapTaskGroupOrder: both plan tasks are loaded by id before the DAO swaps
            // them.
            PlanTaskDefine originalPlanTask = pt_Dao.GetPlanTaskById(originalPlanTaskId);
            PlanTaskDefine targetPlanTask = pt_Dao.GetPlanTaskById(targetPlanTaskId);
            pt_Dao.SwapPlanTask(originalPlanTask, targetPlanTask);
        }

        /// <summary>
        /// 根据组Id得到任务集
        /// </summary>
        /// <param name="taskGroupId">任务组ID</param>
        /// <returns>计划任务集</returns>
        public List<PlanTaskDefine> GetAllPlanTaskInGroup(int taskGroupId)
        {
            // Returns every plan task in the group; GetAllInUsePlanTaskInGroup below narrows the
            // list to tasks in use, and the DAO applies that filter.
            return pt_Dao.GetAllPlanTaskInGroup(taskGroupId);
        }

        /// <summary>
        /// 根据组得到正在使用的任务集
        /// </summary>
        /// <param name="taskGroupId">任务组ID</param>
        /// <returns>计划任务集</returns>
        public List<PlanTaskDefine> GetAllInUsePlanTaskInGroup(int taskGroupId)
        {
            return pt_Dao.GetAllInUsePlanTaskInGroup(taskGroupId);
        }
        #endregion

        #region TaskType

        /// <summary>
        /// 新建任务类型方法
        /// 任务类型编号存在重复或者任务名称存在重复时，不允许新增，返回状态码为‘-1’
        ///任务类型编号不存在重复和任务名称不存在重复时，添加任务类型信息到表tROLTaskType，返回任务类型的ID
        ///    注意：如果参数设置页面或实现类不为空，判断该参数设置页面和实现类在任务类型表中是否已被占用。
        ///       若被占用，说明已有相同的参数设置页面和实现类被添加，不允许再添加，返回状态码‘-2’。
        /// </summary>
        /// <param name="taskTypeDefine">任务类型定义</param>
        /// <returns>任务类型的ID</returns>
        public int InsertTaskTypeDefine(TaskTypeDefine taskTypeDefine)
        {
            // Both the -1 duplicate status and the -2 page and class conflict come from
            // AddTaskType. JudgeTaskTypeIsExist exposes the page and class check on its own.
            return tt_Dao.AddTaskType(taskTypeDefine);
        }

        /// <summary>
        /// 修改任务类型
        /// </summary>
        /// <param name="taskTypeDefine">任务类型定义</param>
        public void UpdateTaskTypeDefine(TaskTypeDefine taskTypeDefine)
        {
            tt_Dao.UpdateTaskType(taskTypeDefine);
        }

        /// <summary>
        ///根据ID删除任务类型
        ///   注意：在删除某个任务类型前，先判断该任务类型是否被使用，若正在被使用，则不能删除，否则可以删除
        /// </summary>
        /// <param name="taskTypeId">任务类型ID</param>
        public void DeleteTaskTypeById(int taskTypeId)
        {
            // No in-use check is made here. A caller can consult JudgeTaskTypeIsInUse first, and
            // any refusal would come from the DAO.
            tt_Dao.DeleteTaskTypeById(taskTypeId);
        }

        /// <summary>
        ///根据编码删除任务类型
        ///    注意：在删除某个任务类型前，先判断该任务类型是否被使用，若正在被使用，则不能删除，否则可以删除。
        /// </summary>
        /// <param name="taskTypeCode">任务类型编码</param>
        public void DeleteTaskTypeByCode(string taskTypeCode)
        {
            // Code-based twin of DeleteTaskTypeById.
            tt_Dao.DeleteTaskTypeByCode(taskTypeCode);
        }

        /// <summary>
        /// 根据ID查询任务类型
        /// </summary>
        /// <param name="taskTypeId">任务类型ID</param>
        /// <returns>任务类型定义</returns>
        public TaskTypeDefine GetTaskTypeById(int taskTypeId)
        {
            // Lookup by id; the next two methods match by code and by title.
            return tt_Dao.GetTaskTypeById(taskTypeId);
        }

        /// <summary>
        /// 根据编码查询任务类型
        /// </summary>
        /// <param name="taskTypeCode">任务类型编码</param>
        /// <returns>任务类型定义</returns>
        public TaskTypeDefine GetTaskTypeByCode(string taskTypeCode)
        {
            return tt_Dao.GetTaskTypeByCode(taskTypeCode);
        }

        /// <summary>
        /// 根据名称查询任务类型
        /// </summary>
        /// <param name="taskTypeTitle">任务类型名称</param>
        /// <returns>任务类型定义</returns>
        public TaskTypeDefine GetTaskTypeByTitle(string taskTypeTitle)
        {
            return tt_Dao.GetTaskTypeByTitle(taskTypeTitle);
        }

        /// <summary>
        ///判断编码是否重复
        /// </summary>
        /// <param name="taskTypeCode">编码</param>
        /// <returns>返回值为1时表示已存在了该编码，为0时表示不存在该编码</returns>
        public int JudgeTypeCodeIsExist(string taskTypeCode)
        {
            return tt_Dao.JudgeCodeIsExist(taskTypeCode);
        }

        /// <summary>
        /// 判断名称是否重复
        /// </summary>
        /// <param name="taskTypeTitle">名称</param>
        /// <returns>返回值为1时表示已存在了该名称，为0时表示不存在该名称</returns>
        public int JudgeTypeTitleIsExist(string taskTypeTitle)
        {
            return tt_Dao.JudgeTitleIsExist(taskTypeTitle);
        }

        /// <summary>
        /// 得到所有任务类型
        /// </summary>
        /// <returns>任务类型集</returns>
        public List<TaskTypeDefine> GetAllTaskTypes()
        {
            // Returns every task type, with no filter applied at this level.
            return tt_Dao.GetAllTaskTypes();
        }

        /// <summary>
        /// 判断任务类型是否被使用
        /// 判断结果：返回值为1时表示该类型已经被使用，返回值为0时表示该类型没有被使用
        /// </summary>
        /// <param name="taskTypeId"></param>
        /// <returns></returns>
        public int JudgeTaskTypeIsInUse(int taskTypeId)
        {
            // Lets callers follow the delete rule above before they call DeleteTaskTypeById.
            return tt_Dao.JudgeTaskTypeIsInUse(taskTypeId);
        }

        /// <summary>
        /// 判断参数设置页面和实现类在任务类型表中是否已被占用
        /// </summary>
        /// <param name="paramSetPageId">参数设置页面ID</param>
        /// <param name="implClassId">实现类ID</param>
        /// <returns></returns>
        public int JudgeTaskTypeIsExist(string paramSetPageId, string implClassId)
        {
            // The same page and class check that makes InsertTaskTypeDefine return -2, offered as
            // a separate call.
            return tt_Dao.JudgeTaskTypeIsExist(paramSetPageId, implClassId);
        }
        #endregion

        #region TaskState

        /// <summary>
        /// 新建任务运行状态
        /// </summary>
        /// <param name="taskStateDefine">任务状态定义</param>
        /// <returns>任务运行状态Id</returns>
        public int InsertTaskStateDefine(TaskStateDefine taskStateDefine)
        {
            // Unlike groups and plan tasks, task states have no Create method here to pre-assign
            // an ID, so the returned Id comes from AddTaskState.
            return ts_Dao.AddTaskState(taskStateDefine);
        }

        /// <summary>
        /// 修改任务运行状态
        /// </summary>
        /// <param name="taskStateDefine">任务状态定义</param>
        public void UpdateTaskStateDefine(TaskStateDefine taskStateDefine)
        {
            ts_Dao.UpdateTaskState(taskStateDefine);
        }

        /// <summary>
        /// 删除任务运行状态
        /// </summary>
        /// <param name="taskStateId">任务运行状态Id</param>
        public void DeleteTaskStateById(int taskStateId)
        {
            // Deletes one state by its own Id; DeleteTaskStateByPlanTaskId below matches on the
            // owning plan task instead.
            ts_Dao.DeleteTaskStateById(taskStateId);
        }

        public TaskStateDefine GetTaskStateById(int taskStateId)
        {
            return ts_Dao.GetTaskStateById(taskStateId);
        }

        public List<TaskStateDefine> GetAllTaskStates()
        {
            // Returns every stored task state unfiltered; SearchTaskStates is the filtered form.
            return ts_Dao.GetAllTaskStates();
        }

        /// <summary>
        /// 根据计划任务Id删除任务运行状态
        /// </summary>
        /// <param name="planTaskId">计划任务Id</param>
        public void DeleteTaskStateByPlanTaskId(int planTaskId)
        {
            ts_Dao.DeleteTaskStateByPlanTaskId(planTaskId);
        }

        /// <summary>
        /// 根据搜索条件知道查询到的任务集
        /// </summary>
        /// <param name="searchCondition">搜索条件{预留}</param>
        /// <returns>任务运行状态集</returns>
        public List<TaskStateDefine> SearchTaskStates(object searchCondition)
        {
            // searchCondition is an untyped object passed through unchanged, and SearchTaskStates
            // in the DAO decides how to read it.
            return ts_Dao.SearchTaskStates(searchCondition);
        }
        #endregion
    }
}
