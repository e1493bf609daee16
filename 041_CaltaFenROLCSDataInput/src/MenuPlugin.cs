/*
 * Registers MenuPlugin through an assembly-level PluginDefine attribute that pairs it with the
 * ICsPluggableFormStudio interface type. The class implements IPlugin with empty PlugIn,
 * Initialize and PlugOut bodies, so none of them changes any state here.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin;

using CaltaFen.ROL.UI.DataInput.New.ContextMenuBase;

// The data-entry studio (041 CsDataInputGlobalBase) plugs this in.
[assembly: CaltaFen.ROL.UI.Plugin.PluginDefine(typeof(CaltaFen.ROL.UI.DataInput.Plugin.ICsPluggableFormStudio), typeof(CaltaFen.ROL.CS.DataInput.MenuPlugin))]

namespace CaltaFen.ROL.CS.DataInput
{
    public class MenuPlugin : IPlugin
    {
        #region IPlugin 成员

        public void PlugIn(IContext context, IStudio studio)
        {
        }

        public void Initialize(IContext context, IStudio studio)
        {
        }

        public void PlugOut(IContext context, IStudio studio)
        {
        }

        #endregion
    }
}
