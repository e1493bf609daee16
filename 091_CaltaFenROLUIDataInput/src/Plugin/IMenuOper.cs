/*
 * Menu operations: add a ContextMenuItem and refresh the menu strip.
 */
using CaltaFen.ROL.UI.DataInput.New.ContextMenuBase;
using System.Windows.Forms;

namespace CaltaFen.ROL.UI.DataInput.Plugin {
    public interface IMenuOper {
        void AddMenuItem(ContextMenuItem item);

        void UpdataMenuStrip();
    }
}
