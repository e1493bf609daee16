using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Controls
{
    /// <summary>
    /// The provider of a printer model: the print actions of this request, in order, each as
    /// Name (the printer's method) and Args (its arguments), as the client's printer runs them.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(PrinterProvider))]
    public interface IPrinterProvider
    {
        List<Dictionary<string, object>> Actions { get; set; }
    }
}
