/*
 * Describes a link from one task and data area to another, with a period offset, the formulas on
 * both sides, a server code and an update time. Its two lookup methods turn TaskId or LinkTaskId
 * into a TaskDefine through the runtime view controller, fetched anew on each use. The setters
 * store values unchecked, so an unset ID stays 0 and is passed to the lookup as is.
 */
using System;

namespace CaltaFen.ROL.Definitions
{
    public class TaskLinkDefine
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// 关联关系码
        /// </summary>
        public int Code
        {
            get;
            set;
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId
        {
            get;
            set;
        }

        /// <summary>
        /// 关联任务ID
        /// </summary>
        public int LinkTaskId
        {
            get;
            set;
        }

        /// <summary>
        /// 数据区域
        /// </summary>
        public string DataArea
        {
            get;
            set;
        }

        /// <summary>
        /// 关联数据区域
        /// </summary>
        public string LinkDataArea
        {
            get;
            set;
        }

        /// <summary>
        /// 期间偏移
        /// </summary>
        public string PeriodOffiset
        {
            get;
            set;
        }

        /// <summary>
        /// 关联公式
        /// </summary>
        public string CurrentFormula
        {
            get;
            set;
        }

        /// <summary>
        /// 被关联公式
        /// </summary>
        public string LinkFormula
        {
            get;
            set;
        }

        /// <summary>
        /// 服务器代码
        /// </summary>
        public string ServerCode
        {
            get;
            set;
        }

        /// <summary>
        /// 是否关联期间
        /// </summary>
        public Boolean IsLinkPeriod
        {
            get;
            set;
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get;
            set;
        }

        #region 属性

        /// <summary>
        /// 任务运行控制器
        /// </summary>
        private IRunTimeViewController TaskController
        {
            get
            {
                // Resolved through ViewDefinitionsManagerFactory each time it is read instead of
                // being stored, so the link object keeps no controller reference.
                return ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 获取当前任务
        /// </summary>
        /// <returns>任务</returns>
        public TaskDefine GetCurrentTaskDefine()
        {
            // Looks up the task on the source side of the link.
            return this.GetTaskDefine(this.TaskId);
        }

        /// <summary>
        /// 获取关联任务
        /// </summary>
        /// <returns>任务</returns>
        public TaskDefine GetLinkTaskDefine()
        {
            // Looks up the task on the target side of the link, by LinkTaskId.
            return this.GetTaskDefine(this.LinkTaskId);
        }

        /// <summary>
        /// 根据任务ID获取任务
        /// </summary>
        /// <returns></returns>
        private TaskDefine GetTaskDefine(int taskId)
        {
            IRunTimeViewController taskController = this.TaskController;
            // A missing task comes back as whatever QueryTaskDefine returns; ToolBarConfigFactory
            // treats a null result from this call as not found.
            TaskDefine define = taskController.QueryTaskDefine(taskId);
            return define;
        }
        #endregion
    }
}
