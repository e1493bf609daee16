/*
 * Page control that resolves the script and helper URLs its markup uses, plus a provider for the
 * pop-up window model. The control registers three models, and PopWindowProvider backs
 * IPopWindowProvider with plain auto-properties.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Portal.Modules.PastDataQuery;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    [UsingModels(typeof(PopWindowModel), typeof(DesTaskSelectModel), typeof(SourTaskSelectModel))]
    public class PopWindow : Module
    {
        protected WebFormControl PopWindow1;

        public string BaseJsUrl { get; set; }
        public string BaseCurrentUrl { get; set; }
        public string BaseCheckCalUrl { get; set; }
        public string TaskSelectJs { get; set; }
        public string SourDesTaskSelectJs { get; set; }
       
        protected void Page_Load(object sender, EventArgs e)
        {
            // BaseCurrentUrl and BaseJsUrl resolve to the same PastDataQuery folder; ResolveUrl
            // turns the leading ~ into the application-relative path.
            BaseCurrentUrl = this.ResolveUrl("~/Modules/DataInput/PastDataQuery/");
            BaseJsUrl = this.ResolveUrl("~/Modules/DataInput/PastDataQuery/");
            BaseCheckCalUrl = this.ResolveUrl("~/Modules/Formula/DataCheck/js/");

            TaskSelectJs = this.ResolveUrl("~/Modules/Entity/EntityTree/TaskSelect/TaskSelect.js");

            SourDesTaskSelectJs = this.ResolveUrl("~/Modules/DataInput/PastDataQuery/TaskSelectScheme.js");
        }
    }

    public class PopWindowProvider : WebFromProvider, IPopWindowProvider
    {
        public string warning
        {
            get;
            set;
        }
        
        public string ModuleRef
        { 
            get; 
            set;
        }

        public string TabRef { get; set; }
    }
}
