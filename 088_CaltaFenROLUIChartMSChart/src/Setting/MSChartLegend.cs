/*
 * Holds serializable legend settings for an MSChart chart, using the enums of
 * System.Web.UI.DataVisualization.Charting. The constructor sets the defaults: docked on the
 * right, a plain white background, a solid black border of width zero, and a table layout chosen
 * automatically.
 */
using System;
using System.Web.UI.DataVisualization.Charting;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 图例: where it is docked (None: no legend), its background, border, style and table style.
    /// </summary>
    [Serializable]
    public class MSChartLegend
    {
        public MSChartLegend()
        {
            Position = MSChartLegendPosition.Right;
            BackColor = new MSChartColor(System.Drawing.Color.White);
            // The same white as BackColor, so a gradient style set later shows no visible change
            // until this color is changed too.
            BackSecondaryColor = new MSChartColor(System.Drawing.Color.White);
            BackGradientStyle = GradientStyle.None;
            BackHatchStyle = ChartHatchStyle.None;
            BorderColor = new MSChartColor(System.Drawing.Color.Black);
            BorderWidth = 0;
            BorderDashStyle = ChartDashStyle.Solid;
            Style = LegendStyle.Table;
            TableStyle = LegendTableStyle.Auto;
        }

        public MSChartLegendPosition Position { get; set; }

        public MSChartColor BackColor { get; set; }

        public MSChartColor BackSecondaryColor { get; set; }

        public GradientStyle BackGradientStyle { get; set; }

        public ChartHatchStyle BackHatchStyle { get; set; }

        public MSChartColor BorderColor { get; set; }

        public int BorderWidth { get; set; }

        public ChartDashStyle BorderDashStyle { get; set; }

        public LegendStyle Style { get; set; }

        public LegendTableStyle TableStyle { get; set; }
    }
}
