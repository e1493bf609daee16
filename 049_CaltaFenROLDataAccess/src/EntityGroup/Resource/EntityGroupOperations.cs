/*
 * Defines the two operations of entity group resources, write at index 0 and delete at index 1,
 * filling both slots of a set sized 2.
 */
using com.miletra.authority.resources;
using com.miletra.authority.service;

namespace CaltaFen.ROL.DataAccess.EntityGroup.Resource
{
    public class EntityGroupOperations : OperationSet 
    {
        public const int OPER_WRITE = 0;
        public const int OPER_DELETE = 1;
  	    public EntityGroupOperations() : base(2)
	    {
            setOperation(OPER_WRITE, new Operation(OPER_WRITE, "修改", null));
            // Delete is built with an array holding OPER_WRITE, while write is built with null.
            setOperation(OPER_DELETE, new Operation(OPER_DELETE, "删除", new int[] { OPER_WRITE }));
        }
    }
}
