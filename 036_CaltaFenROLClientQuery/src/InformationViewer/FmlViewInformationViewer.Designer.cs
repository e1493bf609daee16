namespace CaltaFen.ROL.Client.Query.InformationViewer
{
    partial class FmlViewInformationViewer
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FmlViewInformationViewer));
            this.tsToolBar = new System.Windows.Forms.ToolStrip();
            this.tsbtnExport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtnPrint = new System.Windows.Forms.ToolStripButton();
            this.axJQGridView = new AxJQGridViewControl.AxJQGridView();
            this.tsToolBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // tsToolBar
            // 
            this.tsToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnExport,
            this.toolStripSeparator1,
            this.tsbtnPrint});
            this.tsToolBar.Location = new System.Drawing.Point(0, 0);
            this.tsToolBar.Name = "tsToolBar";
            this.tsToolBar.Size = new System.Drawing.Size(495, 25);
            this.tsToolBar.TabIndex = 3;
            this.tsToolBar.Text = "toolStrip1";
            // 
            // tsbtnExport
            // 
            this.tsbtnExport.Image = global::CaltaFen.ROL.Client.Query.Properties.Resources.export;
            this.tsbtnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnExport.Name = "tsbtnExport";
            this.tsbtnExport.Size = new System.Drawing.Size(52, 22);
            this.tsbtnExport.Text = "导出";
            this.tsbtnExport.Click += new System.EventHandler(this.tsbtnExport_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtnPrint
            // 
            this.tsbtnPrint.Image = global::CaltaFen.ROL.Client.Query.Properties.Resources.print;
            this.tsbtnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnPrint.Name = "tsbtnPrint";
            this.tsbtnPrint.Size = new System.Drawing.Size(52, 22);
            this.tsbtnPrint.Text = "打印";
            this.tsbtnPrint.Click += new System.EventHandler(this.tsbtnPrint_Click);
            // 
            // axJQGridView
            // 
            this.axJQGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView.Location = new System.Drawing.Point(0, 25);
            this.axJQGridView.Name = "axJQGridView";
            this.axJQGridView.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView.OcxState")));
            this.axJQGridView.Size = new System.Drawing.Size(495, 241);
            this.axJQGridView.TabIndex = 4;
            // 
            // FmlViewInformationViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(495, 266);
            this.Controls.Add(this.axJQGridView);
            this.Controls.Add(this.tsToolBar);
            this.DockAreas = ((WeifenLuo.WinFormsUI.Docking.DockAreas)((((WeifenLuo.WinFormsUI.Docking.DockAreas.Float | WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft)
            | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight)
            | WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop)
            | WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom));
            this.Name = "FmlViewInformationViewer";
            this.TabText = "当前单元格相关公式";
            this.Text = "当前单元格相关公式";
            this.tsToolBar.ResumeLayout(false);
            this.tsToolBar.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolStrip tsToolBar;
        private System.Windows.Forms.ToolStripButton tsbtnExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbtnPrint;
        private AxJQGridViewControl.AxJQGridView axJQGridView;
    }
}
