using System;
using System.Web.UI.DataVisualization.Charting;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 数据项: the border colour and marker of the points, the opacity of the series [0-1], and
    /// whether the values are written on the points.
    /// </summary>
    [Serializable]
    public class MSChartDataItem
    {
        public MSChartDataItem()
        {
            BorderColor = new MSChartColor(System.Drawing.Color.Black);
            MarkerStyle = MarkerStyle.None;
            Opacity = 1;
        }

        public MSChartColor BorderColor { get; set; }

        public MarkerStyle MarkerStyle { get; set; }

        public double Opacity { get; set; }

        public bool ShowValue { get; set; }
    }
}
