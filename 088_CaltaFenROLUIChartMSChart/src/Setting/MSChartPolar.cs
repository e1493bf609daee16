using System;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 极坐标图: how the series are drawn, the outline of the area and the style of its labels.
    /// </summary>
    [Serializable]
    public class MSChartPolar
    {
        public MSChartPolarDrawingStyle PolarDrawingStyle { get; set; }

        public MSChartAreaDrawingStyle AreaDrawingStyle { get; set; }

        public MSChartCircularLabelsStyle CircularLabelsStyle { get; set; }
    }
}
