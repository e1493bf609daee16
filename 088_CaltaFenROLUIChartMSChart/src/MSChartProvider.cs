/*
 * Holds the two results of a chart reload: the rendered image tag or the error text.
 */
namespace CaltaFen.ROL.UI.Chart.MSChart
{
    public class MSChartProvider : IMSChartProvider
    {
        public string AlertMessage
        {
            get;
            set;
        }

        public string ImgTag
        {
            get;
            set;
        }
    }
}
