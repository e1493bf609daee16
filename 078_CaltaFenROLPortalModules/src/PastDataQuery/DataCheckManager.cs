/*
 * Page module for the past-data extraction wizard. On the first request only, it fills its public
 * URL and id properties from configuration, the application path and the query string, and passes
 * the Domain parameter to the wizard form control. Postbacks skip all of this, so these properties
 * stay unset on later requests.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model;
using Portal.API;
namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    [UsingModels(typeof(WizardFormModel))]
    public class DataCheckManager : Module
    {
        protected WebFormControl WizardManagerForm;
        protected HtmlGenericControl periodTaskDiv;
        protected HtmlGenericControl entitytreeDiv;
        public string BaseJsUrl { get; set; }
        public string BaseCurrentUrl { get; set; }
        public string RootUrl { get; set; }
        public string VersionDate { get; set; }
        public string DefaultUrl { get; set; }
        public string DomainId { get; set; }
        public string TaskId { get; set; }
        public string EntityViewId { get; set; }
        public string WizardConfig { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DefaultUrl = global::Portal.API.Config.SSOGetDefultPageUrl();
                BaseCurrentUrl = ResolveUrl("~/Modules/DataInput/PastDataQuery/");
                // An application at the site root reports "/" as its path. That becomes an empty
                // string, so RootUrl followed by a path that starts with "/" does not produce a
                // double slash.
                RootUrl = Request.ApplicationPath != "/" ? Request.ApplicationPath : "";
                // ToBinary of today's date is the same for every request on one day and changes on
                // the next.
                VersionDate = DateTime.Today.ToBinary().ToString();
                if (Request.QueryString["Domain"] != null)
                    WizardManagerForm.Domains = Request.QueryString["Domain"];
                if (Request.QueryString["TaskId"] != null)
                    TaskId = Request.QueryString["TaskId"];
                if (Request.QueryString["EntityViewId"] != null)
                    EntityViewId = Request.QueryString["EntityViewId"];
                // Without a WizardConfig parameter all three steps are shown:
                // GetDefaultStepString(3) yields "111", one character per step.
                if (Request.QueryString["WizardConfig"] != null)
                    WizardConfig = Request.QueryString["WizardConfig"];
                else WizardConfig = WizardFormModel.ParseWizardConfig.GetDefaultStepString(3);
            }
        }
    }
}
