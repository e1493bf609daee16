namespace CaltaFen.ROL.UI.Chart.Window
{
    /// <summary>
    /// The data a chart draws: a table of RowCount rows and ColCount columns with titles, read
    /// value by value, with the chart's and the axes' titles. levelSplit joins the levels of a
    /// multi-level title.
    /// </summary>
    public interface IChartDataResource
    {
        int RowCount { get; }

        int ColCount { get; }

        string GetRowTitle(int rowNum, string levelSplit);

        string GetColTitle(int colNum, string levelSplit);

        double GetValue(int colNum, int rowNum);

        /// <summary>
        /// Whether the column holds numbers that can be charted.
        /// </summary>
        bool IsNumberCol(int colNum);

        string ChartTitle { get; }

        string RowTitle { get; }

        string ColTitle { get; }
    }
}
