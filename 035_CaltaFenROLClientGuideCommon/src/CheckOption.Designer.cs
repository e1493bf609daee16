namespace CaltaFen.ROL.Client.GuideCommon
{
    partial class CheckOption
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

        private void InitializeComponent()
        {
            this.gbxTitle = new System.Windows.Forms.GroupBox();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.gbxOption = new System.Windows.Forms.GroupBox();
            this.chkPromptFml = new System.Windows.Forms.CheckBox();
            this.chkWarningFml = new System.Windows.Forms.CheckBox();
            this.chkErrorFml = new System.Windows.Forms.CheckBox();
            this.gbxTitle.SuspendLayout();
            this.gbxOption.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxTitle
            // 
            this.gbxTitle.Controls.Add(this.txtTitle);
            this.gbxTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbxTitle.Location = new System.Drawing.Point(3, 122);
            this.gbxTitle.Name = "gbxTitle";
            this.gbxTitle.Size = new System.Drawing.Size(532, 94);
            this.gbxTitle.TabIndex = 2;
            this.gbxTitle.TabStop = false;
            this.gbxTitle.Text = "状态标题";
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new System.Drawing.Point(70, 37);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(294, 21);
            this.txtTitle.TabIndex = 0;
            // 
            // gbxOption
            // 
            this.gbxOption.Controls.Add(this.chkPromptFml);
            this.gbxOption.Controls.Add(this.chkWarningFml);
            this.gbxOption.Controls.Add(this.chkErrorFml);
            this.gbxOption.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbxOption.Location = new System.Drawing.Point(3, 3);
            this.gbxOption.Name = "gbxOption";
            this.gbxOption.Size = new System.Drawing.Size(532, 119);
            this.gbxOption.TabIndex = 1;
            this.gbxOption.TabStop = false;
            this.gbxOption.Text = "选项控制";
            // 
            // chkPromptFml
            // 
            this.chkPromptFml.AutoSize = true;
            this.chkPromptFml.Checked = true;
            this.chkPromptFml.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPromptFml.Location = new System.Drawing.Point(70, 81);
            this.chkPromptFml.Name = "chkPromptFml";
            this.chkPromptFml.Size = new System.Drawing.Size(96, 16);
            this.chkPromptFml.TabIndex = 2;
            this.chkPromptFml.Text = "执行提示公式";
            this.chkPromptFml.UseVisualStyleBackColor = true;
            // 
            // chkWarningFml
            // 
            this.chkWarningFml.AutoSize = true;
            this.chkWarningFml.Checked = true;
            this.chkWarningFml.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkWarningFml.Location = new System.Drawing.Point(70, 51);
            this.chkWarningFml.Name = "chkWarningFml";
            this.chkWarningFml.Size = new System.Drawing.Size(96, 16);
            this.chkWarningFml.TabIndex = 1;
            this.chkWarningFml.Text = "执行警告公式";
            this.chkWarningFml.UseVisualStyleBackColor = true;
            // 
            // chkErrorFml
            // 
            this.chkErrorFml.AutoSize = true;
            this.chkErrorFml.Checked = true;
            this.chkErrorFml.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkErrorFml.Location = new System.Drawing.Point(70, 21);
            this.chkErrorFml.Name = "chkErrorFml";
            this.chkErrorFml.Size = new System.Drawing.Size(96, 16);
            this.chkErrorFml.TabIndex = 0;
            this.chkErrorFml.Text = "执行错误公式";
            this.chkErrorFml.UseVisualStyleBackColor = true;
            // 
            // CheckOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbxTitle);
            this.Controls.Add(this.gbxOption);
            this.Name = "CheckOption";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(538, 335);
            this.Load += new System.EventHandler(this.CheckOption_Load);
            this.gbxTitle.ResumeLayout(false);
            this.gbxTitle.PerformLayout();
            this.gbxOption.ResumeLayout(false);
            this.gbxOption.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox gbxTitle;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.GroupBox gbxOption;
        private System.Windows.Forms.CheckBox chkPromptFml;
        private System.Windows.Forms.CheckBox chkWarningFml;
        private System.Windows.Forms.CheckBox chkErrorFml;
    }
}
