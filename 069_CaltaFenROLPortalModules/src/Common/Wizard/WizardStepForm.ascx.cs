/*
 * Hosts one wizard step. It reads the model, type, provider, client model and domain names, plus
 * the step number and extra info, from the query string with defaults, and resolves the step
 * script. Unlike the other wizard forms, it does this on every request, postbacks included.
 */
using System;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Wizard;

namespace CaltaFen.ROL.Portal.Modules.Common.Wizard
{
    [UsingModels(typeof(StepForm), typeof(CustomEntityStep))]
    public class WizardStepForm : global::Portal.API.Module, IModelInfo
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            ModelName = Request.QueryString["ModelName"] ?? "UIWizardStepForm";
            ModelType = Request.QueryString["ModelType"] ?? "CaltaFen.ROL.UI.Common.Wizard.StepForm";
            ClientModelType = Request.QueryString["ClientModelType"] ?? "UIClientWizardStep";
            DomainName = Request.QueryString["Domain"] ?? "Client_UIWizard";
            ProviderType = Request.QueryString["ProviderType"] ?? "CaltaFen.ROL.UI.Common.Wizard.IStepProvider";
            // StepNum and OtherInfo default to an empty string, so neither is null after
            // Page_Load.
            StepNum = Request.QueryString["StepNum"] ?? "";
            OtherInfo = Request.QueryString["OtherInfo"] ?? "";
            WizardStepJsUrl = ResolveUrl("~/Modules/Common/Wizard/WizardStepForm.js");
        }
        protected string WizardStepJsUrl { get; set; }
        public string StepNum { get; set; }
        public string ModelName { get; set; }
        public string ModelType { get; set; }
        public string ProviderType { get; set; }
        public string DomainName { get; set; }
        public string ClientModelType { get; set; }
        public string OtherInfo { get; set; }
    }
}
