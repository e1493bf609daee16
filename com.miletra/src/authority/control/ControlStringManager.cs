/*
 * Writes a control string straight to the category's store, then drops the category's cached copy
 * for that actor and resource.
 */
namespace com.miletra.authority.control
{
    /// <summary>
    /// 控制串的维护。forceControlString 不经授权检查直接写入参与者对资源的控制串
    /// （例如新建资源时给创建者全部权限），并清掉类别缓存的该资源的控制串。
    /// </summary>
    public class ControlStringManager
    {
        private readonly resources.ResourceCategory _category;

        public ControlStringManager(resources.ResourceCategory category)
        {
            _category = category;
        }

        public void forceControlString(int actorKey, object resourceKey, string controlString)
        {
            _category.ControlStringDAO.setControlString(actorKey, resourceKey, controlString);
            // Clearing after the write makes the next GetControlString reload the new string
            // instead of returning the stale cached one.
            _category.clearControlStringCache(actorKey, resourceKey);
        }
    }
}
