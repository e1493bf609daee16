namespace CaltaFen.ROL.CS.Cache.Common
{
    /// <summary>
    /// 加载缓存类型
    /// </summary>
    public enum CacheLoadType
    {
        /// <summary>
        /// 不加载
        /// </summary>
        ct_None = 0,
        /// <summary>
        /// 一次性全部加载
        /// </summary>
        ct_LoadAtOnce = 1,
        /// <summary>
        /// 当没有访问到这条数据的时候
        /// </summary>
        ct_LoadIfNeed = 2,
    }
}
