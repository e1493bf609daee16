/*
 * Creates one IViewDefinitionsManager through LateBindingManager and returns that same object to
 * every caller, whatever the method name suggests.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 元数据对象管理器工厂
    /// </summary>
    public class ViewDefinitionsManagerFactory
    {
        private static readonly object InitLock = new object();

        /// <summary>
        /// 默认对象实例
        /// </summary>
        static IViewDefinitionsManager DefaultInstance = null;

        /// <summary>
        /// 获取新的实例。
        /// </summary>
        /// <returns>IViewDefinitionsManager</returns>
        public static IViewDefinitionsManager NewInstance()
        {
            // Double-checked lock: the outer check skips locking once the instance is set, and the
            // inner check stops two threads that both saw null from creating two instances. If
            // binding yields null, the next call tries again.
            if (DefaultInstance == null)
            {
                lock (InitLock)
                {
                    if (DefaultInstance == null)
                    {
                        DefaultInstance =
                          LateBindingManager.NewBindingInstance<IViewDefinitionsManager>();
                    }
                }
            }

            return DefaultInstance;
        }
    }
}
