namespace CaltaFen.ROL.UI.Chart.MSChart
{
    /// <summary>
    /// The provider of the chart model: the image tag of the chart drawn (ImgTag) or the message
    /// of the error that stopped it (AlertMessage).
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(MSChartProvider))]
    public interface IMSChartProvider
    {
        string AlertMessage { get; set; }

        string ImgTag { get; set; }
    }
}
