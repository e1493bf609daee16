/*
 * Edits four size settings of an AxJQGridView. The caller builds the dialog around the grid, calls
 * init to copy the grid's current counts into the spin boxes, and then shows it. Only the OK click
 * writes the boxes back to the grid; Cancel leaves the grid untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AxJQGridViewControl;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 表格属性: init shows the grid's row and column counts and its head (fixed) rows and
    /// columns; OK sets them on the grid.
    /// </summary>
    public class TablePropDialog : Form
    {
        private readonly AxJQGridView _grid;
        private readonly NumericUpDown _numRowCount = new NumericUpDown();
        private readonly NumericUpDown _numColCount = new NumericUpDown();
        private readonly NumericUpDown _numHeadRowCount = new NumericUpDown();
        private readonly NumericUpDown _numHeadColCount = new NumericUpDown();

        public TablePropDialog(AxJQGridView aXJQGridView)
        {
            _grid = aXJQGridView;
            AddField("行数", _numRowCount, 0);
            AddField("列数", _numColCount, 1);
            AddField("标题行数", _numHeadRowCount, 2);
            AddField("标题列数", _numHeadColCount, 3);
            // Unlike Cancel, this button has no DialogResult. A click, or Enter through
            // AcceptButton, therefore runs BtnOkClick first, and the dialog closes only after the
            // grid has been updated.
            Button btnOk = new Button() { Text = "确定" };
            btnOk.SetBounds(44, 130, 75, 23);
            btnOk.Click += new EventHandler(BtnOkClick);
            Button btnCancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(128, 130, 75, 23);
            this.Controls.AddRange(new Control[] { btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(220, 166);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "表格属性";
        }

        /// <summary>
        /// Places each caption and spin box on its own row, 28 pixels apart: index 0 sits at y 14
        /// and index 3 at y 98, above the buttons at 130.
        /// </summary>
        private void AddField(string caption, NumericUpDown num, int line)
        {
            Label label = new Label() { Text = caption, Location = new Point(12, 17 + line * 28), AutoSize = true };
            // Each box accepts 0 through 100000. init needs grid counts inside that range, because
            // NumericUpDown rejects a value outside it.
            num.Minimum = 0;
            num.Maximum = 100000; // value chosen here
            num.SetBounds(100, 14 + line * 28, 100, 21);
            this.Controls.Add(label);
            this.Controls.Add(num);
        }

        /// <summary>
        /// Must run before the dialog is shown. Otherwise every box shows 0, and OK would write
        /// zeros to the grid.
        /// </summary>
        public void init()
        {
            _numRowCount.Value = _grid.RowCount;
            _numColCount.Value = _grid.ColCount;
            _numHeadRowCount.Value = _grid.HeadRowCount;
            _numHeadColCount.Value = _grid.HeadColCount;
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            _grid.RowCount = (int)_numRowCount.Value;
            _grid.ColCount = (int)_numColCount.Value;
            _grid.HeadRowCount = (int)_numHeadRowCount.Value;
            _grid.HeadColCount = (int)_numHeadColCount.Value;
            // Setting DialogResult on a modal form closes it and returns OK to the caller.
            this.DialogResult = DialogResult.OK;
        }
    }
}
