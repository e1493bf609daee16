using System;
using System.Web.UI.DataVisualization.Charting;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 绘图区: the 3D view (on or off, light, clustering, point depth and gap, the rotation
    /// about X and Y, perspective, right-angle axes), whether the X axes leave a margin, and the
    /// four axes (the secondary ones hidden unless set).
    /// </summary>
    [Serializable]
    public class MSChartArea
    {
        public MSChartArea()
        {
            LightStyle = LightStyle.Simplistic;
            PointDepth = 100;
            PointGapDepth = 100;
            RotateX = 30;
            RotateY = 30;
            IsRightAngleAxes = true;
            IsMarginVisibleOfAxisX = true;
            AxisX = new MSChartAxis();
            AxisX2 = new MSChartAxis(false);
            AxisY = new MSChartAxis();
            AxisY2 = new MSChartAxis(false);
        }

        public bool Enable3D { get; set; }

        public LightStyle LightStyle { get; set; }

        public bool IsClustered { get; set; }

        public int PointDepth { get; set; }

        public int PointGapDepth { get; set; }

        public int RotateX { get; set; }

        public int RotateY { get; set; }

        public int Perspective { get; set; }

        public bool IsRightAngleAxes { get; set; }

        public bool IsMarginVisibleOfAxisX { get; set; }

        public MSChartAxis AxisX { get; set; }

        public MSChartAxis AxisX2 { get; set; }

        public MSChartAxis AxisY { get; set; }

        public MSChartAxis AxisY2 { get; set; }
    }
}
