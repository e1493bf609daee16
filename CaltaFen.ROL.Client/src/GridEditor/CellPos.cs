namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// A grid cell position (column and row, 1-based as in the grid) where a data link sits in the
    /// form's layout.
    /// </summary>
    public class CellPos
    {
        public int Col { get; set; }

        public int Row { get; set; }
    }
}
