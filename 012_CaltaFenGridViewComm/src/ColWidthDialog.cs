using System;
using System.Drawing;
using System.Windows.Forms;
using AxJQGridViewControl;
using JQGridViewControl;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 列宽: init shows the current column's width; OK gives that width (in pixels) to every
    /// column of the selection, or to the current column when nothing is selected.
    /// </summary>
    public class ColWidthDialog : Form
    {
        private readonly AxJQGridView _grid;
        private readonly NumericUpDown _numWidth;

        public ColWidthDialog(AxJQGridView aXJQGridView)
        {
            _grid = aXJQGridView;
            Label label = new Label() { Text = "列宽(像素)", Location = new Point(12, 17), AutoSize = true };
            _numWidth = new NumericUpDown();
            _numWidth.Minimum = 0;
            _numWidth.Maximum = 10000;
            _numWidth.SetBounds(90, 14, 100, 21);
            Button btnOk = new Button() { Text = "确定" };
            btnOk.SetBounds(34, 48, 75, 23);
            btnOk.Click += new EventHandler(BtnOkClick);
            Button btnCancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(118, 48, 75, 23);
            this.Controls.AddRange(new Control[] { label, _numWidth, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(210, 84);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "列宽";
        }

        /// <summary>
        /// 列宽
        /// </summary>
        private int ColWidth
        {
            get { return (int)_numWidth.Value; }
            set { _numWidth.Value = Math.Max(_numWidth.Minimum, Math.Min(_numWidth.Maximum, value)); }
        }

        public void init()
        {
            ColWidth = _grid.GridData.get_ColWidths(_grid.CurCol);
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            int count = _grid.GetSelectedFieldCount();
            if (count == 0)
            {
                _grid.GridData.set_ColWidths(_grid.CurCol, ColWidth);
            }
            for (int i = 0; i < count; i++)
            {
                GridField field = _grid.GetSelectedField(i);
                for (int col = field.Left; col <= field.Right; col++)
                {
                    _grid.GridData.set_ColWidths(col, ColWidth);
                }
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
