namespace CaltaFen.ROL.Client.GridEditor
{
    /// <summary>
    /// A data region of a grid form as the grid editor lays it out: its bounds in grid cells, and
    /// for floating regions the record direction (1 downward, 2 across) and the size of one record.
    /// </summary>
    public interface IRegionInfo
    {
        string Id { get; set; }

        string Title { get; set; }

        int FormId { get; set; }

        int Left { get; set; }

        int Right { get; set; }

        int Top { get; set; }

        int Bottom { get; set; }

        int CardInputFormID { get; set; }

        bool IsFloat { get; set; }

        int RecDir { get; set; }

        int RecSpan { get; set; }

        int RecLeastCount { get; set; }

        int PageSize { get; }
    }
}
