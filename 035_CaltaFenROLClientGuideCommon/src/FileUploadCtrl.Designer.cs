namespace CaltaFen.ROL.Client.GuideCommon
{
    partial class FileUploadCtrl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // providerSource
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "FileSize";
            propertyBinding1.Name = "FileSize";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "Data";
            propertyBinding2.Name = "Data";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "TotalStep";
            propertyBinding3.Name = "TotalStep";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "CurStep";
            propertyBinding4.Name = "CurStep";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "AlertMsg";
            propertyBinding5.Name = "AlertMsg";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "FileName";
            propertyBinding6.Name = "FileName";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "Guid";
            propertyBinding7.Name = "Guid";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "UseCache";
            propertyBinding8.Name = "UseCache";
            this.providerSource.Bindings.Add(propertyBinding1);
            this.providerSource.Bindings.Add(propertyBinding2);
            this.providerSource.Bindings.Add(propertyBinding3);
            this.providerSource.Bindings.Add(propertyBinding4);
            this.providerSource.Bindings.Add(propertyBinding5);
            this.providerSource.Bindings.Add(propertyBinding6);
            this.providerSource.Bindings.Add(propertyBinding7);
            this.providerSource.Bindings.Add(propertyBinding8);
            this.providerSource.CanSetNull = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(30, 39);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(455, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // lblText
            // 
            this.lblText.AutoSize = true;
            this.lblText.Location = new System.Drawing.Point(30, 19);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(0, 12);
            this.lblText.TabIndex = 1;
            // 
            // FileUploadCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(522, 107);
            this.ControlBox = false;
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTFileUploadCtrl";
            modelDefine1.Name = "ModelNFileUploadCtrl";
            modelDefine1.Provider = this.providerSource;
            modelDefine1.ProviderType = "Client.GuideCommon.FileDownloadCtrl.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "FileUploadCtrl";
            this.Text = "正在上传文件";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FileUploadCtrl_FormClosed);
            this.Load += new System.EventHandler(this.FileUploadCtrl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ProgressBar progressBar1;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource;
        private System.Windows.Forms.Label lblText;
    }
}
