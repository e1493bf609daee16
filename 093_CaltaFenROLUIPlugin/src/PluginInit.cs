/*
 * An empty class with no members or behavior of its own.
 */
namespace CaltaFen.ROL.UI.Plugin
{
    public class PluginInit
    {
    }
}
