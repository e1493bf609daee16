// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): a field of cells, as
// GridData.GetCells gives it; a property read gives the field's top left cell's, a write sets every
// cell's. Its members that no caller uses are in JQGridCellsStandIn.Unsupported.cs.
namespace JQGridViewControl
{
    public partial class JQGridCellsStandIn : JQGridCells
    {
        private readonly JQGridDataStandIn data;
        private readonly int left;
        private readonly int top;
        private readonly int right;
        private readonly int bottom;

        internal JQGridCellsStandIn(JQGridDataStandIn data, int left, int top, int right, int bottom)
        {
            this.data = data;
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public bool CanWrite
        {
            get { return this.data.Owner.Grid.getCell(this.left, this.top).CanWrite; }
            set { this.ForEach(cell => cell.CanWrite = value); }
        }

        public bool SilverHead
        {
            get { return this.data.Owner.Grid.getCell(this.left, this.top).SilverHead; }
            set { this.ForEach(cell => cell.SilverHead = value); }
        }

        /// <summary>Clears data and properties of every cell of the field.</summary>
        public void Clear()
        {
            this.data.Clear(this.left, this.top, this.right, this.bottom, true);
        }

        public void BeginUpdate()
        {
            this.data.BeginUpdate();
        }

        public void EndUpdate()
        {
            this.data.EndUpdate();
        }

        private void ForEach(System.Action<com.miletra.grid.GridCell> set)
        {
            for (int row = this.top; row <= this.bottom; row++)
                for (int col = this.left; col <= this.right; col++)
                    set(this.data.Owner.Grid.getCell(col, row));
            this.data.Owner.Changed();
        }

        private static System.NotSupportedException Unsupported(string member)
        {
            return new System.NotSupportedException("The grid's stand-in cells have no " + member + ".");
        }
    }
}
