/*
 * Hosts a PrintTaskSelect above right-aligned OK and Cancel buttons. OK first submits the inner
 * control, then passes the parsed task id, period and data area code to OnTaskSelected if it is
 * set. A false result shows errstr as a warning and keeps the dialog open; otherwise the dialog
 * closes with OK. Cancel always closes with Cancel.
 */
using System;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.Client.GuideCommon
{
    /// <summary>
    /// 选择任务后的检查：返回 false 时 errstr 说明原因，对话框不关闭。
    /// </summary>
    public delegate bool TaskSelectedHandler(int taskId, string period, string dataAreaCode, out string errstr);

    /// <summary>
    /// 任务选择对话框：任务、时期、数据分区（PrintTaskSelect），确定时先交给 OnTaskSelected 检查。
    /// </summary>
    public class TaskSelect : UIControl
    {
        /// <summary>任务、时期、数据分区选择组件，确定后从它读出所选</summary>
        public PrintTaskSelect TaskSelectControl { get; private set; }

        /// <summary>确定时调用；为空则不检查</summary>
        public TaskSelectedHandler OnTaskSelected { get; set; }

        private readonly Button btnOK;
        private readonly Button btnCancel;

        public TaskSelect()
        {
            TaskSelectControl = new PrintTaskSelect { Dock = DockStyle.Fill };
            TaskSelectControl.SetParentWindow(this);
            // DialogResult.None stops the button from closing the dialog by itself, so the check
            // in btnOK_Click runs before any close.
            btnOK = new Button { Text = "确定", DialogResult = DialogResult.None };
            btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            btnCancel.Click += (sender, e) => FormClose(DialogResult.Cancel);
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(btnCancel);
            // With RightToLeft flow, the first-added Cancel sits at the far right and OK sits to
            // its left.
            buttons.Controls.Add(btnOK);
            Controls.Add(TaskSelectControl);
            Controls.Add(buttons);
            Size = new System.Drawing.Size(360, 220);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The members are read only after Submit, so the handler sees whatever Submit has left
            // in them.
            TaskSelectControl.Submit();
            string errstr;
            if (OnTaskSelected != null && !OnTaskSelected(Int32.Parse(TaskSelectControl.TaskIdMember),
                TaskSelectControl.PeriodKeyDataMember, TaskSelectControl.DataAreaCodeMember, out errstr))
            {
                CommonMsgDlg.WarnDlg(errstr);
                return;
            }
            FormClose(DialogResult.OK);
        }
    }
}
