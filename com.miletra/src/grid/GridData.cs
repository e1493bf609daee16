/*
 * Keeps a table of cells that are created on first use, along with each column's width and
 * visibility, each row's height and visibility, rectangular merge regions, and runtime objects
 * attached to cell positions. Inserting or deleting rows or columns keeps the parallel lists, the
 * merge rectangles and the attached objects aligned. Duplication works by inserting blank rows or
 * columns first and then filling them with clones of the saved band. Every cell read stamps the
 * cell with its current coordinates and merge bounds. The whole object, except the attached
 * objects, round-trips through BinaryFormatter as bytes, Base64 text or a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace com.miletra.grid
{
    /// <summary>
    /// 表格数据：ColCount 列 × RowCount 行的单元格（下标自 0 起，第 0 行、第 0 列为表头），
    /// 列宽、行高、可见性、合并区域与锁定的表头行列。以字节或 Base64 文本保存与读回。
    /// 单元格在第一次取用时建立。
    /// </summary>
    [Serializable]
    public class GridData
    {
        /// <summary>
        /// Width given to every column that insertCol creates, including the columns created
        /// through the ColCount setter.
        /// </summary>
        private const int DefaultColWidth = 80;
        /// <summary>
        /// Height given to every row that insertRow creates, including the rows created through the
        /// RowCount setter.
        /// </summary>
        private const int DefaultRowHeight = 20;

        /// <summary>
        /// Every inner list always holds exactly _colCount entries, and an entry stays null until
        /// getCell or setCellData creates it.
        /// </summary>
        private readonly List<List<GridCell>> _rows = new List<List<GridCell>>();
        /// <summary>
        /// _colWidths and _colVisible always have _colCount entries, and _rowHeights and
        /// _rowVisible always have _rows.Count entries; every insert and delete method changes them
        /// together.
        /// </summary>
        private readonly List<int> _colWidths = new List<int>();
        private readonly List<int> _rowHeights = new List<int>();
        private readonly List<bool> _colVisible = new List<bool>();
        private readonly List<bool> _rowVisible = new List<bool>();
        /// <summary>
        /// Inclusive rectangles; mergeCells first removes any rectangle it overlaps, and insert and
        /// delete methods adjust them in place.
        /// </summary>
        private readonly List<CellField> _merges = new List<CellField>();
        /// <summary>
        /// Stored separately from the rows because the grid can have columns but no rows, and
        /// NewRow needs the width.
        /// </summary>
        private int _colCount;

        /// <summary>随单元格挂接的运行时对象，不随表格保存。</summary>
        [NonSerialized]
        private Dictionary<long, object> _objs;

        public GridData()
        {
        }

        public GridData(int colCount, int rowCount)
        {
            // Both setters grow the grid from empty, so the rows are created by insertRow with
            // _colCount null cells each.
            ColCount = colCount;
            RowCount = rowCount;
        }

        public int ColCount
        {
            get { return _colCount; }
            set
            {
                // The grid grows or shrinks only at its end; for example, going from 5 to 3 calls
                // deleteCol(3, 2), which drops columns 3 and 4.
                if (value > _colCount)
                    insertCol(_colCount, value - _colCount);
                else if (value < _colCount)
                    deleteCol(value, _colCount - value);
            }
        }

        public int RowCount
        {
            get { return _rows.Count; }
            set
            {
                // The grid grows or shrinks only at its bottom; an equal value changes nothing.
                if (value > _rows.Count)
                    insertRow(_rows.Count, value - _rows.Count);
                else if (value < _rows.Count)
                    deleteRow(value, _rows.Count - value);
            }
        }

        private LabelItems _labels = new LabelItems();

        /// <summary>打印标签。</summary>
        public LabelItems Labels
        {
            get { return _labels; }
            set { _labels = value; }
        }

        /// <summary>锁定（不随滚动）的左侧列数。</summary>
        public int LockTopCol { get; set; }

        /// <summary>锁定（不随滚动）的顶部行数。</summary>
        public int LockTopRow { get; set; }

        /// <summary>显示在左端的第一列（滚动位置）。</summary>
        public int ScrollTopCol { get; set; }

        /// <summary>显示在顶端的第一行（滚动位置）。</summary>
        public int ScrollTopRow { get; set; }

        /// <summary>使用者给表格的分类标记（如区分表格的用途）。</summary>
        public string DataClass { get; set; }

        /// <summary>表格所显示数据的总页数（不分页时为 1）。</summary>
        public int PageCount { get; set; }

        /// <summary>表格控件读取表格时是否把颜色设置的数组反转（控件的颜色字节序与表格相反时）。</summary>
        public bool ReverseColorWhenGet { get; set; }

        /// <summary>最后一个锁定的左侧列，没有锁定的列时为 -1。</summary>
        public int lockTopCol()
        {
            // Converts a count into the index of the last locked column; for example, LockTopCol 2
            // gives 1, and 0 gives -1.
            return LockTopCol - 1;
        }

        /// <summary>最后一个锁定的顶部行，没有锁定的行时为 -1。</summary>
        public int lockTopRow()
        {
            // Converts a count into the index of the last locked row in the same way as
            // lockTopCol.
            return LockTopRow - 1;
        }

        /// <summary>
        /// (col, row) 处的单元格，区域字段填写为其所在的合并区域。
        /// </summary>
        public GridCell getCell(int col, int row)
        {
            // An out-of-range col or row throws from the list indexer; it does not grow the grid.
            GridCell cell = _rows[row][col];
            if (cell == null)
            {
                // Cells are created lazily, so any call to getCell, including a call made only for
                // rendering, leaves a cell object stored at that position.
                cell = new GridCell();
                _rows[row][col] = cell;
            }
            // The coordinates and merge bounds are rewritten on every read, because inserts,
            // deletes and clones can move a stored cell without updating it.
            cell.ColNum = col;
            cell.RowNum = row;
            CellField field = expandCell(col, row);
            cell.CellLeft = field.left;
            cell.CellTop = field.top;
            cell.CellRight = field.right;
            cell.CellBottom = field.bottom;
            return cell;
        }

        /// <summary>
        /// (col, row) 所在合并区域的左上单元格，即显示该区域文本的单元格。
        /// </summary>
        public GridCell getCellEx(int col, int row)
        {
            // For example, with a merge (1,1)-(3,2), getCellEx(2,2) returns the cell at (1,1); an
            // unmerged position returns its own cell.
            CellField field = expandCell(col, row);
            return getCell(field.left, field.top);
        }

        /// <summary>把单元格放回它自己的位置（ColNum, RowNum）</summary>
        public void setCell(GridCell value)
        {
            setCell(value.ColNum, value.RowNum, value);
        }

        public void setCell(int col, int row, GridCell value)
        {
            // Storing null clears the position, and the next getCell then creates a fresh cell.
            _rows[row][col] = value;
            if (value != null)
            {
                value.ColNum = col;
                value.RowNum = row;
            }
        }

        public string getCellData(int col, int row)
        {
            // Unlike setCellData, this read never creates a cell, so an untouched position returns
            // null.
            GridCell cell = _rows[row][col];
            return cell == null ? null : cell.CellData;
        }

        public void setCellData(int col, int row, string data)
        {
            getCell(col, row).CellData = data;
        }

        /// <summary>(col, row) 所在的合并区域；未合并时为该单元格自身。</summary>
        public CellField expandCell(int col, int row)
        {
            // Linear scan that returns the first merge whose contains reports the position.
            foreach (CellField field in _merges)
            {
                if (field.contains(col, row))
                    return new CellField(field.left, field.top, field.right, field.bottom);
            }
            return new CellField(col, row, col, row);
        }

        /// <summary>
        /// 合并区域 (left, top)-(right, bottom)；与之相交的原合并区域先被取消。
        /// </summary>
        public void mergeCells(int left, int top, int right, int bottom)
        {
            // A single-cell rectangle is never stored, so for example mergeCells(2,2,2,2) only
            // removes the merges that overlap (2,2).
            unMergeCells(left, top, right, bottom);
            if (right > left || bottom > top)
                _merges.Add(new CellField(left, top, right, bottom));
        }

        /// <summary>取消与区域 (left, top)-(right, bottom) 相交的所有合并。</summary>
        public void unMergeCells(int left, int top, int right, int bottom)
        {
            // The overlap test counts shared edges; for example, an existing merge at columns 4..6
            // is removed by unmerging columns 1..4.
            _merges.RemoveAll(f => f.left <= right && f.right >= left && f.top <= bottom && f.bottom >= top);
        }

        /// <summary>在第 row 行之前插入 count 行；跨越插入处的合并区域随之变高。</summary>
        public void insertRow(int row, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Each insertion goes in at the same index, so the new rows end up in front of the
                // old row at that index.
                _rows.Insert(row, NewRow());
                _rowHeights.Insert(row, DefaultRowHeight);
                _rowVisible.Insert(row, true);
            }
            foreach (CellField f in _merges)
            {
                // A merge that starts at or below the insertion row moves down, and one that
                // starts above but reaches it grows; for example, rows 2..4 become 3..5 after
                // insertRow(2,1) and 2..6 after insertRow(3,2).
                if (f.top >= row)
                {
                    f.top += count;
                    f.bottom += count;
                }
                else if (f.bottom >= row)
                {
                    f.bottom += count;
                }
            }
            ShiftObjs(row, count, false);
        }

        /// <summary>在第 col 列之前插入 count 列；跨越插入处的合并区域随之变宽。</summary>
        public void insertCol(int col, int count)
        {
            foreach (List<GridCell> cells in _rows)
                cells.InsertRange(col, new GridCell[count]);
            for (int i = 0; i < count; i++)
            {
                _colWidths.Insert(col, DefaultColWidth);
                _colVisible.Insert(col, true);
            }
            // _colCount must be updated here because NewRow reads it.
            _colCount += count;
            foreach (CellField f in _merges)
            {
                if (f.left >= col)
                {
                    f.left += count;
                    f.right += count;
                }
                else if (f.right >= col)
                {
                    f.right += count;
                }
            }
            // Attached objects in column col and beyond move right by count.
            ShiftObjs(col, count, true);
        }

        /// <summary>删除自第 row 行起的 count 行；合并区域随之缩短，只剩一格的合并不再保留。</summary>
        public void deleteRow(int row, int count)
        {
            _rows.RemoveRange(row, count);
            _rowHeights.RemoveRange(row, count);
            _rowVisible.RemoveRange(row, count);
            foreach (CellField f in _merges)
            {
                // Shrink works on an exclusive end, which is why bottom is passed as bottom+1 and
                // 1 is subtracted afterwards; for example, rows 2..5 after deleteRow(3,2) become
                // top 2 and bottom Shrink(6,3,2)-1 = 3.
                f.top = Shrink(f.top, row, count);
                f.bottom = Shrink(f.bottom + 1, row, count) - 1;
            }
            // A merge that lay wholly inside the deleted rows ends with bottom below top (rows
            // 3..4 after deleteRow(3,2) become 3..2) and is dropped, as is a merge left with one
            // cell.
            _merges.RemoveAll(f => f.bottom < f.top || (f.left == f.right && f.top == f.bottom));
            // A negative delta drops the attached objects in the deleted rows and moves the later
            // ones up.
            ShiftObjs(row, -count, false);
        }

        /// <summary>删除自第 col 列起的 count 列；合并区域随之变窄，只剩一格的合并不再保留。</summary>
        public void deleteCol(int col, int count)
        {
            foreach (List<GridCell> cells in _rows)
                cells.RemoveRange(col, count);
            _colWidths.RemoveRange(col, count);
            _colVisible.RemoveRange(col, count);
            _colCount -= count;
            foreach (CellField f in _merges)
            {
                f.left = Shrink(f.left, col, count);
                // Uses the same exclusive-end step as deleteRow, applied to columns.
                f.right = Shrink(f.right + 1, col, count) - 1;
            }
            _merges.RemoveAll(f => f.right < f.left || (f.left == f.right && f.top == f.bottom));
            ShiftObjs(col, -count, true);
        }

        /// <summary>第 col 列是否隐藏（不显示的数据列）。</summary>
        public bool getHideDataCol(int col)
        {
            return !getColVisible(col);
        }

        /// <summary>
        /// 把第 first 到 last 行复制 times 份，依次插在第 destRow 行之前；行高、显示与整个落在这些行中的合并区域一并复制。
        /// </summary>
        public void duplicateRows(int first, int last, int times, int destRow)
        {
            // Nothing is done for a non-positive times or an empty range.
            if (times <= 0 || last < first)
                return;
            int band = last - first + 1;
            List<List<GridCell>> rows = new List<List<GridCell>>();
            List<int> heights = new List<int>();
            List<bool> visible = new List<bool>();
            for (int r = first; r <= last; r++)
            {
                // The row lists are copied before insertRow, which can shift the source rows when
                // destRow is not below first.
                rows.Add(new List<GridCell>(_rows[r]));
                heights.Add(_rowHeights[r]);
                visible.Add(_rowVisible[r]);
            }
            // The rectangles are copied because insertRow changes the stored merges in place; the
            // copies keep the original row numbers that the offset below relies on.
            List<CellField> merges = _merges.FindAll(f => f.top >= first && f.bottom <= last)
                .ConvertAll(f => new CellField(f));
            // For example, with first 2, last 3, times 2 and destRow 4, rows 4..7 are inserted,
            // copy 0 fills 4..5 and copy 1 fills 6..7, and a merge at rows 2..3 is added again as
            // 4..5 and 6..7.
            insertRow(destRow, band * times);
            for (int t = 0; t < times; t++)
            {
                int start = destRow + t * band;
                for (int r = 0; r < band; r++)
                {
                    for (int c = 0; c < _colCount; c++)
                        _rows[start + r][c] = rows[r][c] == null ? null : rows[r][c].Clone();
                    _rowHeights[start + r] = heights[r];
                    _rowVisible[start + r] = visible[r];
                }
                foreach (CellField f in merges)
                    _merges.Add(new CellField(f.left, f.top - first + start, f.right, f.bottom - first + start));
            }
        }

        /// <summary>
        /// 把第 first 到 last 列复制 times 份，依次插在第 destCol 列之前；列宽、显示与整个落在这些列中的合并区域一并复制。
        /// </summary>
        public void duplicateCols(int first, int last, int times, int destCol)
        {
            if (times <= 0 || last < first)
                return;
            int band = last - first + 1;
            List<List<GridCell>> cols = new List<List<GridCell>>();
            foreach (List<GridCell> cells in _rows)
                cols.Add(cells.GetRange(first, band));
            // GetRange returns new lists, so these saved values are not affected when insertCol
            // later shifts the stored columns.
            List<int> widths = _colWidths.GetRange(first, band);
            List<bool> visible = _colVisible.GetRange(first, band);
            List<CellField> merges = _merges.FindAll(f => f.left >= first && f.right <= last)
                .ConvertAll(f => new CellField(f));
            // Uses the same insert-then-fill order as duplicateRows, with the offset applied to
            // columns.
            insertCol(destCol, band * times);
            for (int t = 0; t < times; t++)
            {
                int start = destCol + t * band;
                for (int c = 0; c < band; c++)
                {
                    for (int r = 0; r < _rows.Count; r++)
                        _rows[r][start + c] = cols[r][c] == null ? null : cols[r][c].Clone();
                    _colWidths[start + c] = widths[c];
                    _colVisible[start + c] = visible[c];
                }
                foreach (CellField f in merges)
                    _merges.Add(new CellField(f.left - first + start, f.top, f.right - first + start, f.bottom));
            }
        }

        public int getColWidths(int col)
        {
            return _colWidths[col];
        }

        public void setColWidths(int col, int width)
        {
            _colWidths[col] = width;
        }

        public int getRowHeights(int row)
        {
            return _rowHeights[row];
        }

        public void setRowHeights(int row, int height)
        {
            _rowHeights[row] = height;
        }

        public bool getColVisible(int col)
        {
            return _colVisible[col];
        }

        public void setColVisible(int col, bool visible)
        {
            _colVisible[col] = visible;
        }

        public bool getRowVisible(int row)
        {
            return _rowVisible[row];
        }

        public void setRowVisible(int row, bool visible)
        {
            _rowVisible[row] = visible;
        }

        /// <summary>在 (col, row) 上挂接一个运行时对象（不随表格保存）。</summary>
        public void setObj(int col, int row, object obj)
        {
            // Created on first use; after bytesToGrid the field is null because it is not
            // serialized, and getObj still returns null in that case.
            if (_objs == null)
                _objs = new Dictionary<long, object>();
            _objs[Key(col, row)] = obj;
        }

        public object getObj(int col, int row)
        {
            object obj;
            if (_objs != null && _objs.TryGetValue(Key(col, row), out obj))
                return obj;
            return null;
        }

        public static byte[] gridToBytes(GridData grid)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Serializes the whole object graph, including the cells and Labels, but not
                // _objs.
                new BinaryFormatter().Serialize(stream, grid);
                return stream.ToArray();
            }
        }

        public static GridData bytesToGrid(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                // Throws when the bytes do not deserialize to a GridData.
                return (GridData)new BinaryFormatter().Deserialize(stream);
            }
        }

        /// <summary>把表格以 gridToBytes 的形式存入文件（dat 文件），已有的文件被覆盖。</summary>
        public void saveToFile(string fileName)
        {
            File.WriteAllBytes(fileName, gridToBytes(this));
        }

        public static string gridToBase64(GridData grid)
        {
            return Convert.ToBase64String(gridToBytes(grid));
        }

        public static GridData base64ToGrid(string text)
        {
            // Invalid Base64 text throws a FormatException before any deserialization takes place.
            return bytesToGrid(Convert.FromBase64String(text));
        }

        private List<GridCell> NewRow()
        {
            // A new row holds _colCount null cells.
            return new List<GridCell>(new GridCell[_colCount]);
        }

        /// <summary>删除 [start, start + count) 之后，原下标 index 的新下标（被删的落到 start）。</summary>
        private static int Shrink(int index, int start, int count)
        {
            // Positions at or after the end of the deleted range move back by count, positions
            // inside it collapse to start, and positions before it stay where they are; for
            // example, with start 3 and count 2, index 6 gives 4, index 4 gives 3 and index 2
            // gives 2.
            if (index >= start + count)
                return index - count;
            if (index > start)
                return start;
            return index;
        }

        private static long Key(int col, int row)
        {
            // The row goes in the upper 32 bits and the column, as unsigned, in the lower 32 bits,
            // so a column value cannot spill into the row; for example, (3, 2) gives
            // 0x0000000200000003.
            return ((long)row << 32) | (uint)col;
        }

        /// <summary>插入或删除行（列）后移动挂接对象；delta 为负时删除范围内的对象一并去掉。</summary>
        private void ShiftObjs(int start, int delta, bool cols)
        {
            if (_objs == null || _objs.Count == 0)
                return;
            Dictionary<long, object> moved = new Dictionary<long, object>();
            foreach (KeyValuePair<long, object> pair in _objs)
            {
                // Unpacks the key in the reverse order to Key.
                int col = (int)(pair.Key & 0xFFFFFFFF);
                int row = (int)(pair.Key >> 32);
                int index = cols ? col : row;
                if (index >= start)
                {
                    // For a delete, an index in [start, start - delta) belongs to a removed row or
                    // column and is dropped; for example, with start 3 and delta -2, indices 3 and
                    // 4 are dropped and 5 becomes 3.
                    if (delta < 0 && index < start - delta)
                        continue;
                    index += delta;
                }
                moved[cols ? Key(index, row) : Key(col, index)] = pair.Value;
            }
            // A new dictionary is built because keys cannot be changed while the old one is being
            // enumerated.
            _objs = moved;
        }
    }
}
