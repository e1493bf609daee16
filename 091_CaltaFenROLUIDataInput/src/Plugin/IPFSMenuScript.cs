/*
 * Builds menu items from tool items that share one click handler, and updates a single item's
 * visibility and enabled flag.
 */
using CaltaFen.ROL.UI.Controls;
using System;

namespace CaltaFen.ROL.UI.DataInput.Plugin {
    public interface IPFSMenuScript {

        void InitMenuItems(ToolItem[] toolItems, EventHandler onToolItemClick);

        void UpdataMenuItems(ToolItem toolItem, bool isVisualble, bool enable);

    }
}
