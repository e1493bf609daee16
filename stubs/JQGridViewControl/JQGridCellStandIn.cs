// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): a cell of the grid,
// as GridData.GetCell gives it, reading and writing the com.miletra.grid.GridCell at its place.
// Its members that no caller uses are in JQGridCellStandIn.Unsupported.cs.
namespace JQGridViewControl
{
    using com.miletra.grid;

    public partial class JQGridCellStandIn : JQGridCell
    {
        private readonly JQGridDataStandIn data;
        private readonly int col;
        private readonly int row;

        internal JQGridCellStandIn(JQGridDataStandIn data, int col, int row)
        {
            this.data = data;
            this.col = col;
            this.row = row;
        }

        private GridCell Cell
        {
            get { return this.data.Owner.Grid.getCell(this.col, this.row); }
        }

        private void Changed()
        {
            this.data.Owner.Changed();
        }

        public int ColNum
        {
            get { return this.col; }
        }

        public int RowNum
        {
            get { return this.row; }
        }

        /// <summary>Columns the merged field spans, given by its top left cell; 0 for its other cells.</summary>
        public int ColSpan
        {
            get { return this.Cell.ColSpan; }
        }

        public int RowSpan
        {
            get { return this.Cell.RowSpan; }
        }

        /// <summary>The cell's text is its data.</summary>
        public string Text
        {
            get { return this.Cell.CellData; }
            set { this.Cell.CellData = value; this.data.Owner.Modified = true; this.Changed(); }
        }

        public string CellData
        {
            get { return this.Cell.CellData; }
            set { this.Cell.CellData = value; this.data.Owner.Modified = true; this.Changed(); }
        }

        public string CellScript
        {
            get { return this.Cell.Script; }
            set { this.Cell.Script = value; this.Changed(); }
        }

        public string ShowText
        {
            get { return this.Cell.ShowText; }
            set { this.Cell.ShowText = value; this.Changed(); }
        }

        public string EditText
        {
            get { return this.Cell.EditText; }
            set { this.Cell.EditText = value; this.Changed(); }
        }

        public TxCellDataType DataType
        {
            get { return (TxCellDataType)this.Cell.DataType; }
            set { this.Cell.DataType = (int)value; this.Changed(); }
        }

        public TxCellEditMode EditMode
        {
            get { return (TxCellEditMode)this.Cell.EditMode; }
            set { this.Cell.EditMode = (int)value; this.Changed(); }
        }

        public TxCellImeMode ImeMode
        {
            get { return (TxCellImeMode)this.Cell.ImeMode; }
            set { this.Cell.ImeMode = (int)value; this.Changed(); }
        }

        public bool CanRead
        {
            get { return this.Cell.CanRead; }
            set { this.Cell.CanRead = value; this.Changed(); }
        }

        public bool CanWrite
        {
            get { return this.Cell.CanWrite; }
            set { this.Cell.CanWrite = value; this.Changed(); }
        }

        public bool CanModify
        {
            get { return this.Cell.CanModify; }
            set { this.Cell.CanModify = value; this.Changed(); }
        }

        public bool CanInput
        {
            get { return this.Cell.CanInput; }
            set { this.Cell.CanInput = value; this.Changed(); }
        }

        public bool CanSelect
        {
            get { return this.Cell.CanSelect; }
            set { this.Cell.CanSelect = value; this.Changed(); }
        }

        public bool EmptyCell
        {
            get { return this.Cell.EmptyCell; }
            set { this.Cell.EmptyCell = value; this.Changed(); }
        }

        public bool MultiLine
        {
            get { return this.Cell.MultiLine; }
            set { this.Cell.MultiLine = value; this.Changed(); }
        }

        public bool WrapLine
        {
            get { return this.Cell.WrapLine; }
            set { this.Cell.WrapLine = value; this.Changed(); }
        }

        public bool VertText
        {
            get { return this.Cell.VertText; }
            set { this.Cell.VertText = value; this.Changed(); }
        }

        public bool FitFontSize
        {
            get { return this.Cell.FitFontSize; }
            set { this.Cell.FitFontSize = value; this.Changed(); }
        }

        public bool SilverHead
        {
            get { return this.Cell.SilverHead; }
            set { this.Cell.SilverHead = value; this.Changed(); }
        }

        public bool EditFullJump
        {
            get { return this.Cell.EditJumpNext; }
            set { this.Cell.EditJumpNext = value; this.Changed(); }
        }

        public TxCellTextAlign HorzAlign
        {
            get { return (TxCellTextAlign)this.Cell.HorzAlign; }
            set { this.Cell.HorzAlign = (int)value; this.Changed(); }
        }

