namespace CaltaFen.ROL.DataModel.Impl
{
    /// <summary>
    /// 缓存的更新方式
    /// </summary>
    public enum CacheUpdateMode
    {
        /// <summary>
        /// 未指定(默认)
        /// </summary>
        cu_none = 0,
        /// <summary>
        /// 自动更新
        /// </summary>
        cu_Auto = 1,
        /// <summary>
        /// 手动更新(ResetCache)
        /// </summary>
        cu_Manual = 2
    }
}
