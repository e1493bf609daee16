// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): the grid's data, as
// IJQGridView.GridData gives it, over the control's com.miletra.grid.GridData. Its members that
// no caller uses are in JQGridDataStandIn.Unsupported.cs.
namespace JQGridViewControl
{
    using System.Collections.Generic;
    using System.Text;
    using System.Windows.Forms;
    using com.miletra.grid;

    public partial class JQGridDataStandIn : JQGridData
    {
        private readonly JQGridViewStandIn owner;
        private readonly HashSet<int> autoSizeCols = new HashSet<int>();

        internal JQGridDataStandIn(JQGridViewStandIn owner)
        {
            this.owner = owner;
        }

        internal JQGridViewStandIn Owner
        {
            get { return this.owner; }
        }

        private com.miletra.grid.GridData Grid
        {
            get { return this.owner.Grid; }
        }

        public int ColCount
        {
            get { return this.Grid.ColCount; }
            set { this.Grid.ColCount = value; this.owner.Changed(); }
        }

        public int RowCount
        {
            get { return this.Grid.RowCount; }
            set { this.Grid.RowCount = value; this.owner.Changed(); }
        }

        /// <summary>A new, empty grid of NewColCount × NewRowCount cells.</summary>
        public void Reset(int NewColCount, int NewRowCount)
        {
            this.autoSizeCols.Clear();
            this.owner.Grid = new com.miletra.grid.GridData(NewColCount, NewRowCount);
        }

        public JQGridCell GetCell(int ColNum, int RowNum)
        {
            return new JQGridCellStandIn(this, ColNum, RowNum);
        }

        public JQGridCells GetCells(int Left, int Top, int Right, int Bottom)
        {
            return new JQGridCellsStandIn(this, Left, Top, Right, Bottom);
        }

        public string get_CellData(int ColNum, int RowNum)
        {
            return this.Grid.getCellData(ColNum, RowNum) ?? string.Empty;
        }

        public void set_CellData(int ColNum, int RowNum, string Value)
        {
            this.Grid.setCellData(ColNum, RowNum, Value);
            this.owner.Modified = true;
            this.owner.Changed();
        }

        public bool Merge(int Left, int Top, int Right, int Bottom)
        {
            this.Grid.mergeCells(Left, Top, Right, Bottom);
            this.owner.Changed();
            return true;
        }

        /// <summary>Unmerges the field that holds (ColNum, RowNum); false where it is not merged.</summary>
        public bool UnMerge(int ColNum, int RowNum)
        {
            CellField field = this.Grid.expandCell(ColNum, RowNum);
            if (field.left == field.right && field.top == field.bottom)
                return false;
            this.Grid.unMergeCells(field.left, field.top, field.right, field.bottom);
            this.owner.Changed();
            return true;
        }

        public void InsertCol(int InsIndex)
        {
            this.InsertMultiCol(InsIndex, 1);
        }

        public void InsertRow(int InsIndex)
        {
            this.InsertMultiRow(InsIndex, 1);
        }

        public void DeleteCol(int DelIndex)
        {
            this.DeleteMultiCol(DelIndex, 1);
        }

        public void DeleteRow(int DelIndex)
        {
            this.DeleteMultiRow(DelIndex, 1);
        }

        public void InsertMultiCol(int idx, int cnt)
        {
            this.Grid.insertCol(idx, cnt);
            this.owner.Changed();
        }

        public void InsertMultiRow(int idx, int cnt)
        {
            this.Grid.insertRow(idx, cnt);
            this.owner.Changed();
        }

        public void DeleteMultiCol(int idx, int cnt)
        {
            this.Grid.deleteCol(idx, cnt);
            this.owner.Changed();
        }

        public void DeleteMultiRow(int idx, int cnt)
        {
            this.Grid.deleteRow(idx, cnt);
            this.owner.Changed();
        }

        /// <summary>Inserts CopyCount copies of the SrcCount rows from SrcIndex before row InsIndex.</summary>
        public void DuplicateRow(int SrcIndex, int SrcCount, int CopyCount, int InsIndex)
        {
            this.Grid.duplicateRows(SrcIndex, SrcIndex + SrcCount - 1, CopyCount, InsIndex);
            this.owner.Changed();
        }

        /// <summary>Swaps two rows: their cells, heights and visibility.</summary>
        public void ExchangeRow(int Index1, int Index2)
        {
            com.miletra.grid.GridData grid = this.Grid;
            for (int col = 0; col < grid.ColCount; col++)
            {
                GridCell cell1 = grid.getCell(col, Index1);
                grid.setCell(col, Index1, grid.getCell(col, Index2));
                grid.setCell(col, Index2, cell1);
            }
            int height = grid.getRowHeights(Index1);
            grid.setRowHeights(Index1, grid.getRowHeights(Index2));
            grid.setRowHeights(Index2, height);
            bool visible = grid.getRowVisible(Index1);
            grid.setRowVisible(Index1, grid.getRowVisible(Index2));
            grid.setRowVisible(Index2, visible);
            this.owner.Changed();
        }

