using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    /// <summary>
    /// The form editor model of the new data entry page: a grid form that takes commands.
    /// </summary>
    [ModelAttribute]
    public interface IFormEditor : IGrid, ICommand
    {
    }
}
