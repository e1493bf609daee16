using System;
using System.Drawing;
using System.Windows.Forms;
using AxJQGridViewControl;
using JQGridViewControl;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 行高: init shows the current row's height; OK gives that height (in pixels) to every
    /// row of the selection, or to the current row when nothing is selected.
    /// </summary>
    public class RowHeightDialog : Form
    {
        private readonly AxJQGridView _grid;
        private readonly NumericUpDown _numHeight;

        public RowHeightDialog(AxJQGridView aXJQGridView)
        {
            _grid = aXJQGridView;
            Label label = new Label() { Text = "行高(像素)", Location = new Point(12, 17), AutoSize = true };
            _numHeight = new NumericUpDown();
            _numHeight.Minimum = 0;
            _numHeight.Maximum = 10000;
            _numHeight.SetBounds(90, 14, 100, 21);
            Button btnOk = new Button() { Text = "确定" };
            btnOk.SetBounds(34, 48, 75, 23);
            btnOk.Click += new EventHandler(BtnOkClick);
            Button btnCancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(118, 48, 75, 23);
            this.Controls.AddRange(new Control[] { label, _numHeight, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(210, 84);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "行高";
        }

        /// <summary>
        /// 行高
        /// </summary>
        private int RowHeight
        {
            get { return (int)_numHeight.Value; }
            set { _numHeight.Value = Math.Max(_numHeight.Minimum, Math.Min(_numHeight.Maximum, value)); }
        }

        public void init()
        {
            RowHeight = _grid.GridData.get_RowHeights(_grid.CurRow);
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            int count = _grid.GetSelectedFieldCount();
            if (count == 0)
            {
                _grid.GridData.set_RowHeights(_grid.CurRow, RowHeight);
            }
            for (int i = 0; i < count; i++)
            {
                GridField field = _grid.GetSelectedField(i);
                for (int row = field.Top; row <= field.Bottom; row++)
                {
                    _grid.GridData.set_RowHeights(row, RowHeight);
                }
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
