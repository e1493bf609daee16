/*
 * Adds a second PrePaint handler for bar and column charts. The base constructor subscribes its
 * own handler first, and event handlers run in subscription order. So this handler sees series
 * colors that already carry the configured opacity. It then recolors the points of a single-column
 * chart from the palette and copies each main series color onto its average strip line.
 */
using System;
using System.Runtime.CompilerServices;
using System.Web.UI.DataVisualization.Charting;
using System.Drawing;
using CaltaFen.ROL.UI.Chart.MSChart.Setting;

namespace CaltaFen.ROL.UI.Chart.MSChart
{
    /// <summary>
    /// Bar类型的MSChart
    /// </summary>
    public class MSChartBarHelper : MSChartHelperBase
    {
        public MSChartBarHelper(MSChart _chart, MSChartSetting chartSetting, IChartDataResource dataResource)
            : base(_chart, chartSetting, dataResource)
        {
            // OnPrePaint here hides the base method of the same name, so this adds the derived
            // handler alongside the one the base constructor registered.
            _chart.PrePaint += new EventHandler<ChartPaintEventArgs>(OnPrePaint);
        }

        /// <summary>
        /// 绘制前设置数据点颜色及平均线颜色
        /// </summary>
        protected void OnPrePaint(object sender, ChartPaintEventArgs e)
        {
            if (e.ChartElement is MSChart)
            {
                MSChart _chart = (MSChart)e.ChartElement;

                //设置Legend颜色与Bar一直
                if (dataResource.ColCount == 1)
                {
                    Color[] colors = ChartPaletteColors.GetPaletteColors(chartSetting.Main.Palette);
                    Series _series = _chart.Series[0];
                    // Opacity is scaled to 0–255 and truncated by the cast, so 0.5 gives 127.
                    byte _alpha = (byte)(chartSetting.DataItem.Opacity * byte.MaxValue);
                    for (int j = 0; j < _series.Points.Count; j++)
                    {
                        // Palette colors cycle by point index: with 5 palette colors, point 7 gets
                        // colors[2].
                        Color tempColor = colors[j % colors.Length];
                        DataPoint _dataPoint = _series.Points[j];
                        _dataPoint.Color = Color.FromArgb(_alpha, tempColor.R, tempColor.G, tempColor.B);
                    }
                }

                //比重柱状图画平均线
                if (chartSetting.BarAndColumn.IsShowAverage)
                {
                    // InitItems adds each weight series right after its main series, so with
                    // weights on the main series sit at 0, 2, 4. Strip line i therefore pairs with
                    // series i*2.
                    int inteval = (chartSetting.BarAndColumn.IsShowWeight && (MSChartType)chartSetting.Main.ChartType == MSChartType.Column) ? 2 : 1;
                    for (int i = 0; i < dataResource.ColCount; i++)
                    {
                        _chart.ChartAreas["Area0"].AxisY.StripLines[i].BorderColor = _chart.Series[i * inteval].Color;
                    }
                }

            }
        }
    }
}
