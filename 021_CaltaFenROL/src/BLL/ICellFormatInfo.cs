namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Supplies the display format of a cell for grid building.
    /// </summary>
    public interface ICellFormatInfo
    {
        /// <summary>
        /// x and y are cell coordinates. Whether they start at zero is up to the implementer.
        /// </summary>
        FormatType GetFormat(int x, int y);
    }
}
