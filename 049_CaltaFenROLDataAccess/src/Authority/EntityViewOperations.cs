/*
 * Builds a one-entry permission set that holds Use at index 0, with null passed as its Operation's
 * third argument.
 */
using com.miletra.authority.resources;
using com.miletra.authority.service;

namespace CaltaFen.ROL.DataAccess.Authority
{
    /// <summary>
    /// 数据实体的操作集。
    /// </summary>
    public class EntityViewOperations : OperationSet
    {
        public const int Use = 0;

        public EntityViewOperations() : base(1)
        {
            setOperation(Use, new Operation(0, "使用", null));
        }
    }
}
