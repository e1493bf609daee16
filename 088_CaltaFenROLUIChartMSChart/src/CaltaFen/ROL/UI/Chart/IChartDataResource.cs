namespace CaltaFen.ROL.UI.Chart
{
    /// <summary>
    /// The data of a web chart: the table of the window chart, with a column's total and maximum
    /// (for pie percentages and axis scaling), the number of header rows and columns, and whether
    /// the legend is shown.
    /// </summary>
    public interface IChartDataResource : Window.IChartDataResource
    {
        double GetAmount(int colNum);

        double GetMaxValue(int colNum);

        int RowHeadCount { get; }

        int ColHeadCount { get; }

        bool IsShowLegend { get; }
    }
}
