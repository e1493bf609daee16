/*
 * Registers CsDataInputFmlPlugin as a plugin for the ICsPluggableFormStudio contract through the
 * assembly-level PluginDefine attribute. When plugged in, it keeps the host studio cast to that
 * interface; Initialize and PlugOut do nothing.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin;

// The data-entry studio (041 CsDataInputGlobalBase) plugs this in.
[assembly: CaltaFen.ROL.UI.Plugin.PluginDefine(typeof(CaltaFen.ROL.UI.DataInput.Plugin.ICsPluggableFormStudio), typeof(CaltaFen.ROL.Client.DataInput.CsDataInputFmlPlugin))]

namespace CaltaFen.ROL.Client.DataInput
{
    public class CsDataInputFmlPlugin : IPlugin
    {
        private ICsPluggableFormStudio _studio = null;

        #region IPlugin 成员

        public void PlugIn(IContext context, CaltaFen.ROL.UI.Plugin.IStudio studio)
        {
            // The cast throws InvalidCastException if the host studio does not implement
            // ICsPluggableFormStudio.
            _studio = (ICsPluggableFormStudio)studio;
        }

        public void Initialize(IContext context, CaltaFen.ROL.UI.Plugin.IStudio studio)
        {

        }

        public void PlugOut(IContext context, CaltaFen.ROL.UI.Plugin.IStudio studio)
        {

        }

        #endregion
    }
}
