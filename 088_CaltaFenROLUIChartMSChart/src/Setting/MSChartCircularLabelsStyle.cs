namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// How the labels round a radar or polar area are written, the chart control's CircularLabelsStyle values.
    /// </summary>
    public enum MSChartCircularLabelsStyle
    {
        Auto,
        Circular,
        Horizontal,
        Radial
    }
}