        public TxCellTextAlign VertAlign
        {
            get { return (TxCellTextAlign)this.Cell.VertAlign; }
            set { this.Cell.VertAlign = (int)value; this.Changed(); }
        }

        public int Indent
        {
            get { return this.Cell.Indent; }
            set { this.Cell.Indent = value; this.Changed(); }
        }

        public string FontName
        {
            get { return this.Cell.FontName; }
            set { this.Cell.FontName = value; this.Changed(); }
        }

        public int FontSize
        {
            get { return this.Cell.FontSize; }
            set { this.Cell.FontSize = value; this.Changed(); }
        }

        public int FontHeight
        {
            get { return this.Cell.FontHeight; }
            set { this.Cell.FontHeight = value; this.Changed(); }
        }

        public uint FontColor
        {
            get { return (uint)this.Cell.FontColor; }
            set { this.Cell.FontColor = (int)value; this.Changed(); }
        }

        public bool FontBold
        {
            get { return this.Cell.FontBold; }
            set { this.Cell.FontBold = value; this.Changed(); }
        }

        public bool FontItalic
        {
            get { return this.Cell.FontItalic; }
            set { this.Cell.FontItalic = value; this.Changed(); }
        }

        public bool FontUnderLine
        {
            get { return this.Cell.FontUnderLine; }
            set { this.Cell.FontUnderLine = value; this.Changed(); }
        }

        public bool FontStrikeOut
        {
            get { return this.Cell.FontStrikeOut; }
            set { this.Cell.FontStrikeOut = value; this.Changed(); }
        }

        public uint BackColor
        {
            get { return (uint)this.Cell.BackColor; }
            set { this.Cell.BackColor = (int)value; this.Changed(); }
        }

        public TxCellBGStyle BackStyle
        {
            get { return (TxCellBGStyle)this.Cell.BackStyle; }
            set { this.Cell.BackStyle = (int)value; this.Changed(); }
        }

        public TxCellEdgeStyle LEdgeStyle
        {
            get { return (TxCellEdgeStyle)this.Cell.getLEdgeStyle(); }
            set { this.Cell.setLEdgeStyle((int)value); this.Changed(); }
        }

        public TxCellEdgeStyle TEdgeStyle
        {
            get { return (TxCellEdgeStyle)this.Cell.getTEdgeStyle(); }
            set { this.Cell.setTEdgeStyle((int)value); this.Changed(); }
        }

        public TxCellEdgeStyle REdgeStyle
        {
            get { return (TxCellEdgeStyle)this.Cell.REdgeStyle; }
            set { this.Cell.REdgeStyle = (int)value; this.Changed(); }
        }

        public TxCellEdgeStyle BEdgeStyle
        {
            get { return (TxCellEdgeStyle)this.Cell.BEdgeStyle; }
            set { this.Cell.BEdgeStyle = (int)value; this.Changed(); }
        }

        public uint LEdgeColor
        {
            get { return (uint)this.Cell.getLEdgeColor(); }
            set { this.Cell.setLEdgeColor((int)value); this.Changed(); }
        }

        public uint TEdgeColor
        {
            get { return (uint)this.Cell.getTEdgeColor(); }
            set { this.Cell.setTEdgeColor((int)value); this.Changed(); }
        }

        public uint REdgeColor
        {
            get { return (uint)this.Cell.REdgeColor; }
            set { this.Cell.REdgeColor = (int)value; this.Changed(); }
        }

        public uint BEdgeColor
        {
            get { return (uint)this.Cell.BEdgeColor; }
            set { this.Cell.BEdgeColor = (int)value; this.Changed(); }
        }

        /// <summary>Clears the cell: its data and its properties.</summary>
        public void Clear()
        {
            this.data.Clear(this.col, this.row, this.col, this.row, true);
        }

        public void BeginUpdate()
        {
            this.data.BeginUpdate();
        }

        public void EndUpdate()
        {
            this.data.EndUpdate();
        }

        /// <summary>Makes the cell a number cell and gives its number format.</summary>
        public JQGridNumberCell ConvertToNumber()
        {
            this.DataType = TxCellDataType.cdtNumber;
            return new JQGridCurrencyCellStandIn(this.data, this.col, this.row);
        }

        /// <summary>Makes the cell a currency cell and gives its number format.</summary>
        public JQGridCurrencyCell ConvertToCurrency()
        {
            this.DataType = TxCellDataType.cdtCurrency;
            return new JQGridCurrencyCellStandIn(this.data, this.col, this.row);
        }

        private static System.NotSupportedException Unsupported(string member)
        {
            return new System.NotSupportedException("The grid's stand-in cell has no " + member + ".");
        }
    }
}
