/*
 * Holds paging state: page size, current page, total page count and a requested target page. Init
 * resets the state to size 0, page 0, a single page, and a target equal to the current page.
 */
namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    /// <summary>
    /// 分页相关信息
    /// </summary>
    public class CurPagingInfo
    {
        /// <summary>
        /// 每页数
        /// </summary>
        public int CurPageSize
        {
            get;
            set;
        }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurPage
        {
            get;
            set;
        }

        /// <summary>
        /// 页总数
        /// </summary>
        public int CurPageCount
        {
            get;
            set;
        }

        /// <summary>
        /// 跳转的指定页面
        /// </summary>
        public int GoPage
        {
            get;
            set;
        }

        public void Init()
        {
            this.CurPageSize = 0;
            this.CurPage = 0;
            this.CurPageCount = 1;
            // This must follow the CurPage reset so that GoPage becomes 0 rather than the previous
            // page.
            this.GoPage = this.CurPage;
        }
    }
}
