// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): the cell's members of
// IJQGridCellDispatch: the merged field it lies in, its row's height, its class and the object
// hung on it (kept by com.miletra.grid.GridData, which moves it with inserted and removed lines).
namespace JQGridViewControl
{
    public partial class JQGridCellStandIn
    {
        public int CellTop
        {
            get { return this.Cell.CellTop; }
        }

        public int CellLeft
        {
            get { return this.Cell.CellLeft; }
        }

        public int RowHeight
        {
            get { return this.data.Owner.Grid.getRowHeights(this.row); }
            set { this.data.Owner.Grid.setRowHeights(this.row, value); this.Changed(); }
        }

        public string CellClass
        {
            get { return this.Cell.CssClass; }
            set { this.Cell.CssClass = value; this.Changed(); }
        }

        public object Obj
        {
            get { return this.data.Owner.Grid.getObj(this.col, this.row); }
            set { this.data.Owner.Grid.setObj(this.col, this.row, value); }
        }
    }
}
