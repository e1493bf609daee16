/*
 * Declares data-access contracts for four record kinds: task groups, plan tasks, task types and
 * task run states, matching the regions of ITaskSettingController. Groups, plan tasks and types
 * share add, update, delete by id or code, and lookup by id, code or title. Run states are handled
 * by their own id, by plan task id and by search. Where the controller swaps order by two ids,
 * these DAOs take the two define objects instead.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.JavaLib.Enum;

namespace CaltaFen.ROL.TaskSetting
{
    public interface ITaskGroupDAO
    {
        int AddTaskGroup(TaskGroupDefine taskGroup);
        void DeleteTaskGroupById(int taskGroupId);
        void DeleteTaskGroupByCode(string taskGroupCode);

        void UpdateTaskGroup(TaskGroupDefine taskGroup);
        TaskGroupDefine GetTaskGroupById(int taskGroupId);
        TaskGroupDefine GetTaskGroupByCode(string taskGroupCode);
        TaskGroupDefine GetTaskGroupByTitle(string taskGroupTitle);

        /// <summary>
        /// The Judge methods report existence as an int rather than a bool.
        /// </summary>
        int JudgeCodeIsExist(string taskGroupCode);
        int JudgeTitleIsExist(string taskGroupTitle);

        void SwapTaskGroup(TaskGroupDefine originalTaskGroup, TaskGroupDefine targetTaskGroup);

        /// <summary>
        /// Root groups and the children of one group are separate queries, so walking the group
        /// hierarchy takes one GetAllTaskGroupsInCurrentGroup call per group.
        /// </summary>
        List<TaskGroupDefine> GetAllRootTaskGroups();
        List<TaskGroupDefine> GetAllTaskGroupsInCurrentGroup(int taskGroupId);

        List<TaskGroupDefine> GetAllTaskGroups();
    }
}

namespace CaltaFen.ROL.TaskSetting
{
    public interface IPlanTaskDAO
    {
        int AddPlanTask(PlanTaskDefine planTask);
        void DeletePlanTaskById(int planTaskId);
        void DeletePlanTaskByCode(string planTaskCode);

        void UpdatePlanTask(PlanTaskDefine planTask);
        PlanTaskDefine GetPlanTaskById(int planTaskId);
        PlanTaskDefine GetPlanTaskByCode(string planTaskCode);
        PlanTaskDefine GetPlanTaskByTitle(string planTaskTitle);

        int JudgeCodeIsExist(string planTaskCode);

        void SwapPlanTask(PlanTaskDefine originalPlanTask, PlanTaskDefine targetPlanTask);

        List<PlanTaskDefine> GetAllPlanTaskInGroup(int taskGroupId);
        /// <summary>
        /// Differs from GetAllPlanTaskInGroup by limiting the result to plan tasks in use.
        /// </summary>
        List<PlanTaskDefine> GetAllInUsePlanTaskInGroup(int taskGroupId);
    }
}

namespace CaltaFen.ROL.TaskSetting
{

    public interface ITaskTypeDAO
    {
        int AddTaskType(TaskTypeDefine taskType);
        void UpdateTaskType(TaskTypeDefine taskType);
        void DeleteTaskTypeById(int taskTypeId);
        void DeleteTaskTypeByCode(string taskTypeCode);

        TaskTypeDefine GetTaskTypeById(int taskTypeId);
        TaskTypeDefine GetTaskTypeByCode(string taskTypeCode);
        TaskTypeDefine GetTaskTypeByTitle(string taskTypeTitle);

        int JudgeCodeIsExist(string taskTypeCode);
        int JudgeTitleIsExist(string taskTypeTitle);

        List<TaskTypeDefine> GetAllTaskTypes();

        int JudgeTaskTypeIsInUse(int taskTypeId);
        /// <summary>
        /// Looks a task type up by its parameter page id and implementation class id pair instead
        /// of by code or title.
        /// </summary>
        int JudgeTaskTypeIsExist(string paramSetPageId, string implClassId);
    }
}

namespace CaltaFen.ROL.TaskSetting
{

    public interface ITaskStateDAO
    {
        int AddTaskState(TaskStateDefine taskState);
        void UpdateTaskState(TaskStateDefine taskState);
        void DeleteTaskStateById(int taskStateId);

        TaskStateDefine GetTaskStateById(int taskStateId);
        List<TaskStateDefine> GetAllTaskStates();

        /// <summary>
        /// Deletes run states by the plan task they belong to rather than by their own id.
        /// </summary>
        void DeleteTaskStateByPlanTaskId(int planTaskId);

        /// <summary>
        /// The search condition is typed as object, so its accepted shape is set by the
        /// implementation.
        /// </summary>
        List<TaskStateDefine> SearchTaskStates(object searchCondition);
    }
}
