/*
 * Plugin contract: a studio calls PlugIn on all its plugins, then Initialize on all of them, then
 * PlugOut at teardown.
 */
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.Plugin
{
    public interface IPlugin
    {
        void PlugIn(IContext context, IStudio studio);

        void Initialize(IContext context, IStudio studio);

        void PlugOut(IContext context, IStudio studio);
    }

}
