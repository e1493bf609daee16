namespace CaltaFen.ROL.CS.Cache.EntityCache
{
    /// <summary>
    /// 删除实体的方式
    /// </summary>
    public enum EntityDeleteType
    {
        /// <summary>
        /// 仅自己
        /// </summary>
        ed_OnlySelf = 0,
        /// <summary>
        /// 自己和直接子对象
        /// </summary>
        ed_SelfDirectChild = 1,
        /// <summary>
        /// 自己和所有子对象
        /// </summary>
        ed_SelfAllChild = 2,
        /// <summary>
        /// Notify cancle: the value EditEntityTree.DeleteTreeNode uses.
        /// </summary>
        NOTIFY_CANCLE = 3,
        /// <summary>
        /// Notify confirm with child: the value EditEntityTree.DeleteTreeNode uses.
        /// </summary>
        NOTIFY_CONFIRM_WITH_CHILD = 4,
        /// <summary>
        /// Notify confirm without child: the value EditEntityTree.DeleteTreeNode uses.
        /// </summary>
        NOTIFY_CONFIRM_WITHOUT_CHILD = 5,
    }
}
