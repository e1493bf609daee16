namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// The outline of a radar or polar area, the chart control's AreaDrawingStyle values.
    /// </summary>
    public enum MSChartAreaDrawingStyle
    {
        Circle,
        Polygon
    }
}
