using System;

namespace CaltaFen.ROL.UI.Chart.MSChart.Setting
{
    /// <summary>
    /// 点图: where the labels of the points go.
    /// </summary>
    [Serializable]
    public class MSChartPoint
    {
        public LabelStyle LableStyle { get; set; }
    }
}
