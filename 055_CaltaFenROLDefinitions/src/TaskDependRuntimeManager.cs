/*
 * Forwards task-dependency insert, update, existence check and single lookup, unchanged, to a DAO
 * bound to runtime storage that each instance creates in its constructor. getRuntimeController
 * lazily creates one further manager of the same type per instance, caches it, and returns it on
 * every later call.
 */
using System;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Definitions;

using CaltaFen.Library.Entity;


namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务间关联存储地管理器
    /// </summary>
    public class TaskDependRuntimeManager : ITaskDependRuntimeController
    {
        /// <summary>
        /// 任意关联管理器
        /// </summary>
        private ITaskDependDAO m_taskdependDAO;

        /// <summary>
        /// Cached per instance, not statically, so different managers each create their own.
        /// </summary>
        private ITaskDependRuntimeController m_RunController;

        /// <summary>
        /// 任务间关联定义管理器
        /// </summary>
        public TaskDependRuntimeManager()
        {
            m_taskdependDAO = new TaskDependDAO(ParamType.RuntimeStorage);
        }

		public int TaskDependInsert(ITaskDepend depend) {
			return m_taskdependDAO.TaskDependInsert(depend);
		}
		public int TaskDependUpdate(ITaskDepend depend) {
			return m_taskdependDAO.TaskDependUpdate(depend);
		}
		public Boolean TaskDependCheck(int task, TaskDependFunType type) {
			return m_taskdependDAO.TaskDependCheck(task, type);
		}
		public ITaskDepend QueryOneTaskDepend(int task, TaskDependFunType type) {
			return m_taskdependDAO.QueryOneTaskDepend(task, type);
		}

        /// <summary>
        /// 获得一个运行态任务间关联的控制器
        /// </summary>
        /// <returns></returns>
        public ITaskDependRuntimeController getRuntimeController() 
        {
        	if (m_RunController == null) {
				// The new manager builds its own runtime DAO, and its own cache stays empty until
				// it is asked.
				m_RunController = new TaskDependRuntimeManager();
			}
			return m_RunController;
		}
    }
}
