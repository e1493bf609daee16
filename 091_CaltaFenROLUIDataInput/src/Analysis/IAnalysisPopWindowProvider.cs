using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    /// <summary>
    /// Provider of the model that pops up the analysis wizard: the module and tab the wizard is
    /// opened for.
    /// </summary>
    [ModelProvider(typeof(AnalysisPopWindowProvider))]
    public interface IAnalysisPopWindowProvider : IWebFormProvider
    {
        string ModuleRef { get; set; }

        string TabRef { get; set; }
    }
}
