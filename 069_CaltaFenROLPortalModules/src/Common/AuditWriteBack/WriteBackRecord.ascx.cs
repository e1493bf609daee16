/*
 * On the first non-postback load, resolves the AuditWriteBack folder URL, reads the "Domain" value
 * and the URL-decoded "InvokeModel" value from the query string, and hands the domain to the audit
 * write-back grid control. Missing parameters become empty strings, and postbacks skip all of
 * this.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CaltaFen.ROL.UI.Common.AuditWriteBack;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Adapter;
using CaltaFen.ROL.UI.Controls.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Controls.View.ViewCollections;

namespace CaltaFen.ROL.Portal.Modules.Common.AuditWriteBack
{
    [UsingModels(typeof(WriteBackRecordModel), typeof(AuditWriteBackGridModel))]
	public partial class WriteBackRecord : global::Portal.API.Module
	{
		protected GridControl AuditWriteBackGrid;
		protected string BaseJsUrl = string.Empty;
		public string Domain = string.Empty;
		public string InvokeModel = string.Empty;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				BaseJsUrl = ResolveUrl("~/Modules/Common/AuditWriteBack/");
				Domain = Request.QueryString["Domain"] == null ? string.Empty : Request.QueryString["Domain"];
                InvokeModel = HttpContext.Current.Server.UrlDecode(Request.QueryString["InvokeModel"] != null ? Request.QueryString["InvokeModel"] : string.Empty);
                // The grid gets the same domain string, possibly empty, that the page exposes, and
                // it is assigned only on the first load.
                AuditWriteBackGrid.Domains = Domain;
			}
		}
	}
}
