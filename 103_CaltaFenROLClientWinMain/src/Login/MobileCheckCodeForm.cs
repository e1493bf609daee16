/*
 * Dialog that asks for an SMS verification code and checks it locally. Sending runs the model
 * action SendCheckCode, then reads CheckCode and AlertMsg, which the designer binds to the model
 * provider. Two timers share the countdown state: timer ticks every second and keeps the send
 * button locked for 60 ticks. effectiveTimer ticks every three seconds and lowers _effectiveCount,
 * so a code stays valid for about 180 seconds. On submit, the typed code is upper-cased, hashed
 * with LoginUtil.GetMd5Code and compared with CheckCode.
 */
using System;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.Client.WinMain.Login
{
    public partial class MobileCheckCodeForm : UIForm
    {
        /// <summary>
        /// Seconds left before the send button unlocks; UpdateSendCodeBtnState counts it down.
        /// </summary>
        private int _timeCount;
        /// <summary>
        /// Validity ticks left for the current code. Each effectiveTimer tick is three seconds, so
        /// 60 means about three minutes. It stays 0 until a code has been sent.
        /// </summary>
        private int _effectiveCount;

        public string CheckCode { get; set; }
        public string UserName { get; set; }
        public string AlertMsg { get; set; }
        private bool HasSendCode { get; set; }
        
        public MobileCheckCodeForm(bool hasSendCode, string userName, string checkCode)
        {
            InitializeComponent();
            _timeCount = 60;
            HasSendCode = hasSendCode;
            UserName = userName;
            CheckCode = checkCode;

            // When a code was already sent before the form opened, both countdowns start at once.
            if (HasSendCode)
            {
                btnSendCode.Text = "重新发送";
                btnSendCode.Enabled = false;
                _effectiveCount = 60;
                timer.Start();
                effectiveTimer.Start();
            }
        }

        /// <summary>
        /// At zero the lockout ends. timer stops and HasSendCode turns false, which also makes
        /// timer_Tick do nothing; effectiveTimer keeps running.
        /// </summary>
        private void UpdateSendCodeBtnState()
        {
            _timeCount--;
            if (_timeCount == 0)
            {
                timer.Stop();
                btnSendCode.Enabled = true;
                btnSendCode.Text = "重新发送";
                HasSendCode = false;
                Application.DoEvents();
                return;
            }
            btnSendCode.Text = string.Format("{0}秒后重发", _timeCount);
            Application.DoEvents();
        }

        /// <summary>
        /// Shows the warning and returns the form to the not-sent state. Clearing CheckCode makes
        /// every later submit fail until a new code is fetched.
        /// </summary>
        private void ResetBtnState(string errorMsg)
        {
            CommonMsgDlg.WarnDlg(errorMsg);
            timer.Stop();
            effectiveTimer.Stop();
            _effectiveCount = 60;
            _timeCount = 60;
            CheckCode = string.Empty;
            btnSendCode.Enabled = true;
            btnSendCode.Text = "重新发送";
            btnSendCode.Focus();
            HasSendCode = false;
            txtCheckCode.Text = string.Empty;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (HasSendCode)
            {
                UpdateSendCodeBtnState();
            }
        }

        private void btnSendCode_Click(object sender, EventArgs e)
        {
            //2014.9.13把发送按钮置灰
            HasSendCode = true;
            btnSendCode.Enabled = false;

            //在点击重新发送后，关闭内部定时器
            effectiveTimer.Stop();
            timer.Stop();
            AlertMsg = string.Empty;
            // The action is expected to fill CheckCode and AlertMsg through the bindings. An empty
            // CheckCode afterwards counts as a send failure, and AlertMsg is shown as a warning.
            Action("ModelNMobileCheckCode.SendCheckCode");
            if (string.IsNullOrEmpty(CheckCode))
            {
                CommonMsgDlg.WarnDlg(AlertMsg);
                return;
            }

            if (!string.IsNullOrEmpty(AlertMsg))
            {
                CommonMsgDlg.MsgDlg(AlertMsg);
            }
            _effectiveCount = 60;
            effectiveTimer.Start();
            _timeCount = 60;
            timer.Start();
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnSubmit_Click(object sender, EventArgs e)
        {
            // Input is trimmed and upper-cased before hashing, so CheckCode has to hold the hash
            // of the upper-case code.
            string checkCode = txtCheckCode.Text.Trim().ToUpper();
            if (string.IsNullOrEmpty(CheckCode))
            {
                ResetBtnState("验证码输入错误，请重新获取。");
                return;
            }
            if (string.IsNullOrEmpty(checkCode))
            {
                ResetBtnState("验证码不能为空，请重新获取。");
                return;
            }

            string md5CheckCode = LoginUtil.GetMd5Code(checkCode);
            if (md5CheckCode.Equals(CheckCode))
            {
                // A correct code entered after the validity count reached zero is rejected as
                // expired.
                if (_effectiveCount > 0)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    ResetBtnState("验证码已过期，请重新获取。");
                }
            }
            else
            {
                ResetBtnState("验证码输入错误，请重新获取。");
            }
        }

        private void effectiveTimer_Tick(object sender, EventArgs e)
        {
            _effectiveCount--;
        }
    }
}
