namespace CaltaFen.ROL.Authority
{
    /// <summary>
    /// 权限缓存级别（实例设置的 CacheLevel）：达到 Group 级时资源类别缓存控制串。
    /// </summary>
    public enum ControlCacheLevel
    {
        Group = 4,
    }
}
