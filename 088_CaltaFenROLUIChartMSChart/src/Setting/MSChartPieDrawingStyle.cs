namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// The drawing style of pie slices, the chart control's PieDrawingStyle values.
    /// </summary>
    public enum MSChartPieDrawingStyle
    {
        Default,
        SoftEdge,
        Concave
    }
}
