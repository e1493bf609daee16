using System;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 轴标签: the font of an axis' labels.
    /// </summary>
    [Serializable]
    public class MSChartLable
    {
        public MSChartLable()
        {
            Font = new MSChartFont();
        }

        public MSChartFont Font { get; set; }
    }
}
