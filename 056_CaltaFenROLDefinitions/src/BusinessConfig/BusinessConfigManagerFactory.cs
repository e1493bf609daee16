/*
 * Lazily creates a single IBusinessConfigControllerManager through LateBindingManager and hands
 * that cached instance to every caller.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions.BusinessConfig
{
    /// <summary>
    /// 业务配置控制器管理工厂
    /// </summary>
    public class BusinessConfigManagerFactory
    {
        /// <summary>
        /// 创建一个控制器实例
        /// </summary>
        /// <returns></returns>
        public static IBusinessConfigControllerManager NewInstance()
        {
            // This is double-checked locking on InitLock: the outer test avoids the lock once the
            // instance exists, and the inner test stops two threads that raced past it from both
            // creating one.
            if (instance == null)
            {
                lock (InitLock)
                {
                    if (instance == null)
                    {
                        instance = LateBindingManager.NewBindingInstance<IBusinessConfigControllerManager>();
                    }
                }
            }
            return instance;
        }

        private static readonly object InitLock = new object();
        private static IBusinessConfigControllerManager instance = null;
    }
}
