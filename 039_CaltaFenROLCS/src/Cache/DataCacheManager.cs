namespace CaltaFen.ROL.CS.Cache
{
    public class DataCacheManager
    {
        /// <summary>
        /// The instance is held statically, so one DataCacheManager is shared across callers.
        /// </summary>
        private static DataCacheManager _cacheManager;
        private CaltaFen.ROL.CS.Cache.EntityCache.IEntityCache _entityCacheTree;
                
        protected DataCacheManager()
        {
        }
        
        /// <summary>
        /// The shared instance and its entity cache tree are created together on first call; later
        /// calls return the same shared instance.
        /// </summary>
        public static DataCacheManager Sigleton()
        {
            if (_cacheManager == null)
            {
                _cacheManager = new DataCacheManager();

                // The tree is assigned to the new shared instance.
                _cacheManager._entityCacheTree = new CaltaFen.ROL.CS.Cache.EntityCache.EntityCacheDefaultImpl();
            }
            return _cacheManager;
        }

        public bool CacheOn
        { get; set; }

        public CaltaFen.ROL.CS.Cache.EntityCache.IEntityCache EntityCache { get { return _entityCacheTree; } }


        /// <summary>
        /// 初始化实体对象数据加载提供
        /// </summary>
        /// <param name="entityDataProvider"></param>
        public void InitProvider(CaltaFen.ROL.CS.Cache.EntityCache.IEntityDataProvider entityDataProvider)
        {
            (_entityCacheTree as CaltaFen.ROL.CS.Cache.EntityCache.EntityCacheDefaultImpl).SetDataProvider(entityDataProvider);
        }

    }
}
