using CaltaFen.ROL.UI.Chart;
using CaltaFen.ROL.UI.Chart.MSChart.Setting;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput
{
    /// <summary>
    /// ie:
    /// TestChartProvider provider = new TestChartProvider();
    /// provider.ChartSetting=new MSChartSetting();
    /// provider.ChartData = new TestChartData();
    /// class TestChartProvider:IChartProvider
    /// class TestChartData : IChartDataResource
    /// </summary>
    public class DataInputChartProvider : IDataInputChartProvider
    {
        #region IChartProvider 成员

        #region 生成类mschart时,为类中的ChartSetting、ChartData赋值
        /// <summary>
        /// 图表设置信息,主要包括图表控件的字体和背景设置
        /// </summary>
        public MSChartSetting ChartSetting { get; set; }

        /// <summary>
        /// 图表数据
        /// </summary>
        public IChartDataResource ChartData { get; set; }
        #endregion

        #endregion
    }
}
