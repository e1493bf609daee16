/*
 * Base control that resolves the site root once, reads the studio name from the query string with
 * Query as the fallback, and derives a script domain list and studio-suffixed names from it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CaltaFen.Nep.Serialization;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.Nep;
using CaltaFen.Nep.Client;

namespace CaltaFen.ROL.UI.QueryPanel.UI
{
    /// <summary>
    /// 查询指定工具条控件，必须继承的基类
    /// </summary>
    public class QueryUserControl : global::Portal.API.Module
    {
        private string _RootPath;

        public string RootPath
        {
            get
            {
                if (_RootPath == null)
                {
                    // Resolved on first access and cached for the life of the control.
                    _RootPath = this.ResolveUrl("~/");
                }
                return _RootPath;
            }
        }

		public virtual String StudioName {
			get {
					if (Request.QueryString["StudioName"] != null) {
				return Request.QueryString["StudioName"];
			}
			return "Query";
		}
	}
	
	/// <summary>
	/// Builds a one-element JavaScript array literal, for example ['Query'] by default. The
	/// encoding escapes quotes in the name.
	/// </summary>
	public String Domains {
			get {
				return "['" + HttpUtility.JavaScriptStringEncode(this.StudioName) + "']";
			}
	}
	
	/// <summary>
	/// Returns names unchanged under the default studio and appends the studio name otherwise, so
	/// grid with StudioName Report gives gridReport.
	/// </summary>
	public String BuildName(String name) {
		if (this.StudioName == "Query") {
			return name;
		}
		return name + this.StudioName;
	}
}
}
