namespace CaltaFen.ROL.Client.WinMain.Common.Portal
{
    partial class ShortCutBtn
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShortCutBtn));
            this.pbImg = new System.Windows.Forms.PictureBox();
            this.lbCaption = new System.Windows.Forms.Label();
            this.lbDesc = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbImg)).BeginInit();
            this.SuspendLayout();
            // 
            // pbImg
            // 
            this.pbImg.Image = ((System.Drawing.Image)(resources.GetObject("pbImg.Image")));
            this.pbImg.Location = new System.Drawing.Point(33, 25);
            this.pbImg.Name = "pbImg";
            this.pbImg.Size = new System.Drawing.Size(89, 89);
            this.pbImg.TabIndex = 0;
            this.pbImg.TabStop = false;
            this.pbImg.MouseLeave += new System.EventHandler(this.pbImg_MouseLeave);
            this.pbImg.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pbImg_MouseMove);
            this.pbImg.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pbImg_MouseDown);
            this.pbImg.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pbImg_MouseUp);
            this.pbImg.MouseEnter += new System.EventHandler(this.pbImg_MouseEnter);
            // 
            // lbCaption
            // 
            this.lbCaption.BackColor = System.Drawing.Color.Transparent;
            this.lbCaption.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lbCaption.Location = new System.Drawing.Point(16, 126);
            this.lbCaption.Name = "lbCaption";
            this.lbCaption.Size = new System.Drawing.Size(123, 13);
            this.lbCaption.TabIndex = 1;
            this.lbCaption.Text = "标题";
            // 
            // lbDesc
            // 
            this.lbDesc.BackColor = System.Drawing.Color.Transparent;
            this.lbDesc.Location = new System.Drawing.Point(16, 143);
            this.lbDesc.Name = "lbDesc";
            this.lbDesc.Size = new System.Drawing.Size(125, 39);
            this.lbDesc.TabIndex = 1;
            this.lbDesc.Text = "描述描述述描述描述描述描描述描述述描述描述描述描描述描述述描述描述描述描";
            // 
            // ShortCutBtn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbImg);
            this.Controls.Add(this.lbDesc);
            this.Controls.Add(this.lbCaption);
            this.Name = "ShortCutBtn";
            this.Size = new System.Drawing.Size(150, 190);
            ((System.ComponentModel.ISupportInitialize)(this.pbImg)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pbImg;
        private System.Windows.Forms.Label lbCaption;
        private System.Windows.Forms.Label lbDesc;
    }
}
