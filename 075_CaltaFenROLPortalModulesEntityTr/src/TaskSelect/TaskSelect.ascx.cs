/*
 * Page_Load reads the task, period, data area, domains, load flag and visibility options from the
 * query string into properties. It then writes them as a JavaScript options object into the opt
 * attribute of MainEntryDiv for TaskSelect.js, which is registered last. Text values are escaped
 * for the single-quoted literals, and the domain list is written as JSON.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.Portal.Modules.EntityTree.TaskSelect
{
    /// <summary>
    /// 任务期间选择页（TaskSelect.ascx）：服务端只按请求参数生成客户端脚本读取的选项对象，
    /// 任务、期间与数据分区的选择由页面所用的模型完成（派生的页面以 UsingModels 声明，
    /// 如向导的 TaskPeriod 用 TaskSelectClient，SourDesTaskPeriod 用源与目标两个模型）。
    /// </summary>
    public class TaskSelect : ModelUserControl
    {
        /// <summary>
        /// Bound from the control's markup; when the markup has no such element, no options
        /// attribute is written.
        /// </summary>
        protected HtmlGenericControl MainEntryDiv;

        /// <summary>
        /// 隐藏期间
        /// </summary>
        public bool _HidePeriod { get; set; }

        /// <summary>
        /// 不显示数据分区
        /// </summary>
        public bool _HideDataArea { get; set; }

        /// <summary>
        /// Set from DataOptions.TaskManagerUse on every load, never from the request.
        /// </summary>
        public bool _HideSelectMemoryCheckBox { get; set; }

        /// <summary>
        /// 是否允许修改任务
        /// </summary>
        public bool AllowTaskModify { get; set; }

        public string CurrentPath { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 期间关键信息
        /// </summary>
        public string PeriodKeyData { get; set; }

        /// <summary>
        /// 数据分区Code
        /// </summary>
        public string DataAreaCode { get; set; }

        /// <summary>
        /// Stays null when the request has no IsOnLoad, and then renders as an empty string in the
        /// options.
        /// </summary>
        public string IsOnLoad { get; set; }

        private string _Domains = "['Client']";

        /// <summary>
        /// 调用方传来的域名范围，未给出时为 ['Client']
        /// </summary>
        public string Domains
        {
            get { return _Domains; }
            set { _Domains = value; }
        }

        protected virtual void Page_Load(object sender, EventArgs e)
        {
            // ASP.NET query-string keys ignore case, so taskGroupId and TaskGroupId name the same
            // key. A taskId parameter, read next, overrides it.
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
                DataAreaCode = Server.UrlDecode(Request.QueryString["dataAreaCode"]) ?? "";
            }
            if (Request.QueryString["Domains"] != null)
            {
                Domains = Server.UrlDecode(Request.QueryString["Domains"]) ?? "";
            }
            if (Request.QueryString["IsOnLoad"] != null)
            {
                IsOnLoad = Server.UrlDecode(Request.QueryString["IsOnLoad"]) ?? "false";
            }
            // The key is spelled HidePerioed here; only TRUE, in any case, hides the period.
            if (Request.QueryString["HidePerioed"] != null)
            {
                _HidePeriod = Request.QueryString["HidePerioed"].ToUpper() == "TRUE";
            }
            if (Request.QueryString["HideDataArea"] != null)
            {
                _HideDataArea = Request.QueryString["HideDataArea"].ToUpper() == "TRUE";
            }
            // Modification is allowed when the parameter is absent. When it is present, only
            // "true" in any case allows it.
            AllowTaskModify = Request.QueryString["AllowTaskModify"] == null
                || Server.UrlDecode(Request.QueryString["AllowTaskModify"]).ToLower() == "true";
            _HideSelectMemoryCheckBox = DataOptions.TaskManagerUse;

            if (MainEntryDiv != null)
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                string domainsLiteral;
                // A Domains value that parses as JSON is serialized again, giving a normalized
                // literal such as an array. Text that fails to parse throws ArgumentException and
                // is written as one quoted JSON string instead.
                try
                {
                    domainsLiteral = serializer.Serialize(serializer.DeserializeObject(Domains));
                }
                catch (ArgumentException)
                {
                    domainsLiteral = serializer.Serialize(Domains);
                }
                // Doubled braces are literal braces in string.Format, and ModelName is always
                // TaskSelectClient. HidePeriod renders as True or False, while AllowTaskModify is
                // lowered to true or false. HttpUtility.JavaScriptStringEncode turns a null
                // TaskId, PeriodKeyData, DataAreaCode or IsOnLoad into an empty string.
                MainEntryDiv.Attributes.Add("opt", string.Format("{{options:{{ Domains:{0},ModelName:'TaskSelectClient',TaskId:'{1}',PeriodKeyData:'{2}',DataAreaCode:'{3}',IsOnLoad:'{4}',HidePeriod:'{5}',AllowTaskModify:'{6}'}}}}",
                    domainsLiteral,
                    HttpUtility.JavaScriptStringEncode(TaskId),
                    HttpUtility.JavaScriptStringEncode(PeriodKeyData),
                    HttpUtility.JavaScriptStringEncode(DataAreaCode),
                    HttpUtility.JavaScriptStringEncode(IsOnLoad),
                    _HidePeriod,
                    AllowTaskModify.ToString().ToLower()));
            }
            CurrentPath = ResolveUrl("~/Modules/Entity/EntityTree/TaskSelect/");
            RegisterScript();
        }

        /// <summary>
        /// 引用任务期间选择的客户端脚本
        /// </summary>
        protected void RegisterScript()
        {
            RegisterScriptInclude("TaskSelect", ResolveUrl("~/Modules/Entity/EntityTree/TaskSelect/TaskSelect.js"));
        }
    }
}
