/*
 * Logs in by running named actions on the control and then reading its properties, which the
 * designer binds by name to the provider. LoginServer clears the alert, check code and image, runs
 * the login action, and reads IsLogined. If that is true, CheckCodeVerify may show a modal SMS or
 * image check-code form. Cancelling that form turns the login back into a failure. GetUserID and
 * LoginOut run their own actions the same way.
 */
using System;
using System.Windows.Forms;
using CaltaFen.Framework.Parameter;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Client.WinMain.Login;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;

namespace CaltaFen.ROL.Client.WinMain
{
    public partial class LoginControl : UIControl
    {
        /// <summary>
        /// Static, so it is shared by every instance. While any LoginServer call is running, a
        /// further call on any instance returns false without acting.
        /// </summary>
        static bool _allowCallLogin = true;
        public bool IsLogined { get; set; }

        public string LoginUrl
        {
            // Trimmed on read, so " host " comes back as "host"; the setter stores the text
            // unchanged.
            get { return cmbUrl.Text.Trim(); }
            set { cmbUrl.Text = value; }
        }

        public string UserName
        {
            get { return txtUserName.Text.Trim(); }
            set { txtUserName.Text = value; }
        }

        public string Pwd
        {
            get { return TxtPwd.Text.Trim(); }
            set { TxtPwd.Text = value; }
        }

        /// <summary>
        /// 其它信息
        /// </summary>
        public string Otherinfo { get; set; }

        public int UserID { get; set; }

        public bool UseCheckCode { get; set; }

        public bool SendCheckCode { get; set; }

        public byte[] CheckImages { get; set; }

        public string CheckCode { get; set; }

        public string AlertMsg { get; set; }

        public bool UserHadLogined { get; set; }


        public string Description { get; set; }

        public bool CheckCodeError { get; private set; }

        /// <summary>
        /// LocalId is placed in the server-address combo's text, so it becomes LoginUrl.
        /// </summary>
        public LoginControl(string UserName, string Pwd, string LocalId)
        {
            InitializeComponent();
            txtUserName.Text = UserName;
            TxtPwd.Text = Pwd;
            cmbUrl.Text = LocalId;
        }

        #region Public Methods
        public bool LoginServer()
        {
            bool blCanCall = _allowCallLogin;
            if (!blCanCall)
            {
                return false;
            }
            _allowCallLogin = false;
            try
            {
                // Resetting these first keeps values from an earlier attempt from steering
                // CheckCodeVerify.
                this.AlertMsg = string.Empty;
                this.CheckCode = string.Empty;
                this.CheckImages = new Byte[] { };
                this.Action(MainFormConst.GetLoginActionStr());
                if (this.IsLogined)
                {
                    CheckCodeVerify();
                }
                return IsLogined;
            }
            finally
            {
                // Runs even if Action throws, so later logins are not locked out.
                _allowCallLogin = true;
            }
        }
        /// <summary>
        /// Acts only when UseCheckCode is set. SendCheckCode picks the SMS form over the image
        /// form. A cancelled form sets IsLogined false and CheckCodeError true.
        /// </summary>
        private void CheckCodeVerify()
        {
            if (this.UseCheckCode)
            {
                if (this.SendCheckCode)
                {
                    // No code but an alert message counts as failure: the alert goes to Otherinfo
                    // and no dialog is shown.
                    if (string.IsNullOrEmpty(this.CheckCode)
                        && !string.IsNullOrEmpty(this.AlertMsg))
                    {
                        this.Otherinfo = this.AlertMsg;
                        CheckCodeError = true;
                        this.IsLogined = false;
                        return;
                    }

                    CommonControl.CommonMsgDlg.MsgDlg(this.AlertMsg);
                    var form = new MobileCheckCodeForm(true, this.UserName, this.CheckCode);
                    form.TopMost = true;
                    DialogResult rs = base.OpenModalForm(form, "手机短信验证", FormBorderStyle.FixedSingle);
                    if (rs == DialogResult.Cancel)
                    {
                        Otherinfo = "未输入短信验证码，系统不允许登录";
                        IsLogined = false;
                        CheckCodeError = true;
                        return;
                    }
                }
                else
                {
                    // Any result other than Cancel leaves IsLogined true.
                    var form = new ImageCheckCodeForm(this.CheckImages, this.CheckCode);
                    form.TopMost = true;
                    DialogResult rs = base.OpenModalForm(form, "手机短信验证", FormBorderStyle.FixedSingle);
                    if (rs == DialogResult.Cancel)
                    {
                        Otherinfo = "未输入验证码，系统不允许登录";
                        IsLogined = false;
                        CheckCodeError = true;
                    }
                }
            }
        }

        public int GetUserID()
        {
            // Returns whatever UserID holds after the action runs.
            this.Action(MainFormConst.GetUserIDActionStr());
            return UserID;
        }

        public void LoginOut()
        {
            this.Action(MainFormConst.GetLoginOutActionStr());
        }

        #endregion
    }
}
