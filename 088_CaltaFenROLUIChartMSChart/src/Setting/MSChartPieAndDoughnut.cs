using System;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 饼图和环形图: how several pies are laid out, the slices' drawing and label style, and the
    /// collecting of small slices into one (below CollectedThreshold percent) with its label,
    /// legend text, colour and whether it is pulled out.
    /// </summary>
    [Serializable]
    public class MSChartPieAndDoughnut
    {
        public MSChartPieAndDoughnut()
        {
            Layout = MSChartPieLayout.Normal;
            PieDrawingStyle = MSChartPieDrawingStyle.Default;
            PieLableStyle = MSChartPieLabelStyle.Inside;
            CollectedThreshold = 5;
            CollectedLabel = "其他";
            CollectedLegendText = "其他";
            CollectedColor = "Gray";
        }

        public MSChartPieLayout Layout { get; set; }

        public MSChartPieDrawingStyle PieDrawingStyle { get; set; }

        public MSChartPieLabelStyle PieLableStyle { get; set; }

        public bool IsCollectedSlice { get; set; }

        public double CollectedThreshold { get; set; }

        public string CollectedLabel { get; set; }

        public string CollectedLegendText { get; set; }

        public bool CollectedSliceExploded { get; set; }

        public string CollectedColor { get; set; }
    }
}
