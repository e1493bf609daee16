/*
 * Message carrying an array of NavigationModel entries; the constructor stores the given array
 * reference.
 */
using CaltaFen.ROL.UI.PortalIndexModules.Module;

namespace CaltaFen.ROL.UI.PortalIndexModules.Msg
{
    public class ModuleSettingChangeMsg
    {
        public NavigationModel[] NavigationModules { get; set; }

        public ModuleSettingChangeMsg(NavigationModel[] navigationModels)
        {
            NavigationModules = navigationModels;
        }
    }
}
