/*
 * Indexes one form's data links for the expression engine. The constructor fills a coordinate
 * dictionary keyed by column and row packed into one long, and the queries either answer from it
 * or scan the full link list. AddToParseSearch builds an upper-cased name index in which codes
 * outrank titles, and a name shared by different fields maps to null.
 */
using System.Collections.Generic;
using com.miletra.lists;

namespace CaltaFen.ROL.Definitions.Expression
{
    /// <summary>
    /// 表达式引擎分析用的表单缓存：表单的数据链接按行列坐标检索，
    /// 以及表单内可按名称解析的指标。
    /// </summary>
    public class FormCacheBase
    {
        /// <summary>
        /// 表单中的全部数据链接
        /// </summary>
        protected readonly IList<DataLinkDefine> _dataLinks;

        /// <summary>
        /// 列号、行号到数据链接的检索
        /// </summary>
        private readonly Dictionary<long, DataLinkDefine> _coordSearch;

        /// <summary>
        /// 指标代码、标题（大写）到指标的检索；值为null表示有歧义
        /// </summary>
        private readonly Dictionary<string, FieldDefine> _parseSearch = new Dictionary<string, FieldDefine>();

        /// <summary>
        /// 由指标代码登记的检索键
        /// </summary>
        private readonly HashSet<string> _codeKeys = new HashSet<string>();

        public FormCacheBase(FormDefine formDefine, IList<DataLinkDefine> dataLinks)
        {
            FormDefine = formDefine;
            // A null link list becomes an empty one, so every query works on an empty form.
            _dataLinks = dataLinks ?? new List<DataLinkDefine>();
            _coordSearch = new Dictionary<long, DataLinkDefine>(_dataLinks.Count);
            foreach (DataLinkDefine dataLink in _dataLinks)
            {
                long key = CoordKey(dataLink.ColNum, dataLink.RowNum);
                // For duplicate coordinates, the first link wins here. The others stay in
                // _dataLinks, so they show up in DataLinks, GetDataRows, GetDataCols and
                // GetDataLinksByRegion, but not in Find or GetJoinDataColRows.
                if (!_coordSearch.ContainsKey(key))
                {
                    _coordSearch.Add(key, dataLink);
                }
            }
        }

        private static long CoordKey(int colNum, int rowNum)
        {
            // The column goes in the high 32 bits and the row's bits in the low 32. The uint cast
            // stops a negative row's sign from spilling into the column. Example: column 2, row 5
            // gives 8589934597.
            return ((long)colNum << 32) | (uint)rowNum;
        }

        /// <summary>
        /// 表单定义
        /// </summary>
        public FormDefine FormDefine
        {
            get;
            private set;
        }

        /// <summary>
        /// 表单中的全部数据链接
        /// </summary>
        public IEnumerable<DataLinkDefine> DataLinks
        {
            get { return _dataLinks; }
        }

        /// <summary>
        /// 按列号、行号查找数据链接，找不到返回null
        /// </summary>
        public DataLinkDefine Find(int colNum, int rowNum)
        {
            DataLinkDefine dataLink;
            _coordSearch.TryGetValue(CoordKey(colNum, rowNum), out dataLink);
            return dataLink;
        }

        /// <summary>
        /// 按行列序列出全部数据链接的坐标：cols与rows一一对应
        /// </summary>
        public void GetJoinDataColRows(IntList cols, IntList rows)
        {
            // Sorts by row, then column. For example, links at (col,row) (3,1), (1,2) and (2,1)
            // append cols 2,3,1 and rows 1,1,2. The given lists are appended to, never cleared.
            List<DataLinkDefine> sorted = new List<DataLinkDefine>(_coordSearch.Values);
            sorted.Sort((a, b) => a.RowNum != b.RowNum ? a.RowNum.CompareTo(b.RowNum) : a.ColNum.CompareTo(b.ColNum));
            foreach (DataLinkDefine dataLink in sorted)
            {
                cols.Add(dataLink.ColNum);
                rows.Add(dataLink.RowNum);
            }
        }

