/*
 * Wires a login form's controls to callback properties set by the caller, and checks the input
 * before passing it on. InitComponent must run first, because Load and every click handler use the
 * control references it stores. Init must run before Load. Load shows or hides the optional
 * controls, widens the fields to match, and fills the user and server combo boxes from the stored
 * defaults. Pressing OK checks the fields, normalises the address through FixedUrl and calls
 * OnLogin; the dialog closes with OK only when OnLogin succeeds. The server-link button fetches an
 * address through OnServerLinkClick and then runs the same OK path.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.WinMain.Common.Login
{
    class LoginFormUtil
    {
        //UI
        private Form _loginForm;
        private ComboBox _cmbUserName;
        private TextBox _tbPwd;
        private ComboBox _cmbUrl;
        private Label _lbRegUser;
        private Label _lbForgetPwd;
        private Button _btnUrl;
        private Button _btnOk;

        /// <summary>
        /// Values stored by Init and applied by Load. A null _defPwd leaves the password box as it
        /// is.
        /// </summary>
        private string _defUserName;
        private string _defPwd;
        private string _defUrl;
        private string[] _userNames;
        private string[] _urls;
        private bool _isRelogin;

        /// <summary>
        /// Optional callbacks. A null OnRegUser or OnServerLinkClick hides its control in Load. A
        /// null OnLogin makes OK do nothing once the checks pass.
        /// </summary>
        public OnLogin OnLogin { get; set; }
        public OnForgetPwd OnForgetPwd { get; set; }
        public OnRegUser OnRegUser { get; set; }
        public OnServerLinkClick OnServerLinkClick { get; set; }


        /// <summary>
        /// Call this only once. Each call attaches the click handlers again, so a second call would
        /// make every handler fire twice. btnCancel is accepted, but no handler is attached to it
        /// here.
        /// </summary>
        internal void InitComponent(Form loginForm, ComboBox cmbUserName, TextBox tbPwd, ComboBox cmbUrl,
            Label lbRegUser, Label lbForgetPwd, Button btnUrl,
            Button btnOk, Button btnCancel)
        {
            _loginForm = loginForm;
            _cmbUserName = cmbUserName;
            _tbPwd = tbPwd;
            _cmbUrl = cmbUrl;
            _lbRegUser = lbRegUser;
            _lbForgetPwd = lbForgetPwd;
            _btnUrl = btnUrl;
            _btnOk = btnOk;



            BindEvent();
        }

        private void BindEvent()
        {
            _btnOk.Click += new EventHandler(_btnOk_Click);
            _btnUrl.Click += new EventHandler(_btnUrl_Click);
            _lbForgetPwd.Click += new EventHandler(_lbForgetPwd_Click);
            _lbRegUser.Click += new EventHandler(_lbRegUser_Click);
         }

        private void _lbRegUser_Click(object sender, EventArgs e)
        {
            if (this.OnRegUser != null)
            {
                this.OnRegUser();
            }
        }

        private void _lbForgetPwd_Click(object sender, EventArgs e)
        {
            if (this.OnForgetPwd != null)
            {
                // The address box is normalised before the callback reads it, so OnForgetPwd gets
                // the same prefixed, lower-case address that a login would use.
                FixedUrl();

                if (!string.IsNullOrEmpty(_cmbUrl.Text.Trim()))
                {
                    this.OnForgetPwd(_cmbUrl.Text.Trim());
                }
            }
        }

        private void _btnUrl_Click(object sender, EventArgs e)
        {
            string urlAddr;
            // The && short-circuits, so the callback runs only when it is set. When it returns
            // true, its out address replaces the server box and the login goes through the normal
            // OK handler, including all of its checks.
            if ((this.OnServerLinkClick != null) && this.OnServerLinkClick(_cmbUserName.Text.Trim(), _tbPwd.Text, out urlAddr))
            {
                _cmbUrl.Text = urlAddr;
                _btnOk_Click(_btnOk, e);
            }
        }

        private void _btnOk_Click(object sender, EventArgs e)
        {
            // User name and address are checked after trimming, so input that is only whitespace
            // counts as empty. The password is passed untrimmed and may be empty.
            if (string.IsNullOrEmpty(_cmbUserName.Text.Trim()))
            {
                CommonControl.CommonMsgDlg.MsgDlg("用户名不能为空");
                _cmbUserName.Select();
                return;
            }

            if (string.IsNullOrEmpty(_cmbUrl.Text.Trim()))
            {
                CommonControl.CommonMsgDlg.MsgDlg("服务器地址不能为空");
                _cmbUrl.Select();
                return;
            }

            // Normalisation runs only after the empty check has passed, so a blank box is rejected
            // rather than turned into a bare scheme prefix.
            FixedUrl();

            if (OnLogin != null)
            {
                string erroMsg;
                // On failure the callback's message is shown and the password text is selected for
                // retyping. The dialog stays open so the user can try again.
                if (!OnLogin(_cmbUserName.Text.Trim(), _tbPwd.Text, _cmbUrl.Text.Trim(), out erroMsg))
                {
                    CommonControl.CommonMsgDlg.MsgDlg(erroMsg);
                    _tbPwd.Focus();
                    _tbPwd.SelectionStart = 0;
                    _tbPwd.SelectionLength = 100;
                    return;
                }
                // Setting DialogResult on a modal form closes it. The success message is therefore
                // sent before the form is dismissed.
                LoginUtil.SendLoginSuccessMsg();
                _loginForm.DialogResult = DialogResult.OK;
            }
         }

        private void FixedUrl()
        {
            string tempAddr = _cmbUrl.Text.Trim().Replace("\\", "/").ToLower();
            if (!tempAddr.StartsWith("http://") && !tempAddr.StartsWith("https://"))
            {
                tempAddr = "http://" + tempAddr;
            }
            _cmbUrl.Text = tempAddr;
        }

        internal void Load()
        {
            // The forget-password link is hidden here whether or not OnForgetPwd is set, and the
            // widening below depends on which controls stay visible.
            _lbForgetPwd.Visible = false;
            _lbRegUser.Visible = (this.OnRegUser != null);
            _btnUrl.Visible = (this.OnServerLinkClick != null);

            InitCmbUser(_defUserName, _userNames);

            // Fields are widened by 45 pixels when no side control shows, and by 30 when only the
            // server button shows. Each call widens them again, so Load should run once.
            if (!_lbForgetPwd.Visible && !_lbRegUser.Visible && !_btnUrl.Visible)
            {
                _tbPwd.Width += 45;
                _cmbUrl.Width += 45;
                _cmbUserName.Width += 45;
            }
            else if (!_lbForgetPwd.Visible && !_lbRegUser.Visible)
            {
                _tbPwd.Width += 30;
                _cmbUrl.Width += 30;
                _cmbUserName.Width += 30;
            }

            if (_defPwd != null)
            {
                _tbPwd.Text = _defPwd;
            }

            InitCmbUrl(_defUrl, _urls);
        }

        private void InitCmbUser(string defUserName, string[] userNames)
        {
            // BeginUpdate/EndUpdate suspend repainting while the list is replaced. The finally
            // block makes sure painting resumes even if binding throws.
            _cmbUserName.BeginUpdate();
            try
            {
                _cmbUserName.Items.Clear();
                // Binding to the array replaces the list items. A non-empty default is set as
                // text, so it need not appear in the list. Otherwise the first entry is selected
                // when the list has one.
                _cmbUserName.DataSource = userNames;
                if (!string.IsNullOrEmpty(defUserName))
                {
                    _cmbUserName.Text = defUserName;
                }
                else if (_cmbUserName.Items.Count > 0)
                {
                    _cmbUserName.SelectedIndex = 0;
                }
            }
            finally
            {
                _cmbUserName.EndUpdate();
            }

        }

        private void InitCmbUrl(string defUrl, string[] urls)
        {
            // Same steps as InitCmbUser, applied to the server address box.
            _cmbUrl.BeginUpdate();
            try
            {
                _cmbUrl.Items.Clear();
                _cmbUrl.DataSource = urls;
                if (!string.IsNullOrEmpty(defUrl))
                {
                    _cmbUrl.Text = defUrl;
                }
                else if (_cmbUrl.Items.Count > 0)
                {
                    _cmbUrl.SelectedIndex = 0;
                }
            }
            finally
            {
                _cmbUrl.EndUpdate();
            }

        }

        /// <summary>
        /// Only stores the values; nothing shows on screen until Load runs.
        /// </summary>
        internal void Init(string defUserName, string defPwd, string defUrl, string[] userNames, string[] urls, bool isRelogin)
        {
            _defUserName = defUserName;
            _defPwd = defPwd;
            _defUrl = defUrl;
            _userNames = userNames;
            _urls = urls;
            _isRelogin = isRelogin;
        }
    }
}
