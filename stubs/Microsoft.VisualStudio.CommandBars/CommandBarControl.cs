// Stands in for Microsoft.VisualStudio.CommandBars.CommandBarControl (Visual Studio's command
// bars, there only inside Visual Studio): a control on a menu or tool bar.
namespace Microsoft.VisualStudio.CommandBars
{
    public interface CommandBarControl
    {
    }
}
