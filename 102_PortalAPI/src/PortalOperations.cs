/*
 * Defines the three portal operations, read, modify and delete, as an OperationSet whose int codes
 * AuthorityJudger passes to CanAct.
 */
using com.miletra.authority.resources;
using com.miletra.authority;

namespace Portal.API
{
    /// <summary>
    ///  部户资源操作集
    /// </summary>
    public class PortalOperations : OperationSet
    {
        #region public constant value

        /// <summary>
        /// 浏览
        /// </summary>
        public const int OPER_READ = 0;

        /// <summary>
        /// 修改
        /// </summary>
        public const int OPER_MODIFY = 1;

        /// <summary>
        /// 删除
        /// </summary>
        public const int OPER_DELETE = 2;
        #endregion public constant value

        #region constructed function

        /// <summary>
        /// base(3) sizes the set for codes 0 to 2, and each operation is stored at the slot equal
        /// to its code. The int array lists the lower codes: none for read, read for modify, and
        /// read and modify for delete.
        /// </summary>
        public PortalOperations()
            : base(3)
        {
            this.setOperation(PortalOperations.OPER_READ, new Operation(PortalOperations.OPER_READ, "使用", null));
            this.setOperation(PortalOperations.OPER_MODIFY, new Operation(PortalOperations.OPER_MODIFY, "配置", new int[]{PortalOperations.OPER_READ}));
            this.setOperation(PortalOperations.OPER_DELETE, new Operation(PortalOperations.OPER_DELETE, "删除", new int[] { PortalOperations.OPER_READ, PortalOperations.OPER_MODIFY}));
        }

        #endregion constructed function
    }
}
