/*
 * Renders a task, period and data-area selector whose behavior lives in the client script
 * TaskSelect.js. Page_Load copies query-string values into public properties. It then serializes
 * them into an "opt" attribute on MainEntryDiv, which that script reads as its options, and
 * registers the script include. Text values are JavaScript-string-encoded, and the Domains list is
 * rebuilt as a quoted script array by ToScriptArray.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.Portal.Modules.MultiStageDeploy;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Extends.Positions;
using CaltaFen.ROL.UI.Controls.Html;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.DataAccess;
using Portal.API;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    [UsingModels(typeof(TaskSelectModel), typeof(DataAreaModel), typeof(TaskModel))]
    public class TaskPeriod : ModelUserControl
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl MainEntryDiv;

        #region 属性

        /// <summary>
        /// 隐藏时期
        /// </summary>
        public bool _HidePeriod { get; set; }
        /// <summary>
        /// 不显示数据分区
        /// </summary>
        public bool _HideDataArea { get; set; }

        public bool _HideSelectMemoryCheckBox { get; set; }

        public string CurrentPath { get; set; }
        /// <summary>
        /// 任务组ID
        /// </summary>
        public string TaskGroupId { get; set; }
        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskId { get; set; }
        /// <summary>
        /// 关键信息
        /// </summary>
        public string PeriodKeyData { get; set; }
        /// <summary>
        /// 数据分区Code
        /// </summary>
        public string DataAreaCode { get; set; }

        public string IsOnLoad { get; set; }

        /// <summary>
        /// Default domain list used when the query string gives no "Domains"; ToScriptArray turns
        /// it into ['Client'].
        /// </summary>
        private string _Domains = "['Client']";

        /// <summary>
        /// 控制器传来的域名范围
        /// </summary>
        public string Domains
        {
            get
            {
                return _Domains;
            }
            set
            {
                _Domains = value;
            }
        }

        #endregion

        #region 事件

        protected void Page_Load(object sender, EventArgs e)
        {

            if (Request.QueryString["taskGroupId"] != null)
            {
                TaskId = Server.UrlDecode(Request.QueryString["TaskGroupId"]) ?? "";
            }

            if (Request.QueryString["taskId"] != null)
            {
                TaskId = Server.UrlDecode(Request.QueryString["taskId"]) ?? "";
            }

            if (Request.QueryString["periodKeyData"] != null)
            {
                PeriodKeyData = Server.UrlDecode(Request.QueryString["periodKeyData"]) ?? "";
            }

            if (Request.QueryString["dataAreaCode"] != null)
            {
                DataAreaCode = Request.QueryString["dataAreaCode"];
            }

            if (Request.QueryString["Domains"] != null)
            {
                Domains = Server.UrlDecode(Request.QueryString["Domains"]) ?? "";
            }

            if (Request.QueryString["IsOnLoad"] != null)
            {
                IsOnLoad = Server.UrlDecode(Request.QueryString["IsOnLoad"]) ?? "false";
            }

            if (Request.QueryString["HidePerioed"] != null)
            {
                // Case-insensitive: "true", "True" or "TRUE" sets true, and any other present
                // value sets false.
                _HidePeriod = Request.QueryString["HidePerioed"].ToUpper() == "TRUE" ? true : false;
            }

            if (Request.QueryString["HideDataArea"] != null)
            {
                _HideDataArea = Request.QueryString["HideDataArea"].ToUpper() == "TRUE" ? true : false;
            }

            // Mirrors DataOptions.TaskManagerUse on every load.
            if (DataOptions.TaskManagerUse)
            {
                _HideSelectMemoryCheckBox = true;
            }
            else
            {
                _HideSelectMemoryCheckBox = false;
            }

            // Doubled braces become literal braces in string.Format. Domains is inserted unquoted
            // because ToScriptArray already returns an array literal, and the boolean prints as
            // True or False inside quotes.
            MainEntryDiv.Attributes.Add("opt", string.Format("{{options:{{ Domains:{0},ModelName:'TaskSelectClient',TaskId:'{1}',PeriodKeyData:'{2}',DataAreaCode:'{3}',IsOnLoad:'{4}',HidePeriod:'{5}'}}}}",
                ToScriptArray(Domains),
                HttpUtility.JavaScriptStringEncode(TaskId),
                HttpUtility.JavaScriptStringEncode(PeriodKeyData),
                HttpUtility.JavaScriptStringEncode(DataAreaCode),
                HttpUtility.JavaScriptStringEncode(IsOnLoad),
                _HidePeriod));
            // The folder path is resolved before the script include, which lives in the same
            // folder.
            CurrentPath = ResolveUrl("~/Modules/Entity/EntityTree/TaskSelect/");
            RegisterScriptInclude("TaskSelect", ResolveUrl("~/Modules/Entity/EntityTree/TaskSelect/TaskSelect.js"));
        }

        /// <summary>
        /// Strips outer brackets, splits on commas, trims spaces and quotes, drops empty entries
        /// and re-quotes each item. For example, "[ 'Client', \"Server\" ,]" gives
        /// "['Client','Server']", and a null or empty value gives "[]".
        /// </summary>
        private static string ToScriptArray(string value)
        {
            var items = new List<string>();
            foreach (var part in (value ?? "").Trim().TrimStart('[').TrimEnd(']').Split(','))
            {
                var item = part.Trim().Trim('\'', '"');
                if (item.Length > 0)
                {
                    items.Add("'" + HttpUtility.JavaScriptStringEncode(item) + "'");
                }
            }
            return "[" + string.Join(",", items.ToArray()) + "]";
        }
        #endregion
    }
}
