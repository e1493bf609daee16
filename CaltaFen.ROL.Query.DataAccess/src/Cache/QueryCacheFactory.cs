namespace CaltaFen.ROL.Query.DataAccess.Cache
{
    /// <summary>
    /// 统计缓存工厂: holds the one cache of query templates, groups and calibers.
    /// </summary>
    public class QueryCacheFactory
    {
        private static readonly QueryCache m_QueryCaches = new QueryCache();

        /// <summary>
        /// 统计缓存
        /// </summary>
        public static QueryCache QueryCaches
        {
            get { return m_QueryCaches; }
        }

        /// <summary>
        /// 运行时统计控制器 for the user of the context. It reads templates, groups and calibers
        /// through the cache above.
        /// </summary>
        public static IRunTimeQueryController GetAuthQueryController(CaltaFen.Nep.IContext context)
        {
            return QueryDefinitionsManagerFactory.NewInstance().GetRuntimeQueryController();
        }

        /// <summary>
        /// 清空缓存, so the next request reads again from the database.
        /// </summary>
        public static void ClearCache()
        {
            m_QueryCaches.Clear();
        }
    }
}
