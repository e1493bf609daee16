/*
 * Defines a permission set with three operations: use, modify and delete. Each operation lists the
 * lower codes tied to it: modify lists Read, and delete lists Read and Modify.
 */
using com.miletra.authority.resources;

namespace CaltaFen.ROL.TallaVo.Resource
{
    public class TaltalixSchemeOperation : OperationSet
    {
        /// <summary>
        /// 使用
        /// </summary>
        public const int Read = 0;

        /// <summary>
        /// 修改
        /// </summary>
        public const int Modify = 1;

        /// <summary>
        /// 删除
        /// </summary>
        public const int Delete = 2;

        /// <summary>
        /// 构造
        /// </summary>
        public TaltalixSchemeOperation()
        : base(3)
        {
            //权限操作定义
            this.setOperation(0, new Operation(0, "使用"));
            // The constants serve both as slot indexes and as Operation ids, so slot i holds the
            // operation whose id is i.
            this.setOperation(1, new Operation(1, "修改", new int[] { Read }));
            this.setOperation(2, new Operation(2, "删除", new int[] { Read, Modify }));
        }
    }
}
