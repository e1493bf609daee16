using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务时期的定义对象
    /// </summary>
    public interface ITaskPeriodDurDAO
    {
        #region TaskPeriodDurDefineDAO接口函数

        /// <summary>
        /// 得到某个时期的起始和结束日期
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="periodCode">时期编码</param>
        /// <returns>任务时期定义对象</returns>
        TaskPeriodDurDefine GetTaskPeriodDurationDefine(int taskID, string periodCode);

        /// <summary>
        /// 查询所有任务时期定义对象
        /// </summary>
        /// <returns>所有任务时期定义对象列表</returns>
        List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines();

        /// <summary>
        /// 根据taskId来查询任务时期对象
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>任务时期定义对象列表</returns>
        List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefinesByTaskId(int taskId);

        /// <summary>
        /// 增加一个任务时期定义对象
        /// </summary>
        /// <param name="taskPeriodDurDefine">任务时期定义对象</param>
        bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine);

        /// <summary>
        /// 批量增加任务时期定义
        /// </summary>
        /// <param name="taskPeriodDurDefines">任务时期定义对象列表</param>
        /// <returns>TRUE OR FALSE</returns>
        bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines);

        /// <summary>
        /// 删除一个任务时期定义
        /// </summary>
        /// <param name="taskPeriodDurDefine">任务时期定义对象</param>
        bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine);

        /// <summary>
        /// 根据任务ID删除任务时期定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        bool DelTaskPeriodDurDefinesByTaskId(int taskId);

        /// <summary>
        /// 修改一个任务时期定义
        /// </summary>
        /// <param name="taskPeriodDurDefine">任务时期定义对象</param>
        bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine);

        /// <summary>
        /// 根据任务ID和时期编码删除任务时期定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="periodCode">时期编码</param>
        bool DelTaskPeriodDurDefineByTaskNPeriodCode(int taskId, string periodCode); 
        #endregion
    }
}
