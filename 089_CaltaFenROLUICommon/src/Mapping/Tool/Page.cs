/*
 * Maps a zero-based page number and row to a flat index in a collection, using a page size fixed
 * at construction. It also reports how many pages there are and how many items a given page holds.
 * GetValue first checks IsOutOfBound, which relies on GetTotalPage, and then reads the element at
 * currentPage * pageCount + row. GetTotalPage and GetPageCount each have one overload that takes a
 * collection and one that takes a plain count.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.Tool
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 页面索取类, according: 每页数据个数(PageCount)
    /// </summary>
    public class Page
    {
        /// <summary>
        /// Items per page; every index and page total below is derived from it, and nothing here
        /// changes it after construction.
        /// </summary>
        int _pageCount;

        public Page(int pageCount)
        {
            this._pageCount = pageCount;
        }

        /// <summary>
        /// 获取出值在ICollection集合中的值
        /// according： 每页数据量(PageCount)
        /// parameter: 页数(currentPage)，表示第几页，从0开始
        /// parameter: 行数(row)，表示第几行，从0开始
        /// return: 索引(index)， 表示最终在ICollection中的位置，从0开始
        /// </summary>
        /// <param name="currentPage">第几页</param>
        /// <param name="row">在第几行</param>
        /// <returns></returns>
        public int GetIndex(int currentPage, int row)
        {
            // No range check: page 2, row 3 at 10 per page gives 23 whatever the collection holds.
            return currentPage * this._pageCount + row;
        }

        /// <summary>
        /// 利用1GetIndex获取的索引来获取值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="currentPage"></param>
        /// <param name="row"></param>
        /// <param name="values"></param>
        /// <returns></returns>
        public T GetValue<T>(int currentPage, int row, ICollection<T> values)
        {
            // Out-of-range requests throw PageException rather than the
            // ArgumentOutOfRangeException that ElementAt would raise.
            if (this.IsOutOfBound(currentPage, row, values))
            {
                throw new PageException("无法取到第" + currentPage + "页，第" + row + "行数据，原因是：越界");
            }

            int index = currentPage * this._pageCount + row;
            if (values != null)
            {
                // ElementAt uses the list indexer when the collection is an IList<T> and otherwise
                // walks the sequence up to the index.
                return values.ElementAt(index);
            }
            else
            {
                int i = 0;
                foreach (T value in values)
                {
                    if (i++ == index)
                    {
                        return value;
                    }
                }

                throw new PageException("无法取到第" + currentPage + "页，第" + row + "行数据，原因是：越界");
            }
        }

        /// <summary>
        /// 判断第<seealso cref="currentPage"/>页,第<seealso cref="row"/>行是否越界
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="currentPage">第几页</param>
        /// <param name="row">在第几行</param>
        /// <returns>true 已经越界； false 没有越界</returns>
        public bool IsOutOfBound<T>(int currentPage, int row, ICollection<T> values)
        {
            // A page past the last one is out of bounds. The row is not limited to the page size;
            // only the flat index is compared with Count. With 10 per page and 25 items there are
            // 3 pages: page 2 row 4 is index 24 and in range, while page 2 row 5 is index 25 and
            // out.
            int totalPage = this.GetTotalPage(values);
            if (currentPage > totalPage - 1)
            {
                return true;
            }

            return (currentPage * this._pageCount + row) > values.Count - 1;
        }

        /// <summary>
        /// 总页数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="values"></param>
        /// <returns></returns>
        public int GetTotalPage<T>(ICollection<T> values)
        {
            // A null collection counts as zero pages, while an empty one goes through the count
            // overload and yields 1.
            if (values == null)
            {
                return 0;
            }

            return this.GetTotalPage(values.Count);
        }

        /// <summary>
        /// 总页数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public int GetTotalPage(int totalCount)
        {
            // Any count below one page, including zero, is reported as a single page.
            if (totalCount < _pageCount)
            {
                return 1;
            }

            // Adds one page when there is a remainder: 25 items at 10 per page give 25 / 10 = 2,
            // plus 1, so 3.
            int remainder = totalCount % this._pageCount;
            int remainderCount = remainder == 0 ? 0 : 1;

            return totalCount / this._pageCount + remainderCount;
        }

        /// <summary>
        /// according: 当前页数(currentPage) 
        /// according: 总共数据个数(values)
        /// according: 每页数据个数(pageCount)
        /// return: 数据个数(freeCount)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="values"></param>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        public int GetPageCount<T>(ICollection<T> values, int currentPage)
        {
            // Returns the number of items on the given page: an earlier page holds the full page
            // size and the last page holds whatever is left.
            if (values == null || values.Count == 0)
            {
                return 0;
            }

            if (values.Count < _pageCount)
            {
                return values.Count;
            }

            // With 25 items at 10 per page, pages 0 and 1 hold 10 each and the last page, 2, holds
            // 25 - 2 * 10 = 5.
            int totalPage = this.GetTotalPage(values);
            if (currentPage < totalPage - 1)
            {
                return this._pageCount;
            }

            return values.Count - currentPage * this._pageCount;
        }

        /// <summary>
        /// Same rules as the collection overload but takes the total directly; a total of 0 falls
        /// into the first branch and returns 0.
        /// </summary>
        public int GetPageCount(int totalCount, int currentPage)
        {
            if (totalCount < this._pageCount)
            {
                return totalCount;
            }

            int totalPage = GetTotalPage(totalCount);

            if (currentPage < totalPage - 1)
            {
                return this._pageCount;
            }

            return totalCount - currentPage * this._pageCount;
        }
    }
}
