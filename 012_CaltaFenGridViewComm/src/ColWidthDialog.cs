using AxJQGridViewControl;
using JQGridViewControl;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 列宽: init shows the current column's width; OK gives that width (in pixels) to every
    /// column of the selection, or to the current column when nothing is selected.
    /// </summary>
    public class ColWidthDialog : GridLineSizeDialog
    {
        public ColWidthDialog(AxJQGridView aXJQGridView)
            : base(aXJQGridView, "列宽")
        {
        }

        protected override int CurLine
        {
            get { return _grid.CurCol; }
        }

        protected override int GetLineSize(int col)
        {
            return _grid.GridData.get_ColWidths(col);
        }

        protected override void SetLineSize(int col, int width)
        {
            _grid.GridData.set_ColWidths(col, width);
        }

        protected override void GetLines(GridField field, out int first, out int last)
        {
            first = field.Left;
            last = field.Right;
        }
    }
}
