/*
 * Registers three formula-scheme permissions at indices 0 to 2 as a chain: Modify is built with
 * Read as an extra argument, and Delete with Modify.
 */
using com.miletra.authority;
using com.miletra.authority.resources;
using com.miletra.authority.service;

namespace CaltaFen.ROL.DataAccess.Authority
{
    public class FormulaSchemeOperations : OperationSet
    {
        public const int Read = 0,
            Modify = 1,
            Delete = 2;

        public FormulaSchemeOperations()
            : base(3)
        {
            setOperation(Read, new Operation(Read, "使用"));
            setOperation(Modify, new Operation(Modify, "修改", Read));
            setOperation(Delete, new Operation(Delete, "删除", Modify));
        }
    }
}
