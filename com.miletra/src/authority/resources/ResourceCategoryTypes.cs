namespace com.miletra.authority.resources
{
    /// <summary>
    /// 资源类别的权限缓存范围（作为类别的 cacheLevel 传入）：CATEGORY 按整个类别缓存，
    /// 高于按组缓存（ControlCacheLevel.Group），类别的控制串读入后留在缓存中。
    /// </summary>
    public enum ResourceCategoryTypes
    {
        CATEGORY = com.miletra.authority.control.ControlCacheLevel.Group + 1
    }
}
