using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.QueryPanel.Printer
{
    /// <summary>
    /// Adds nothing to the Controls printer it inherits; all behaviour comes from that base.
    /// </summary>
    public class FormPrinter : CaltaFen.ROL.UI.Controls.Printer
    {
    }
}
