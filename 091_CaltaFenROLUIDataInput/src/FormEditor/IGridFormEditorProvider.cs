/*
 * Extends the form editor provider with read-only row and column counts and a write-only cell
 * dictionary, bound to GridFormEditorProvider.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls;
namespace CaltaFen.ROL.UI.DataInput.FormEditor {
	[ModelProvider(typeof(GridFormEditorProvider))]
    public interface IGridFormEditorProvider : IFormEditorProvider {
        int RowCount { get; }
        int ColumnCount { get; }
        Dictionary<string, object> Cells { set; }
    }

}
