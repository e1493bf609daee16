/*
 * Lazily creates one IEntityCheckUpRuntimeController through late binding and returns that same
 * object from every later NewInstance call.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 单位核查运行控制器工厂
    /// </summary>
    public class EntityCheckUpManagerFactory
    {
        #region Fields

        private static readonly object InitLock = new object();

        private static IEntityCheckUpRuntimeController DefaultInstance = null;

        #endregion

        #region Methods

        /// <summary>
        /// 创建单位核查运行控制器新实例
        /// </summary>
        /// <returns>单位核查运行控制器</returns>
        public static IEntityCheckUpRuntimeController NewInstance()
        {
            // One shared controller per process, created on first call under the lock.
            if (DefaultInstance == null)
                lock (InitLock)
                {
                    // Checked again under the lock so a thread that waited while another created
                    // the instance does not create a second one.
                    if (DefaultInstance == null)
                    {
                        // If this yields null, the next call tries again.
                        DefaultInstance = LateBindingManager.NewBindingInstance<IEntityCheckUpRuntimeController>();
                    }
                }

            return DefaultInstance;
        }

        #endregion
    }
}
