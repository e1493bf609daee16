/*
 * Scope of the entities that a delete or logout acts on.
 */
namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 删除或注销实体时的范围：本结点、直接下级、全部下级
    /// </summary>
    public enum SelectType
    {
        Self = 0,
        DirectChildren = 1,
        AllChildren = 2
    }
}
