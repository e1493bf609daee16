/*
 * Pages through the inherited key list. A zero-based page number, a page size and a zero-based row
 * combine into the flat index currentPage * pageCount + rowNum, and GetRowInfo returns the key at
 * that index paired with its value from the inherited field mapping. Before reading the list,
 * GetRowInfo runs CheckArgment and then IsOutOfBound, which runs CheckArgment again. Bad arguments
 * therefore throw ArgumentException, and an index at or past the key count throws
 * IndexOutOfRangeException. GetTotalPage rounds the number of pages up.
 */
using System;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;

namespace CaltaFen.ROL.UI.Common.Mapping.Tool
{
    public class KeyValueDicPage : KeyValueDic
    {
        public MappingSource.KeyValue GetRowInfo(int currentPage,int pageCount,int rowNum)
        {
            #region 参数检查

            this.CheckArgment(currentPage, pageCount, rowNum);

            if (this.IsOutOfBound(currentPage, pageCount, rowNum))
            {
                throw new IndexOutOfRangeException();
            }

            #endregion

            if (this._keys == null || this._keys.Count == 0)
            {
                return null;
            }

            // The index is already known to be in range here, so the unchecked variant is enough;
            // page 2, size 10, row 3 gives 23, which is valid only with at least 24 keys.
            int index = this.GetRowIndexNoCheck(currentPage, pageCount, rowNum);

            string key = this._keys[index];

            string value = this._fieldMapping[key];

            return new MappingSource.KeyValue(key,value);
        }

        /// <summary>
        /// Rejects any negative argument and any row number greater than the page size, both with
        /// ArgumentException.
        /// </summary>
        private void CheckArgment(int currentPage, int pageCount, int rowNum)
        {
            if (currentPage < 0 || pageCount < 0 || rowNum < 0)
            {
                throw new ArgumentException("参数有小于0的情况", "currentPage/pageCount/rowNum");
            }

            if (rowNum > pageCount)
            {
                throw new ArgumentException("行号不能大于每页个数","rowNum");
            }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        /// <param name="pageCount">每页数据个数</param>
        /// <returns></returns>
        public int GetTotalPage(int pageCount)
        {
            // A zero page size would divide by zero in the lines below, so it is rejected first.
            if(pageCount==0)
            {
                throw new ArgumentOutOfRangeException("pageCount","不能为0");
            }

            // Rounds up: 25 keys at 10 per page give 2 full pages and a remainder of 5, hence 3;
            // 20 keys give exactly 2.
            int remainder = this._keys.Count % pageCount;

            int result = this._keys.Count / pageCount;
            if (remainder != 0)
            {
                return result + 1;
            }
            return result;
        }

        private int GetRowIndexNoCheck(int currentPage, int pageCount, int rowNum)
        {
            return currentPage * pageCount + rowNum;
        }

        /// <summary>
        /// 根据当前页数，每页个数，行号，获取此数据的在container里面的索引值
        /// </summary>
        /// <param name="currentPage">当前页数</param>
        /// <param name="pageCount">每页个数</param>
        /// <param name="rowNum">行号</param>
        /// <returns></returns>
        public int GetRowIndex(int currentPage, int pageCount, int rowNum)
        {
            // Same arithmetic as GetRowIndexNoCheck but validated first; it does not compare the
            // result with the key count.
            CheckArgment(currentPage, pageCount, rowNum);

            return currentPage * pageCount + rowNum;
        }

        /// <summary>
        /// 判断数据是否越界，对于<paramref name="currentPage"/>页，<paramref name="pageCount"/> 每页数据量，<paramref name="rowNum"/>行号，是否越界
        /// </summary>
        /// <param name="currentPage">当前页数</param>
        /// <param name="pageCount">每页个数</param>
        /// <param name="rowNum">行号</param>
        /// <returns></returns>
        public bool IsOutOfBound(int currentPage, int pageCount, int rowNum)
        {
            CheckArgment(currentPage, pageCount, rowNum);

            int index = currentPage * pageCount + rowNum;

            // An index equal to the key count is already past the end, hence >=.
            return index >= this._keys.Count;
        }
    }
}
