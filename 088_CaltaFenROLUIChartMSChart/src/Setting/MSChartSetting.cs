using System;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 图表设置: the size of the chart image in pixels and the settings of its parts; a new
    /// setting draws a column chart with the legend on the right.
    /// </summary>
    [Serializable]
    public class MSChartSetting
    {
        public MSChartSetting()
        {
            Width = 600;
            Height = 400;
            Main = new MSChartMain();
            Title = new MSChartTitle();
            Legend = new MSChartLegend();
            Area = new MSChartArea();
            DataItem = new MSChartDataItem();
            BarAndColumn = new MSChartBarAndColumn();
            PieAndDoughnut = new MSChartPieAndDoughnut();
            Point = new MSChartPoint();
            Polar = new MSChartPolar();
            Radar = new MSChartRadar();
            Forecasing = new MSChartForecasing();
        }

        public int Width { get; set; }

        public int Height { get; set; }

        public MSChartMain Main { get; set; }

        public MSChartTitle Title { get; set; }

        public MSChartLegend Legend { get; set; }

        public MSChartArea Area { get; set; }

        public MSChartDataItem DataItem { get; set; }

        public MSChartBarAndColumn BarAndColumn { get; set; }

        public MSChartPieAndDoughnut PieAndDoughnut { get; set; }

        public MSChartPoint Point { get; set; }

        public MSChartPolar Polar { get; set; }

        public MSChartRadar Radar { get; set; }

        public MSChartForecasing Forecasing { get; set; }
    }
}
