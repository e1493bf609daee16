/*
 * Contract of the wizard option form, tied to WizardOptionFormProvider.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    [CaltaFen.ROL.UI.Model.Common.ModelProviderAttribute(typeof(CaltaFen.ROL.Portal.Modules.Wizard.WizardOptionFormProvider))]
    public interface IWizardOptionFormProvider : IWebFormProvider
    {

        /// <summary>
        /// This getter has no script attribute.
        /// </summary>
        bool CheckOption { get; }
    }
}
