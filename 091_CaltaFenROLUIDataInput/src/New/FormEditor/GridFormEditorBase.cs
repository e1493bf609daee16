/*
 * Keeps cell text written through the two-index indexer in a private dictionary keyed by row and
 * column; the indexer has no getter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.DataInput.Plugin;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    public class GridFormEditorBase : FormEditorBase, IGridFormEditor
    {
        private readonly Dictionary<string, object> _cells = new Dictionary<string, object>();

        public int ColCount
        {
            get { throw new NotImplementedException(); }
        }

        public int RowCount
        {
            get { throw new NotImplementedException(); }
        }

        public string this[int col, int row]
        {
            // Row comes before column in the key: col 3, row 5 gives "5,3". Writing to the same
            // cell again replaces its value.
            set { _cells[row + "," + col] = value; }
        }
    }
}
