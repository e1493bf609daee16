namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 日志查询缓存模式
    /// </summary>
    public enum LogCacheType {
        /// <summary>
        /// 原始日志查询 自动缓存
        /// </summary>
        All,
        /// <summary>
        /// 查找关键字符缓存
        /// </summary>
        Search,
        /// <summary>
        /// 过滤查询缓存
        /// </summary>
        Leach
    }
}
