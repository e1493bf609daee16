/*
 * Module page that resolves script folder URLs on its first load. BaseJsUrl points at the
 * import/export js folder, while BaseCheckCalUrl and WizardJsUrl both point at the data check js
 * folder. Postbacks leave all three properties unset.
 */
using System;
using System.Web;
using System.Web.UI;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass;
using CaltaFen.ROL.UI.Common.Tree;
using CaltaFen.ROL.Definitions;
using Define = CaltaFen.ROL.ModelDefine.CheckCal;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport
{
	#region Module Define			
    
    [UsingModels(typeof(ExportPopWindowModel))]
    public partial class ExportPopWindow : Module
    {
        protected CaltaFen.ROL.UI.Controls.View.WebFormControl ExportPopWindow1;
        #region Event Handle
        //请使用 ResolveUrl 方法而非直接指定
        public String BaseJsUrl
        {
            get;
            set;
        }

        public String BaseCheckCalUrl
        {
            get;
            set;
        }
        
        public String WizardJsUrl
        {
            get;
            set;
        }
		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
                BaseJsUrl = ResolveUrl("~/Modules/DataExchange/DataImportExport/js/");
                BaseCheckCalUrl = ResolveUrl("~/Modules/Formula/DataCheck/js/");
                WizardJsUrl = BaseCheckCalUrl;
			}
		}
        #endregion
    
        
	}
	#endregion

}
