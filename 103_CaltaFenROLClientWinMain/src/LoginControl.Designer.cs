using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.Client.WinMain
{
    partial class LoginControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label LblPwd;
        private System.Windows.Forms.Label LblUserName;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.TextBox TxtPwd;
        private ProviderSource providerUserCtrl;
        private System.Windows.Forms.ComboBox cmbUrl;
        private System.Windows.Forms.Label label1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            PropertyBinding bindingIsLogined = new PropertyBinding();
            PropertyBinding bindingUserName = new PropertyBinding();
            PropertyBinding bindingPwd = new PropertyBinding();
            PropertyBinding bindingLoginUrl = new PropertyBinding();
            PropertyBinding bindingUserID = new PropertyBinding();
            PropertyBinding bindingOtherinfo = new PropertyBinding();
            PropertyBinding bindingUserHadLogined = new PropertyBinding();
            PropertyBinding bindingDescription = new PropertyBinding();
            PropertyBinding bindingSendCheckCode = new PropertyBinding();
            PropertyBinding bindingUseCheckCode = new PropertyBinding();
            PropertyBinding bindingCheckImages = new PropertyBinding();
            PropertyBinding bindingCheckCode = new PropertyBinding();
            PropertyBinding bindingAlertMsg = new PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine loginInfoModal = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerUserCtrl = new ProviderSource(this.components);
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.TxtPwd = new System.Windows.Forms.TextBox();
            this.cmbUrl = new System.Windows.Forms.ComboBox();
            this.LblPwd = new System.Windows.Forms.Label();
            this.LblUserName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // providerUserCtrl
            // 
            bindingIsLogined.Control = this;
            bindingIsLogined.Member = "IsLogined";
            bindingIsLogined.Name = "IsLogined";
            bindingUserName.Control = this;
            bindingUserName.Member = "UserName";
            bindingUserName.Name = "UserName";
            bindingPwd.Control = this;
            bindingPwd.Member = "Pwd";
            bindingPwd.Name = "Pwd";
            bindingLoginUrl.Control = this;
            bindingLoginUrl.Member = "LoginUrl";
            bindingLoginUrl.Name = "LoginUrl";
            bindingUserID.Control = this;
            bindingUserID.Member = "UserID";
            bindingUserID.Name = "UserID";
            bindingOtherinfo.Control = this;
            bindingOtherinfo.Member = "Otherinfo";
            bindingOtherinfo.Name = "Otherinfo";
            bindingUserHadLogined.Control = this;
            bindingUserHadLogined.Member = "UserHadLogined";
            bindingUserHadLogined.Name = "UserHadLogined";
            bindingDescription.Control = this;
            bindingDescription.Member = "Description";
            bindingDescription.Name = "Description";
            bindingSendCheckCode.Control = this;
            bindingSendCheckCode.Member = "SendCheckCode";
            bindingSendCheckCode.Name = "SendCheckCode";
            bindingUseCheckCode.Control = this;
            bindingUseCheckCode.Member = "UseCheckCode";
            bindingUseCheckCode.Name = "UseCheckCode";
            bindingCheckImages.Control = this;
            bindingCheckImages.Member = "CheckImages";
            bindingCheckImages.Name = "CheckImages";
            bindingCheckCode.Control = this;
            bindingCheckCode.Member = "CheckCode";
            bindingCheckCode.Name = "CheckCode";
            bindingAlertMsg.Control = this;
            bindingAlertMsg.Member = "AlertMsg";
            bindingAlertMsg.Name = "AlertMsg";
            this.providerUserCtrl.Bindings.Add(bindingIsLogined);
            this.providerUserCtrl.Bindings.Add(bindingUserName);
            this.providerUserCtrl.Bindings.Add(bindingPwd);
            this.providerUserCtrl.Bindings.Add(bindingLoginUrl);
            this.providerUserCtrl.Bindings.Add(bindingUserID);
            this.providerUserCtrl.Bindings.Add(bindingOtherinfo);
            this.providerUserCtrl.Bindings.Add(bindingUserHadLogined);
            this.providerUserCtrl.Bindings.Add(bindingDescription);
            this.providerUserCtrl.Bindings.Add(bindingSendCheckCode);
            this.providerUserCtrl.Bindings.Add(bindingUseCheckCode);
            this.providerUserCtrl.Bindings.Add(bindingCheckImages);
            this.providerUserCtrl.Bindings.Add(bindingCheckCode);
            this.providerUserCtrl.Bindings.Add(bindingAlertMsg);
            this.providerUserCtrl.CanSetNull = false;
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(85, 10);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(175, 21);
            this.txtUserName.TabIndex = 2;
            // 
            // TxtPwd
            // 
            this.TxtPwd.Location = new System.Drawing.Point(85, 43);
            this.TxtPwd.Name = "TxtPwd";
            this.TxtPwd.PasswordChar = '*';
            this.TxtPwd.Size = new System.Drawing.Size(175, 21);
            this.TxtPwd.TabIndex = 3;
            // 
            // cmbUrl
            // 
            this.cmbUrl.FormattingEnabled = true;
            this.cmbUrl.Location = new System.Drawing.Point(86, 76);
            this.cmbUrl.Name = "cmbUrl";
            this.cmbUrl.Size = new System.Drawing.Size(174, 20);
            this.cmbUrl.TabIndex = 5;
            // 
            // LblPwd
            // 
            this.LblPwd.AutoSize = true;
            this.LblPwd.Location = new System.Drawing.Point(35, 46);
            this.LblPwd.Name = "LblPwd";
            this.LblPwd.Size = new System.Drawing.Size(29, 12);
            this.LblPwd.TabIndex = 0;
            this.LblPwd.Text = "密码";
            // 
            // LblUserName
            // 
            this.LblUserName.AutoSize = true;
            this.LblUserName.Location = new System.Drawing.Point(29, 13);
            this.LblUserName.Name = "LblUserName";
            this.LblUserName.Size = new System.Drawing.Size(41, 12);
            this.LblUserName.TabIndex = 1;
            this.LblUserName.Text = "用户名";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 79);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "服务器地址";
            // 
            // LoginControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbUrl);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TxtPwd);
            this.Controls.Add(this.txtUserName);
            this.Controls.Add(this.LblUserName);
            this.Controls.Add(this.LblPwd);
            this.DomainName = "LoginDomain";
            loginInfoModal.IsPostBack = false;
            loginInfoModal.ModelType = "LoginModalType";
            loginInfoModal.Name = "loginInfoModal";
            loginInfoModal.Provider = this.providerUserCtrl;
            loginInfoModal.ProviderType = "LoginProvidertype";
            loginInfoModal.References = null;
            loginInfoModal.State = default(ModelStateCode);
            this.Models.Add(loginInfoModal);
            this.Name = "LoginControl";
            this.Size = new System.Drawing.Size(276, 111);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
