/*
 * Stores loaded cells sparsely, as a dictionary of rows that each hold a dictionary of columns,
 * and answers lookups by column index, by header name, or by a key built from several columns.
 * Cells on row 0 are taken as the header: their text maps to their column index. RowCount and
 * ColCount track the largest indices added. A row-key index is built lazily by GetRowDatasByKey
 * and dropped whenever a cell is added or everything is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.ParamIO.TextManager
{
    /// <summary>
    /// 单元格内容类
    /// </summary>
    public class TextCell
    {
        public string Data { get; set; }

        public int Col { get; set; }

        public int Row { get; set; }
    }

    internal class TextRowList
    {
        /// <summary>
        /// Only cells that were added are present; a missing column yields null from GetItem.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, TextCell> items = new System.Collections.Generic.Dictionary<int, TextCell>();

        public TextCell GetItem(int col)
        {
            TextCell tret;
            // TryGetValue leaves tret null when the column is absent, which callers treat as an
            // empty cell.
            items.TryGetValue(col, out tret);
            return tret;
        }

        public void AddItem(int col, TextCell link)
        {
            // Adding at an existing column replaces the earlier cell.
            items[col] = link;
        }

        public void clear()
        {
            items.Clear();
        }
    }

    public class TextRowManager
    {
        private Dictionary<String, int> _colInfos = new Dictionary<string, int>();  // key:字段，Value:索引

        private System.Collections.Generic.Dictionary<Int32, TextRowList> rowCols = new System.Collections.Generic.Dictionary<int, TextRowList>();

        private System.Collections.Generic.Dictionary<string, int> _rowInfos = new System.Collections.Generic.Dictionary<string, int>(); // 行关键字查找优化

        private System.Collections.Generic.List<string> _rowKeyCols = null; // key columns the row index was built from

        public int RowCount { get; set; }

        public int ColCount { get; set; }

        public void AddItem(int col, int row, TextCell link)
        {
            // Header text is registered only for row 0, and the first column using a given text
            // wins over later duplicates.
            if (row == 0 && !_colInfos.ContainsKey(link.Data))
            {
                _colInfos.Add(link.Data, col);
            }
            // Both counters hold the largest index seen, not a count: cells up to row 3 and column
            // 2 leave RowCount 3 and ColCount 2.
            if (RowCount < row) RowCount = row;
            if (ColCount < col) ColCount = col;
            // Any new cell invalidates the cached key columns, so the next key lookup rebuilds the
            // row index.
            _rowKeyCols = null;
            CaltaFen.ROL.ParamIO.TextManager.TextRowList rowc;
            rowCols.TryGetValue(row, out rowc);
            if (rowc == null)
            {
                rowc = new CaltaFen.ROL.ParamIO.TextManager.TextRowList();
                rowCols.Add(row, rowc);
            }
            rowc.AddItem(col, link);
            rowCols[row] = rowc;
        }

        public TextCell GetItem(int col, int row)
        {
            TextCell tret = null;
            TextRowList rowc;
            rowCols.TryGetValue(row, out rowc);
            if (rowc != null)
            {
                tret = rowc.GetItem(col);
            }
            return tret;
        }

        /// <summary>
        /// 取得表格数据
        /// </summary>
        public TextCell GetItem(string colKey, int row)
        {
            // Header names match exactly and case-sensitively; an unknown name yields null.
            if (!_colInfos.ContainsKey(colKey))
            {
                return null;
            }
            int colIndex = _colInfos[colKey];
            return this.GetItem(colIndex, row);
        }


        /// <summary>
        /// 构建行关键字查找
        /// </summary>
        public void BuildRowKey(System.Collections.Generic.List<string> colNames)
        {
            _rowInfos.Clear();
            // The names are copied so later changes to the caller's list do not affect the cache
            // comparison.
            _rowKeyCols = new List<string>(colNames);

            System.Collections.Generic.List<int> colIndexs = new List<int>();
            foreach (var item in colNames)
            {
                // A name missing from the header maps to -1, which adds an empty string to every
                // key unless a cell was stored at column -1.
                colIndexs.Add(this.GetColIndex(item));
            }

            string tempValue = "";
            // Row 0 is skipped as the header; rows 1 through RowCount are keyed.
            for (int i = 1; i <= this.RowCount; i++)
            {
                tempValue = "";

                foreach (int index in colIndexs)
                {
                    // Values are concatenated with no separator, so "A"+"BC" and "AB"+"C" produce
                    // the same key "ABC".
                    tempValue += this.GetCell(index, i);
                }
                // When several rows share a key, the first, lowest-numbered row is kept.
                if (!_rowInfos.ContainsKey(tempValue))
                {
                    _rowInfos.Add(tempValue, i);
                }
            }
        }

        /// <summary>
        /// 通过Key获取数据
        /// 用于多列拼接的Key
        /// </summary>
        public System.Collections.Generic.List<string> GetRowDatasByKey(System.Collections.Generic.List<string> colNames, string rowkey)
        {
            System.Collections.Generic.List<string> orderRowValues;
            //检查关键字段数量是否一致
            if (_rowKeyCols == null || !_rowKeyCols.SequenceEqual(colNames))
            {
                // The index is rebuilt when no cache exists or when the names differ in content or
                // order.
                this.BuildRowKey(colNames);
            }

            int row = 0;
            // A missing key returns an empty list rather than null; row 0 can never match because
            // the index starts at row 1.
            if (_rowInfos.TryGetValue(rowkey, out row))
            {
                return this.GetRowDatas(row);
            }
            else
            {
                orderRowValues = new System.Collections.Generic.List<string>();
            }
            return orderRowValues;
        }

        public System.Collections.Generic.List<string> GetRowDatas(int row)
        {
            System.Collections.Generic.List<string> rowvals = new System.Collections.Generic.List<string>();
            // Covers columns 0 through ColCount; missing cells are padded with "" so later
            // values keep their positions.
            for (int i = 0; i <= ColCount; i++)
            {
                TextCell col = GetItem(i, row);
                rowvals.Add(col != null ? col.Data : "");
            }
            return rowvals;
        }

        public string GetCell(int col, int row)
        {
            TextCell ttext = this.GetItem(col, row);
            if (ttext == null) return "";
            return ttext.Data;
        }


        public string GetCell(string colKey, int row)
        {
            TextCell ttext = this.GetItem(colKey.ToUpper(), row);
            if (ttext == null) return "";
            return ttext.Data;
        }


        /// <summary>
        /// 清空系统
        /// </summary>
        public void clearAll()
        {
            // The counters and the key cache are reset as well, so the next load starts from index
            // zero with no stale header or key entries.
            rowCols.Clear();
            _colInfos.Clear();
            _rowInfos.Clear();
            _rowKeyCols = null;
            RowCount = 0;
            ColCount = 0;
        }

        private int GetColIndex(string colKey)
        {
            // Returns -1 for an unknown name, which BuildRowKey passes on to GetCell.
            if (!_colInfos.ContainsKey(colKey))
            {
                return -1;
            }
            int colIndex = _colInfos[colKey];
            return colIndex;
        }


    }
}
