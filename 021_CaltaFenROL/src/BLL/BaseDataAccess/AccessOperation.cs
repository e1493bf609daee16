/*
 * Closed set of operation markers: insert, update, delete, and an unknown value whose title is
 * null.
 */
using System;

namespace CaltaFen.ROL.BLL.BaseDataAccess
{
    public class AccessOperation
    {
        /// <summary>
        /// 新增
        /// </summary>
        public static readonly AccessOperation Insert = new AccessOperation("新增");

        /// <summary>
        /// 修改
        /// </summary>
        public static readonly AccessOperation Update = new AccessOperation("修改");

        /// <summary>
        /// 删除
        /// </summary>
        public static readonly AccessOperation Delete = new AccessOperation("删除");

        /// <summary>
        /// 未知操作
        /// </summary>
        public static readonly AccessOperation Unknow = new AccessOperation(null);


        private AccessOperation(String title)
        {
            _title = title;
        }


        public override String ToString()
        {
            // Returns null for Unknow; with no Equals override, instances compare by reference,
            // which the operation check in AccessOperateObject depends on.
            return _title;
        }


        private readonly String _title;
    }
}
