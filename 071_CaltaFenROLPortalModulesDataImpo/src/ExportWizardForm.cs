/*
 * Module page that, on its first load, fills properties for its markup: the single sign-on default
 * page URL, the data check folder URL, the application root path and a daily version stamp.
 */
using System;
using System.Web;
using System.Web.UI;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using CaltaFen.ROL.UI.Common.DownLoad;
using CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass;
using CaltaFen.ROL.UI.Controls;
namespace CaltaFen.ROL.Portal.Modules.DataImportExport
{
	#region Module Define			
    
    [UsingModels(typeof(ExportWizardFormModel))]
    public partial class ExportWizardForm : Module
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl periodTaskDiv;
        protected System.Web.UI.HtmlControls.HtmlGenericControl entitytreeDiv;
        #region Event Handle
        public string RootUrl { get; set; }
        public string BaseCurrentUrl { get; set; }

        public string VersionDate { get; set; }
        public string DefaultUrl
        {
            get;
            set;
        }
		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
                DefaultUrl = Config.SSOGetDefultPageUrl();
                BaseCurrentUrl = ResolveUrl("~/Modules/Formula/DataCheck/");
                // An application at the site root gives an empty RootUrl instead of "/"; a virtual
                // directory path is kept as it is.
                RootUrl = Request.ApplicationPath != "/" ? Request.ApplicationPath : "";
                // DateTime.Today carries no time part, so this stamp stays the same all day and
                // changes when the date does.
                VersionDate = DateTime.Today.ToBinary().ToString();
			}
		}
        #endregion
    }
	#endregion

}
