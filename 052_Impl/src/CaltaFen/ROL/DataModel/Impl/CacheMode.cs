namespace CaltaFen.ROL.DataModel.Impl
{
    /// <summary>
    /// 是否缓存数据
    /// </summary>
    public enum CacheMode
    {
        /// <summary>
        /// 不缓存(默认)
        /// </summary>
        cm_none = 0,
        /// <summary>
        /// 缓存数据
        /// </summary>
        cm_Cache = 1
    }
}
