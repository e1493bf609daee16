/*
 * Stores the chart dialog's axis choice and opens the chart window. The provider keeps two
 * independent flags, defaulting to rows as axis. On the first, non-postback load the model resets
 * them to those defaults and writes the row flag as the text "true" or "false" into the PFS
 * service's UserData under a fixed key. When the "ok" command arrives, the model builds a modal
 * 800x600 window pointing at the Chart control and sends it as a window-open message.
 */
using System;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    public class DataInuptChartProvider : WebFromProvider, IDataInuptChartProvider
    {
        /// <summary>
        /// 行方向为维度（true），非行方向为指标（false）
        /// </summary>
        public bool RowDirDataIsAxis
        {
            get { return _rowDirDataIsAxis; }
            set { _rowDirDataIsAxis = value; }
        }

        public bool NoRowDirDataIsAxis
        {
            get { return _noRowDirDataIsAxis; }
            set { _noRowDirDataIsAxis = value; }
        }

        /// <summary>
        /// Rows are the axis unless changed.
        /// </summary>
        private bool _rowDirDataIsAxis = true;
        private bool _noRowDirDataIsAxis = false;
    }

    [Model]
    public class DataInuptChartModel : WebForm<IDataInuptChartProvider>, ICommand
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">模型名称</param>
        /// <param name="scope">模型所在域名</param>
        public DataInuptChartModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override void OnLoad(HttpContext context)
        {
            if (!IsPostBack)
            {
                //默认选择参数
                Provider.RowDirDataIsAxis = true;
                Provider.NoRowDirDataIsAxis = false;

                IPFSServices pfs = Domain.FindModel<IPFSServices>();
                // RowDirDataIsAxis was just set to true, so the first branch runs and str ends as
                // "true".
                string str = "false";
                if (Provider.RowDirDataIsAxis)
                {
                    str = "true";
                }
                else
                {
                    str = "false";
                }
                // The key is checked first so a new key is added and an existing one is
                // overwritten, leaving one entry per key.
                if (!pfs.UserData.ContainsKey("DataInupt_Chart_RowDirDataIsAxis"))
                {
                    pfs.UserData.Add("DataInupt_Chart_RowDirDataIsAxis", str);
                }
                else
                {
                    pfs.UserData["DataInupt_Chart_RowDirDataIsAxis"] = str;
                }
            }
        }

        public override void Command()
        {
            // Any other command name does nothing.
            if (Provider.CommandName == "ok")
            {
                WebWindowDefine windowDef = new WebWindowDefine();
                windowDef.Title = "图表";
                windowDef.Width = 800;
                windowDef.Height = 600;
                windowDef.Buttons = "close";
                windowDef.Modal = true;


                //切换视图
                windowDef.Url = String.Format("~/Modules/DataInput/DataInput/Chart.ascx?Domains=['DataInput']");


                // The ~ path is resolved before sending, so the window receives a usable address.
                windowDef.Url = ResolveControlUrl(windowDef.Url);
                SendMessage(new MSGWindowOpen(windowDef), true);
            }
        }
    }
}
