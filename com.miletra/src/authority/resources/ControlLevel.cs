/*
 * Exposes ControlCacheLevel.Group as a plain int constant so it can be compared with integer
 * levels.
 */
namespace com.miletra.authority.resources
{
    /// <summary>
    /// 资源类别的权限缓存级别：达到 CACHE_LEVEL4（按组缓存，同 ControlCacheLevel.Group）时缓存控制串。
    /// </summary>
    public static class ControlLevel
    {
        public const int CACHE_LEVEL4 = (int)com.miletra.authority.control.ControlCacheLevel.Group;
    }
}
