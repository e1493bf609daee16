/*
 * Registers the two field permissions, Read at index 0 and Write at index 1, with Write built with
 * Read as an extra argument.
 */
using com.miletra.authority.resources;
using com.miletra.authority.service;


namespace CaltaFen.ROL.DataAccess.Authority
{
    public class FieldOperations : OperationSet
    {
        //指标的访问操作.
        public const int Read = 0, Write = 1;

        public FieldOperations()
            : base(2)
        {
            setOperation(Read, new Operation(0, "读取"));
            setOperation(Write, new Operation(1, "修改", Read));
        }
    }
}
