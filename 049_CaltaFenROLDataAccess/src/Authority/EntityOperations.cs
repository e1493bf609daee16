/*
 * Registers the eight data-entity permissions at indices 0 to 7, each built from a literal id
 * equal to its constant, so changing a constant means changing the literal too. Write, Update,
 * DataSyn and UserManage pass Read as an extra argument, Submit and Approve pass Write, and Delete
 * passes both Write and Update.
 */
using com.miletra.authority.resources;
using com.miletra.authority.service;

namespace CaltaFen.ROL.DataAccess.Authority
{
    /// <summary>
    /// 数据实体的操作集。
    /// </summary>
    public class EntityOperations : OperationSet
    {
        public const int
            Read = 0,
            Write = 1,
            Update = 2,
            Delete = 3,
            Submit = 4,
            Approve = 5,
            DataSyn = 6,
            UserManage = 7;

        /// <summary>
        /// -1 lies outside the registered range 0 to 7.
        /// </summary>
        public const int None = -1;

        public EntityOperations()
            : base(8)
        {
            setOperation(Read, new Operation(0, "读取"));
            setOperation(Write, new Operation(1, "写入", Read));
            setOperation(Update, new Operation(2, "单位编辑", Read));

            setOperation(Delete, new Operation(3, "删除", Write, Update));
            setOperation(Submit, new Operation(4, "上报", Write));
            setOperation(Approve, new Operation(5, "审批", Write));
            setOperation(DataSyn, new Operation(6, "数据同步", Read));
            setOperation(UserManage, new Operation(7, "用户管理", Read));
        }
    }
}
