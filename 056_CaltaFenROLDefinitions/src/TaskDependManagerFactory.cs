/*
 * Lazily binds one ITaskDependRuntimeController through LateBindingManager and hands every
 * NewInstance caller that same object instead of a new one.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务依赖运行控制器工厂
    /// </summary>
    public class TaskDependManagerFactory
    {
        #region Fields

        private static readonly object InitLock = new object();

        private static ITaskDependRuntimeController DefaultInstance = null;

        #endregion

        #region Methods

        /// <summary>
        /// 创建任务依赖运行控制器新实例
        /// </summary>
        /// <returns>任务依赖运行控制器</returns>
        public static ITaskDependRuntimeController NewInstance()
        {
            if (DefaultInstance == null)
                lock (InitLock)
                {
                    // The unlocked test avoids locking once bound; this inner test stops a second
                    // thread that also saw null from binding again.
                    if (DefaultInstance == null)
                    {
                        DefaultInstance = LateBindingManager.NewBindingInstance<ITaskDependRuntimeController>();
                    }
                }

            return DefaultInstance;
        }

        #endregion
    }
}
