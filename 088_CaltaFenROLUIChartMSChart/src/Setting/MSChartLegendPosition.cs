namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// Where the legend is docked; None shows no legend. The other names are those of the chart control's Docking.
    /// </summary>
    public enum MSChartLegendPosition
    {
        None,
        Top,
        Right,
        Bottom,
        Left
    }
}
