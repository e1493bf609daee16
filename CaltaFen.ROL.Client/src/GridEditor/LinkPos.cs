namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// The layout position (column and row) of the data link a grid cell shows: for a cell of a
    /// later record of a floating region, the position in the region's first record.
    /// </summary>
    public class LinkPos
    {
        public int Col { get; set; }

        public int Row { get; set; }
    }
}
