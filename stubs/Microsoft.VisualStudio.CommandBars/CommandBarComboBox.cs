// Stands in for Microsoft.VisualStudio.CommandBars.CommandBarComboBox (Visual Studio's command
// bars, there only inside Visual Studio): a combo box on a tool bar.
namespace Microsoft.VisualStudio.CommandBars
{
    public interface CommandBarComboBox : CommandBarControl
    {
    }
}
