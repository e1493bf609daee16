namespace com.miletra.authority.resources
{
    /// <summary>
    /// 按类别代码查找已登记的资源类别。
    /// </summary>
    public interface ResourceRegistry
    {
        /// <summary>没有登记时返回 null</summary>
        ResourceCategory getResourceCategory(string code);
    }
}
