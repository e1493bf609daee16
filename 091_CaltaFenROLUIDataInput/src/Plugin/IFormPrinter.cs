using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    /// <summary>
    /// The form's printer model (FormPrinter); the form editor and the batch print find it in the
    /// domain and hand it print actions (preview, print, design).
    /// </summary>
    public interface IFormPrinter : IPrinter
    {
    }
}
