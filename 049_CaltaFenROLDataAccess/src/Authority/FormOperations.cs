/*
 * Registers the five report-form permissions at indices 0 to 4, using literal numbers that match
 * the Read to DataSyn constants. Every operation after the first is built with Read as an extra
 * argument.
 */
using com.miletra.authority.resources;
using com.miletra.authority.service;

namespace CaltaFen.ROL.DataAccess.Authority
{
    public class FormOperations : OperationSet
    {
        //报表表单的访问操作.
        public const int Read = 0,
            Write = 1,
            Submit = 2,
            Approve = 3,
            DataSyn = 4;

        public FormOperations()
            : base(5)
        {
            setOperation(0, new Operation(0, "查看"));
            setOperation(1, new Operation(1, "填报", Read));
            setOperation(2, new Operation(2, "上报", Read));
            setOperation(3, new Operation(3, "审批", Read));
            setOperation(4, new Operation(4, "数据同步", Read));
        }
    }
}
