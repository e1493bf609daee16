// Stands in for Microsoft.VisualStudio.CommandBars.CommandBarPopup (Visual Studio's command
// bars, there only inside Visual Studio): a menu that holds further controls.
namespace Microsoft.VisualStudio.CommandBars
{
    public interface CommandBarPopup : CommandBarControl
    {
    }
}
