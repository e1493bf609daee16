namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// What the grid editor knows of one grid cell: the region it lies in (empty outside any
    /// region), whether that region is fixed, the region data behind the cell (the fixed region, or
    /// the row of a floating region), whether that data is still loading, and the position of the
    /// data link the cell shows (0 when the cell is the link's own position).
    /// </summary>
    public interface IRecInfo
    {
        string RegionId { get; }

        bool IsFixed { get; }

        bool IsLoading { get; }

        object RegionData { get; }

        int LinkCol { get; }

        int LinkRow { get; }
    }
}
