namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// How polar series are drawn, the chart control's PolarDrawingStyle values.
    /// </summary>
    public enum MSChartPolarDrawingStyle
    {
        Line,
        Marker
    }
}
