/*
 * Provides a chart helper that adds no behaviour of its own and relies on the base helper for all
 * its work.
 */
using System.Web.UI.DataVisualization.Charting;
using CaltaFen.ROL.UI.Chart.MSChart.Setting;
using CaltaFen.ROL.UI.Models.ChartModels;

namespace CaltaFen.ROL.UI.Chart.MSChart
{
    public class MSChartNormalHelper : MSChartHelperBase
    {
        /// <summary>
        /// Passes the chart, its settings and the data source unchanged to the base constructor;
        /// this class keeps no state of its own.
        /// </summary>
        public MSChartNormalHelper(MSChart _chart, MSChartSetting chartSetting, IChartDataResource dataResource)
            : base(_chart, chartSetting, dataResource)
        {
        }
    }
}
