/*
 * Splits a multi-dimensional table into row and column axes, and moves dimensions between the row
 * headers and column headers of a GridData grid. The constructor records each dimension's size and
 * its span, which is the product of the sizes of all later dimensions, so a flat index reads as
 * mixed-radix digits. GetIdxMatrixFormRow uses those spans to place each flat index in a
 * row/column matrix. TruncGridFromCol and TruncGridFromRow widen the grid block by block, copy
 * data into the new cells, rebuild the header labels and delete the emptied rows or columns. All
 * three methods append the chosen dimensions to the shared _rows and _cols fields, which nothing
 * here clears, so selections from earlier calls on the same instance stay in effect.
 */
using System;
using System.Collections.Generic;
using com.miletra.grid;

namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// 矩阵矩阵变换。
    /// </summary>
    public class MatrixTrunc
    {
        /// <summary>
        /// One dimension of the table: Count is its number of values, Index is its position in the
        /// constructor's list, and Span is how many consecutive flat positions share one value of
        /// it.
        /// </summary>
        internal class Dimesion
        {
            public int Count;
            public int Span;
            public int Index;
        }

        /// <summary>
        /// Holds every dimension in the order the constructor received them, including those not
        /// yet assigned to an axis.
        /// </summary>
        internal List<Dimesion> AllDimesion
        {
            get { return _allDimsionList; }
        }
        
        /// <summary>
        /// Dimensions chosen for the row and column axes, in the order their indexes were given;
        /// the methods process them in that order, and the Dimesion objects are shared with
        /// _allDimsionList.
        /// </summary>
        List<Dimesion> _rows = new List<Dimesion>();
        List<Dimesion> _cols = new List<Dimesion>();
        List<Dimesion> _allDimsionList = new List<Dimesion>();

		/// <summary>
		/// 初始化。
		/// </summary>
		/// <param name="dimesionList">每个维度的列表个数。</param>
        public MatrixTrunc(IEnumerable<int> dimesionList)
        {
            // Index follows enumeration order, so it is the dimension's position in the input
            // sequence.
            int index = 0;
            foreach (int item in dimesionList)
            {
                _allDimsionList.Add(new Dimesion { Count = item, Index = index++ });
            }

            // Spans are built backwards from the last dimension: for counts 2, 3, 4 the spans are
            // 12, 4, 1, so a flat index m has digit (m / Span) % Count in each dimension.
            int span = 1;
            for (int i = _allDimsionList.Count - 1; i >= 0; i--)
            {
                _allDimsionList[i].Span = span;
                span = _allDimsionList[i].Count * span;
            }
        }

		/// <summary>
		/// 获取矩阵与行坐标矩阵转换。
		/// </summary>
		/// <param name="rowIdxs">行维度坐标</param>
		/// <param name="colIdxs">列维度坐标</param>
		/// <returns>矩阵。</returns>
		/// <remarks>例如：矩阵：a11, a12, a13, a14, a21, a22, a23, a24, a31,a32, a33, a34, a41, a42, a43, a44，其行维度有两维，列维度有一维，
		/// 则转换后后的新矩阵为：a11, a21, a31, a41, a12, a22, a32, a42, a13, a23, a33, a43, a14, a24, a34, a44。
		/// 新矩阵是坐标矩阵的每一行是行坐标的值，列坐标是列坐标的值。</remarks>
        public int[,] GetIdxMatrixFormRow(IEnumerable<int> rowIdxs, IEnumerable<int> colIdxs)
        {
            // Each index must be a valid position in _allDimsionList; the same Dimesion object is
            // added, not a copy.
            if (rowIdxs != null)
            {
                foreach (int item in rowIdxs)
                {
                    _rows.Add(_allDimsionList[item]);
                }
            }

            if (colIdxs != null)
            {
                foreach (int item in colIdxs)
                {
                    _cols.Add(_allDimsionList[item]);
                }
            }

            // With no dimensions on an axis, the product stays 1, giving a single row or column.
            int rowCount = 1;
            int colCount = 1;
            foreach (Dimesion item in _rows)
            {
                rowCount *= item.Count;
            }

            foreach (Dimesion item in _cols)
            {
                colCount *= item.Count;
            }

            int[,] result = new int[rowCount, colCount];

            // Each flat index m is peeled one row dimension at a time: row gathers that
            // dimension's digit in mixed radix (the previous row times Count, plus the digit), and
            // col is the index with that digit removed. Take counts 2, 3, 4 with row dimensions 0
            // and 1 and column dimension 2. Then m = 17 gives row 1 and col 5 after the first
            // step, and row 1*3+1 = 4 and col 1 after the second, so result[4, 1] = 17.
            for (int m = 0; m < rowCount * colCount; m++)
            {
                int tmpRowIdx = m;
                int tmpColIdx = 0;
                // With no row dimensions this loop never runs, and every entry stays 0.
                for (int n = 0; n < _rows.Count; n++)
                {
                    Dimesion dim = _rows[n];

                    int row = (tmpRowIdx / dim.Span) % dim.Count + tmpColIdx * dim.Count;
                    int col = tmpRowIdx / (dim.Span * dim.Count) * dim.Span + tmpRowIdx % dim.Span;

                    // Row and col are final only after the last row dimension; the column
                    // dimensions set colCount but take no part in placement.
                    if (n == _rows.Count - 1)
                    {
                        result[row, col] = m;
                    }

                    tmpRowIdx = col;
                    tmpColIdx = row;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns 0 for the first and the last row dimension; otherwise returns the Count of the
        /// row dimension after rowIdx.
        /// </summary>
        private int GetCount(int rowIdx)
        {
            if (rowIdx == 0) { return 0; }
            if (rowIdx == _rows.Count - 1) { return 0; }

            return _rows[rowIdx + 1].Count;
        }

        /// <summary>
        /// 从列截取GridView。
        /// </summary>
        /// <param name="gridData">GridData。</param>
        /// <param name="rowOffset">行坐标偏移量。</param>
        /// <param name="colOffset">列坐标偏移量。</param>
        /// <param name="rowStart">行数据开始坐标位置。</param>
        /// <param name="colStart">列数据开始坐标位置。</param>
        /// <param name="colIdxs">列维度坐标</param>
        public void TruncGridFromCol(GridData gridData,
            int rowOffset, int colOffset,
            int rowStart, int colStart, IEnumerable<int> colIdxs)
        {
            if (colIdxs != null)
            {
                foreach (int item in colIdxs)
                {
                    _cols.Add(_allDimsionList[item]);
                }
            }

            // Each listed dimension moves from the row axis to the column axis: its labels are
            // read from header column dim.Index + colOffset and become a new header row above the
            // data.
            for (int i = 0; i < _cols.Count; i++)
            {
                Dimesion dim = _cols[i];
                
                List<int> destroyRows = new List<int>();

                // Columns are walked right to left, so inserting dim.Count - 1 columns after col
                // never shifts a column still to be processed; ColCount is read once, before any
                // insert.
                for (int col = gridData.ColCount - 1; col >= colStart; col--)
                {
                    gridData.insertCol(col + 1, dim.Count - 1);

                    // Column-header cells that begin in this column are widened over the new
                    // columns; row jumps to the cell's bottom so that a merged cell is handled
                    // once.
                    for (int row = rowOffset; row < rowStart; row++)
                    {
                        var c = gridData.getCell(col, row);

                        if (c.CellLeft == col) // 第一列检查
                        {
                            gridData.mergeCells(col, row, c.CellRight + dim.Count - 1, c.CellBottom);
                        }

                        if (row != c.CellBottom)
                        {
                            row = c.CellBottom;
                        }
                    }

                    int rowNum = 0;
                    // Data rows are visited in blocks of Span rows. The first block of each run of
                    // Count blocks sets rowNum, and later block k of that run is copied into
                    // column col + k beside it. With Count 2, Span 1 and rowStart 5, rows 6 and 8
                    // are copied into column col + 1 at rows 5 and 7.
                    for (int row = rowStart; row < gridData.RowCount; row++)
                    {
                        int dataRow = (row - rowStart);
                        int dimRow = (dataRow / dim.Span) % dim.Count;

                        if (dimRow == 0)
                        {
                            if (dataRow % (dim.Span * dim.Count) == 0)
                            {
                                rowNum = row;
                            } 
                        }
                        else
                        {
                            // Moved rows are recorded once, on the pass for colStart, which is the
                            // last column visited.
                            if (col == colStart)
                            { destroyRows.Add(row); }

                            for (int i3 = 0; i3 < dim.Span; i3++)
                            {
                                gridData.setCellData(col + dimRow, rowNum + i3, gridData.getCellData(col, row + i3));
                            }
                        }

                        row += dim.Span - 1;

                    }
                }

                //////////////////////////////////////////////////////////////////////////
                // 多行合并单元格处理。
                List<string> values = new List<string>();
                // Reads the dimension's labels down its header column, one per merged cell,
                // stopping once Count labels are collected.
                for (int row = rowStart; row < gridData.RowCount; row++)
                {
                    GridCell cell = gridData.getCell(dim.Index + colOffset, row);

                    values.Add(cell.CellData);
                    row = cell.CellBottom;

                    if (values.Count >= dim.Count) { break; } // 矩阵已拆分完毕。
                }

                // A new header row is inserted at rowStart, unmerged across the data columns,
                // merged into the corner block, and then filled with the labels in repeating
                // order; for Count 3 the columns read L0, L1, L2, L0, L1, L2.
                gridData.insertRow(rowStart, 1);
                gridData.unMergeCells(colStart, rowStart, gridData.ColCount - 1, rowStart);
                gridData.mergeCells(colOffset, rowOffset, colStart - 1, rowStart);

                int idx = 0;
                for (int col = colStart; col < gridData.ColCount; col++)
                {
                    gridData.setCellData(col, rowStart, values[idx % dim.Count]);
                    ++idx;
                }
                //////////////////////////////////////////////////////////////////////////
                for (int i2 = destroyRows.Count - 1; i2 >= 0; i2--)
                {
                    // The +1 accounts for the header row inserted above. Rows are deleted bottom
                    // up so earlier indexes stay valid, and each deletion removes a whole block of
                    // Span rows.
                    gridData.deleteRow(destroyRows[i2] + 1, dim.Span);
                }

                // Dropping this header column and adding a header row move the data origin one
                // column left and one row down, as the two counters below record.
                gridData.deleteCol(dim.Index + colOffset, 1);

                colStart--;
                rowStart++;
            }
        }

        /// <summary>
        /// 从行截取GridView。
        /// </summary>
        /// <param name="gridData">GridData。</param>
        /// <param name="rowOffset">行坐标偏移量。</param>
        /// <param name="colOffset">列坐标偏移量。</param>
        /// <param name="rowStart">行数据开始坐标位置。</param>
        /// <param name="colStart">列数据开始坐标位置。</param>
        /// <param name="rowIdxs">行维度坐标</param> 
        public void TruncGridFromRow(GridData gridData,
            int rowOffset, int colOffset,
            int rowStart, int colStart, IEnumerable<int> rowIdxs)
        {
            if (rowIdxs != null)
            {
                foreach (int item in rowIdxs)
                {
                    _rows.Add(_allDimsionList[item]);
                }
            }

            // Mirror of TruncGridFromCol: each listed dimension moves from the column axis to the
            // row axis, with labels read from header row dim.Index + rowOffset and written into a
            // new header column.
            for (int i = 0; i < _rows.Count; i++)
            {
                Dimesion dim = _rows[i];

                List<int> destroyCols = new List<int>();

                // Rows are walked bottom up, so rows inserted after row never shift one still to
                // be processed.
                for (int row = gridData.RowCount - 1; row >= rowStart; row--)
                {
                    gridData.insertRow(row + 1, dim.Count - 1);

                    // Row-header cells that begin at this row are stretched down over the inserted
                    // rows; col jumps to the cell's right edge so a merged cell is handled once.
                    for (int col = colOffset; col < colStart; col++)
                    {
                        var c = gridData.getCell(col, row);

                        if (c.CellTop == row) // 第一行检查
                        {
                            gridData.mergeCells(col, row, c.CellRight, c.CellBottom + dim.Count - 1);
                        }

                        if (col != c.CellRight)
                        {
                            col = c.CellRight;
                        }
                    }

                    int colNum = 0;
                    // Each block of Span data columns with dimension value k > 0 is copied down
                    // into inserted row row + k, under the run's first block at colNum; columns
                    // recorded on the rowStart pass are deleted later.
                    for (int col = colStart; col < gridData.ColCount; col++)
                    {
                        int dataCol = (col - colStart);
                        int dimCol = (dataCol / dim.Span) % dim.Count;

                        if (dimCol == 0)
                        {
                            if (dataCol % (dim.Span * dim.Count) == 0)
                            {
                                colNum = col;
                            }
                        }
                        else
                        {
                            if (row == rowStart)
                            { destroyCols.Add(col); }
                            for (int i3 = 0; i3 < dim.Span; i3++)
                            {
                                gridData.setCellData(colNum + i3, row + dimCol, gridData.getCellData(col + i3, row));
                            }
                        }

                        col += dim.Span - 1;

                    }
                }

                //////////////////////////////////////////////////////////////////////////
                // 多列合并单元格处理。
                List<string> values = new List<string>();
                for (int col = colStart; col < gridData.ColCount; col++)
                {
                    GridCell cell = gridData.getCell(col, dim.Index + rowOffset);

                    values.Add(cell.CellData);
                    col = cell.CellRight;

                    if (values.Count >= dim.Count) { break; } // 矩阵已拆分完毕。
                }

                gridData.insertCol(colStart, 1);
                // The new column is inserted at colStart, unmerged down the data rows, merged into
                // the corner, and filled with labels repeating every Count rows.
                gridData.unMergeCells(colStart, rowStart, colStart, gridData.RowCount - 1);
                gridData.mergeCells(colOffset, rowOffset, colStart, rowStart - 1);

                int idx = 0;
                for (int row = rowStart; row < gridData.RowCount; row++)
                {
                    gridData.setCellData(colStart, row, values[idx % dim.Count]);
                    ++idx;
                }
                //////////////////////////////////////////////////////////////////////////
                for (int i2 = destroyCols.Count - 1; i2 >= 0; i2--)
                {
                    // The +1 accounts for the inserted header column; deleting right to left keeps
                    // lower indexes valid, and each call removes Span columns.
                    gridData.deleteCol(destroyCols[i2] + 1, dim.Span);
                }

                // Removing this header row and adding a header column move the data origin one
                // column right and one row up.
                gridData.deleteRow(dim.Index + rowOffset, 1);

                colStart++;
                rowStart--;
            }
        }
    }
}
