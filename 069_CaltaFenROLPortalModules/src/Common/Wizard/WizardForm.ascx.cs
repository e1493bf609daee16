/*
 * Hosts the wizard form by filling the IModelInfo values from the query string, each with a fixed
 * default: the model name, model type, provider type, client model type and domain. It also
 * resolves the wizard and entity-step script URLs. All of this happens only on the first request,
 * so on a postback these properties stay null.
 */
using System;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Wizard;

namespace CaltaFen.ROL.Portal.Modules.Common.Wizard
{
    [UsingModels(typeof(CaltaFen.ROL.UI.Common.Wizard.WizardForm))]
    public class WizardForm : global::Portal.API.Module, IModelInfo
    {
        public string ModelName { get; set; }
        public string ProviderType { get; set; }
        public string ModelType { get; set; }
        public string DomainName { get; set; }
        public string ClientModelType { get; set; }
        public string WizardJsUrl { get; set; }
        public string EntityWizrdStepJsUrl { get; set; }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The ?? operator keeps a parameter even when it is empty; only a missing
                // parameter gets the default.
                ModelName = Request.QueryString["ModelName"] ?? "UIWizardForm";
                ModelType = Request.QueryString["ModelType"] ?? "CaltaFen.ROL.UI.Common.Wizard.WizardForm";
                ClientModelType = Request.QueryString["ClientModelType"] ?? "UIClientWizard";
                DomainName = Request.QueryString["Domain"] ?? "Client_UIWizard";
                ProviderType = Request.QueryString["ProviderType"] ?? "CaltaFen.ROL.UI.Common.Wizard.IWizardProvider";
                WizardJsUrl = ResolveUrl("~/Modules/Common/Wizard/WizardForm.js");
                EntityWizrdStepJsUrl = ResolveUrl("~/Modules/Common/Wizard/CustomEntityStep.js");
            }
        }
    }
}
