using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.BatchEfdc
{
    /// <summary>
    /// Provider of the EFDC batch wizard form; the form only builds the wizard steps on its
    /// first load and reads nothing from the client.
    /// </summary>
    [ModelProvider(typeof(BatchEfdcWizard.BatchEfdcWizardFormProvider))]
    public interface IBatchEfdcWizardFormProvider : IWebFormProvider
    {
    }
}