        /// <summary>Clears data and properties of the field's cells; read-only ones only with ClearReadOnly.</summary>
        public void Clear(int Left, int Top, int Right, int Bottom, bool ClearReadOnly)
        {
            for (int row = Top; row <= Bottom; row++)
                for (int col = Left; col <= Right; col++)
                    if (ClearReadOnly || !this.Grid.getCell(col, row).ReadOnly)
                        this.Grid.setCell(col, row, null);
            this.owner.Changed();
        }

        /// <summary>Clears the data of the field's cells; read-only ones only with ClearReadOnly.</summary>
        public void ClearData(int Left, int Top, int Right, int Bottom, bool ClearReadOnly)
        {
            for (int row = Top; row <= Bottom; row++)
                for (int col = Left; col <= Right; col++)
                {
                    GridCell cell = this.Grid.getCell(col, row);
                    if (ClearReadOnly || !cell.ReadOnly)
                        cell.CellData = null;
                }
            this.owner.Changed();
        }

        /// <summary>The field's show texts, a tab between cells and a line a row.</summary>
        public void CopyToClipBoard(int Left, int Top, int Right, int Bottom)
        {
            StringBuilder text = new StringBuilder();
            for (int row = Top; row <= Bottom; row++)
            {
                for (int col = Left; col <= Right; col++)
                {
                    if (col > Left)
                        text.Append('\t');
                    text.Append(this.Grid.getCell(col, row).ShowText);
                }
                text.Append("\r\n");
            }
            Clipboard.SetText(text.ToString());
        }

        /// <summary>Enters the clipboard's text from (Left, Top) on, a tab a cell and a line a row.</summary>
        public void PasteFromClipboard(int Left, int Top, bool DoProp)
        {
            if (!Clipboard.ContainsText())
                return;
            string[] lines = Clipboard.GetText().Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            for (int i = 0; i < lines.Length && Top + i < this.Grid.RowCount; i++)
            {
                string[] values = lines[i].Split('\t');
                for (int j = 0; j < values.Length && Left + j < this.Grid.ColCount; j++)
                    ((IJQGridView)this.owner).SetEditData(Left + j, Top + i, values[j], true);
            }
        }

        public void BeginUpdate()
        {
            ((IJQGridView)this.owner).BeginUpdate();
        }

        public void EndUpdate()
        {
            ((IJQGridView)this.owner).EndUpdate();
        }

        public int get_ColWidths(int Index)
        {
            return this.Grid.getColWidths(Index);
        }

        public void set_ColWidths(int Index, int Value)
        {
            this.Grid.setColWidths(Index, Value);
            this.owner.Changed();
        }

        public int get_RowHeights(int Index)
        {
            return this.Grid.getRowHeights(Index);
        }

        public void set_RowHeights(int Index, int Value)
        {
            this.Grid.setRowHeights(Index, Value);
            this.owner.Changed();
        }

        public bool get_ColAutoSize(int Index)
        {
            return this.autoSizeCols.Contains(Index);
        }

        /// <summary>An auto-sized column is made as wide as its widest show text.</summary>
        public void set_ColAutoSize(int Index, bool Value)
        {
            if (!Value)
            {
                this.autoSizeCols.Remove(Index);
                return;
            }
            this.autoSizeCols.Add(Index);
            int width = 0;
            for (int row = 0; row < this.Grid.RowCount; row++)
                width = System.Math.Max(width, TextRenderer.MeasureText(this.Grid.getCell(Index, row).ShowText ?? string.Empty, this.owner.Font).Width);
            this.set_ColWidths(Index, width + 6);
        }

        /// <summary>An auto-sized row is made as high as its most lines of show text.</summary>
        public void set_RowAutoSize(int RowNum, bool Value)
        {
            if (!Value)
                return;
            int height = 0;
            for (int col = 0; col < this.Grid.ColCount; col++)
                height = System.Math.Max(height, TextRenderer.MeasureText(this.Grid.getCell(col, RowNum).ShowText ?? string.Empty, this.owner.Font).Height);
            this.set_RowHeights(RowNum, height + 4);
        }

        private static System.NotSupportedException Unsupported(string member)
        {
            return new System.NotSupportedException("The grid's stand-in data has no " + member + ".");
        }
    }
}
