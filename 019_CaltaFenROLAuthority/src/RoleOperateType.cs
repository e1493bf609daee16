/*
 * Role operation codes 0 to 4, where the default value 0 is Load, unlike OrgOperateType, where 0
 * is Select.
 */
namespace CaltaFen.ROL.Authority
{
    public enum RoleOperateType
    {
        Load = 0,
        Select = 1,
        Delete = 2,
        MoveUp = 3,
        MoveDown = 4
    }
}
