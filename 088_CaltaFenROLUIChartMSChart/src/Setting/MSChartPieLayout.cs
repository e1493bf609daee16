namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// How the slices of several pies are laid out: one area for all (Normal) or one area a pie, in steps or stacked.
    /// </summary>
    public enum MSChartPieLayout
    {
        Normal,
        Steps,
        Stacked
    }
}
