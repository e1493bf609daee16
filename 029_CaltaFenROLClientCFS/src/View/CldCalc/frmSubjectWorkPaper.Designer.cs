namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    partial class frmSubjectWorkPaper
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSubjectWorkPaper));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnExport = new System.Windows.Forms.ToolStripButton();
            this.btnColumnSelect = new System.Windows.Forms.ToolStripButton();
            this.btnShutDown = new System.Windows.Forms.ToolStripButton();
            this.sfdExport = new System.Windows.Forms.SaveFileDialog();
            this.jqgvSubjectWorkPaper = new AxJQGridViewControl.AxJQGridView();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvSubjectWorkPaper)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(36, 36);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnExport,
            this.btnColumnSelect,
            this.btnShutDown});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip1.Size = new System.Drawing.Size(914, 43);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnExport
            // 
            this.btnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnExport.Image = global::CaltaFen.ROL.Client.CFS.Properties.Resources.调整抵销_导出;
            this.btnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(40, 40);
            this.btnExport.Text = "导出";
            this.btnExport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnExport.ToolTipText = "导出";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnColumnSelect
            // 
            this.btnColumnSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnColumnSelect.Image = global::CaltaFen.ROL.Client.CFS.Properties.Resources.调整抵销_列选;
            this.btnColumnSelect.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnColumnSelect.Name = "btnColumnSelect";
            this.btnColumnSelect.Size = new System.Drawing.Size(40, 40);
            this.btnColumnSelect.Text = "列选";
            this.btnColumnSelect.Visible = false;
            // 
            // btnShutDown
            // 
            this.btnShutDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnShutDown.Image = global::CaltaFen.ROL.Client.CFS.Properties.Resources.调整抵销_退出;
            this.btnShutDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnShutDown.Name = "btnShutDown";
            this.btnShutDown.Size = new System.Drawing.Size(40, 40);
            this.btnShutDown.Text = "关闭";
            this.btnShutDown.Click += new System.EventHandler(this.btnShutDown_Click);
            // 
            // sfdExport
            // 
            this.sfdExport.Filter = "Excel 文件|*.xls|Txt文件|*.txt";
            // 
            // jqgvSubjectWorkPaper
            // 
            this.jqgvSubjectWorkPaper.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvSubjectWorkPaper.Location = new System.Drawing.Point(0, 43);
            this.jqgvSubjectWorkPaper.Name = "jqgvSubjectWorkPaper";
            this.jqgvSubjectWorkPaper.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvSubjectWorkPaper.OcxState")));
            this.jqgvSubjectWorkPaper.Size = new System.Drawing.Size(914, 343);
            this.jqgvSubjectWorkPaper.TabIndex = 3;
            // 
            // frmSubjectWorkPaper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(914, 386);
            this.Controls.Add(this.jqgvSubjectWorkPaper);
            this.Controls.Add(this.toolStrip1);
            this.Name = "frmSubjectWorkPaper";
            this.ShowInTaskbar = false;
            this.Text = "frmSubjectWorkPaper";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.frmSubjectWorkPaper_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvSubjectWorkPaper)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnExport;
        private System.Windows.Forms.ToolStripButton btnColumnSelect;
        private System.Windows.Forms.ToolStripButton btnShutDown;
        private AxJQGridViewControl.AxJQGridView jqgvSubjectWorkPaper;
        private System.Windows.Forms.SaveFileDialog sfdExport;
    }
}
