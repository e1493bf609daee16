using System;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.Client.GuideCommon;
using CaltaFen.ROL.UI.Window;

namespace CaltaFen.ROL.CS.DataUpload
{
    /// <summary>
    /// 按表单上报时的表单选择：任务的表单选择器（NewSelector）加确定、取消。
    /// 确定时须至少选中一张表单，选中结果在 NewSelector.FormSelectResult 中。
    /// </summary>
    public class FormSelector : UIControl
    {
        /// <summary>
        /// 表单选择器
        /// </summary>
        public ReportSelector NewSelector { get; private set; }

        public FormSelector(int taskId)
        {
            Size = new Size(520, 420);
            NewSelector = new ReportSelector();
            NewSelector.TaskId = taskId;
            NewSelector.GroupId = -1;
            NewSelector.Dock = DockStyle.Fill;

            var panelButtons = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            var btnOk = new Button { Text = "确定", Size = new Size(75, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            var btnCancel = new Button { Text = "取消", Size = new Size(75, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            btnOk.Location = new Point(panelButtons.Width - 170, 6);
            btnCancel.Location = new Point(panelButtons.Width - 85, 6);
            btnOk.Click += BtnOkClick;
            btnCancel.Click += BtnCancelClick;
            panelButtons.Controls.Add(btnOk);
            panelButtons.Controls.Add(btnCancel);

            Controls.Add(NewSelector);
            Controls.Add(panelButtons);
        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            // With nothing selected the dialog stays open.
            if (NewSelector.FormSelectResult == null || NewSelector.FormSelectResult.Count == 0)
            {
                CommonMsgDlg.MsgDlg("请选择表单。");
                return;
            }
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.OK;
            }
            FormClose();
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            if (ParentForm != null)
            {
                ParentForm.DialogResult = DialogResult.Cancel;
            }
            FormClose();
        }
    }
}
