using System.Collections.Generic;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    /// <summary>
    /// Provider of the grid form editor: the form editor's values with the grid's size (rows,
    /// columns) and the cell contents pushed to the grid.
    /// </summary>
    public class GridFormEditorProvider : FormEditorProvider, IGridFormEditorProvider
    {
        public int RowCount { get; set; }

        public int ColumnCount { get; set; }

        public Dictionary<string, object> Cells { get; set; }
    }
}