        /// <summary>
        /// 指定列上有数据链接的行号（升序）
        /// </summary>
        public IntList GetDataRows(int colCoord)
        {
            // The sorted set both orders the rows and drops repeats.
            SortedSet<int> rows = new SortedSet<int>();
            foreach (DataLinkDefine dataLink in _dataLinks)
            {
                if (dataLink.ColNum == colCoord)
                {
                    rows.Add(dataLink.RowNum);
                }
            }
            return new IntList(rows);
        }

        /// <summary>
        /// 指定行上有数据链接的列号（升序）
        /// </summary>
        public IntList GetDataCols(int rowCoord)
        {
            SortedSet<int> cols = new SortedSet<int>();
            foreach (DataLinkDefine dataLink in _dataLinks)
            {
                if (dataLink.RowNum == rowCoord)
                {
                    cols.Add(dataLink.ColNum);
                }
            }
            return new IntList(cols);
        }

        /// <summary>
        /// 按数据区域分组的数据链接
        /// </summary>
        public Dictionary<int, List<DataLinkDefine>> GetDataLinksByRegion()
        {
            // Within each region, links keep the order of _dataLinks.
            Dictionary<int, List<DataLinkDefine>> result = new Dictionary<int, List<DataLinkDefine>>();
            foreach (DataLinkDefine dataLink in _dataLinks)
            {
                List<DataLinkDefine> links;
                if (!result.TryGetValue(dataLink.DataRegionID, out links))
                {
                    links = new List<DataLinkDefine>();
                    result.Add(dataLink.DataRegionID, links);
                }
                links.Add(dataLink);
            }
            return result;
        }

        /// <summary>
        /// 把简单引用指标的数据链接所引用的指标加入表单的名称检索（代码和标题）
        /// </summary>
        public void AddToParseSearch(FieldDefine field)
        {
            // The code goes in before the title, so for one field the code rules apply first.
            AddToParseSearch(field.Code, field, true);
            AddToParseSearch(field.Title, field, false);
        }

        /// <summary>
        /// 代码优先于标题：标题不覆盖已登记的代码，代码覆盖只由标题登记的键
        /// </summary>
        private void AddToParseSearch(string searchKey, FieldDefine field, bool isCode)
        {
            if (string.IsNullOrEmpty(searchKey))
            {
                return;
            }
            searchKey = searchKey.ToUpper();
            FieldDefine exists;
            // A key already held by a code is never changed by a title, while a different field's
            // code makes it ambiguous. Example: A and B both coded X gives null, but B only titled
            // X leaves A.
            if (_codeKeys.Contains(searchKey))
            {
                if (isCode && IsOtherField(searchKey, field))
                {
                    _parseSearch[searchKey] = null;
                }
                return;
            }
            // A code replaces a title-only entry, even one already marked ambiguous.
            if (isCode)
            {
                _codeKeys.Add(searchKey);
                _parseSearch[searchKey] = field;
                return;
            }
            // For titles the first field wins and a different field makes the key null. Once null,
            // the key stays null for any later title.
            if (!_parseSearch.TryGetValue(searchKey, out exists))
            {
                _parseSearch[searchKey] = field;
            }
            else if (exists != null && !ReferenceEquals(exists, field))
            {
                _parseSearch[searchKey] = null;
            }
        }

        private bool IsOtherField(string searchKey, FieldDefine field)
        {
            // The entry always exists, because every key in _codeKeys was put into _parseSearch at
            // the same time.
            FieldDefine exists = _parseSearch[searchKey];
            return exists != null && !ReferenceEquals(exists, field);
        }

        /// <summary>
        /// 在表单中按指标代码或标题搜索指标（不区分大小写）
        /// </summary>
        /// <returns>true，如果找到了；有歧义时fieldDefine为null</returns>
        public bool ParseSearchField(string fieldSign, out FieldDefine fieldDefine)
        {
            fieldDefine = null;
            if (string.IsNullOrEmpty(fieldSign))
            {
                return false;
            }
            // The upper-casing matches AddToParseSearch, so stored keys and queries are compared
            // in the same form.
            return _parseSearch.TryGetValue(fieldSign.ToUpper(), out fieldDefine);
        }
    }
}
