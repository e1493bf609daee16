using System;
using System.Drawing;
using System.Windows.Forms;
using AxJQGridViewControl;
using JQGridViewControl;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// What 行高 (RowHeightDialog) and 列宽 (ColWidthDialog) share: init shows the current line's
    /// size; OK gives that size (in pixels) to every line of the selection, or to the current line
    /// when nothing is selected. The subclass says which lines (rows or columns) it sizes.
    /// </summary>
    public abstract class GridLineSizeDialog : Form
    {
        protected readonly AxJQGridView _grid;
        private readonly NumericUpDown _numSize;

        protected GridLineSizeDialog(AxJQGridView aXJQGridView, string caption)
        {
            _grid = aXJQGridView;
            Label label = new Label() { Text = caption + "(像素)", Location = new Point(12, 17), AutoSize = true };
            _numSize = new NumericUpDown();
            _numSize.Minimum = 0;
            _numSize.Maximum = 10000; // value chosen here
            _numSize.SetBounds(90, 14, 100, 21);
            Button btnOk = new Button() { Text = "确定" };
            btnOk.SetBounds(34, 48, 75, 23);
            btnOk.Click += new EventHandler(BtnOkClick);
            Button btnCancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(118, 48, 75, 23);
            this.Controls.AddRange(new Control[] { label, _numSize, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(210, 84);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = caption;
        }

        /// <summary>
        /// 行高或列宽
        /// </summary>
        private int LineSize
        {
            get { return (int)_numSize.Value; }
            set { _numSize.Value = Math.Max(_numSize.Minimum, Math.Min(_numSize.Maximum, value)); }
        }

        /// <summary>The current row or column.</summary>
        protected abstract int CurLine { get; }

        protected abstract int GetLineSize(int line);

        protected abstract void SetLineSize(int line, int size);

        /// <summary>The first and last row or column of a selected field.</summary>
        protected abstract void GetLines(GridField field, out int first, out int last);

        public void init()
        {
            LineSize = GetLineSize(CurLine);
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            int count = _grid.GetSelectedFieldCount();
            if (count == 0)
            {
                SetLineSize(CurLine, LineSize);
            }
            for (int i = 0; i < count; i++)
            {
                int first, last;
                GetLines(_grid.GetSelectedField(i), out first, out last);
                for (int line = first; line <= last; line++)
                {
                    SetLineSize(line, LineSize);
                }
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
