// Stands in for Microsoft.VisualStudio.CommandBars.CommandBarButton (Visual Studio's command
// bars, there only inside Visual Studio): a button on a menu or tool bar.
namespace Microsoft.VisualStudio.CommandBars
{
    public interface CommandBarButton : CommandBarControl
    {
    }
}
