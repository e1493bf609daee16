namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// The kind of chart: each maps to the chart control's series type (MSChartMain.GetChartType).
    /// </summary>
    public enum MSChartType
    {
        Column,
        Bar,
        Line,
        Area,
        Point,
        Pie,
        Doughnut,
        Radar,
        Polar,
        Range
    }
}
