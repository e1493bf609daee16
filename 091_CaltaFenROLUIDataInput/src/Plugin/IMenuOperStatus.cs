/*
 * Sets a menu item's visibility, enabled state and click handler, each addressed by string ID.
 */
using System;

namespace CaltaFen.ROL.UI.DataInput.Plugin {
    public interface IMenuOperStatus {
        void SetMenuItemVisible(String id, bool isVisible);

        void SetMenuItemEnable(String id, bool enable);

        void SetMenuItemHandler(String id, EventHandler handler);
    }
}
