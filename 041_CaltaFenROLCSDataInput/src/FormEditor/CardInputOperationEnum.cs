using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.New;
using CaltaFen.ROL.CS.DataInput;

namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    public enum CardInputOperationEnum
    {
        /// <summary>
        /// Explicitly 0, so a default-initialized value means Add.
        /// </summary>
        Add = 0,

        View,

        Edit,
        /// <summary>
        /// Modify record: the value CsDataInputPlugin.DefaultToolItemClick uses.
        /// </summary>
        ModifyRecord = 3,
        /// <summary>
        /// New record: the value CsDataInputPlugin.DefaultToolItemClick uses.
        /// </summary>
        NewRecord = 4,
    }
}
