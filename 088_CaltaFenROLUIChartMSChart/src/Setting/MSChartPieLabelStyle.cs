namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// Where pie labels go, the chart control's PieLabelStyle values.
    /// </summary>
    public enum MSChartPieLabelStyle
    {
        Inside,
        Outside,
        Ellipse,
        Disabled
    }
}
