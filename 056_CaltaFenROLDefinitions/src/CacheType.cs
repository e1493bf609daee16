namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据区缓存模式
    /// </summary>
    public enum CacheType
    {
        /// <summary>
        /// 数据库
        /// </summary>
        Db,
        /// <summary>
        /// 服务器
        /// </summary>
        Server,
    }
}
