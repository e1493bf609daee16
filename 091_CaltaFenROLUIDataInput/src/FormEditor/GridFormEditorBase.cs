/*
 * Grid form editor that reads its column and row counts from the provider and writes cells through
 * a write-only indexer.
 */
using CaltaFen.ROL.UI.DataInput.Plugin;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.UI;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.New;
namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    public class GridFormEditorBase : FormEditorBase<IGridFormEditorProvider>, IGridFormEditor
    {
        readonly Dictionary<string, object> _cells = new Dictionary<string, object>();

        public int ColCount
        {
            get
            {
                return Provider.ColumnCount;
            }
        }

        public int RowCount
        {
            get
            {
                return Provider.RowCount;
            }
        }

        public string this[int col, int row]
        {
            set
            {
                // Keys put the row first, so this[3, 5] = "x" stores "5,3". The dictionary keeps
                // every cell set so far, a repeated key overwrites, and the whole map is
                // reassigned to Provider.Cells on each set.
                _cells[row + "," + col] = value;
                Provider.Cells = _cells;
            }
        }
    }
}
