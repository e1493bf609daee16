namespace CaltaFen.ROL.Client.WinMain.Common
{
    partial class PortalInfoControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PortalInfoControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.Toppanel = new System.Windows.Forms.Panel();
            this.plTopRight = new System.Windows.Forms.Panel();
            this.plCaptionRightBorder = new System.Windows.Forms.Panel();
            this.plTopClient = new System.Windows.Forms.Panel();
            this.lbCaption = new System.Windows.Forms.Label();
            this.plCaptionLeftBorder = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.plClientParent = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.Toppanel.SuspendLayout();
            this.plTopClient.SuspendLayout();
            this.plClientParent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Controls.Add(this.label2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(1, 213);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(305, 27);
            this.panel1.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Right;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.Location = new System.Drawing.Point(238, 0);
            this.label2.Name = "label2";
            this.label2.Padding = new System.Windows.Forms.Padding(0, 9, 20, 0);
            this.label2.Size = new System.Drawing.Size(67, 21);
            this.label2.TabIndex = 0;
            this.label2.Text = "更多...";
            this.label2.MouseLeave += new System.EventHandler(this.label2_Leave);
            this.label2.Click += new System.EventHandler(this.label2_Click);
            this.label2.MouseEnter += new System.EventHandler(this.label2_Enter);
            // 
            // Toppanel
            // 
            this.Toppanel.Controls.Add(this.plTopRight);
            this.Toppanel.Controls.Add(this.plCaptionRightBorder);
            this.Toppanel.Controls.Add(this.plTopClient);
            this.Toppanel.Controls.Add(this.plCaptionLeftBorder);
            this.Toppanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.Toppanel.Location = new System.Drawing.Point(1, 1);
            this.Toppanel.Name = "Toppanel";
            this.Toppanel.Size = new System.Drawing.Size(305, 27);
            this.Toppanel.TabIndex = 16;
            // 
            // plTopRight
            // 
            this.plTopRight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("plTopRight.BackgroundImage")));
            this.plTopRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plTopRight.Location = new System.Drawing.Point(134, 0);
            this.plTopRight.Name = "plTopRight";
            this.plTopRight.Size = new System.Drawing.Size(171, 27);
            this.plTopRight.TabIndex = 1;
            // 
            // plCaptionRightBorder
            // 
            this.plCaptionRightBorder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("plCaptionRightBorder.BackgroundImage")));
            this.plCaptionRightBorder.Dock = System.Windows.Forms.DockStyle.Left;
            this.plCaptionRightBorder.Location = new System.Drawing.Point(124, 0);
            this.plCaptionRightBorder.Name = "plCaptionRightBorder";
            this.plCaptionRightBorder.Size = new System.Drawing.Size(10, 27);
            this.plCaptionRightBorder.TabIndex = 3;
            // 
            // plTopClient
            // 
            this.plTopClient.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("plTopClient.BackgroundImage")));
            this.plTopClient.Controls.Add(this.lbCaption);
            this.plTopClient.Dock = System.Windows.Forms.DockStyle.Left;
            this.plTopClient.Location = new System.Drawing.Point(15, 0);
            this.plTopClient.Name = "plTopClient";
            this.plTopClient.Padding = new System.Windows.Forms.Padding(5, 9, 0, 0);
            this.plTopClient.Size = new System.Drawing.Size(109, 27);
            this.plTopClient.TabIndex = 2;
            // 
            // lbCaption
            // 
            this.lbCaption.AutoSize = true;
            this.lbCaption.BackColor = System.Drawing.Color.White;
            this.lbCaption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbCaption.Location = new System.Drawing.Point(5, 9);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(41, 12);
            this.lbCaption.TabIndex = 0;
            this.lbCaption.Text = "label1";
            // 
            // plCaptionLeftBorder
            // 
            this.plCaptionLeftBorder.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("plCaptionLeftBorder.BackgroundImage")));
            this.plCaptionLeftBorder.Dock = System.Windows.Forms.DockStyle.Left;
            this.plCaptionLeftBorder.Location = new System.Drawing.Point(0, 0);
            this.plCaptionLeftBorder.Name = "plCaptionLeftBorder";
            this.plCaptionLeftBorder.Size = new System.Drawing.Size(15, 27);
            this.plCaptionLeftBorder.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.White;
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(305, 185);
            this.flowLayoutPanel1.TabIndex = 17;
            this.flowLayoutPanel1.WrapContents = false;
            this.flowLayoutPanel1.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.flowLayoutPanel1_ControlAdded);
            // 
            // plClientParent
            // 
            this.plClientParent.Controls.Add(this.flowLayoutPanel1);
            this.plClientParent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plClientParent.Location = new System.Drawing.Point(1, 28);
            this.plClientParent.Name = "plClientParent";
            this.plClientParent.Size = new System.Drawing.Size(305, 185);
            this.plClientParent.TabIndex = 18;
            // 
            // PortalInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(143)))), ((int)(((byte)(172)))), ((int)(((byte)(126)))));
            this.Controls.Add(this.plClientParent);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.Toppanel);
            this.Name = "PortalInfoControl";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(307, 241);
            this.Load += new System.EventHandler(this.RoInfoControl_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.Toppanel.ResumeLayout(false);
            this.plTopClient.ResumeLayout(false);
            this.plTopClient.PerformLayout();
            this.plClientParent.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel Toppanel;
        private System.Windows.Forms.Panel plTopRight;
        private System.Windows.Forms.Panel plCaptionRightBorder;
        private System.Windows.Forms.Panel plTopClient;
        private System.Windows.Forms.Panel plCaptionLeftBorder;
        private System.Windows.Forms.Label lbCaption;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Panel plClientParent;
    }
}
