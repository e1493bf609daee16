/*
 * Cache entry built by FormGridEditor.GetCellEditorType holding a link's edit mode, display style
 * and field definition, which may be null.
 */
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls.Grid;

namespace CaltaFen.ROL.CS.DataInput
{
    class CellInputTypeWrapper
    {
        internal com.miletra.grid.EditMode EditMode;
        internal CellShowType ShowType;
        internal FieldDefine FieldDef;
    }
}
