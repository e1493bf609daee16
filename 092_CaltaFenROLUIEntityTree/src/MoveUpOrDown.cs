/*
 * Direction of a sibling move for an entity in the tree.
 */
namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 实体在同级中上移或下移
    /// </summary>
    public enum MoveUpOrDown
    {
        Up = 0,
        Down = 1
    }
}
