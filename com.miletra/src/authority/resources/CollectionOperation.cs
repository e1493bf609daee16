/*
 * Its values 0–2 serve as operation ids in AdminUserResourcePolicy.
 */
namespace com.miletra.authority.resources
{
    /// <summary>
    /// 集合（职责中的参与者）上的操作：查询、移除、所有。
    /// </summary>
    public enum CollectionOperation
    {
        Select = 0,
        Remove = 1,
        All = 2
    }
}
