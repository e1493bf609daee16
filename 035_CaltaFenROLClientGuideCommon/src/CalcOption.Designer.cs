namespace CaltaFen.ROL.Client.GuideCommon
{
    partial class CalcOption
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
            this.chkUnAutoFml = new System.Windows.Forms.CheckBox();
            this.chkAutoFml = new System.Windows.Forms.CheckBox();
            this.gbxTitle.SuspendLayout();
            this.gbxOption.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbxTitle
            // 
            this.gbxTitle.Controls.Add(this.txtTitle);
            this.gbxTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbxTitle.Location = new System.Drawing.Point(3, 97);
            this.gbxTitle.Name = "gbxTitle";
            this.gbxTitle.Size = new System.Drawing.Size(505, 94);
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
            this.gbxOption.Controls.Add(this.chkUnAutoFml);
            this.gbxOption.Controls.Add(this.chkAutoFml);
            this.gbxOption.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbxOption.Location = new System.Drawing.Point(3, 3);
            this.gbxOption.Name = "gbxOption";
            this.gbxOption.Size = new System.Drawing.Size(505, 94);
            this.gbxOption.TabIndex = 1;
            this.gbxOption.TabStop = false;
            this.gbxOption.Text = "选项控制";
            // 
            // chkUnAutoFml
            // 
            this.chkUnAutoFml.AutoSize = true;
            this.chkUnAutoFml.Checked = true;
            this.chkUnAutoFml.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkUnAutoFml.Location = new System.Drawing.Point(70, 53);
            this.chkUnAutoFml.Name = "chkUnAutoFml";
            this.chkUnAutoFml.Size = new System.Drawing.Size(138, 16);
            this.chkUnAutoFml.TabIndex = 1;
            this.chkUnAutoFml.Text = "执行非自动运算公式 ";
            this.chkUnAutoFml.UseVisualStyleBackColor = true;
            // 
            // chkAutoFml
            // 
            this.chkAutoFml.AutoSize = true;
            this.chkAutoFml.Checked = true;
            this.chkAutoFml.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkAutoFml.Location = new System.Drawing.Point(70, 26);
            this.chkAutoFml.Name = "chkAutoFml";
            this.chkAutoFml.Size = new System.Drawing.Size(126, 16);
            this.chkAutoFml.TabIndex = 0;
            this.chkAutoFml.Text = "执行自动运算公式 ";
            this.chkAutoFml.UseVisualStyleBackColor = true;
            // 
            // CalcOption
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbxTitle);
            this.Controls.Add(this.gbxOption);
            this.Name = "CalcOption";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(511, 330);
            this.Load += new System.EventHandler(this.CalOption_Load);
            this.gbxTitle.ResumeLayout(false);
            this.gbxTitle.PerformLayout();
            this.gbxOption.ResumeLayout(false);
            this.gbxOption.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox gbxTitle;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.GroupBox gbxOption;
        private System.Windows.Forms.CheckBox chkUnAutoFml;
        private System.Windows.Forms.CheckBox chkAutoFml;
    }
}
