using System;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 雷达图: how the series are drawn, the outline of the area and the style of its labels.
    /// </summary>
    [Serializable]
    public class MSChartRadar
    {
        public MSChartRadarDrawingStyle RadarDrawingStyle { get; set; }

        public MSChartAreaDrawingStyle AreaDrawingStyle { get; set; }

        public MSChartCircularLabelsStyle CircularLabelsStyle { get; set; }
    }
}
