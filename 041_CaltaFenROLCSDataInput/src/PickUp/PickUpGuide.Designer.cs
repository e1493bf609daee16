namespace CaltaFen.ROL.CS.DataInput.PickUp
{
    partial class PickUpGuide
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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlGuide = new System.Windows.Forms.Panel();
            this.pnlFormSelect = new System.Windows.Forms.Panel();
            this.grpGuide = new System.Windows.Forms.GroupBox();
            this.pnlButton = new System.Windows.Forms.Panel();
            this.btnCancle = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.pnlGuide.SuspendLayout();
            this.pnlFormSelect.SuspendLayout();
            this.pnlButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlGuide
            // 
            this.pnlGuide.Controls.Add(this.pnlFormSelect);
            this.pnlGuide.Controls.Add(this.pnlButton);
            this.pnlGuide.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGuide.Location = new System.Drawing.Point(0, 0);
            this.pnlGuide.Name = "pnlGuide";
            this.pnlGuide.Size = new System.Drawing.Size(750, 600);
            this.pnlGuide.TabIndex = 1;
            // 
            // pnlFormSelect
            // 
            this.pnlFormSelect.Controls.Add(this.grpGuide);
            this.pnlFormSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFormSelect.Location = new System.Drawing.Point(0, 0);
            this.pnlFormSelect.Name = "pnlFormSelect";
            this.pnlFormSelect.Padding = new System.Windows.Forms.Padding(3);
            this.pnlFormSelect.Size = new System.Drawing.Size(750, 540);
            this.pnlFormSelect.TabIndex = 1;
            // 
            // grpGuide
            // 
            this.grpGuide.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpGuide.Location = new System.Drawing.Point(3, 3);
            this.grpGuide.Margin = new System.Windows.Forms.Padding(5);
            this.grpGuide.Name = "grpGuide";
            this.grpGuide.Size = new System.Drawing.Size(744, 534);
            this.grpGuide.TabIndex = 0;
            this.grpGuide.TabStop = false;
            // 
            // pnlButton
            // 
            this.pnlButton.Controls.Add(this.btnCancle);
            this.pnlButton.Controls.Add(this.btnOk);
            this.pnlButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButton.Location = new System.Drawing.Point(0, 540);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(750, 60);
            this.pnlButton.TabIndex = 0;
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(381, 19);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 1;
            this.btnCancle.Text = "取消(&C)";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(294, 19);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "确定(&O)";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // PickUpGuide
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlGuide);
            this.Name = "PickUpGuide";
            this.Size = new System.Drawing.Size(750, 600);
            this.Load += new System.EventHandler(this.PickUpGuide_Load);
            this.pnlGuide.ResumeLayout(false);
            this.pnlFormSelect.ResumeLayout(false);
            this.pnlButton.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlGuide;
        private System.Windows.Forms.Panel pnlFormSelect;
        private System.Windows.Forms.Panel pnlButton;
        private System.Windows.Forms.Button btnCancle;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.GroupBox grpGuide;
    }
}
