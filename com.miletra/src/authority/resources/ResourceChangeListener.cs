/*
 * Callbacks that tell listeners about changes to resources, groups, resource–group links and
 * per-user data. Created and modified items arrive as objects; deletions pass only the key.
 */
namespace com.miletra.authority.resources
{
    /// <summary>
    /// 资源类别中资源、资源组及其关联变化时的监听程序。
    /// </summary>
    public interface ResourceChangeListener
    {
        void resourceCreated(IResItem resItem, bool isGroup);

        void resourceModified(IResItem resItem, bool isGroup);

        void resourceDeleted(object resItemKey, bool isGroup);

        void resourceLinkCreated(object resourceKey, object resGroupKey);

        void resourceLinkDeleted(object resourceKey, object resGroupKey);

        void clearUserCaches(int userKey);
    }
}
