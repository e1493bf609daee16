/*
 * Login dialog that builds its own controls and hands them to a LoginFormUtil helper. The helper
 * holds the callbacks, the starting values and the load logic. Each ILogin member only forwards to
 * that helper. The caller constructs the form, calls Init and InitStyle, then shows it. On Load
 * the helper fills the fields before focus is chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.Client.WinMain.Common.Login;

namespace CaltaFen.ROL.Client.WinMain.Login
{
    /// <summary>
    /// 登录窗体：用户名、密码、服务器地址。输入的检查与登录由 LoginFormUtil 完成，登录成功时
    /// 窗体以 DialogResult.OK 关闭。
    /// </summary>
    public class LoginFormNew : Form, ILogin
    {
        /// <summary>
        /// Created with the field initializer, before the constructor body runs. All callback state
        /// lives here, not in the form.
        /// </summary>
        private readonly LoginFormUtil _util = new LoginFormUtil();

        private PictureBox _picTop;
        private ComboBox _cmbUserName;
        private TextBox _tbPwd;
        private ComboBox _cmbUrl;
        private Label _lbRegUser;
        private Label _lbForgetPwd;
        private Button _btnUrl;
        private Button _btnOk;
        private Button _btnCancel;

        public LoginFormNew()
        {
            InitializeComponent();
            // Must follow InitializeComponent, or the helper would receive null controls.
            _util.InitComponent(this, _cmbUserName, _tbPwd, _cmbUrl, _lbRegUser, _lbForgetPwd, _btnUrl, _btnOk, _btnCancel);
            Load += LoginFormNew_Load;
        }

        private void InitializeComponent()
        {
            Text = "用户登录";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 300);

            _picTop = new PictureBox { Location = new Point(0, 0), Size = new Size(420, 90), SizeMode = PictureBoxSizeMode.StretchImage };

            Label lbUser = new Label { Text = "用户名：", Location = new Point(60, 113), AutoSize = true };
            _cmbUserName = new ComboBox { Name = "cmbUserName", Location = new Point(130, 110), Size = new Size(190, 21), TabIndex = 0 };
            _lbRegUser = new Label { Text = "注册", Location = new Point(330, 113), AutoSize = true, ForeColor = Color.Blue, Cursor = Cursors.Hand };

            Label lbPwd = new Label { Text = "密  码：", Location = new Point(60, 148), AutoSize = true };
            _tbPwd = new TextBox { Name = "tbPwd", Location = new Point(130, 145), Size = new Size(190, 21), UseSystemPasswordChar = true, TabIndex = 1 };
            _lbForgetPwd = new Label { Text = "忘记密码", Location = new Point(330, 148), AutoSize = true, ForeColor = Color.Blue, Cursor = Cursors.Hand };

            Label lbUrl = new Label { Text = "服务器：", Location = new Point(60, 183), AutoSize = true };
            _cmbUrl = new ComboBox { Name = "cmbUrl", Location = new Point(130, 180), Size = new Size(190, 21), TabIndex = 2 };
            _btnUrl = new Button { Text = "...", Location = new Point(330, 179), Size = new Size(30, 23) };

            _btnOk = new Button { Text = "登录", Location = new Point(150, 240), Size = new Size(80, 28), TabIndex = 3 };
            _btnCancel = new Button { Text = "取消", Location = new Point(240, 240), Size = new Size(80, 28), TabIndex = 4, DialogResult = DialogResult.Cancel };

            Controls.AddRange(new Control[] { _picTop, lbUser, _cmbUserName, _lbRegUser, lbPwd, _tbPwd, _lbForgetPwd, lbUrl, _cmbUrl, _btnUrl, _btnOk, _btnCancel });
            AcceptButton = _btnOk;
            CancelButton = _btnCancel;
        }

        private void LoginFormNew_Load(object sender, EventArgs e)
        {
            // The helper loads first, so the focus test below sees any user name it filled in.
            _util.Load();
            // Example: with a remembered user name filled in, focus goes straight to the password
            // box. With none, it goes to the user name.
            if (string.IsNullOrEmpty(_cmbUserName.Text))
            {
                _cmbUserName.Select();
            }
            else
            {
                _tbPwd.Select();
            }
        }

        #region ILogin 成员

        public OnLogin OnLogin
        {
            get { return _util.OnLogin; }
            set { _util.OnLogin = value; }
        }

        public OnForgetPwd OnForgetPwd
        {
            get { return _util.OnForgetPwd; }
            set { _util.OnForgetPwd = value; }
        }

        public OnRegUser OnRegUser
        {
            get { return _util.OnRegUser; }
            set { _util.OnRegUser = value; }
        }

        public OnServerLinkClick OnServerLinkClick
        {
            get { return _util.OnServerLinkClick; }
            set { _util.OnServerLinkClick = value; }
        }

        public void Init(string defUserName, string defPwd, string defUrl, string[] userNames, string[] urls, bool isRelogin)
        {
            _util.Init(defUserName, defPwd, defUrl, userNames, urls, isRelogin);
            // Relogin changes only the title here. Everything else about relogin is passed to the
            // helper.
            if (isRelogin)
            {
                Text = "重新登录";
            }
        }

        public void InitStyle(Image loginTop, Image loginBg)
        {
            // A null image keeps what is already shown: the empty top picture, or no background.
            if (loginTop != null)
            {
                _picTop.Image = loginTop;
            }
            if (loginBg != null)
            {
                BackgroundImage = loginBg;
                BackgroundImageLayout = ImageLayout.Stretch;
            }
        }

        #endregion
    }
}
