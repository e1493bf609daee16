/*
 * Password-change dialog that checks the new password locally, then passes the user name and both
 * passwords to OnUpdatePwd. It closes with OK only when that callback reports success. The caller
 * sets UserName and OnUpdatePwd before showing it and reads Pwd after an OK result. With no
 * callback assigned, the local checks alone decide and the new password is accepted as typed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.WinMain.Login
{
    /// <summary>
    /// 修改密码窗体：输入原密码与两次新密码，由 OnUpdatePwd 保存；保存成功后 Pwd 为新密码，
    /// 窗体以 DialogResult.OK 关闭。
    /// </summary>
    public class UpdateUserPwd : Form
    {
        private readonly TextBox _tbOldPwd;
        private readonly TextBox _tbNewPwd;
        private readonly TextBox _tbConfirmPwd;

        public UpdateUserPwd()
        {
            Text = "修改密码";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(330, 170);

            Label lbOld = new Label { Text = "原 密 码：", Location = new Point(20, 23), AutoSize = true };
            _tbOldPwd = new TextBox { Location = new Point(100, 20), Size = new Size(210, 21), UseSystemPasswordChar = true };
            Label lbNew = new Label { Text = "新 密 码：", Location = new Point(20, 58), AutoSize = true };
            _tbNewPwd = new TextBox { Location = new Point(100, 55), Size = new Size(210, 21), UseSystemPasswordChar = true };
            Label lbConfirm = new Label { Text = "确认密码：", Location = new Point(20, 93), AutoSize = true };
            _tbConfirmPwd = new TextBox { Location = new Point(100, 90), Size = new Size(210, 21), UseSystemPasswordChar = true };
            Button btnOk = new Button { Text = "确定", Location = new Point(150, 130), Size = new Size(75, 25) };
            Button btnCancel = new Button { Text = "取消", Location = new Point(235, 130), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btnOk.Click += BtnOk_Click;
            Controls.AddRange(new Control[] { lbOld, _tbOldPwd, lbNew, _tbNewPwd, lbConfirm, _tbConfirmPwd, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 保存密码的处理
        /// </summary>
        public OnUpdatePwd OnUpdatePwd { get; set; }

        /// <summary>
        /// 保存成功的新密码
        /// </summary>
        public string Pwd { get; private set; }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // The new password is not trimmed, so all-space text passes this check. The old
            // password is not checked here at all; that is left to the callback.
            if (string.IsNullOrEmpty(_tbNewPwd.Text))
            {
                CommonControl.CommonMsgDlg.MsgDlg("新密码不能为空");
                _tbNewPwd.Select();
                return;
            }
            // Plain string equality: "abc" and "abc " count as different. On a mismatch, focus
            // goes to the confirm box.
            if (_tbNewPwd.Text != _tbConfirmPwd.Text)
            {
                CommonControl.CommonMsgDlg.MsgDlg("两次输入的新密码不一致");
                _tbConfirmPwd.Select();
                return;
            }
            if (OnUpdatePwd != null)
            {
                string errStr;
                // The callback returns false and supplies its message in errStr. That message is
                // shown and the dialog stays open for another try. UserName is passed exactly as
                // the caller set it, including null.
                if (!OnUpdatePwd(UserName, _tbOldPwd.Text, _tbNewPwd.Text, out errStr))
                {
                    CommonControl.CommonMsgDlg.MsgDlg(errStr);
                    return;
                }
            }
            // Pwd is assigned only on this success path. It stays null when the dialog is
            // cancelled or a check fails.
            Pwd = _tbNewPwd.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
