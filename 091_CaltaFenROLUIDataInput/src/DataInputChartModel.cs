/*
 * Builds the data input chart from selections left in the IPFSServices user data. On the first
 * request it creates a default MSChartSetting and a DataInputChartData, then sends MSGReloadChart
 * with both. On a postback it only calls Init again on the existing chart data. Most selection
 * keys are cleared once read, so each stored selection feeds one chart.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Chart;
using CaltaFen.ROL.UI.Chart.MSChart;
using CaltaFen.ROL.UI.Chart.MSChart.Setting;
using CaltaFen.ROL.UI.Chart.MSChart.Setting.Chart;
using CaltaFen.ROL.UI.DataInput.Plugin;
using System.Collections;


namespace CaltaFen.ROL.UI.DataInput
{
    [ModelAttribute]
    public class DataInputChartModel : Model<IDataInputChartProvider>, IDataInputChartModel
    {
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);

            // On a postback the existing ChartData must be a DataInputChartData, or the cast in
            // the else branch throws.
            if (!IsPostBack)
            {
                // ChartData may be null when no selected data was stored; RefreshChart still sends
                // the message.
                this.Provider.ChartSetting = new MSChartSetting();

               this.Provider.ChartData = __CreateDataResource();

               RefreshChart();
            }
            else if (this.Provider.ChartData != null)
            {
               ((DataInputChartData)this.Provider.ChartData).Init();
            }            
        }

        public void RefreshChart()
        {
            this.SendMessage(new MSGReloadChart("Chart", this.Provider.ChartSetting, this.Provider.ChartData));
        }

        #region 生成图表数据源
        private IChartDataResource __CreateDataResource()
        {
            DataInputChartData dataResource = new DataInputChartData();
            IPFSServices ipfs = base.Domain.FindModel<IPFSServices>();

            #region 向数据源传入参数
            object value = null;
            ipfs.UserData.TryGetValue("DataInupt_Chart_RowDirDataIsAxis", out value);//读取设置好的数据集
            if (value != null)
            {
                // Only the text "true" after trimming puts row titles on the axis; any other value
                // sets false, and a missing key keeps the default.
                if (value.ToString().Trim() == "true")//如果选择了将行号方向的标题作为坐标轴
                {
                    dataResource.RowDirDataIsAxis = true;
                }
                else
                {
                    dataResource.RowDirDataIsAxis = false;
                }
            }

            value = null;
            ipfs.UserData.TryGetValue("DataInupt_SelectedColTitles", out value);//读取设置好的数据集
            if (value != null)
            {
                dataResource.SelectedColTitles = value as IList;
                // Cleared after reading so a later chart does not pick up the same selection.
                ipfs.UserData["DataInupt_SelectedColTitles"] = null;
            }

            value = null;
            ipfs.UserData.TryGetValue("DataInupt_SelectedRowTitles", out value);//读取设置好的数据集
            if (value != null)
            {
                dataResource.SelectedRowTitles = value as IList;
                ipfs.UserData["DataInupt_SelectedRowTitles"] = null;
            }

            value = null;
            ipfs.UserData.TryGetValue("DataInupt_SelectedData", out value);//读取设置好的数据集
            if (value != null)
            {
                // Selected data is required; without it the method returns null, although the
                // column and row titles above have already been cleared.
                dataResource.SelectedData = value as IList;
                ipfs.UserData["DataInupt_SelectedData"] = null;
            }
            else
            {
                return null;
            }

            value = null;
            ipfs.UserData.TryGetValue("DataInupt_Chart_Titles", out value);//读取设置好的数据集
            if (value != null)
            {
                dataResource.ChartTitleName = value.ToString();
                ipfs.UserData["DataInupt_Chart_Titles"] = null;
            }
            #endregion 向数据源传入参数
            // Init runs only after every input above has been set.
            dataResource.Init();

            return dataResource;
        }
        #endregion 生成图表数据源
    }
}
