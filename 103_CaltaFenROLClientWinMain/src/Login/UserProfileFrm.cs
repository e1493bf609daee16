/*
 * Profile editor with two data paths, chosen by IsModel. In model mode it registers a model whose
 * provider binds to the form's ModelUserProfile property. On Load it runs the model's Init action
 * and copies the result into UserProfile, which fills the boxes. On confirm it copies the edits
 * back, runs Save and reads the returned alert. Otherwise the caller assigns UserProfile and
 * OnSave before showing, and the callback decides success. Both paths share the same checks and
 * write the boxes back into the same profile object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.Client.Webservice.CommonService;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.Window.Registory;

[assembly: Window("UserProfileFrm", typeof(CaltaFen.ROL.Client.WinMain.Login.UserProfileFrm))]

namespace CaltaFen.ROL.Client.WinMain.Login
{
    /// <summary>
    /// 用户信息窗体：姓名、手机、电子邮箱，允许时也可改密码。确定时把输入写回 UserProfile，
    /// 由 OnSave 保存；保存成功后 UserProfile.NewPwd 为登录要用的密码（未改时为原密码），
    /// 窗体以 DialogResult.OK 关闭。由模型加载时（IsModel），打开时由个人信息模型（ModelTUserProfile）取登录用户的
    /// 信息，确定时由它保存并显示它的提示。
    /// </summary>
    public class UserProfileFrm : UIForm
    {
        /// <summary>
        /// 个人信息模型（ModelTUserProfile）的数据项
        /// </summary>
        public class Provider
        {
            /// <summary>
            /// Uses the portal module's profile type. The editor works on the unqualified
            /// UserProfileClass instead, and TransferCopy.Copy converts between the two in each
            /// direction.
            /// </summary>
            public CaltaFen.ROL.Portal.Modules.CSWinMain.UserProfileClass UserProfile { get; set; }
        }

        private readonly TextBox _tbLoginName;
        private readonly TextBox _tbUserName;
        private readonly TextBox _tbMobile;
        private readonly TextBox _tbEmail;
        private readonly TextBox _tbNewPwd;
        private readonly TextBox _tbConfirmPwd;
        /// <summary>
        /// Stays null until a profile is assigned. While it is null, the OK button does nothing.
        /// </summary>
        private UserProfileClass _userProfile;

        /// <summary>
        /// The parameterless constructor always chooses model mode.
        /// </summary>
        public UserProfileFrm()
            : this(true)
        {
        }

        public UserProfileFrm(bool isModel)
        {
            IsModel = isModel;
            Text = "个人信息";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(340, 270);

            _tbLoginName = AddRow("登 录 名：", 20, false);
            // Shown for reference only. BtnOk_Click never writes the login name back.
            _tbLoginName.ReadOnly = true;
            _tbUserName = AddRow("姓    名：", 55, false);
            _tbMobile = AddRow("手    机：", 90, false);
            _tbEmail = AddRow("电子邮箱：", 125, false);
            _tbNewPwd = AddRow("新 密 码：", 160, true);
            _tbConfirmPwd = AddRow("确认密码：", 195, true);

            Button btnOk = new Button { Text = "确定", Location = new Point(160, 232), Size = new Size(75, 25) };
            Button btnCancel = new Button { Text = "取消", Location = new Point(245, 232), Size = new Size(75, 25), DialogResult = DialogResult.Cancel };
            btnOk.Click += BtnOk_Click;
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            var provider = new ProviderSource();
            // Member is the form property's name as a string, so renaming ModelUserProfile must be
            // matched here.
            provider.Bindings.Add(new PropertyBinding { Control = this, Member = "ModelUserProfile", Name = "UserProfile" });
            // The Name given here is the prefix of the action strings "ModelNUserProfile.Init" and
            // "ModelNUserProfile.Save", so the three must stay in step.
            Models.Add(new CaltaFen.ROL.UI.Window.Core.ModelDefine
            {
                Name = "ModelNUserProfile",
                ModelType = "ModelTUserProfile",
                ProviderType = typeof(Provider).FullName,
                Provider = provider,
                IsPostBack = false
            });
            Load += UserProfileFrm_Load;
        }

        private void UserProfileFrm_Load(object sender, EventArgs e)
        {
            if (IsModel)
            {
                // The Init action must run before the copy, because the copy reads
                // ModelUserProfile. Assigning UserProfile then fills the text boxes.
                Action("ModelNUserProfile.Init");
                UserProfile = TransferCopy.Copy<UserProfileClass>(ModelUserProfile);
            }
        }

        private TextBox AddRow(string caption, int top, bool isPwd)
        {
            // The label sits 3 pixels below its box's top so the text lines up with the box text.
            // Callers space rows 35 pixels apart.
            Controls.Add(new Label { Text = caption, Location = new Point(20, top + 3), AutoSize = true });
            TextBox tb = new TextBox { Location = new Point(100, top), Size = new Size(220, 21), UseSystemPasswordChar = isPwd };
            Controls.Add(tb);
            return tb;
        }

        /// <summary>
        /// 是否由模型加载用户信息
        /// </summary>
        public bool IsModel { get; set; }

        /// <summary>
        /// 保存用户信息的处理
        /// </summary>
        public OnSaveProfile OnSave { get; set; }

        /// <summary>
        /// 个人信息模型收发的用户信息
        /// </summary>
        [Browsable(false)]
        public CaltaFen.ROL.Portal.Modules.CSWinMain.UserProfileClass ModelUserProfile { get; set; }

        /// <summary>
        /// 编辑的用户信息
        /// </summary>
        public UserProfileClass UserProfile
        {
            get { return _userProfile; }
            set
            {
                _userProfile = value;
                // A null profile is stored but leaves the boxes showing their previous text.
                if (value == null)
                {
                    return;
                }
                _tbLoginName.Text = value.LoginName;
                _tbUserName.Text = value.UserName;
                _tbMobile.Text = value.UserMobile;
                _tbEmail.Text = value.UserEmail;
                // The password boxes can be edited only when the profile allows a password change.
                _tbNewPwd.Enabled = _tbConfirmPwd.Enabled = value.AllowChangePwd;
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            if (_userProfile == null)
            {
                return;
            }
            // Mobile and e-mail are required only outside model mode. In model mode, blank values
            // are left for the model's save to judge.
            if (!IsModel && (string.IsNullOrEmpty(_tbMobile.Text.Trim()) || string.IsNullOrEmpty(_tbEmail.Text.Trim())))
            {
                CommonControl.CommonMsgDlg.MsgDlg("手机号和电子邮箱都要填写");
                return;
            }
            // The boxes are compared even when disabled. Two empty boxes are equal, so leaving the
            // password alone passes this check.
            if (_tbNewPwd.Text != _tbConfirmPwd.Text)
            {
                CommonControl.CommonMsgDlg.MsgDlg("两次输入的新密码不一致");
                _tbConfirmPwd.Select();
                return;
            }
            _userProfile.UserName = _tbUserName.Text.Trim();
            _userProfile.UserMobile = _tbMobile.Text.Trim();
            _userProfile.UserEmail = _tbEmail.Text.Trim();
            // A change counts only when the boxes are enabled and the new text is non-empty.
            // Example: AllowChangePwd false gives false, and NewPwd becomes OldPwd. Enabled boxes
            // with "abc" give true, and NewPwd becomes "abc".
            _userProfile.IsSavePwdChange = _tbNewPwd.Enabled && !string.IsNullOrEmpty(_tbNewPwd.Text);
            _userProfile.NewPwd = _userProfile.IsSavePwdChange ? _tbNewPwd.Text : _userProfile.OldPwd;
            if (IsModel)
            {
                // The edited profile is converted to the model's type before Save, because the
                // binding exchanges only ModelUserProfile.
                ModelUserProfile = TransferCopy.Copy<CaltaFen.ROL.Portal.Modules.CSWinMain.UserProfileClass>(_userProfile);
                Action("ModelNUserProfile.Save");
                CommonControl.CommonMsgDlg.MsgDlg(ModelUserProfile.AlertMessage);
                // Success is decided by an exact match with the saved-ok message. Any other alert,
                // already shown above, keeps the dialog open.
                if (ModelUserProfile.AlertMessage != "保存成功!")
                {
                    return;
                }
            }
            else if (OnSave != null)
            {
                string errStr;
                if (!OnSave(_userProfile, out errStr))
                {
                    CommonControl.CommonMsgDlg.MsgDlg(errStr);
                    return;
                }
            }
            // With no model and no OnSave, the edits are applied only to the profile object before
            // the form closes.
            DialogResult = DialogResult.OK;
        }
    }
}
