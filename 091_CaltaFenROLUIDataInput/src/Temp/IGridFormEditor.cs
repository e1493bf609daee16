/*
 * Form editor for a grid, adding column and row counts and a string indexer that takes the column
 * first, then the row.
 */
using System;
using com.miletra.expression.common;
using CaltaFen.Nep;

namespace CaltaFen.ROL.UI.DataInput.Temp
{
    public interface IGridFormEditor : IPFSFormEditor
    {
        int ColCount { get; }

        int RowCount { get; }

        String this[int col, int row] { get; set; }
    }
}
