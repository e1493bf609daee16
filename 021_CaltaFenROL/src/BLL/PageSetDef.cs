using System;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 分页信息：当前页号（从0开始）、每页行数，以及分页后得出的数据行数和页数
    /// </summary>
    public class PageSetDef
    {
        /// <summary>
        /// 当前页号，从0开始
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// 每页行数，不大于0时不分页
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// 数据行数（不含表头）
        /// </summary>
        public int DataCount { get; set; }

        /// <summary>
        /// 页数
        /// </summary>
        public int PageCount { get; set; }
    }
}
