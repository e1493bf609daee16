/*
 * Defines the server operation ids and registers write, delete and synch in a three-slot
 * OperationSet. Delete carries WRITE in its id array. OPER_READ (3) gets no entry here and is only
 * a constant that the server policy compares against.
 */
using com.miletra.authority.resources;

namespace CaltaFen.ROL.MultiStageDeploy.Resource
{
    /// <summary>
    /// 服务器操作类
    /// </summary>
    public class ServerOperations : OperationSet
    {
        /// <summary>
        /// 操作常量定义
        /// </summary>
        public const int OPER_READ = 3;
        public const int OPER_WRITE = 0;
        public const int OPER_SYNCH = 2;
        public const int OPER_DELETE = 1;

        public ServerOperations()
            : base(3)
        {
            this.setOperation(OPER_WRITE, new Operation(OPER_WRITE, "修改", null));
            this.setOperation(OPER_DELETE, new Operation(OPER_DELETE, "删除", new int[] { OPER_WRITE }));
            this.setOperation(OPER_SYNCH, new Operation(OPER_SYNCH, "执行同步", null));
        }
    }
}
