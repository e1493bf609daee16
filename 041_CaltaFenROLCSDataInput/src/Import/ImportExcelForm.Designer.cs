namespace CaltaFen.ROL.CS.DataInput.Import
{
    partial class ImportExcelForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pnlButton;
        private System.Windows.Forms.Panel pnlContent;
        private System.Windows.Forms.Button btnCancle;
        private System.Windows.Forms.Button btnSumbit;
        private System.Windows.Forms.Label lblEntity;
        private System.Windows.Forms.Label lblForm;
        private System.Windows.Forms.Label lblFormTitle;
        private System.Windows.Forms.Label lblEntityTitle;
        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button btnBrowser;
        private System.Windows.Forms.CheckBox chkAppend;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource importExcelFormProvider;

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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.pnlButton = new System.Windows.Forms.Panel();
            this.btnCancle = new System.Windows.Forms.Button();
            this.btnSumbit = new System.Windows.Forms.Button();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.chkAppend = new System.Windows.Forms.CheckBox();
            this.btnBrowser = new System.Windows.Forms.Button();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.lblFile = new System.Windows.Forms.Label();
            this.lblFormTitle = new System.Windows.Forms.Label();
            this.lblEntityTitle = new System.Windows.Forms.Label();
            this.lblForm = new System.Windows.Forms.Label();
            this.lblEntity = new System.Windows.Forms.Label();
            this.importExcelFormProvider = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.pnlButton.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButton
            // 
            this.pnlButton.Controls.Add(this.btnCancle);
            this.pnlButton.Controls.Add(this.btnSumbit);
            this.pnlButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButton.Location = new System.Drawing.Point(0, 139);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(472, 57);
            this.pnlButton.TabIndex = 0;
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnCancle.Location = new System.Drawing.Point(244, 17);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 1;
            this.btnCancle.Text = "取消(&C)";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnSumbit
            // 
            this.btnSumbit.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.btnSumbit.Location = new System.Drawing.Point(154, 17);
            this.btnSumbit.Name = "btnSumbit";
            this.btnSumbit.Size = new System.Drawing.Size(75, 23);
            this.btnSumbit.TabIndex = 0;
            this.btnSumbit.Text = "导入(&I)";
            this.btnSumbit.UseVisualStyleBackColor = true;
            this.btnSumbit.Click += new System.EventHandler(this.btnSumbit_Click);
            // 
            // pnlContent
            // 
            this.pnlContent.Controls.Add(this.chkAppend);
            this.pnlContent.Controls.Add(this.btnBrowser);
            this.pnlContent.Controls.Add(this.txtFileName);
            this.pnlContent.Controls.Add(this.lblFile);
            this.pnlContent.Controls.Add(this.lblFormTitle);
            this.pnlContent.Controls.Add(this.lblEntityTitle);
            this.pnlContent.Controls.Add(this.lblForm);
            this.pnlContent.Controls.Add(this.lblEntity);
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(0, 0);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(472, 139);
            this.pnlContent.TabIndex = 1;
            // 
            // chkAppend
            // 
            this.chkAppend.AutoSize = true;
            this.chkAppend.Location = new System.Drawing.Point(85, 120);
            this.chkAppend.Name = "chkAppend";
            this.chkAppend.Size = new System.Drawing.Size(72, 16);
            this.chkAppend.TabIndex = 7;
            this.chkAppend.Text = "追加模式";
            this.chkAppend.UseVisualStyleBackColor = true;
            // 
            // btnBrowser
            // 
            this.btnBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowser.Location = new System.Drawing.Point(393, 84);
            this.btnBrowser.Name = "btnBrowser";
            this.btnBrowser.Size = new System.Drawing.Size(63, 23);
            this.btnBrowser.TabIndex = 6;
            this.btnBrowser.Text = "浏览";
            this.btnBrowser.UseVisualStyleBackColor = true;
            this.btnBrowser.Click += new System.EventHandler(this.btnBrowser_Click);
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileName.Location = new System.Drawing.Point(85, 85);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.ReadOnly = true;
            this.txtFileName.Size = new System.Drawing.Size(300, 21);
            this.txtFileName.TabIndex = 5;
            // 
            // lblFile
            // 
            this.lblFile.AutoSize = true;
            this.lblFile.Location = new System.Drawing.Point(19, 89);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(65, 12);
            this.lblFile.TabIndex = 4;
            this.lblFile.Text = "选择文件：";
            // 
            // lblFormTitle
            // 
            this.lblFormTitle.AutoSize = true;
            this.lblFormTitle.Location = new System.Drawing.Point(85, 57);
            this.lblFormTitle.Name = "lblFormTitle";
            this.lblFormTitle.Size = new System.Drawing.Size(0, 12);
            this.lblFormTitle.TabIndex = 3;
            // 
            // lblEntityTitle
            // 
            this.lblEntityTitle.AutoSize = true;
            this.lblEntityTitle.Location = new System.Drawing.Point(85, 25);
            this.lblEntityTitle.Name = "lblEntityTitle";
            this.lblEntityTitle.Size = new System.Drawing.Size(0, 12);
            this.lblEntityTitle.TabIndex = 2;
            // 
            // lblForm
            // 
            this.lblForm.AutoSize = true;
            this.lblForm.Location = new System.Drawing.Point(37, 57);
            this.lblForm.Name = "lblForm";
            this.lblForm.Size = new System.Drawing.Size(47, 12);
            this.lblForm.TabIndex = 1;
            this.lblForm.Text = "表 单：";
            // 
            // lblEntity
            // 
            this.lblEntity.AutoSize = true;
            this.lblEntity.Location = new System.Drawing.Point(37, 25);
            this.lblEntity.Name = "lblEntity";
            this.lblEntity.Size = new System.Drawing.Size(47, 12);
            this.lblEntity.TabIndex = 0;
            this.lblEntity.Text = "单 位：";
            // 
            // importExcelFormProvider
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
            propertyBinding4.Member = "EntityKeyData";
            propertyBinding4.Name = "EntityKeyData";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "FormId";
            propertyBinding5.Name = "FormId";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "IsAppend";
            propertyBinding6.Name = "IsAppend";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "FileGuid";
            propertyBinding7.Name = "FileGuid";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "AlertMsg";
            propertyBinding8.Name = "AlertMsg";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "FileName";
            propertyBinding9.Name = "FileName";
            this.importExcelFormProvider.Bindings.Add(propertyBinding1);
            this.importExcelFormProvider.Bindings.Add(propertyBinding2);
            this.importExcelFormProvider.Bindings.Add(propertyBinding3);
            this.importExcelFormProvider.Bindings.Add(propertyBinding4);
            this.importExcelFormProvider.Bindings.Add(propertyBinding5);
            this.importExcelFormProvider.Bindings.Add(propertyBinding6);
            this.importExcelFormProvider.Bindings.Add(propertyBinding7);
            this.importExcelFormProvider.Bindings.Add(propertyBinding8);
            this.importExcelFormProvider.Bindings.Add(propertyBinding9);
            this.importExcelFormProvider.CanSetNull = false;
            // 
            // ImportExcelForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(472, 196);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.pnlButton);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTImportExcelForm";
            modelDefine1.Name = "ModelNImportExcelForm";
            modelDefine1.Provider = this.importExcelFormProvider;
            modelDefine1.ProviderType = "CS.DataInput.ImportExcelFormProvider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Hidden;
            this.Models.Add(modelDefine1);
            this.Name = "ImportExcelForm";
            this.Text = "Excel导入";
            this.pnlButton.ResumeLayout(false);
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
