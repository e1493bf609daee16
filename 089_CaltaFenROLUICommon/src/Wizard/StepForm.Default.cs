/*
 * Concrete model class for a wizard step. It closes the generic StepForm over IStepProvider and
 * publishes, as constants, the default type names, domain id and ascx/js paths; its domain id is
 * the same as WizardForm's.
 */
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    [Model]
    public class StepForm:StepForm<IStepProvider>
    {
        public const string DefaultModelType = "CaltaFen.ROL.UI.Common.Wizard.StepForm";
        public const string DefaultModelName = "UIWizardStepForm";
        public const string DefaultProviderType = "CaltaFen.ROL.UI.Common.Wizard.IStepProvider";
        public const string DefaultDomainId = "Client_UIWizard";
        public const string DefaultClientType = "UIClientWizardStep";

        public const string DefaultStepUrl = "~/Modules/Common/Wizard/WizardStepForm.ascx";
        public const string DefaultStepJsUrl = "~/Modules/Common/Wizard/WizardStepForm.js";
    }
}
