/*
 * Hosts the wizard's process step together with its timer. On the first request it takes the
 * model, type, provider and domain names from the query string, each with a default. It then
 * resolves the process and timer scripts and configures WebProcessTimer to work in the same
 * domain.
 */
using System;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls.View;

namespace CaltaFen.ROL.Portal.Modules.Common.Wizard
{
    [UsingModels(typeof(CaltaFen.ROL.UI.Common.Wizard.WizardProcessForm), typeof(WizardTimerModel))]
    public class WizardProcessForm : global::Portal.API.Module, IModelInfo
    {
        protected WebTimerControl WebProcessTimer;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ModelName = Request.QueryString["ModelName"] ?? "UIWizardProcessForm";
                ModelType = Request.QueryString["ModelType"] ?? "CaltaFen.ROL.UI.Common.Wizard.WizardProcessForm";
                ClientModelType = Request.QueryString["ClientModelType"] ?? "UIClientWizardProcessStep";
                DomainName = Request.QueryString["Domain"] ?? "Client_UIWizard";
                ProviderType = Request.QueryString["ProviderType"] ?? "CaltaFen.ROL.UI.Common.Wizard.IWizardProcessProvider";
                WizardProcessJs = ResolveUrl("~/Modules/Common/Wizard/WizardProcessForm.js");
                WizardTimerJs = ResolveUrl("~/Modules/Common/Wizard/WizardTimer.js");
                // DomainName must be assigned before this line. Domains is built as a script array
                // literal; for example, with no Domain parameter it becomes
                // "['Client_Test','Client_UIWizard']".
                WebProcessTimer.Domains = "['Client_Test','" + DomainName + "']";
                // The timer's own domain is the wizard's domain, while Client_Test appears only in
                // its Domains list.
                WebProcessTimer.TimerDomain = DomainName;
                WebProcessTimer.ClientModelDefine = "UIClientWizardTimer";
                WebProcessTimer.ModelName = "UIWizardTimerForm";
            }
        }
        public string WizardTimerJs { get; set; }
        public string WizardProcessJs { get; set; }
        public string StepNum { get; set; }
        public string ModelName { get; set; }
        public string ModelType { get; set; }
        public string ProviderType { get; set; }
        public string DomainName { get; set; }
        public string ClientModelType { get; set; }
        public string OtherInfo { get; set; }
    }
}
