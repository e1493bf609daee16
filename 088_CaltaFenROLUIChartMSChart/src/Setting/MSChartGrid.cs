using System;
using System.Web.UI.DataVisualization.Charting;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 网格线: whether an axis' major grid is shown, and its line.
    /// </summary>
    [Serializable]
    public class MSChartGrid
    {
        public MSChartGrid()
        {
            Visiable = true;
            LineColor = new MSChartColor(System.Drawing.Color.LightGray);
            LineWidth = 1;
            LineDashStyle = ChartDashStyle.Solid;
        }

        public bool Visiable { get; set; }

        public MSChartColor LineColor { get; set; }

        public int LineWidth { get; set; }

        public ChartDashStyle LineDashStyle { get; set; }
    }
}
