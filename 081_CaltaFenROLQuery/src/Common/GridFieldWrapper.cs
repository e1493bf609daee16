/*
 * Holds a grid of QuerySelectItems placed by RowNum and ColNum, together with its row and column
 * counts. The cell at (0,0) packs the row-header title and the column-header title as
 * "rowPart;colPart", and the title getters split it on ';'. Setting HideRows or HideCols deletes
 * those rows or columns from the item array, moves later items back by one and shrinks the count.
 * Hiding index 0 first merges its titles into index 1. These setters change RowNum, ColNum and
 * Title on the item objects themselves, so every holder of those items sees the changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.Query.Common
{
    public class GridFieldWrapper
    {
        public int RowCount { get; private set; }
        public int ColCount { get; private set; }

        /// <summary>
        /// The working item array; the hide setters replace it with shorter arrays.
        /// </summary>
        public QuerySelectItem[] _allItems { get; private set; }

        private List<int> _hideRows;
        public List<int> HideRows
        {
            set {
                _hideRows = value;
                // Works from the end of the list, so the list must be in ascending order. Hiding
                // {1,3} in 5 rows removes row 3 first (row 4 becomes 3), then row 1 (rows 2 and 3
                // become 1 and 2), which leaves RowCount 3.
                for (int i = _hideRows.Count - 1; i >= 0; i--)
                {
                    IEnumerable<QuerySelectItem> curRowItems = _allItems.Where(s => s.RowNum == _hideRows[i]);
                    // Before row 0 goes, each of its cell titles is carried down into row 1. If
                    // row 0's cell is "A;B" and row 1's is "C", row 1 becomes "C;B"; a title
                    // without ';' replaces row 1's title outright. ElementAt(j) assumes both rows
                    // hold ColCount items in column order.
                    if (_hideRows[i] == 0 && this.RowCount>1)
                    {
                        IEnumerable<QuerySelectItem> nextRowItems = _allItems.Where(s => s.RowNum == _hideRows[i] + 1);
                        for (int j = 0; j < ColCount; j++)
                        {
                            string[] strs = curRowItems.ElementAt(j).Title.Split(';');
                            nextRowItems.ElementAt(j).Title = strs.Length > 1 
                                ? string.Format("{0};{1}", nextRowItems.ElementAt(j).Title, strs[1]) 
                                : string.Format("{0}", strs[0]);
                        }
                    }
                    // The Where above is lazy and reads _allItems as it was before this line, so
                    // curRowItems still yields the removed row's items here.
                    _allItems = _allItems.Except(curRowItems).ToArray();
                    foreach (QuerySelectItem item in _allItems.Where(s => s.RowNum > _hideRows[i]))
                    {
                        item.RowNum -= 1;
                    }
                    RowCount -= 1;
                }
            }
        }
        private List<int> _hideCols;
        public List<int> HideCols
        {
            set {
                _hideCols = value;
                // Same right-to-left removal as HideRows, so the column list must also be
                // ascending.
                for (int i = _hideCols.Count-1; i >=0 ; i--)
                {
                    IEnumerable<QuerySelectItem> curColItems = _allItems.Where(s=>s.ColNum==_hideCols[i]);
                    // Column 0's titles are carried into column 1, keeping the row part in front:
                    // "A;B" at (0,0) and "C" at (0,1) give "A;C". A title without ';' replaces
                    // column 1's title outright.
                    if (_hideCols[i]==0 && ColCount > 1)
                    {
                        IEnumerable<QuerySelectItem> nextColItems = _allItems.Where(s => s.ColNum == _hideCols[i] + 1);
                        for (int j = 0; j < RowCount; j++)
                        {
                            string[] strs = curColItems.ElementAt(j).Title.Split(';');
                            nextColItems.ElementAt(j).Title = strs.Length > 1 
                                ? string.Format("{0};{1}", strs[0], nextColItems.ElementAt(j).Title) 
                                : string.Format("{0}", strs[0]);
                        }
                    }
                    _allItems = _allItems.Except(curColItems).ToArray();
                    foreach (QuerySelectItem item in _allItems.Where(s=>s.ColNum>_hideCols[i]))
                    {
                        item.ColNum -= 1;
                    }
                    ColCount -= 1;
                }
            }
        }

        public GridFieldWrapper(int rowCount, int colCount, QuerySelectItem[] items)
        {
            this.RowCount = rowCount;
            this.ColCount = colCount;
            this._allItems = items;
        }
        /// <summary>
        /// Linear scan that returns the first item at the given position, or null when none matches
        /// or the array is unset.
        /// </summary>
        public QuerySelectItem GetField(int row, int col)
        {
            if (this._allItems != null)
            {
                foreach (QuerySelectItem item in this._allItems)
                {
                    if (item.RowNum == row && item.ColNum == col)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Get a copy of the item that denotes the title of a row, if row is 0, the title is taken from (row:0,col:0)
        /// </summary>
        public QuerySelectItem GetRowTitleSelectItem(int row)
        {
            QuerySelectItem selItem;
            selItem = this.GetField(row, 0);
            if (selItem != null)
            {
                selItem = selItem.Clone();
                if (row == 0)
                {
                    // "A;B" yields "A", the row-header part of the shared corner title; a title
                    // without ';' is kept whole.
                    selItem.Title = selItem.Title.Split(new char[] { ';' })[0];
                }
            }
            return selItem;
        }
        /// <summary>
        /// Returns a clone, so the caller's changes do not reach the grid. For column 0 the title
        /// becomes the part after ';'.
        /// </summary>
        public QuerySelectItem GetColTitleSelectItem(int col)
        {
            QuerySelectItem selItem;
            selItem = this.GetField(0, col);
            if (selItem != null)
            {
                selItem = selItem.Clone();
                if (col == 0)
                {
                    // Needs a corner title that contains ';'; without one, index 1 does not exist
                    // and Split(...)[1] throws.
                    selItem.Title = selItem.Title.Split(new char[] { ';' })[1];
                }
            }
            return selItem;
        }
        public QuerySelectItem[] GetAllRowTitleSelectItems()
        {
            QuerySelectItem[] rowTitles = new QuerySelectItem[RowCount];
            for (int i = 0; i < RowCount; i++)
            {
                rowTitles[i] = this.GetRowTitleSelectItem(i);
            }
            return rowTitles;
        }

        public QuerySelectItem[] GetAllColTitleSelectItems()
        {
            QuerySelectItem[] colTitles = new QuerySelectItem[ColCount];
            for (int i = 0; i < ColCount; i++)
            {
                colTitles[i] = this.GetColTitleSelectItem(i);
            }
            return colTitles;
        }

        /// <summary>
        /// The result is indexed by ColNum, so cells with no item stay null, and an item whose
        /// ColNum is at least ColCount makes the write throw.
        /// </summary>
        public QuerySelectItem[] GetRowSelectItems(int row)
        {
            QuerySelectItem[] items = new QuerySelectItem[this.ColCount];
            foreach (QuerySelectItem item in this._allItems)
            {
                if (item.RowNum == row)
                {
                    items[item.ColNum] = item;
                }
            }
            return items;
        }
        public QuerySelectItem[] GetColSelectItems(int col)
        {
            QuerySelectItem[] items = new QuerySelectItem[this.RowCount];
            foreach (QuerySelectItem item in this._allItems)
            {
                if (item.ColNum == col)
                {
                    items[item.RowNum] = item;
                }
            }
            return items;
        }
        public string GetGridFieldRowTitle(int row)
        {
            // The corner cell gives the part before ';'; other rows give their whole title, and a
            // missing cell gives an empty string.
            if (row == 0)
            {
                QuerySelectItem item = this.GetField(row, 0);
                if (item != null && !string.IsNullOrEmpty(item.Title))
                {
                    string[] titles = item.Title.Split(';');
                    return titles[0];
                }
            }
            else
            {
                QuerySelectItem item = this.GetField(row, 0);
                if (item != null)
                {
                    return item.Title;
                }
            }
            return string.Empty;
        }
        public string GetGridFieldColTitle(int col)
        {
            if (col == 0)
            {
                QuerySelectItem item = this.GetField(0, col);
                if (item != null && !string.IsNullOrEmpty(item.Title))
                {
                    string[] titles = item.Title.Split(';');
                    // Only a corner title with a second part gives a column title; "A" alone gives
                    // an empty string.
                    if (titles.Length > 1)
                    {
                        return titles[1];
                    }
                }
            }
            else
            {
                QuerySelectItem item = this.GetField(0, col);
                if (item != null)
                {
                    return item.Title;
                }
            }
            return string.Empty;
        }
        public QuerySelectItem[] GetAllSelectItems()
        {
            // Returns the internal array itself, not a copy.
            return this._allItems;
        }

        public QuerySelectItem GetById(int id)
        {
            // Unlike GetField, this does not check for a null array before scanning.
            foreach(QuerySelectItem item in this._allItems)
            {
                if (item.ID == id)
                {
                    return item;
                }
            }
            return null;
        }
        
    }
}
