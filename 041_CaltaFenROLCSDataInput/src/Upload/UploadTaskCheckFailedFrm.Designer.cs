namespace CaltaFen.ROL.CS.DataInput.Upload
{
    partial class UploadTaskCheckFailedFrm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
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
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.P_Center = new System.Windows.Forms.Panel();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.pnlMessage = new System.Windows.Forms.Panel();
            this.P_Button = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.groupBoxMsg = new System.Windows.Forms.GroupBox();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.P_Center.SuspendLayout();
            this.pnlMessage.SuspendLayout();
            this.P_Button.SuspendLayout();
            this.groupBoxMsg.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSource
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskId";
            propertyBinding1.Name = "TaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "Period";
            propertyBinding2.Name = "Period";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "AreaCode";
            propertyBinding3.Name = "AreaCode";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "EntityKey";
            propertyBinding4.Name = "EntityKey";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "UploadAndRejectOptions";
            propertyBinding5.Name = "UploadAndRejectOptions";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "TxtComment";
            propertyBinding6.Name = "TxtComment";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "AlertMsg";
            propertyBinding7.Name = "AlertMsg";
            this.providerSource.Bindings.Add(propertyBinding1);
            this.providerSource.Bindings.Add(propertyBinding2);
            this.providerSource.Bindings.Add(propertyBinding3);
            this.providerSource.Bindings.Add(propertyBinding4);
            this.providerSource.Bindings.Add(propertyBinding5);
            this.providerSource.Bindings.Add(propertyBinding6);
            this.providerSource.Bindings.Add(propertyBinding7);
            this.providerSource.CanSetNull = false;
            // 
            // P_Center
            // 
            this.P_Center.Controls.Add(this.pnlMessage);
            this.P_Center.Controls.Add(this.groupBox);
            this.P_Center.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Center.Location = new System.Drawing.Point(0, 0);
            this.P_Center.Name = "P_Center";
            this.P_Center.Padding = new System.Windows.Forms.Padding(3);
            this.P_Center.Size = new System.Drawing.Size(444, 363);
            this.P_Center.TabIndex = 0;
            // 
            // groupBox
            // 
            this.groupBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox.Location = new System.Drawing.Point(3, 3);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(438, 185);
            this.groupBox.TabIndex = 0;
            this.groupBox.TabStop = false;
            this.groupBox.Text = "选项";
            // 
            // pnlMessage
            // 
            this.pnlMessage.Controls.Add(this.groupBoxMsg);
            this.pnlMessage.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMessage.Location = new System.Drawing.Point(3, 188);
            this.pnlMessage.Name = "pnlMessage";
            this.pnlMessage.Size = new System.Drawing.Size(438, 126);
            this.pnlMessage.TabIndex = 1;
            // 
            // P_Button
            // 
            this.P_Button.Controls.Add(this.btnCancel);
            this.P_Button.Controls.Add(this.btnOK);
            this.P_Button.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.P_Button.Location = new System.Drawing.Point(0, 316);
            this.P_Button.Name = "P_Button";
            this.P_Button.Size = new System.Drawing.Size(444, 47);
            this.P_Button.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(229, 12);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnOK.Location = new System.Drawing.Point(140, 12);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // groupBoxMsg
            // 
            this.groupBoxMsg.Controls.Add(this.txtComment);
            this.groupBoxMsg.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxMsg.Location = new System.Drawing.Point(0, 0);
            this.groupBoxMsg.Name = "groupBoxMsg";
            this.groupBoxMsg.Size = new System.Drawing.Size(438, 126);
            this.groupBoxMsg.TabIndex = 0;
            this.groupBoxMsg.TabStop = false;
            this.groupBoxMsg.Text = "上报说明";
            // 
            // txtComment
            // 
            this.txtComment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtComment.Location = new System.Drawing.Point(3, 17);
            this.txtComment.Multiline = true;
            this.txtComment.Name = "txtComment";
            this.txtComment.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtComment.Size = new System.Drawing.Size(432, 106);
            this.txtComment.TabIndex = 0;
            // 
            // UploadTaskCheckFailedFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 363);
            this.Controls.Add(this.P_Button);
            this.Controls.Add(this.P_Center);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTLTUpload";
            modelDefine1.Name = "ModelNLTUpload";
            modelDefine1.Provider = this.providerSource;
            modelDefine1.ProviderType = "UI.CS.ModelTLTUpload.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Hidden;
            this.Models.Add(modelDefine1);
            this.Name = "UploadTaskCheckFailedFrm";
            this.Text = "上报选项";
            this.Load += new System.EventHandler(this.UploadTaskCheckFailedFrm_Load);
            this.P_Center.ResumeLayout(false);
            this.pnlMessage.ResumeLayout(false);
            this.P_Button.ResumeLayout(false);
            this.groupBoxMsg.ResumeLayout(false);
            this.groupBoxMsg.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel P_Center;
        private System.Windows.Forms.Panel P_Button;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private UI.Window.DataBind.ProviderSource providerSource;
        private System.Windows.Forms.GroupBox groupBox;
        private System.Windows.Forms.Panel pnlMessage;
        private System.Windows.Forms.GroupBox groupBoxMsg;
        private System.Windows.Forms.TextBox txtComment;

    }
}
