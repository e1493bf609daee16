// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): the field's members of
// IJQGridCellsDispatch (data type, rights, alignment, font, back colour and edges). As in
// JQGridCellsStandIn.cs, a read gives the field's top left cell's value, a write sets every cell's.
namespace JQGridViewControl
{
    using com.miletra.grid;

    public partial class JQGridCellsStandIn
    {
        private GridCell First
        {
            get { return this.data.Owner.Grid.getCell(this.left, this.top); }
        }

        public TxCellDataType DataType
        {
            get { return (TxCellDataType)this.First.DataType; }
            set { this.ForEach(cell => cell.DataType = (int)value); }
        }

        public bool CanModify
        {
            get { return this.First.CanModify; }
            set { this.ForEach(cell => cell.CanModify = value); }
        }

        public bool CanInput
        {
            get { return this.First.CanInput; }
            set { this.ForEach(cell => cell.CanInput = value); }
        }

        public TxCellTextAlign HorzAlign
        {
            get { return (TxCellTextAlign)this.First.HorzAlign; }
            set { this.ForEach(cell => cell.HorzAlign = (int)value); }
        }

        public int FontSize
        {
            get { return this.First.FontSize; }
            set { this.ForEach(cell => cell.FontSize = value); }
        }

        public bool FontBold
        {
            get { return this.First.FontBold; }
            set { this.ForEach(cell => cell.FontBold = value); }
        }

        public bool FontItalic
        {
            get { return this.First.FontItalic; }
            set { this.ForEach(cell => cell.FontItalic = value); }
        }

        public bool FontUnderLine
        {
            get { return this.First.FontUnderLine; }
            set { this.ForEach(cell => cell.FontUnderLine = value); }
        }

        public bool FontStrikeOut
        {
            get { return this.First.FontStrikeOut; }
            set { this.ForEach(cell => cell.FontStrikeOut = value); }
        }

        public uint BackColor
        {
            get { return (uint)this.First.BackColor; }
            set { this.ForEach(cell => cell.BackColor = (int)value); }
        }

        public TxCellBGStyle BackStyle
        {
            get { return (TxCellBGStyle)this.First.BackStyle; }
            set { this.ForEach(cell => cell.BackStyle = (int)value); }
        }

        public TxCellEdgeStyle LEdgeStyle
        {
            get { return (TxCellEdgeStyle)this.First.getLEdgeStyle(); }
            set { this.ForEach(cell => cell.setLEdgeStyle((int)value)); }
        }

        public TxCellEdgeStyle TEdgeStyle
        {
            get { return (TxCellEdgeStyle)this.First.getTEdgeStyle(); }
            set { this.ForEach(cell => cell.setTEdgeStyle((int)value)); }
        }

        public TxCellEdgeStyle REdgeStyle
        {
            get { return (TxCellEdgeStyle)this.First.REdgeStyle; }
            set { this.ForEach(cell => cell.REdgeStyle = (int)value); }
        }

        public TxCellEdgeStyle BEdgeStyle
        {
            get { return (TxCellEdgeStyle)this.First.BEdgeStyle; }
            set { this.ForEach(cell => cell.BEdgeStyle = (int)value); }
        }

        public uint LEdgeColor
        {
            get { return (uint)this.First.getLEdgeColor(); }
            set { this.ForEach(cell => cell.setLEdgeColor((int)value)); }
        }

        public uint TEdgeColor
        {
            get { return (uint)this.First.getTEdgeColor(); }
            set { this.ForEach(cell => cell.setTEdgeColor((int)value)); }
        }

        public uint REdgeColor
        {
            get { return (uint)this.First.REdgeColor; }
            set { this.ForEach(cell => cell.REdgeColor = (int)value); }
        }

        public uint BEdgeColor
        {
            get { return (uint)this.First.BEdgeColor; }
            set { this.ForEach(cell => cell.BEdgeColor = (int)value); }
        }
    }
}
