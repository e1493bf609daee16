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
        /// 清空缓存, so the next request reads again from the database.
        /// </summary>
        public static void ClearCache()
        {
            m_QueryCaches.Clear();
        }
    }
}
