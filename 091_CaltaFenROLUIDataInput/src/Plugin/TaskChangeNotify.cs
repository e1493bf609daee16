/*
 * Delegate signatures for toolbar initialization, refresh and item state changes, and for a task
 * switch by id, period and data area code.
 */
using System;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    public delegate void ToolBarInitFinished(ToolItem[] toolItems, EventHandler onToolItemClick);

    public delegate void ToolBarRefresh();

    public delegate void ToolItemStatusChange(ToolItem toolItem, bool visible, bool enable);

    public delegate void TaskChangeNotify(int taskId, string period, string dataAreaCode);
}
