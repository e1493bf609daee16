/*
 * Holds one constant that points the virtual-group permission check at entity read.
 */
using CaltaFen.ROL.DataAccess.Authority;

namespace CaltaFen.ROL.Security
{
    /// <summary>
    /// 实体虚拟组（某实体的全部下级）上判断权限所用的操作。
    /// 能管理（授权）该操作即能管理该组；所有实体操作都以读取为前提，故用读取。
    /// </summary>
    public static class VirtualGroupOpType
    {
        public const int Admin = EntityOperations.Read;
    }
}
