/*
 * Page code-behind that shows a source and a destination task-period picker. Page_Load reads the
 * task, period, data area, domains and display flags from the query string. It writes the same
 * option object into the opt attribute of both entry divs, differing only in ModelName, which
 * matches SourTaskSelectModel and DesTaskSelectModel respectively. It then calls the base page's
 * RegisterScript.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Portal.Modules.EntityTree.TaskSelect;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.EntityTree;


namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    public class SourDesTaskPeriod : TaskSelect
    {
        private const string SourTaskSelectModelName = "SourTaskSelectClient";
        private const string DesTaskSelectModelName = "DesTaskSelectClient";

        protected override void Page_Load(object sender, EventArgs e)
        {
            // QueryString lookups ignore case, so both spellings read one key. When taskId is also
            // given, it is read later and overwrites TaskId.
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
            // The key is spelled HidePerioed. These two flags skip URL decoding and are true only
            // for TRUE in any letter case.
            if (Request.QueryString["HidePerioed"] != null)
            {
                _HidePeriod = Request.QueryString["HidePerioed"].ToUpper() == "TRUE";
            }
            if (Request.QueryString["HideDataArea"] != null)
            {
                _HideDataArea = Request.QueryString["HideDataArea"].ToUpper() == "TRUE";
            }
            // When the key is absent, task modification is allowed. When present, only a decoded
            // true in any case allows it.
            if (Request.QueryString["AllowTaskModify"] != null)
            {
                AllowTaskModify = Server.UrlDecode(Request.QueryString["AllowTaskModify"]).ToLower() == "true";
            }
            else
            {
                AllowTaskModify = true;
            }

            // The memory checkbox is hidden exactly when DataOptions.TaskManagerUse is true.
            _HideSelectMemoryCheckBox = DataOptions.TaskManagerUse;

            string domainsLiteral = ToScriptLiteral(Domains);
            // JavaScriptStringEncode escapes quotes and backslashes, so each value fits inside the
            // single-quoted literals below.
            string taskIdText = HttpUtility.JavaScriptStringEncode(TaskId);
            string periodKeyDataText = HttpUtility.JavaScriptStringEncode(PeriodKeyData);
            string dataAreaCodeText = HttpUtility.JavaScriptStringEncode(DataAreaCode);
            string isOnLoadText = HttpUtility.JavaScriptStringEncode(IsOnLoad);
            // Doubled braces are literal braces for string.Format. _HidePeriod prints as True or
            // False, while AllowTaskModify is lowered to true or false.
            MainSourEntryDiv.Attributes.Add("opt", string.Format("{{options:{{ Domains:{0},ModelName:'{7}',TaskId:'{1}',PeriodKeyData:'{2}',DataAreaCode:'{3}',IsOnLoad:'{4}',HidePeriod:'{5}',AllowTaskModify:'{6}'}}}}", domainsLiteral, taskIdText, periodKeyDataText, dataAreaCodeText, isOnLoadText, _HidePeriod, AllowTaskModify.ToString().ToLower(), SourTaskSelectModelName));
            MainDesEntryDiv.Attributes.Add("opt", string.Format("{{options:{{ Domains:{0},ModelName:'{7}',TaskId:'{1}',PeriodKeyData:'{2}',DataAreaCode:'{3}',IsOnLoad:'{4}',HidePeriod:'{5}',AllowTaskModify:'{6}'}}}}", domainsLiteral, taskIdText, periodKeyDataText, dataAreaCodeText, isOnLoadText, _HidePeriod, AllowTaskModify.ToString().ToLower(), DesTaskSelectModelName));
            CurrentPath = ResolveUrl("~/Modules/Entity/EntityTree/TaskSelect/");
            RegisterScript();
        }

        /// <summary>
        /// Valid JSON is re-serialized, so ["a","b"] stays an array. Non-JSON text such as abc
        /// throws ArgumentException and is emitted as the string literal "abc". Null raises
        /// ArgumentNullException, a subclass, and takes the same fallback.
        /// </summary>
        private static string ToScriptLiteral(string value)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                return serializer.Serialize(serializer.DeserializeObject(value));
            }
            catch (ArgumentException)
            {
                return serializer.Serialize(value);
            }
        }

        /// <summary>
        /// Protected fields bound by ASP.NET to the markup controls of the same ID.
        /// </summary>
        protected HtmlGenericControl MainSourEntryDiv;

        protected HtmlGenericControl MainDesEntryDiv;
    }
}
