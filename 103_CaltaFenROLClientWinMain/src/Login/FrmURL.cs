/*
 * Dialog that asks for a server address and shows the caller's current value in its box. The
 * caller shows it modally and reads Result only after an OK return. Cancel closes through the
 * cancel button's own DialogResult and leaves Result unset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.WinMain.Login
{
    /// <summary>
    /// 输入服务器地址的窗体。确定时 Result 为输入的地址。
    /// </summary>
    public class FrmURL : Form
    {
        private readonly TextBox _tbUrl;

        public FrmURL(string inputUrl)
        {
            Text = "服务器地址";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(400, 100);

            Label lbUrl = new Label { Text = "服务器地址：", Location = new Point(12, 20), AutoSize = true };
            // A null input shows as an empty box, so the Trim call in BtnOk_Click never sees null.
            _tbUrl = new TextBox { Location = new Point(95, 17), Size = new Size(290, 21), Text = inputUrl ?? string.Empty };
            Button btnOk = new Button { Text = "确定", Location = new Point(220, 60), Size = new Size(75, 25) };
            Button btnCancel = new Button { Text = "取消", Location = new Point(310, 60), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btnOk.Click += BtnOk_Click;
            Controls.AddRange(new Control[] { lbUrl, _tbUrl, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// 输入的服务器地址
        /// </summary>
        public string Result { get; private set; }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Text is trimmed before the check, so an address of only spaces is rejected.
            // DialogResult stays unset here, which keeps the modal dialog open with focus back in
            // the box.
            if (string.IsNullOrEmpty(_tbUrl.Text.Trim()))
            {
                CommonControl.CommonMsgDlg.MsgDlg("服务器地址不能为空");
                _tbUrl.Select();
                return;
            }
            // The stored value is trimmed, so " host " becomes "host".
            Result = _tbUrl.Text.Trim();
            // Assigning DialogResult closes the modal dialog and returns OK to the caller.
            DialogResult = DialogResult.OK;
        }
    }
}
