/*
 * Modal dialog that saves the selected elimination entry's details under a typed name through
 * CttSIHandler.AddCommonSI. Only a zero result sets DialogResult to OK and closes the form. Empty
 * names, duplicates and other codes show a message and keep the form open. Both properties must be
 * set before the user presses OK.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.Task.Task;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    /// <summary>
    /// 添加常用分录：把选中的抵销分录 AddedCommonSI 的明细以输入的名称存为当前合并单位的常用分录
    /// （CttSIHandler.AddCommonSI：0 保存成功，1 名称重复，其余为系统错误）
    /// </summary>
    public class frmAddCommonSI : Form
    {
        /// <summary>
        /// 要存为常用分录的抵销分录
        /// </summary>
        public CttSubItems AddedCommonSI { private get; set; }

        /// <summary>
        /// 抵销查询参数
        /// </summary>
        public CttQueryArgs QueryArgs { private get; set; }

        private Label lblTitle;
        private TextBox txtTitle;
        private Button btnOK;
        private Button btnCancel;

        public frmAddCommonSI()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Leading and trailing spaces are dropped, so a name of only spaces counts as empty.
            string title = txtTitle.Text.Trim();
            if (string.IsNullOrEmpty(title))
            {
                MessageBox.Show("请输入常用分录名称", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            int result = CttSIHandler.AddCommonSI(AddedCommonSI.SIInfo, title, QueryArgs.CldCompInfo.DWZDM,
                QueryArgs.TaskID, QueryArgs.CurrentPeriod, QueryArgs.CldSystemID);
            if (result == 1)
            {
                MessageBox.Show("常用分录名称重复", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (result != 0)
            {
                MessageBox.Show("常用分录保存失败（系统错误）", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Setting DialogResult closes the modal dialog; btnOK has no DialogResult of its own,
            // so the failure paths above leave the form open.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblTitle = new Label();
            this.txtTitle = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(12, 18);
            this.lblTitle.Text = "常用分录名称";
            this.txtTitle.Location = new System.Drawing.Point(96, 14);
            this.txtTitle.Size = new System.Drawing.Size(220, 21);
            this.btnOK.Location = new System.Drawing.Point(160, 50);
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(241, 50);
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "取消";
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(330, 85);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.txtTitle);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "添加常用分录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
