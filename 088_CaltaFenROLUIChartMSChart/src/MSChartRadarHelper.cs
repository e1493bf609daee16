/*
 * Builds one chart series per data column, taking X values from the shared row titles and Y values
 * from that column, after the base class's setup helpers configure it. For range charts,
 * consecutive column pairs feed one series as two Y values.
 */
using CaltaFen.ROL.UI.Chart.MSChart.Setting;
using System.Web.UI.DataVisualization.Charting;
namespace CaltaFen.ROL.UI.Chart.MSChart
{
	public class MSChartRadarHelper : MSChartHelperBase
	{
		public MSChartRadarHelper(MSChart _chart, MSChartSetting chartSetting, IChartDataResource dataResource)
			: base(_chart, chartSetting, dataResource)
		{
		}

		protected override void InitItems()
		{
			TitleDataEnumerable titleData = new TitleDataEnumerable(dataResource, chartSetting.Main.LevelSplit, true);
			int numCol = dataResource.ColCount;
			bool isRangeChart = chartSetting.Main.ChartType == MSChartType.Range;
			for (int col = 0; col < numCol; col++)
			{
				string title = dataResource.GetColTitle(col, chartSetting.Main.LevelSplit);
				// The 1-based column suffix keeps names distinct when titles repeat, e.g. title
				// "A" at column 0 gives "A1"; an empty title gives "项1".
				string seriesName = string.IsNullOrEmpty(title) ? "项" + (col + 1) : title + (col + 1);
				_chart.Series.Add(seriesName);
				Series series = _chart.Series[seriesName];

				InitSeriesBase(series, col);

				series.IsValueShownAsLabel = false;

				InitSeriesUniqueAttributes(series, col);
				InitMapAreaAttributes(series, col);
				InitLegendMapAreaAttributes(series, col);
				
				// 数据绑定
				FieldDataEnumerable fieldData = new FieldDataEnumerable(dataResource, col);
				// The last column of a range chart has no partner, so it binds one Y value.
				if(!isRangeChart || (col + 1) == numCol)
				{
					series.Points.DataBindXY(titleData,
							fieldData);
				}
				else
				{
					FieldDataEnumerable fieldData2 = new FieldDataEnumerable(dataResource, col + 1);

					series.Points.DataBindXY(titleData,
							fieldData,
							fieldData2);
					// Skips the consumed partner column, so with five columns, range series cover
					// 0–1, 2–3, then 4 alone.
					col++; // 跨度图占两列
				}

				// 自动预测
				InitForecasing(series);
			}
		}
	}
}
