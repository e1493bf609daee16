/*
 * Turns a reload message into a rendered chart image tag for the page. On init, MSChartModel
 * registers OnReloadChart for MSGReloadChart messages. When a message names this model, the
 * handler builds an MSChart from the message's setting and data, initialises it, and stores the
 * rendered tag in the provider. If any step throws, it stores the exception text in the provider
 * and logs it instead. MSChart chooses a chart-type helper in its constructor, and InitChart
 * delegates to that helper. The model calls InitChart before GetChartTag, so the helper has built
 * the chart before it is rendered.
 */
#region using declarations

using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Chart.MSChart.Setting;
using CaltaFen.ROL.UI.Model;
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.DataVisualization.Charting;

#endregion

namespace CaltaFen.ROL.UI.Chart.MSChart
{
    public class MSChartModel : Model<IMSChartProvider>, IMSChartModel
    {
        #region .ctors

        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);

            // Only OnReloadChart is subscribed here. The handler itself filters messages by model
            // name.
            Register<MSGReloadChart>(OnReloadChart);
        }

        #endregion

        #region Logic functions
        private void OnReloadChart(object sender, MSGReloadChart msg)
        {
            // Messages for other models are ignored. The names must match exactly, since string
            // inequality is an ordinal comparison.
            if (Name != msg.ModelName)
            {
                return;
            }
            try
            {
                // A null data source falls back to the preview source and a null setting falls
                // back to a new default MSChartSetting, so a message without either still renders.
                var dataResource = msg.DataSource ?? PreviewDataSource.Instance;
                var setting = msg.Setting ?? new MSChartSetting();
                var chart = new MSChart(setting, dataResource);
                chart.InitChart();
                // On success only ImgTag is written, and AlertMessage keeps whatever value it had
                // before.
                Provider.ImgTag = chart.GetChartTag();
            }
            catch (Exception ex)
            {
                // Any exception from building, initialising or rendering is turned into provider
                // text and a log entry rather than rethrown, and ImgTag is left unchanged.
                Provider.AlertMessage = ex.Message;
                Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.UIChart, "图表生成", ex.Message, Context.GetRolContext().UserID, "实体管理"));
            }
        }
        #endregion
    }

    /// <summary>
    /// MS图表类
    /// </summary>
    public sealed class MSChart : System.Web.UI.DataVisualization.Charting.Chart
    {
        #region Fields

        private MSChartHelperBase _chartHelper;

        private readonly MSChartSetting chartSetting;

        private readonly IChartDataResource dataResource;
        #endregion

        #region Init

        public MSChart(MSChartSetting chartSetting, IChartDataResource dataResource)
        {
            // A new GUID gives each chart instance its own control ID.
            this.ID = System.Guid.NewGuid().ToString();

            // The chart renders as an img tag whose PNG image is served through the chart HTTP
            // handler.
            this.ImageStorageMode = ImageStorageMode.UseHttpHandler;

            this.RenderType = RenderType.ImageTag;
            this.ImageType = ChartImageType.Png;
            this.ImageLocation = "dd";

            this.chartSetting = chartSetting;
            this.dataResource = dataResource;

            InitChartHelper();
        }

        public string GetChartTag()
        {
            TextWriter output = new StringWriter();
            HtmlTextWriter writer = new HtmlTextWriter(output);

            // ApplyPaletteColors copies the palette colours onto the series and points before
            // rendering, so paint handlers that read or change their Color see real values.
            ApplyPaletteColors();
            // RenderControl writes the img markup into the StringWriter, and that text is
            // returned.
            this.RenderControl(writer);

            return output.ToString();
        }

        public void InitChart()
        {
            _chartHelper.InitChart();
        }

        /// <summary>
        /// Runs inside the constructor, so chartSetting.Main must already be set. Column and Bar
        /// share one helper, and any chart type not listed here gets MSChartNormalHelper.
        /// </summary>
        private void InitChartHelper()
        {
            switch (chartSetting.Main.ChartType)
            {
                case MSChartType.Pie:
                    this._chartHelper = new MSChartPieHelper(this, chartSetting, dataResource);
                    break;
                case MSChartType.Column:
                case MSChartType.Bar:
                    this._chartHelper = new MSChartBarHelper(this, chartSetting, dataResource);
                    break;
                case MSChartType.Radar:
                    this._chartHelper = new MSChartRadarHelper(this, chartSetting, dataResource);
                    break;
                default:
                    this._chartHelper = new MSChartNormalHelper(this, chartSetting, dataResource);
                    break;
            }
        }
        #endregion
    }
    /// <summary>
    /// Asks the model whose Name equals ModelName to rebuild its chart. Setting and DataSource may
    /// be null.
    /// </summary>
    public class MSGReloadChart
    {
        public static string MsgTypeStr
        {
            get
            {
                // Returns the type's full name, as given by Type.ToString.
                return typeof(MSGReloadChart).ToString();
            }
        }

        public string ModelName { get; set; }
        public MSChartSetting Setting { get; set; }

        public IChartDataResource DataSource { get; set; }

        /// <summary>
        /// Leaves all three properties null.
        /// </summary>
        public MSGReloadChart()
        {
        }

        public MSGReloadChart(string modelName, MSChartSetting chartSetting, IChartDataResource dataResource)
        {
            this.ModelName = modelName;
            this.DataSource = dataResource;
            this.Setting = chartSetting;
        }
    }

}
