using System;

namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// The grid cell (row and column) the user moved to.
    /// </summary>
    public class SelectCellEventArg : EventArgs
    {
        public SelectCellEventArg(int row, int col)
        {
            Row = row;
            Col = col;
        }

        public int Row { get; private set; }

        public int Col { get; private set; }
    }
}
