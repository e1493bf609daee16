using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.DataAreaMergerSplit
{
    /// <summary>
    /// The provider of the data area merge/split start page, which only opens the dialog.
    /// </summary>
    [ModelProvider(typeof(DaIndex.DaIndexProvider))]
    public interface IDaIndexProvider : IWebFormProvider
    {
    }
}
