/*
 * Defines the base form editor model as a grid that also takes commands, adding one operation,
 * LoadFloatRegIncrmt.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.DataInput.Plugin;


namespace CaltaFen.ROL.UI.DataInput.FormEditor {
	[ModelAttribute]
    public interface IFormEditor : IGrid, ICommand{
        void LoadFloatRegIncrmt();
    }
}
