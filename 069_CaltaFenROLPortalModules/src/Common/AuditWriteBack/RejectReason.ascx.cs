/*
 * Code-behind for a portal module that, on the first non-postback load only, resolves the
 * application-relative URL of the AuditWriteBack folder and copies the "Domains" query-string
 * value into fields for the markup to read. On postbacks both fields keep their empty initial
 * values.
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
using CaltaFen.ROL.UI.Controls.View.ViewCollections;

namespace CaltaFen.ROL.Portal.Modules.Common.AuditWriteBack
{
	[UsingModels(typeof(RejectReasonModel))]
	public partial class RejectReason : global::Portal.API.Module
	{
		protected string BaseJsUrl = string.Empty;
		public string Domain = string.Empty;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!IsPostBack)
			{
				BaseJsUrl = ResolveUrl("~/Modules/Common/AuditWriteBack/");
				// A missing "Domains" parameter becomes an empty string rather than null.
				Domain = Request.QueryString["Domains"] ?? "";
			}
		}
	}
}
