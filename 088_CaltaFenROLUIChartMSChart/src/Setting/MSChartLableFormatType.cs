namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// What a data point's label or tool tip shows: its value, its percentage, its description (the X value), or these together.
    /// </summary>
    public enum MSChartLableFormatType
    {
        Value,
        Percent,
        Description,
        DescriptionValue,
        DescriptionPercent,
        DescriptionPercentSum,
        DescriptionValuePercentSum
    }
}
