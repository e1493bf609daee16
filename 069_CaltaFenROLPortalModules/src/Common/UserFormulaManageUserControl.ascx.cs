/*
 * Reads the formula manager's settings from the query string on every request, including
 * postbacks. It fills defaults for missing values and registers UserFormulaManage.js under the key
 * "userformulamanage".
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Portal.API;
using Portal.API.UserControl;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Providers;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.FmlRun.UserFormulaManager;

namespace CaltaFen.ROL.Portal.Modules.Common
{
    [UsingModels(typeof(UserFormulaManageModel))]
    public class UserFormulaManage : ModelUserControl
    {
        public string Domains { get; set; }
        public int TaskId { get; set; }
        public string Key { get; set; }
        public string TableIds { get; set; }
        public string AppName { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {

            // URL-decoded; when the parameter is missing it is the literal script array
            // "['Client']".
            Domains = Request.QueryString["Domains"] != null ? Server.UrlDecode(Request.QueryString["Domains"]) : "['Client']";
            // int.Parse throws FormatException for a non-numeric TaskId; a missing TaskId becomes
            // -1.
            if (Request.QueryString["TaskId"] != null)
                TaskId = int.Parse(Request.QueryString["TaskId"]);
            else
                TaskId = -1;
          
            if (Request.QueryString["AppName"] != null)
                AppName = Request.QueryString["AppName"];
            else
                AppName = "Default";
            // Key and TableIds have no default and are null when missing.
            Key = Request.QueryString["Key"];
            TableIds = Request.QueryString["TableIds"];
            RegisterScriptInclude("userformulamanage", ResolveUrl("~/Modules/Common/UserFormulaManager/UserFormulaManage.js"));
        }
    }
}
