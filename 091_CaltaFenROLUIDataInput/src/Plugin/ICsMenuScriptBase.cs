/*
 * Context menu plugin that combines item status and item operations and returns a ContextMenuStrip
 * by name.
 */
using System;
using CaltaFen.ROL.UI.Plugin;
using System.Windows.Forms;

namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    public interface ICsMenuScriptBase : IPluginModel,IMenuOperStatus,IMenuOper
    {
        ContextMenuStrip SetContextMenuRelation(String name);
    }
}
