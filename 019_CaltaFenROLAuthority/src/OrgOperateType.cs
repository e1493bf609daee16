/*
 * Org operation codes numbered 0 to 8, so a default-initialized value means Select.
 */
namespace CaltaFen.ROL.Authority
{
    public enum OrgOperateType
    {
        Select = 0,
        Back = 1,
        Delete = 2,
        Creat = 3,
        MoveUp = 4,
        MoveDown = 5,
        Save = 6,
        Update = 7,
        Load = 8
    }
}
