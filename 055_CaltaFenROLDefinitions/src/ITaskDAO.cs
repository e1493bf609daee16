using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// ITask interface for task define object.
    /// </summary>
    public interface ITaskDAO
    {
        /// <summary>
        /// 按照任务任务ID获得任务
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns>任务定义对象</returns>
        TaskDefine GetTaskByID(int taskID);

        /// <summary>
        /// 取得所有任务
        /// </summary>
        /// <returns>任务定义列表</returns>
        List<TaskDefine> GetAllTasks();

        int AddTask(TaskDefine task);

        /// <summary>
        /// Takes the whole TaskDefine rather than an ID. The forms, tables, and groups belonging to
        /// the task have their own delete-by-task methods in the other DAOs.
        /// </summary>
        void DelTask(TaskDefine task);

        /// <summary>
        /// Saves changes to an existing task, which is identified by the TaskDefine passed in.
        /// </summary>
        void UpdateTask(TaskDefine task);

        /// <summary>
        /// Swaps the display order of the two tasks given, mirroring ExchangeForm and
        /// ExchangeFormGroup for forms and groups.
        /// </summary>
        void SwapTaskOrder(TaskDefine task, TaskDefine orinTask);

        /// <summary>
        /// 根据任务代码查询任务
        /// </summary>
        /// <param name="taskCode">任务代码</param>
        TaskDefine GetTaskByCode(string taskCode);


        /// <summary>
        /// 根据任务文件前缀获取一个任务定义对象
        /// </summary>
        /// <param name="filefix">任务文件前缀</param>
        /// <returns>一个TaskDefine对象</returns>
        TaskDefine GetTaskByFilefix(string filefix);

        /// <summary>
        /// 按照服务器获得任务
        /// </summary>
        List<TaskDefine> GetAllTaskByServer(List<Server> servers);

        /// <summary>
        /// 为分析器按组号查询任务列表
        /// </summary>
        List<TaskDefine> GetAllTaskByGroupName(string groupName);
    }
}
