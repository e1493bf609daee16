using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 统计对象管理器工厂
    /// </summary>
    public class QueryDefinitionsManagerFactory
    {
        private static readonly object InitLock = new object();

        /// <summary>
        /// 默认对象实例
        /// </summary>
        static IQueryDefinitionsManager DefaultInstance = null;

        /// <summary>
        /// 获取实例: one binding instance is built and kept, and every later call returns it.
        /// </summary>
        /// <returns>IQueryDefinitionsManager</returns>
        public static IQueryDefinitionsManager NewInstance()
        {
            if (DefaultInstance == null)
            {
                lock (InitLock)
                {
                    if (DefaultInstance == null)
                    {
                        DefaultInstance =
                          LateBindingManager.NewBindingInstance<IQueryDefinitionsManager>();
                    }
                }
            }

            return DefaultInstance;
        }
    }
}
