using System;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 条形图和柱形图: the drawing style of the bars, their width (a fraction of the space a
    /// point has), and whether an average line and the weighted data are shown.
    /// </summary>
    [Serializable]
    public class MSChartBarAndColumn
    {
        public MSChartBarAndColumn()
        {
            DrawingStyle = DrawingStyle.Default;
            PointWidth = 0.8;
        }

        public DrawingStyle DrawingStyle { get; set; }

        public double PointWidth { get; set; }

        public bool IsShowAverage { get; set; }

        public bool IsShowWeight { get; set; }
    }
}
