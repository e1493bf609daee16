/*
 * Defines the four operations on synchronization schemes and registers each under its own id. Read
 * stands alone. Write and run each carry READ in their id array, and delete carries both READ and
 * WRITE.
 */
using com.miletra.authority.resources;


namespace CaltaFen.ROL.MultiStageDeploy.Resource
{
    /// <summary>
    /// 同步方案操作类
    /// </summary>
    public class SynchronizationOperations : OperationSet
    {
        /// <summary>
        /// 读取
        /// </summary>
        public const int OPER_READ = 0;
        /// <summary>
        /// 修改, 包括增加, 编辑
        /// </summary>
        public const int OPER_WRITE = 1;
        /// <summary>
        /// 删除, 方案时是指删除整个方案及方案下面的方案实例, 目录时是单纯的删除目录, 目录下面的方案移动到上一级目录
        /// </summary>
        public const int OPER_DELETE = 2;
        /// <summary>
        /// 执行, 方案实例的执行功能
        /// </summary>
        public const int OPER_RUN = 3;

        /// <summary>
        /// The base size of 4 matches ids 0 to 3, so each constant indexes its own slot.
        /// </summary>
        public SynchronizationOperations()
            : base(4)
        {
            this.setOperation(OPER_READ, new Operation(OPER_READ, "读取", null));
            this.setOperation(OPER_WRITE, new Operation(OPER_WRITE, "修改", new int[] { OPER_READ }));
            this.setOperation(OPER_DELETE, new Operation(OPER_DELETE, "删除", new int[] { OPER_READ, OPER_WRITE }));
            this.setOperation(OPER_RUN, new Operation(OPER_RUN, "执行", new int[] { OPER_READ }));
        }
    }
}
