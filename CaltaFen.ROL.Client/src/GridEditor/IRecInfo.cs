namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// What the grid editor knows of one grid cell of a region: the region it lies in, whether
    /// that region is fixed, the region data behind the cell (the fixed region, or the row of a
    /// floating region; null for a record place holding no record yet), whether that data is still
    /// loading, and the position of the data link the cell shows (0 when the cell is the link's own
    /// position). The grid editor gives null for a cell outside every region.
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
