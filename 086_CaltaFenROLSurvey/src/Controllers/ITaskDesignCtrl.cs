using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Survey.Controllers
{
    /// <summary>
    /// 任务设计阶段Controller
    /// 
    /// </summary>
    public interface ITaskDesignCtrl
    {
        #region 任务操作
        /// <summary>
        /// 创建任务
        /// </summary>
        /// <returns></returns>
        TaskDefine CreateTask();

        /// <summary>
        /// 新建任务
        /// </summary>
        /// <param name="task"></param>
        /// <returns>返回新建的任务</returns>
        TaskDefine InsertTask(TaskDefine task, int dwEntityViewId, int sqEntityViewId, int periodType, params string[] periodList);

        /// <summary>
        /// 新建任务
        /// </summary>
        /// <param name="task"></param>
        /// <returns>返回新建的任务</returns>
        TaskDefine InsertTask(TaskDefine task, int periodType, params string[] periodList);
        
        
        /// <summary>
        /// 以一个任务为模板创建新任务
        /// </summary>
        /// <param name="task"></param>
        /// <param name="refTask"></param>
        /// <param name="periodType"></param>
        /// <returns></returns>
        TaskDefine InsertTaskFromRefTask(TaskDefine task, TaskDefine refTask, bool copyFMDM, int periodType, params string[] periodList);

        /// <summary>
        /// 更新任务
        /// </summary>
        /// <param name="task"></param>
        TaskDefine UpdateTask(TaskDefine task, bool updatePeriod, params string[] periodList);

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="id"></param>
        /// <param name="delLinkedParas"></param>
        void DelTask(int id, bool delLinkedParas);

        /// <summary>
        /// 获取所有的不重复的任务
        /// </summary>
        /// <returns></returns>
        List<TaskDefine> GetAllDistinctEntityTask();

        /// <summary>
        /// Finds a task linked to the given entity view. The task whose id is exceptTaskId is left
        /// out, so a task being edited does not match itself.
        /// </summary>
        TaskDefine GetLinkedTaskByEntityViewId(int entityViewId, int exceptTaskId);

        /// <summary>
        /// 获取所有的时期定义表定义列表
        /// </summary>
        /// <returns>表定义列表</returns>
        List<TableDefine> GetAllPeriodTableDefine();

        /// <summary>
        /// 判断EntityViewDefine ID是否时期表实体
        /// </summary>
        /// <param name="entityViewId"></param>
        /// <returns>EntityViewDefine ID是否时期表实体</returns>
        bool IsPeriodEntityViewId(int entityViewId);

        /// <summary>
        /// 判断表ID是否为时期表
        /// </summary>
        /// <param name="entityViewId"></param>
        /// <returns>表ID是否为时期表</returns>
        bool IsPeriodTableId(int entityViewId);

        /// <summary>
        /// 给存在指定实体和空实体的任务生成实体数据(注：只有任务未启动的时候可以更改时期实体)
        /// </summary>
        /// <param name="refTaskId"></param>
        /// <param name="destTaskId"></param>
        bool SetRefTaskEntityForm2Task(int refTaskId, int destTaskId);
        /// <summary>
        /// Copies entity form data from srcTaskId into destTaskId. The return value tells whether
        /// the copy took place, as with SetRefTaskEntityForm2Task above.
        /// </summary>
        bool CopyEntityForm2Task(int srcTaskId, int destTaskId);

        #endregion

    }
}
