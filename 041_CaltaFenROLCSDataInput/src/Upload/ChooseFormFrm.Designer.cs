namespace CaltaFen.ROL.CS.DataInput.Upload
{
    partial class ChooseFormFrm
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
            this.P_Buttom = new System.Windows.Forms.Panel();
            this.button2 = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.P_Center = new System.Windows.Forms.Panel();
            this.P_Buttom.SuspendLayout();
            this.SuspendLayout();
            // 
            // P_Buttom
            // 
            this.P_Buttom.Controls.Add(this.button2);
            this.P_Buttom.Controls.Add(this.btnOK);
            this.P_Buttom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.P_Buttom.Location = new System.Drawing.Point(0, 507);
            this.P_Buttom.Name = "P_Buttom";
            this.P_Buttom.Size = new System.Drawing.Size(672, 49);
            this.P_Buttom.TabIndex = 0;
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(345, 13);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "取消(&C)";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(253, 13);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // P_Center
            // 
            this.P_Center.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Center.Location = new System.Drawing.Point(0, 0);
            this.P_Center.Name = "P_Center";
            this.P_Center.Size = new System.Drawing.Size(672, 507);
            this.P_Center.TabIndex = 1;
            // 
            // ChooseFormFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(672, 556);
            this.Controls.Add(this.P_Center);
            this.Controls.Add(this.P_Buttom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "ChooseFormFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "表单选择";
            this.Load += new System.EventHandler(this.ChooseFormFrm_Load);
            this.P_Buttom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel P_Buttom;
        private System.Windows.Forms.Panel P_Center;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button btnOK;
    }
}
