namespace CaltaFen.ROL.UI.Window
{
    partial class ClientConfig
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.rabRtcp = new System.Windows.Forms.RadioButton();
            this.rabTcp = new System.Windows.Forms.RadioButton();
            this.rabHttp = new System.Windows.Forms.RadioButton();
            this.rabHttpClient = new System.Windows.Forms.RadioButton();
            this.rabPipe = new System.Windows.Forms.RadioButton();
            this.groupConfig = new System.Windows.Forms.GroupBox();
            this.txtAuthServerUrl = new System.Windows.Forms.TextBox();
            this.txtEntityServerUrl = new System.Windows.Forms.TextBox();
            this.txtDefineServerUrl = new System.Windows.Forms.TextBox();
            this.txtSessionServerUrl = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtAppServerUrl = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtServerUrl = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtEngineServerUrl = new System.Windows.Forms.TextBox();
            this.groupBox1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.groupConfig.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.flowLayoutPanel1);
            this.groupBox1.Controls.Add(this.groupConfig);
            this.groupBox1.Controls.Add(this.checkBox1);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.txtServerUrl);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(364, 282);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "客户连接设置";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.rabRtcp);
            this.flowLayoutPanel1.Controls.Add(this.rabTcp);
            this.flowLayoutPanel1.Controls.Add(this.rabHttp);
            this.flowLayoutPanel1.Controls.Add(this.rabHttpClient);
            this.flowLayoutPanel1.Controls.Add(this.rabPipe);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(58, 48);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(310, 20);
            this.flowLayoutPanel1.TabIndex = 19;
            // 
            // rabRtcp
            // 
            this.rabRtcp.AutoSize = true;
            this.rabRtcp.Checked = true;
            this.rabRtcp.Location = new System.Drawing.Point(3, 3);
            this.rabRtcp.Name = "rabRtcp";
            this.rabRtcp.Size = new System.Drawing.Size(47, 16);
            this.rabRtcp.TabIndex = 18;
            this.rabRtcp.TabStop = true;
            this.rabRtcp.Tag = "rtcp";
            this.rabRtcp.Text = "Rtcp";
            this.rabRtcp.UseVisualStyleBackColor = true;
            this.rabRtcp.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // rabTcp
            // 
            this.rabTcp.AutoSize = true;
            this.rabTcp.Location = new System.Drawing.Point(56, 3);
            this.rabTcp.Name = "rabTcp";
            this.rabTcp.Size = new System.Drawing.Size(41, 16);
            this.rabTcp.TabIndex = 17;
            this.rabTcp.Tag = "tcp";
            this.rabTcp.Text = "Tcp";
            this.rabTcp.UseVisualStyleBackColor = true;
            this.rabTcp.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // rabHttp
            // 
            this.rabHttp.AutoSize = true;
            this.rabHttp.Location = new System.Drawing.Point(103, 3);
            this.rabHttp.Name = "rabHttp";
            this.rabHttp.Size = new System.Drawing.Size(47, 16);
            this.rabHttp.TabIndex = 16;
            this.rabHttp.Tag = "http";
            this.rabHttp.Text = "Http";
            this.rabHttp.UseVisualStyleBackColor = true;
            this.rabHttp.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // rabHttpClient
            // 
            this.rabHttpClient.AutoSize = true;
            this.rabHttpClient.Location = new System.Drawing.Point(156, 3);
            this.rabHttpClient.Name = "rabHttpClient";
            this.rabHttpClient.Size = new System.Drawing.Size(89, 16);
            this.rabHttpClient.TabIndex = 15;
            this.rabHttpClient.Tag = "http client";
            this.rabHttpClient.Text = "Http Client";
            this.rabHttpClient.UseVisualStyleBackColor = true;
            this.rabHttpClient.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // rabPipe
            // 
            this.rabPipe.AutoSize = true;
            this.rabPipe.Location = new System.Drawing.Point(251, 3);
            this.rabPipe.Name = "rabPipe";
            this.rabPipe.Size = new System.Drawing.Size(47, 16);
            this.rabPipe.TabIndex = 18;
            this.rabPipe.Tag = "pipe";
            this.rabPipe.Text = "Pipe";
            this.rabPipe.UseVisualStyleBackColor = true;
            this.rabPipe.Visible = false;
            this.rabPipe.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // groupConfig
            // 
            this.groupConfig.Controls.Add(this.txtEngineServerUrl);
            this.groupConfig.Controls.Add(this.txtAuthServerUrl);
            this.groupConfig.Controls.Add(this.txtEntityServerUrl);
            this.groupConfig.Controls.Add(this.txtDefineServerUrl);
            this.groupConfig.Controls.Add(this.label7);
            this.groupConfig.Controls.Add(this.txtSessionServerUrl);
            this.groupConfig.Controls.Add(this.label6);
            this.groupConfig.Controls.Add(this.txtAppServerUrl);
            this.groupConfig.Controls.Add(this.label5);
            this.groupConfig.Controls.Add(this.label4);
            this.groupConfig.Controls.Add(this.label3);
            this.groupConfig.Controls.Add(this.label2);
            this.groupConfig.Enabled = false;
            this.groupConfig.Location = new System.Drawing.Point(22, 88);
            this.groupConfig.Name = "groupConfig";
            this.groupConfig.Size = new System.Drawing.Size(323, 171);
            this.groupConfig.TabIndex = 11;
            this.groupConfig.TabStop = false;
            // 
            // txtAuthServerUrl
            // 
            this.txtAuthServerUrl.Location = new System.Drawing.Point(66, 120);
            this.txtAuthServerUrl.Name = "txtAuthServerUrl";
            this.txtAuthServerUrl.Size = new System.Drawing.Size(251, 21);
            this.txtAuthServerUrl.TabIndex = 1;
            this.txtAuthServerUrl.Text = "http://localhost:7666/AuthServer.rem";
            // 
            // txtEntityServerUrl
            // 
            this.txtEntityServerUrl.Location = new System.Drawing.Point(66, 96);
            this.txtEntityServerUrl.Name = "txtEntityServerUrl";
            this.txtEntityServerUrl.Size = new System.Drawing.Size(251, 21);
            this.txtEntityServerUrl.TabIndex = 1;
            this.txtEntityServerUrl.Text = "http://localhost:7666/EntityServer.rem";
            // 
            // txtDefineServerUrl
            // 
            this.txtDefineServerUrl.Location = new System.Drawing.Point(66, 70);
            this.txtDefineServerUrl.Name = "txtDefineServerUrl";
            this.txtDefineServerUrl.Size = new System.Drawing.Size(251, 21);
            this.txtDefineServerUrl.TabIndex = 1;
            this.txtDefineServerUrl.Text = "http://localhost:7666/DefineServer.rem";
            // 
            // txtSessionServerUrl
            // 
            this.txtSessionServerUrl.Location = new System.Drawing.Point(66, 45);
            this.txtSessionServerUrl.Name = "txtSessionServerUrl";
            this.txtSessionServerUrl.Size = new System.Drawing.Size(251, 21);
            this.txtSessionServerUrl.TabIndex = 1;
            this.txtSessionServerUrl.Text = "http://localhost:7666/SessionServer.rem";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(7, 123);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(53, 12);
            this.label6.TabIndex = 0;
            this.label6.Text = "验证服务";
            // 
            // txtAppServerUrl
            // 
            this.txtAppServerUrl.Location = new System.Drawing.Point(66, 18);
            this.txtAppServerUrl.Name = "txtAppServerUrl";
            this.txtAppServerUrl.Size = new System.Drawing.Size(251, 21);
            this.txtAppServerUrl.TabIndex = 1;
            this.txtAppServerUrl.Text = "http://localhost:7666/AppServer.rem";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(7, 99);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 0;
            this.label5.Text = "实体服务";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(7, 73);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(53, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "定义服务";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 48);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(53, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "会话服务";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(7, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 0;
            this.label2.Text = "应用服务";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(61, 74);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(72, 16);
            this.checkBox1.TabIndex = 14;
            this.checkBox1.Text = "高级设置";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(20, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 13;
            this.label1.Text = "服务器";
            // 
            // txtServerUrl
            // 
            this.txtServerUrl.Location = new System.Drawing.Point(61, 20);
            this.txtServerUrl.Name = "txtServerUrl";
            this.txtServerUrl.Size = new System.Drawing.Size(284, 21);
            this.txtServerUrl.TabIndex = 12;
            this.txtServerUrl.Text = "localhost:6666";
            this.txtServerUrl.TextChanged += new System.EventHandler(this.txtServerUrl_TextChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(7, 147);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(53, 12);
            this.label7.TabIndex = 0;
            this.label7.Text = "引擎服务";
            // 
            // txtEngineServerUrl
            // 
            this.txtEngineServerUrl.Location = new System.Drawing.Point(66, 144);
            this.txtEngineServerUrl.Name = "txtEngineServerUrl";
            this.txtEngineServerUrl.Size = new System.Drawing.Size(251, 21);
            this.txtEngineServerUrl.TabIndex = 1;
            this.txtEngineServerUrl.Text = "http://localhost:7666/EngineServer.rem";
            // 
            // ClientConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "ClientConfig";
            this.Size = new System.Drawing.Size(364, 282);
            this.Load += new System.EventHandler(this.ClientConfig_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.groupConfig.ResumeLayout(false);
            this.groupConfig.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rabPipe;
        private System.Windows.Forms.RadioButton rabHttp;
        private System.Windows.Forms.RadioButton rabTcp;
        private System.Windows.Forms.RadioButton rabHttpClient;
        private System.Windows.Forms.GroupBox groupConfig;
        private System.Windows.Forms.TextBox txtAuthServerUrl;
        private System.Windows.Forms.TextBox txtEntityServerUrl;
        private System.Windows.Forms.TextBox txtDefineServerUrl;
        private System.Windows.Forms.TextBox txtSessionServerUrl;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtAppServerUrl;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtServerUrl;
        private System.Windows.Forms.RadioButton rabRtcp;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TextBox txtEngineServerUrl;
        private System.Windows.Forms.Label label7;
    }
}
