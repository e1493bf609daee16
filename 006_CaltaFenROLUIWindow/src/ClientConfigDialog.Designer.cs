namespace CaltaFen.ROL.UI.Window
{
    partial class ClientConfigDialog
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>清理所有正在使用的资源。</summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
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
            this.clientConfig1 = new CaltaFen.ROL.UI.Window.ClientConfig();
            this.bunOK = new System.Windows.Forms.Button();
            this.bunCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // clientConfig1
            // 
            this.clientConfig1.ConfigFile = null;
            this.clientConfig1.Location = new System.Drawing.Point(12, 12);
            this.clientConfig1.Name = "clientConfig1";
            this.clientConfig1.Size = new System.Drawing.Size(364, 270);
            this.clientConfig1.TabIndex = 0;
            // 
            // bunOK
            // 
            this.bunOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bunOK.Location = new System.Drawing.Point(83, 288);
            this.bunOK.Name = "bunOK";
            this.bunOK.Size = new System.Drawing.Size(75, 23);
            this.bunOK.TabIndex = 1;
            this.bunOK.Text = "确定";
            this.bunOK.UseVisualStyleBackColor = true;
            // 
            // bunCancel
            // 
            this.bunCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bunCancel.Location = new System.Drawing.Point(222, 288);
            this.bunCancel.Name = "bunCancel";
            this.bunCancel.Size = new System.Drawing.Size(75, 23);
            this.bunCancel.TabIndex = 1;
            this.bunCancel.Text = "取消";
            this.bunCancel.UseVisualStyleBackColor = true;
            // 
            // ClientConfigDialog
            // 
            this.AcceptButton = this.bunOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bunCancel;
            this.ClientSize = new System.Drawing.Size(389, 327);
            this.ControlBox = false;
            this.Controls.Add(this.bunCancel);
            this.Controls.Add(this.bunOK);
            this.Controls.Add(this.clientConfig1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "ClientConfigDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "客户端连接配置";
            this.ResumeLayout(false);
        }

        private ClientConfig clientConfig1;
        private System.Windows.Forms.Button bunOK;
        private System.Windows.Forms.Button bunCancel;
    }
}
