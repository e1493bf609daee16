/*
 * Draws the rows and columns of an IChartDataResource as a column chart in its own window, built
 * once in the constructor. Every numeric column becomes one series and every row adds one point to
 * it, so a resource with no numeric columns yields an empty chart.
 */
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using CaltaFen.ROL.UI.Chart.Window;

namespace CaltaFen.ROL.CS.Chart
{
    /// <summary>
    /// 录入器"图形分析"的图形窗口：把选中单元格的数据（IChartDataResource）画成柱形图，
    /// 每个数值列一个系列，每行一个点（行标题作坐标轴标签）。
    /// </summary>
    public class ChartForm : Form
    {
        // The separator that joins the levels of a multi-level title, as MSChartMain sets LevelSplit.
        private const string LevelSplit = "-";

        public ChartForm(IChartDataResource data)
        {
            Text = data.ChartTitle;
            ClientSize = new System.Drawing.Size(720, 480);
            StartPosition = FormStartPosition.CenterScreen;
            System.Windows.Forms.DataVisualization.Charting.Chart chart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            chart.Dock = DockStyle.Fill;
            ChartArea area = new ChartArea("Main");
            area.AxisX.Title = data.RowTitle;
            area.AxisY.Title = data.ColTitle;
            // An interval of 1 gives every row its own axis label instead of letting the chart
            // skip labels.
            area.AxisX.Interval = 1;
            chart.ChartAreas.Add(area);
            chart.Legends.Add(new Legend("Legend"));
            chart.Titles.Add(data.ChartTitle);
            for (int col = 0; col < data.ColCount; col++)
            {
                if (!data.IsNumberCol(col))
                {
                    continue;
                }
                Series series = new Series(data.GetColTitle(col, LevelSplit));
                series.ChartType = SeriesChartType.Column;
                series.ChartArea = "Main";
                series.Legend = "Legend";
                for (int row = 0; row < data.RowCount; row++)
                {
                    // GetValue takes the column first, then the row; the row title is the X value,
                    // shared by the points of all series.
                    series.Points.AddXY(data.GetRowTitle(row, LevelSplit), data.GetValue(col, row));
                }
                chart.Series.Add(series);
            }
            Controls.Add(chart);
        }
    }
}
