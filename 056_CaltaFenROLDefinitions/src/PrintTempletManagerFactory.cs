/*
 * Lazily binds one IPrintTempletManager through LateBindingManager and returns that same object on
 * every NewInstance call rather than a fresh one.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 打印模板运行控制器工厂
    /// </summary>
    public class PrintTempletManagerFactory
    {
        #region Fields

        private static readonly object InitLock = new object();

        private static IPrintTempletManager DefaultInstance = null;

        #endregion

        #region Methods

        /// <summary>
        /// 创建打印模板运行控制器新实例
        /// </summary>
        /// <returns>打印模板运行控制器</returns>
        public static IPrintTempletManager NewInstance()
        {
            if (DefaultInstance == null)
                lock (InitLock)
                {
                    // Rechecked under the lock so only one thread binds; if binding returns null
                    // the field stays null and a later call tries again.
                    if (DefaultInstance == null)
                    {
                        DefaultInstance = LateBindingManager.NewBindingInstance<IPrintTempletManager>();
                    }
                }

            return DefaultInstance;
        }

        #endregion
    }
}
