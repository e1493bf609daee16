/*
 * Lazily binds one ISystemLogRuntimeController through LateBindingManager and returns it from
 * every NewInstance call; SystemLogCache and its query methods all share this one controller.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 日志运行控制器工厂
    /// </summary>
    public class SystemLogManagerFactory
    {
        #region Fields

        private static readonly object InitLock = new object();

        private static ISystemLogRuntimeController DefaultInstance = null;

        #endregion

        #region Methods

        /// <summary>
        /// 创建日志运行控制器新实例
        /// </summary>
        /// <returns>日志运行控制器</returns>
        public static ISystemLogRuntimeController NewInstance()
        {
            if (DefaultInstance == null)
                lock (InitLock)
                {
                    // Rechecked inside the lock so racing threads bind only once; a null binding
                    // leaves the field null for a later retry.
                    if (DefaultInstance == null)
                    {
                        DefaultInstance = LateBindingManager.NewBindingInstance<ISystemLogRuntimeController>();
                    }
                }

            return DefaultInstance;
        }

        #endregion
    }
}
