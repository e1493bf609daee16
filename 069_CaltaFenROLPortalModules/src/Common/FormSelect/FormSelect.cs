/*
 * Declares an exception type that carries only a message, and a user control whose Page_Load
 * copies task, domain, form, authority, entity, period and area options from the query string into
 * protected properties and registers the FormSelect.js client script.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Messaging;
using CaltaFen.ROL.UI.Model.Util;
using Portal.API;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    /// <summary>
    /// 初始化表单主表多选控件异常
    /// </summary>
    public class InitFormSelectException : Exception
    {
        /// <summary>
        /// Passes the message straight to Exception.
        /// </summary>
        public InitFormSelectException(string errMsg)
            : base(errMsg)
        { }
    }

    /// <summary>
    /// 多个浮动区域联合填报（主表多选）
    /// </summary>
    [UsingModels(typeof(MutilSelectFormModel))]
    public class FormSelectForPage : ModelUserControl
    {
        protected int TaskId { get; set; }
        protected string Domain { get; set; } 
        protected string SelectedForm { get; set; } 
        protected int AuthorityOption { get; set; }
        protected string EntityKey { get; set; } 
        protected string Period { get; set; } 
        protected string AreaCode { get; set; } 

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only a missing (null) value falls back, TaskId to 1 and AuthorityOption to 3; an
            // empty or non-numeric value makes int.Parse throw FormatException.
            TaskId = Request.QueryString["TaskId"] == null ? 1 : int.Parse(Request.QueryString["TaskId"]);
            // A missing Domains value falls back to the literal "['testDomain']", and the other
            // string options fall back to empty strings.
            Domain = Request.QueryString["Domains"] ?? "['testDomain']";
            SelectedForm = Request.QueryString["SelectedForm"] ?? "";
            AuthorityOption = Request.QueryString["AuthorityOption"] == null ? 3 : int.Parse(Request.QueryString["AuthorityOption"]);
            EntityKey = Request.QueryString["EntityKey"] ?? "";
            Period = Request.QueryString["Period"] ?? "";
            AreaCode = Request.QueryString["AreaCode"] ?? "";

            // The script is registered under the key "NG_FormSelect", with its path resolved into
            // this module's folder.
            RegisterScriptInclude("NG_FormSelect", ResolveUrl("~/Modules/Common/FormSelect/FormSelect.js"));
        }
    }
}
