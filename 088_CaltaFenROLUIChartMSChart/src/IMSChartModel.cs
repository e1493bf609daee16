namespace CaltaFen.ROL.UI.Chart.MSChart
{
    /// <summary>
    /// The model interface of the chart model; it is drawn again on a MSGReloadChart message.
    /// </summary>
    public interface IMSChartModel
    {
    }
}
