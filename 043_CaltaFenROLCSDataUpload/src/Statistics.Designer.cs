namespace CaltaFen.ROL.CS.DataUpload
{
    partial class Statistics
    {
        /// <summary>
        /// 设计器必需的变量。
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toppanel = new System.Windows.Forms.Panel();
            this.DataUploadProviderSour = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.grouppanel = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.rightpanel = new System.Windows.Forms.Panel();
            this.leftpanel = new System.Windows.Forms.Panel();
            this.grouppanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // toppanel
            // 
            this.toppanel.AutoScroll = true;
            this.toppanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toppanel.Location = new System.Drawing.Point(0, 0);
            this.toppanel.Name = "toppanel";
            this.toppanel.Size = new System.Drawing.Size(773, 30);
            this.toppanel.TabIndex = 5;
            // 
            // DataUploadProviderSour
            // 
            this.DataUploadProviderSour.CanSetNull = false;
            // 
            // grouppanel
            // 
            this.grouppanel.Controls.Add(this.splitter1);
            this.grouppanel.Controls.Add(this.rightpanel);
            this.grouppanel.Controls.Add(this.leftpanel);
            this.grouppanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grouppanel.Location = new System.Drawing.Point(0, 30);
            this.grouppanel.Name = "grouppanel";
            this.grouppanel.Size = new System.Drawing.Size(773, 529);
            this.grouppanel.TabIndex = 6;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.splitter1.Cursor = System.Windows.Forms.Cursors.NoMoveHoriz;
            this.splitter1.Location = new System.Drawing.Point(260, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 529);
            this.splitter1.TabIndex = 0;
            this.splitter1.TabStop = false;
            this.splitter1.DoubleClick += new System.EventHandler(this.Splitter1DoubleClick);
            // 
            // rightpanel
            // 
            this.rightpanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightpanel.Location = new System.Drawing.Point(260, 0);
            this.rightpanel.Name = "rightpanel";
            this.rightpanel.Size = new System.Drawing.Size(513, 529);
            this.rightpanel.TabIndex = 1;
            // 
            // leftpanel
            // 
            this.leftpanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftpanel.Location = new System.Drawing.Point(0, 0);
            this.leftpanel.Name = "leftpanel";
            this.leftpanel.Size = new System.Drawing.Size(260, 529);
            this.leftpanel.TabIndex = 0;
            // 
            // Statistics
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grouppanel);
            this.Controls.Add(this.toppanel);
            this.Name = "Statistics";
            this.Size = new System.Drawing.Size(773, 559);
            this.Load += new System.EventHandler(this.Statistics_Load);
            this.grouppanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Panel toppanel;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource DataUploadProviderSour;
        private System.Windows.Forms.Panel grouppanel;
        private System.Windows.Forms.Panel rightpanel;
        private System.Windows.Forms.Panel leftpanel;
        private System.Windows.Forms.Splitter splitter1;
    }
}
