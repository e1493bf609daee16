/*
 * Builds a one-entry permission set that holds only Read at index 0, with null passed as its
 * Operation's third argument.
 */
using com.miletra.authority.resources;
using com.miletra.authority.service;

namespace CaltaFen.ROL.DataAccess.Authority
{
    /// <summary>
    /// 设计表单操作集
    /// </summary>
    public class DesFormOperations : OperationSet
    {
        public const int Read = 0, Write = 1;

        public DesFormOperations()
            : base(1)
        {
            setOperation(Read, new Operation(0, "查看", null));
        }
    }
}
