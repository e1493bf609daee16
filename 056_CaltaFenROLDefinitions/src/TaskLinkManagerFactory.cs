/*
 * Lazily binds one ITaskLinkControllerManager through LateBindingManager, keeps it in a static
 * field and returns it on every NewInstance call.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务关联运行控制器工厂
    /// </summary>
    public class TaskLinkManagerFactory
    {
        #region Fields

        private static readonly object InitLock = new object();

        private static ITaskLinkControllerManager DefaultInstance = null;

        #endregion

        #region Methods

        /// <summary>
        /// 创建任务关联运行控制器新实例
        /// </summary>
        /// <returns>任务关联运行控制器</returns>
        public static ITaskLinkControllerManager NewInstance()
        {
            if (DefaultInstance == null)
                lock (InitLock)
                {
                    // Rechecked under the lock so threads that passed the outer test together
                    // create one instance; a null result is retried on the next call.
                    if (DefaultInstance == null)
                    {
                        DefaultInstance = LateBindingManager.NewBindingInstance<ITaskLinkControllerManager>();
                    }
                }

            return DefaultInstance;
        }

        #endregion
    }
}
