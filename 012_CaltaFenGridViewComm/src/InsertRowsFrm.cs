using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 插入行数: asks how many rows (or, captioned so by the caller, columns) to insert; the
    /// count is read from NUM_RowCount after OK.
    /// </summary>
    public class InsertRowsFrm : Form
    {
        public NumericUpDown NUM_RowCount;

        public InsertRowsFrm()
        {
            Label label = new Label() { Text = "数量", Location = new Point(12, 17), AutoSize = true };
            NUM_RowCount = new NumericUpDown();
            NUM_RowCount.Minimum = 1;
            NUM_RowCount.Maximum = 10000; // value chosen here
            NUM_RowCount.Value = 1;
            NUM_RowCount.SetBounds(60, 14, 120, 21);
            Button btnOk = new Button() { Text = "确定", DialogResult = DialogResult.OK };
            btnOk.SetBounds(24, 48, 75, 23);
            Button btnCancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(108, 48, 75, 23);
            this.Controls.AddRange(new Control[] { label, NUM_RowCount, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(200, 84);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "插入行数";
        }
    }
}
