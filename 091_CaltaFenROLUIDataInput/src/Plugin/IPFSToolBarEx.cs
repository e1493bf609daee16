using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    /// <summary>
    /// Extended toolbar with events around initialisation, item state and clicks.
    /// </summary>
    public interface IPFSToolBarEx : IPFSToolBar
    {
        PriorityEvent<ToolBarInitFinished> EventToolBarFinishedInit { get; }


        PriorityEvent<ToolItemStatusChange> EventToolItemStatuChange { get; }

        PriorityEvent<ActiveToolItemClick> OnToolItemClick { get; }

        /// <summary>
        /// Returns the Windows Forms item for the name and hands back the matching ToolItem through
        /// the out parameter.
        /// </summary>
        System.Windows.Forms.ToolStripItem SetToolItemStyle(string name, out ToolItem toolItem);

        /// <summary>
        /// Runs the action of the clicked item; false when there is no clickable item to run.
        /// </summary>
        bool Command();
    }
}
