namespace CaltaFen.ROL.CS.DataInput.InformationViewer
{
    partial class InformationViewerForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InformationViewerForm));
            this.tsToolBar = new System.Windows.Forms.ToolStrip();
            this.tsbtnExport = new System.Windows.Forms.ToolStripButton();
            this.tsbtnPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tschkError = new CaltaFen.CommonControl.Control.ToolStripCheckedBox();
            this.tschkWarning = new CaltaFen.CommonControl.Control.ToolStripCheckedBox();
            this.tschkInfo = new CaltaFen.CommonControl.Control.ToolStripCheckedBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.axJQGridView = new AxJQGridViewControl.AxJQGridView();
            this.tsToolBar.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // tsToolBar
            // 
            this.tsToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtnExport,
            this.tsbtnPrint,
            this.toolStripSeparator1,
            this.tschkError,
            this.tschkWarning,
            this.tschkInfo});
            this.tsToolBar.Location = new System.Drawing.Point(0, 0);
            this.tsToolBar.Name = "tsToolBar";
            this.tsToolBar.Size = new System.Drawing.Size(610, 25);
            this.tsToolBar.TabIndex = 1;
            this.tsToolBar.Text = "toolStrip1";
            // 
            // tsbtnExport
            // 
            this.tsbtnExport.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.export;
            this.tsbtnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnExport.Name = "tsbtnExport";
            this.tsbtnExport.Size = new System.Drawing.Size(52, 22);
            this.tsbtnExport.Text = "导出";
            this.tsbtnExport.Click += new System.EventHandler(this.tsbtnExport_Click);
            // 
            // tsbtnPrint
            // 
            this.tsbtnPrint.Image = global::CaltaFen.ROL.CS.DataInput.Properties.Resources.print;
            this.tsbtnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnPrint.Name = "tsbtnPrint";
            this.tsbtnPrint.Size = new System.Drawing.Size(52, 22);
            this.tsbtnPrint.Text = "打印";
            this.tsbtnPrint.Click += new System.EventHandler(this.tsbtnPrint_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tschkError
            // 
            this.tschkError.BackColor = System.Drawing.Color.Transparent;
            this.tschkError.Checked = true;
            this.tschkError.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tschkError.Margin = new System.Windows.Forms.Padding(1, 1, 1, 2);
            this.tschkError.Name = "tschkError";
            this.tschkError.Size = new System.Drawing.Size(51, 22);
            this.tschkError.Text = "错误";
            this.tschkError.ThreeState = false;
            this.tschkError.CheckedChanged += new System.EventHandler(this.CheckOptionChanged);
            // 
            // tschkWarning
            // 
            this.tschkWarning.BackColor = System.Drawing.Color.Transparent;
            this.tschkWarning.Checked = true;
            this.tschkWarning.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tschkWarning.Margin = new System.Windows.Forms.Padding(1, 1, 1, 2);
            this.tschkWarning.Name = "tschkWarning";
            this.tschkWarning.Size = new System.Drawing.Size(51, 22);
            this.tschkWarning.Text = "警告";
            this.tschkWarning.ThreeState = false;
            this.tschkWarning.CheckedChanged += new System.EventHandler(this.CheckOptionChanged);
            // 
            // tschkInfo
            // 
            this.tschkInfo.BackColor = System.Drawing.Color.Transparent;
            this.tschkInfo.Checked = true;
            this.tschkInfo.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tschkInfo.Margin = new System.Windows.Forms.Padding(1, 1, 1, 2);
            this.tschkInfo.Name = "tschkInfo";
            this.tschkInfo.Size = new System.Drawing.Size(51, 22);
            this.tschkInfo.Text = "提示";
            this.tschkInfo.ThreeState = false;
            this.tschkInfo.CheckedChanged += new System.EventHandler(this.CheckOptionChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.axJQGridView);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 25);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(3);
            this.panel1.Size = new System.Drawing.Size(610, 259);
            this.panel1.TabIndex = 2;
            // 
            // axJQGridView
            // 
            this.axJQGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView.Location = new System.Drawing.Point(3, 3);
            this.axJQGridView.Name = "axJQGridView";
            this.axJQGridView.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView.OcxState")));
            this.axJQGridView.Size = new System.Drawing.Size(604, 253);
            this.axJQGridView.TabIndex = 3;
            this.axJQGridView.SizeChanged += new System.EventHandler(this.axJQGridView_SizeChanged);
            // 
            // InformationViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(610, 284);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.tsToolBar);
            this.Name = "InformationViewerForm";
            this.tsToolBar.ResumeLayout(false);
            this.tsToolBar.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip tsToolBar;
        private System.Windows.Forms.ToolStripButton tsbtnExport;
        private System.Windows.Forms.ToolStripButton tsbtnPrint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.Panel panel1;
        private AxJQGridViewControl.AxJQGridView axJQGridView;
        private CaltaFen.CommonControl.Control.ToolStripCheckedBox tschkError;
        private CaltaFen.CommonControl.Control.ToolStripCheckedBox tschkWarning;
        private CaltaFen.CommonControl.Control.ToolStripCheckedBox tschkInfo;
    }
}
