/*
 * Carries a NavigationModel and a flag: NavModuleConfigModel sends 0 when adding, and the 1-based
 * entry index when editing.
 */
using CaltaFen.ROL.UI.PortalIndexModules.Module;

namespace CaltaFen.ROL.UI.PortalIndexModules.Msg
{
    public class NavModuleConfigMsg
    {
        public NavigationModel NewNavModule { get; set; }
        public int Flag { get; set; }

        public NavModuleConfigMsg(NavigationModel newNavModule, int flag)
        {
            NewNavModule = newNavModule;
            Flag = flag;
        }
    }
}
