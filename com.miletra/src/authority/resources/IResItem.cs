/*
 * Minimal item contract: an untyped key plus a display title.
 */
namespace com.miletra.authority.resources
{
    /// <summary>
    /// 权限资源树上的一项（资源或资源组）。
    /// </summary>
    public interface IResItem
    {
        object ResKey { get; }

        string Title { get; }
    }
}
