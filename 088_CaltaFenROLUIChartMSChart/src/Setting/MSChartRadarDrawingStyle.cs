namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// How radar series are drawn, the chart control's RadarDrawingStyle values.
    /// </summary>
    public enum MSChartRadarDrawingStyle
    {
        Area,
        Line,
        Marker
    }
}
