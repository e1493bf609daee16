using AxJQGridViewControl;
using JQGridViewControl;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 行高: init shows the current row's height; OK gives that height (in pixels) to every
    /// row of the selection, or to the current row when nothing is selected.
    /// </summary>
    public class RowHeightDialog : GridLineSizeDialog
    {
        public RowHeightDialog(AxJQGridView aXJQGridView)
            : base(aXJQGridView, "行高")
        {
        }

        protected override int CurLine
        {
            get { return _grid.CurRow; }
        }

        protected override int GetLineSize(int row)
        {
            return _grid.GridData.get_RowHeights(row);
        }

        protected override void SetLineSize(int row, int height)
        {
            _grid.GridData.set_RowHeights(row, height);
        }

        protected override void GetLines(GridField field, out int first, out int last)
        {
            first = field.Top;
            last = field.Bottom;
        }
    }
}
