namespace com.miletra.authority.control
{
    /// <summary>
    /// 权限缓存的级别（实例的 CacheLevel）：达到 Group 时资源类别缓存控制串。
    /// </summary>
    public enum ControlCacheLevel
    {
        /// <summary>按组缓存：控制串读入后留在缓存中。</summary>
        Group = 4
    }
}
