// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): the data's members of
// IJQGridDataDispatch: default row height and column width, the undo switch and the modified flag.
namespace JQGridViewControl
{
    public partial class JQGridDataStandIn
    {
        // com.miletra.grid.GridData gives new lines 20 and 80 (its DefaultRowHeight, DefaultColWidth)
        private int dftRowHeight = 20;
        private int dftColWidth = 80;
        private bool undoActive;

        /// <summary>The drawing area's default row height: setting it gives every row that height.</summary>
        public int DftRowHeight
        {
            get { return this.dftRowHeight; }
            set
            {
                this.dftRowHeight = value;
                for (int row = 0; row < this.Grid.RowCount; row++)
                    this.Grid.setRowHeights(row, value);
                this.owner.Changed();
            }
        }

        /// <summary>The drawing area's default column width: setting it gives every column that width.</summary>
        public int DftColWidth
        {
            get { return this.dftColWidth; }
            set
            {
                this.dftColWidth = value;
                for (int col = 0; col < this.Grid.ColCount; col++)
                    this.Grid.setColWidths(col, value);
                this.owner.Changed();
            }
        }

        /// <summary>Whether edits are recorded for Undo; the stand-in keeps the switch (it records no undo steps).</summary>
        public bool UndoActive
        {
            get { return this.undoActive; }
            set { this.undoActive = value; }
        }

        public bool Modified
        {
            get { return this.owner.Modified; }
            set { this.owner.Modified = value; }
        }
    }
}
