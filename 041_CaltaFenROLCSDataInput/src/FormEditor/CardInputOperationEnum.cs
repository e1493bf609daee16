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
        /// modify record (CsDataInputPlugin)
        /// </summary>
        ModifyRecord = 3,
        /// <summary>
        /// new record (CsDataInputPlugin)
        /// </summary>
        NewRecord = 4,
    }
}
