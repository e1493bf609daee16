/*
 * A modal line picker. The constructor keeps the starting value inside 1..lineCount and wires OK
 * and Cancel through DialogResult, so the caller shows it with ShowDialog and reads LineMount only
 * when OK comes back.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 转到行: asks for a line between 1 and the line count, starting at the current row; the
    /// chosen line is LineMount after OK.
    /// </summary>
    public class GoToLineDlg : Form
    {
        private readonly NumericUpDown _numLine;

        public GoToLineDlg(int lineCount, int currRow)
        {
            Label label = new Label() { Text = "行号(1-" + lineCount + ")", Location = new Point(12, 17), AutoSize = true };
            _numLine = new NumericUpDown();
            _numLine.Minimum = 1;
            // With a lineCount of 0 or less the maximum stays 1, so Minimum never exceeds Maximum
            // and the box still holds a valid line.
            _numLine.Maximum = lineCount < 1 ? 1 : lineCount;
            // This is set after the range because the value must already fit it. For example,
            // lineCount 50 turns currRow 0 into 1 and currRow 80 into 50.
            _numLine.Value = currRow < _numLine.Minimum ? _numLine.Minimum : (currRow > _numLine.Maximum ? _numLine.Maximum : currRow);
            _numLine.SetBounds(100, 14, 90, 21);
            Button btnOk = new Button() { Text = "确定", DialogResult = DialogResult.OK };
            btnOk.SetBounds(34, 48, 75, 23);
            Button btnCancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(118, 48, 75, 23);
            this.Controls.AddRange(new Control[] { label, _numLine, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(210, 84);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "转到行";
        }

        /// <summary>
        /// 要转到的行
        /// </summary>
        public int LineMount
        {
            // The decimal is truncated to int and is always 1-based within the range set above.
            get { return (int)_numLine.Value; }
        }
    }
}
