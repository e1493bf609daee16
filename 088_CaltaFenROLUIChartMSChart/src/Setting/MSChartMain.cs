using System;
using System.Web.UI.DataVisualization.Charting;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 图表主设置: the kind of chart, the palette, the text joining the levels of multi-level
    /// titles, the doughnut's hole (percent of the radius) and the tension of line charts.
    /// </summary>
    [Serializable]
    public class MSChartMain
    {
        public MSChartMain()
        {
            ChartType = MSChartType.Column;
            Palette = ChartColorPalette.BrightPastel;
            LevelSplit = "-";
            DoughnutRadius = 60;
            LineTension = 0.5;
        }

        public MSChartType ChartType { get; set; }

        public ChartColorPalette Palette { get; set; }

        public string LevelSplit { get; set; }

        public int DoughnutRadius { get; set; }

        public double LineTension { get; set; }

        /// <summary>
        /// The series type of the chart control for ChartType.
        /// </summary>
        public SeriesChartType GetChartType()
        {
            switch (ChartType)
            {
                case MSChartType.Bar: return SeriesChartType.Bar;
                case MSChartType.Line: return SeriesChartType.Line;
                case MSChartType.Area: return SeriesChartType.Area;
                case MSChartType.Point: return SeriesChartType.Point;
                case MSChartType.Pie: return SeriesChartType.Pie;
                case MSChartType.Doughnut: return SeriesChartType.Doughnut;
                case MSChartType.Radar: return SeriesChartType.Radar;
                case MSChartType.Polar: return SeriesChartType.Polar;
                case MSChartType.Range: return SeriesChartType.Range;
                default: return SeriesChartType.Column;
            }
        }
    }
}
