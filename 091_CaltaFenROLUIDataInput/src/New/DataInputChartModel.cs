/*
 * Provides the chart model for the data-input module. It builds a DataInputChartData from values
 * left in the IPFSServices plugin's UserData and stores it in Provider with an MSChartSetting. On
 * the first request it creates both and sends an MSGReloadChart message to the "Chart" target. On
 * a postback it reuses the stored data object and only runs Init on it again.
 */
using System.Collections;
using CaltaFen.ROL.UI.Chart;
using CaltaFen.ROL.UI.Chart.MSChart;
using CaltaFen.ROL.UI.Chart.MSChart.Setting;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.UI.DataInput.New
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    public class DataInputChartModel : Model, IDataInputChartModel
    {
        public override void Load()
        {
            base.Load();

            // Provider values persist across postbacks, so the data is created only once.
            if (!IsPostBack)
            {
                Provider["ChartSetting"] = new MSChartSetting();
                Provider["ChartData"] = __CreateDataResource();

                RefreshChart();
            }
            else
            {
                var data = (DataInputChartData)Provider["ChartData"];
                if (data != null)
                    data.Init();
            }
        }

        //刷新图表
        public void RefreshChart()
        {
            IChartDataResource dataResource = (IChartDataResource)Provider["ChartData"];

            SendMessage(MSGReloadChart.MsgTypeStr,
                        new MSGReloadChart("Chart",
                        (MSChartSetting)Provider["ChartSetting"],
                        (IChartDataResource)Provider["ChartData"]));
        }

        #region 图表数据

        /// <summary>
        /// Reads each UserData entry once and then sets it to null, so a later chart cannot pick up
        /// a stale selection. Without selected data it returns null before the title is read.
        /// </summary>
        private IChartDataResource __CreateDataResource()
        {
            DataInputChartData chartData = new DataInputChartData();

            var plugin = Domain.FindModel<IPFSServices>();
            var rmplugin = plugin as IPFSServices;
            if (rmplugin == null)
            {
                // An IPFSServices model must already be registered in the domain.
                throw new System.NullReferenceException();
            }
            object obj = null;

            rmplugin.UserData.TryGetValue("DataInupt_Chart_RowDirDataIsAxis",
                                          out obj);
            if (obj != null)
            {
                // Only the trimmed text "true" selects row-direction axes. Any other non-null
                // value, such as "True", selects transposed axes.
                if (obj.ToString().Trim() == "true")
                {
                    chartData.RowDirDataIsAxis = true;
                }
                else
                {
                    chartData.RowDirDataIsAxis = false;
                }
            }

            obj = null;

            rmplugin.UserData.TryGetValue("DataInupt_SelectedColTitles", out obj);
            if (obj != null)
            {
                chartData.SelectedColTitles = obj as ArrayList;
                rmplugin.UserData["DataInupt_SelectedColTitles"] = null;
            }

            obj = null;

            rmplugin.UserData.TryGetValue("DataInupt_SelectedRowTitles", out obj);
            if (obj != null)
            {
                chartData.SelectedRowTitles = obj as ArrayList;
                rmplugin.UserData["DataInupt_SelectedRowTitles"] = null;
            }

            obj = null;

            rmplugin.UserData.TryGetValue("DataInupt_SelectedData", out obj);
            if (obj != null)
            {
                chartData.SelectedData = obj as ArrayList;
                rmplugin.UserData["DataInupt_SelectedData"] = null;
            }
            else
            {
                return null;
            }

            obj = null;

            rmplugin.UserData.TryGetValue("DataInupt_Chart_Titles", out obj);
            if (obj != null)
            {
                chartData.ChartTitleName = obj.ToString();
                rmplugin.UserData["DataInupt_Chart_Titles"] = null;
            }

            // Splits the flat selection into rows so the chart can read values right away.
            chartData.Init();

            return chartData;
        }

        #endregion
    }
}
