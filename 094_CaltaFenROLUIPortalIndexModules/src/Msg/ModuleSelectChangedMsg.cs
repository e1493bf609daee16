/*
 * Message wrapping a single WebListItem, stored by the constructor as SelectItem.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Msg
{
    public class ModuleSelectChangedMsg
    {
        public WebListItem SelectItem { get; set; }

        public ModuleSelectChangedMsg(WebListItem item)
        {
            SelectItem = item;
        }
    }
}
