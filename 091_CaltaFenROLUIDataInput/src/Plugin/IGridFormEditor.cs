/*
 * Grid plugin editor exposing column and row counts and a write-only cell indexer that takes the
 * column before the row.
 */
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Plugin;


namespace CaltaFen.ROL.UI.DataInput.Plugin {
    public interface IGridFormEditor : IPFSFormEditor, IPluginModel {
        int ColCount { get; }
        int RowCount { get; }
        string this[int col, int row] { set;}
    }
}
