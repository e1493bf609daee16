using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.GridViewComm
{
    /// <summary>
    /// 选择列: the caller lists the grid's columns in colListBox (checked = shown), leaving out
    /// those in the hidden-column list; OK answers Yes. The columns in alwaysChoose (grid column
    /// numbers) cannot be unchecked.
    /// </summary>
    public class selectColForm : Form
    {
        public CheckedListBox colListBox;

        /// <summary>
        /// 必选列（表格列号）
        /// </summary>
        public List<int> alwaysChoose;

        private readonly List<int> _hideColList;

        /// <param name="hideColList">不在列表中的表格列号</param>
        public selectColForm(List<int> hideColList)
        {
            _hideColList = hideColList ?? new List<int>();
            colListBox = new CheckedListBox();
            colListBox.CheckOnClick = true;
            colListBox.SetBounds(12, 12, 220, 260);
            colListBox.ItemCheck += new ItemCheckEventHandler(ColListBoxItemCheck);
            Button btnOk = new Button() { Text = "确定", DialogResult = DialogResult.Yes };
            btnOk.SetBounds(76, 282, 75, 23);
            Button btnCancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(157, 282, 75, 23);
            this.Controls.AddRange(new Control[] { colListBox, btnOk, btnCancel });
            this.AcceptButton = btnOk;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(244, 316);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "选择列";
        }

        /// <summary>
        /// 列表位置对应的表格列号: the list holds the grid columns from 1 on, less the hidden ones.
        /// </summary>
        public int GridColOf(int listIndex)
        {
            int col = 0;
            for (int i = -1; i < listIndex; )
            {
                col++;
                if (!_hideColList.Contains(col))
                {
                    i++;
                }
            }
            return col;
        }

        private void ColListBoxItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue == CheckState.Unchecked && alwaysChoose != null && alwaysChoose.Contains(GridColOf(e.Index)))
            {
                e.NewValue = CheckState.Checked;
            }
        }
    }
}
