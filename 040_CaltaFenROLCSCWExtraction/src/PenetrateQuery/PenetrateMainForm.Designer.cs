namespace CaltaFen.ROL.CS.CWExtraction.PenetrateQuery
{
    partial class PenetrateMainForm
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

        private void InitializeComponent()
        {
            this.splitConMain = new System.Windows.Forms.SplitContainer();
            this.splitConTop = new System.Windows.Forms.SplitContainer();
            this.splitConMain.Panel1.SuspendLayout();
            this.splitConMain.SuspendLayout();
            this.splitConTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitConMain
            // 
            this.splitConMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitConMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitConMain.Location = new System.Drawing.Point(0, 0);
            this.splitConMain.Name = "splitConMain";
            this.splitConMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitConMain.Panel1
            // 
            this.splitConMain.Panel1.Controls.Add(this.splitConTop);
            this.splitConMain.Size = new System.Drawing.Size(675, 503);
            this.splitConMain.SplitterDistance = 468;
            this.splitConMain.TabIndex = 0;
            // 
            // splitConTop
            // 
            this.splitConTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitConTop.Location = new System.Drawing.Point(0, 0);
            this.splitConTop.Name = "splitConTop";
            this.splitConTop.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitConTop.Size = new System.Drawing.Size(675, 468);
            this.splitConTop.SplitterDistance = 209;
            this.splitConTop.TabIndex = 0;
            // 
            // PenetrateMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(675, 503);
            this.Controls.Add(this.splitConMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "PenetrateMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "穿透查询";
            this.Load += new System.EventHandler(this.PenetrateMainForm_Load);
            this.splitConMain.Panel1.ResumeLayout(false);
            this.splitConMain.ResumeLayout(false);
            this.splitConTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitConMain;
        private System.Windows.Forms.SplitContainer splitConTop;
    }
}
