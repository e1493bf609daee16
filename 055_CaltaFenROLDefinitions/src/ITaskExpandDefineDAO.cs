using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务的扩展定义对象
    /// </summary>
    public interface ITaskExpandDefineDAO
    {
        #region TaskExpandDefine接口函数

        /// <summary>
        /// 获取所有任务的扩展定义对象
        /// </summary>
        /// <returns>扩展定义对象列表</returns>
        List<TaskExpandDefine> GetAllTaskExpandDefines();

        /// <summary>
        /// 根据任务ID获取扩展定义对象
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>扩展定义对象</returns>
        TaskExpandDefine QueryTaskExpandDefineByTaskId(int taskId);

        /// <summary>
        /// 增加一个扩展定义对象
        /// </summary>
        /// <param name="taskExpandDefine">扩展定义对象</param>
        bool AddTaskExpandDefine(TaskExpandDefine taskExpandDefine);

        /// <summary>
        /// 批量增加扩展定义对象
        /// </summary>
        /// <param name="taskExpandDefines">扩展定义对象列表</param>
        /// <returns>TRUE FALSE</returns>
        bool InsertTaskExpandDefines(TaskExpandDefine[] taskExpandDefines);

        /// <summary>
        /// 删除一个扩展定义对象
        /// </summary>
        /// <param name="taskExpandDefine">扩展定义对象</param>
        bool DelTaskExpandDefine(TaskExpandDefine taskExpandDefine);

        /// <summary>
        /// 根据任务ID删除扩展定义对象
        /// </summary>
        /// <param name="taskId">任务ID</param>
        bool DelTaskExpandDefineByTaskId(int taskId);

        /// <summary>
        /// 修改一个扩展定义对象
        /// </summary>
        /// <param name="taskExpandDefine">扩展定义对象</param>
        bool UpdateTaskExpandDefine(TaskExpandDefine taskExpandDefine); 
        #endregion
    }
}
