/*
 * Declares one factory method that builds a tool strip item from a ToolItem.
 */
using System;

using CaltaFen.ROL.UI.Controls;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataUpload
{
    public interface IToolScripItemServer
    {
        ToolStripItem CreateMenuItem(ToolItem toolItem, EventHandler OnToolItemClick, bool isMenu);
    }
}
