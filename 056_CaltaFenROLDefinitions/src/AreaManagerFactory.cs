/*
 * Creates one shared IAreaManager through LateBindingManager on first demand and returns that same
 * object from every later NewInstance call.
 */
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Definitions
{
    public class AreaManagerFactory
    {
        #region Fields

        private static readonly object InitLock = new object();

        private static IAreaManager DefaultInstance = null;

        #endregion

        #region Methods

        /// <summary>
        /// 创建域运行控制器新实例
        /// </summary>
        /// <returns>域运行控制器</returns>
        public static IAreaManager NewInstance()
        {
            if(DefaultInstance == null)
                lock (InitLock)
                {
                    // Checked again under the lock so that two threads which both saw null before
                    // locking bind only one instance; a null binding result leaves the field null
                    // for a later retry.
                    if(DefaultInstance == null)
                    {
                        DefaultInstance = LateBindingManager.NewBindingInstance<IAreaManager>();
                    }
                }

            return DefaultInstance;
        }

        #endregion
    }
}
