/*
 * Renders the entry point for a task, period and data-area selector. Query-string values are
 * copied into properties, pushed to the four list controls and written as an options object into
 * the "opt" attribute of MainEntryDiv, and the TaskSelectScheme.js script is registered alongside.
 * Properties stay null when their query parameter is absent.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using CaltaFen.ROL.UI.Controls.View;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Common;
namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    public class TaskPeriod : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        /// <summary>
        /// These controls come from the markup; Page_Load uses all four lists and the div without
        /// null checks.
        /// </summary>
        protected HtmlGenericControl MainEntryDiv;
        protected WebListControl TaskGroup;
        protected WebListControl Task;
        protected WebListControl Period;
        protected WebListControl DataArea;

        /// <summary>
        /// 当前节点路径
        /// </summary>
        public string CurrentPath
        {
            get;
            set;
        }

        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskId
        {
            get;
            set;
        }
        /// <summary>
        /// 会计期间
        /// </summary>
        public string PeriodKeyData
        {
            get;
            set;
        }
        /// <summary>
        /// 数据区域
        /// </summary>
        public string DataAreaId
        {
            get;
            set;
        }
        /// <summary>
        /// 域
        /// </summary>
        public string Domains
        {
            get;
            set;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            //获取传过来的ID值
            if (Request.QueryString["taskId"] != null)
            {
                // taskId, periodKeyData and Domains are URL-decoded once more, while dataAreaId is
                // used as read.
                TaskId = Server.UrlDecode(Request.QueryString["taskId"]);
            }
            if (Request.QueryString["periodKeyData"] != null)
            {
                PeriodKeyData = Server.UrlDecode(Request.QueryString["periodKeyData"]);
            }
            if (Request.QueryString["dataAreaId"] != null)
            {
                DataAreaId = Request.QueryString["dataAreaId"];
            }
            if (Request.QueryString["Domains"] != null)
            {
                Domains = Server.UrlDecode(Request.QueryString["Domains"]);
            }
            // A task passed in the URL locks the task list; without one, the user picks the task.
            Task.Enabled = string.IsNullOrEmpty(TaskId);
            Task.Domains = Domains;
            Period.Domains = Domains;
            DataArea.Domains = Domains;
            TaskGroup.Domains = Domains;
            Task.ListenSelectIndex = 1;
            Period.ListenSelectIndex = 1;
            DataArea.ListenSelectIndex = 1;
            TaskGroup.ListenSelectIndex = 1;
            // Domains is a script literal (an array such as ['Client']), so it is re-serialized
            // rather than quoted; any other text becomes a quoted string.
            var serializer = new JavaScriptSerializer();
            string domainsLiteral;
            try
            {
                // With no Domains parameter, DeserializeObject(null) throws ArgumentNullException,
                // which is an ArgumentException, so the fallback serializes null and the literal
                // becomes null.
                domainsLiteral = serializer.Serialize(serializer.DeserializeObject(Domains));
            }
            catch (ArgumentException)
            {
                domainsLiteral = serializer.Serialize(Domains);
            }
            // Doubled braces are literal braces in string.Format; the other three values are
            // JavaScript-string-encoded because they sit inside single quotes, and a null becomes
            // an empty string, so TaskId 5 gives TaskId:'5'.
            MainEntryDiv.Attributes.Add("opt", string.Format("{{options:{{ Domains:{0},ModelName:'TaskSelectClient',TaskId:'{1}',PeriodKeyData:'{2}',DataAreaId:'{3}'}}}}", domainsLiteral, HttpUtility.JavaScriptStringEncode(TaskId), HttpUtility.JavaScriptStringEncode(PeriodKeyData), HttpUtility.JavaScriptStringEncode(DataAreaId)));

            //注册串控件的js
            RegisterScriptInclude("TaskSelect", ResolveUrl("~/Modules/DataInput/PastDataQuery/TaskSelectScheme.js"));

        }
    }
}
