/*
 * Modal dialog that collects a user name and an e-mail address. It closes with OK only when both
 * are non-blank after trimming. It contacts nothing itself. The caller reads UserName and
 * UserEmail after an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.WinMain.Login
{
    /// <summary>
    /// 找回密码：输入用户名与电子邮箱，确定后由服务端把密码发到该邮箱。
    /// </summary>
    public class RetrieveUserPwd : Form
    {
        private readonly TextBox _tbUserName;
        private readonly TextBox _tbEmail;

        public RetrieveUserPwd()
        {
            Text = "找回密码";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(340, 140);

            Label lbUser = new Label { Text = "用户名：", Location = new Point(20, 23), AutoSize = true };
            _tbUserName = new TextBox { Location = new Point(100, 20), Size = new Size(220, 21) };
            Label lbEmail = new Label { Text = "电子邮箱：", Location = new Point(20, 58), AutoSize = true };
            _tbEmail = new TextBox { Location = new Point(100, 55), Size = new Size(220, 21) };
            Button btnOk = new Button { Text = "确定", Location = new Point(160, 100), Size = new Size(75, 25) };
            Button btnCancel = new Button { Text = "取消", Location = new Point(245, 100), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btnOk.Click += BtnOk_Click;
            Controls.AddRange(new Control[] { lbUser, _tbUserName, lbEmail, _tbEmail, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            // Read live from the box on every access and trimmed each time. The value always
            // matches the current text, not a stored copy.
            get { return _tbUserName.Text.Trim(); }
        }

        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string UserEmail
        {
            get { return _tbEmail.Text.Trim(); }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Fields are checked in on-screen order. The first blank one gets the message and the
            // focus, and the dialog stays open. Only emptiness is tested, so any non-blank text is
            // taken as the e-mail address.
            if (string.IsNullOrEmpty(UserName))
            {
                CommonControl.CommonMsgDlg.MsgDlg("用户名不能为空");
                _tbUserName.Select();
                return;
            }
            if (string.IsNullOrEmpty(UserEmail))
            {
                CommonControl.CommonMsgDlg.MsgDlg("电子邮箱不能为空");
                _tbEmail.Select();
                return;
            }
            // Reached only when both trimmed values are non-empty. Setting DialogResult closes the
            // modal dialog.
            DialogResult = DialogResult.OK;
        }
    }
}
