using System;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 标题: whether it is shown and its font (of the chart, or of an axis).
    /// </summary>
    [Serializable]
    public class MSChartTitle
    {
        public MSChartTitle()
        {
            Visible = true;
            Font = new MSChartFont();
        }

        public bool Visible { get; set; }

        public MSChartFont Font { get; set; }
    }
}
