namespace com.miletra.authority.resources
{
    /// <summary>
    /// 可授权的资源（资源树的叶子）。
    /// </summary>
    public interface IResource : IResItem
    {
    }
}
