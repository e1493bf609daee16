/*
 * Code-behind of the import-log popup. On first load it reads the domain id, window flag and URL
 * parameters from the request through LogWindowInfoService. It points the WebTimerLog control at
 * LogUpdateTimerModel under that domain and exposes the type names of ShowImportLogModel and its
 * provider.
 */
using System;
using System.Web;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common.DownLoad;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;
using Portal.API;

namespace CaltaFen.ROL.UI.Common.Log
{
    [UsingModels(typeof(ShowImportLogModel), typeof(LogUpdateTimerModel))]
    public partial class ImportLogs : ModelUserControl
    {
        protected CaltaFen.ROL.UI.Controls.View.WebTimerControl WebTimerLog;

        #region 前台 属性

        public string DomainId { get; set; } // 域id

        protected string ImportLogModelType { get; set; }

        protected string ImportLogProviderType { get; set; }

        protected string UrlParams { get; set; }

        protected string Flag { get; set; }

        #endregion

        #region 事件

        protected void Page_Load(object sender, EventArgs e)
        {
            // Values are set only on first load; on postbacks these auto-properties keep their
            // defaults.
            if (!IsPostBack)
            {
                DomainId = LogWindowInfoService.GetDomainIdByRequest(Request);
                Flag = LogWindowInfoService.GetWindowLogInfoFlag(Request);
                UrlParams = LogWindowInfoService.GetUrlParams(Request);
                // Wraps the single domain id in a JSON array string, so an id of abc becomes
                // ["abc"].
                WebTimerLog.Domains = "[\"" + DomainId + "\"]";
                WebTimerLog.TimerDomain = DomainId;
                WebTimerLog.ModelType = TypeUtil.GetTypeName(typeof(ImportLogs.LogUpdateTimerModel));
                WebTimerLog.ProviderType = TypeUtil.GetTypeName(typeof(ImportLogs.ILogUpdateTimerProvider));
                ImportLogModelType = TypeUtil.GetTypeName(typeof(ShowImportLogModel));
                ImportLogProviderType = TypeUtil.GetTypeName(typeof(IShowImportLogProvider));
            }
        }

        #endregion
    }
}
