using System;
using System.Web.UI.DataVisualization.Charting;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 坐标轴: whether it is shown, its line (colour as html colour), arrow, whether the end
    /// labels show, its title, major grid and labels.
    /// </summary>
    [Serializable]
    public class MSChartAxis
    {
        public MSChartAxis()
            : this(true)
        {
        }

        public MSChartAxis(bool visiable)
        {
            Visiable = visiable;
            IsEndLabelVisible = true;
            LineColor = "#000000";
            LineWidth = 1;
            LineDashStyle = ChartDashStyle.Solid;
            ArrowStyle = AxisArrowStyle.None;
            Title = new MSChartTitle();
            MajorGrid = new MSChartGrid();
            Lable = new MSChartLable();
        }

        public bool Visiable { get; set; }

        public bool IsEndLabelVisible { get; set; }

        public string LineColor { get; set; }

        public int LineWidth { get; set; }

        public ChartDashStyle LineDashStyle { get; set; }

        public AxisArrowStyle ArrowStyle { get; set; }

        public MSChartTitle Title { get; set; }

        public MSChartGrid MajorGrid { get; set; }

        public MSChartLable Lable { get; set; }
    }
}
