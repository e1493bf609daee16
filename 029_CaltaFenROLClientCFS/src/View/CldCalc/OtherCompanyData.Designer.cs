namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    partial class OtherCompanyData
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OtherCompanyData));
            this.tcForm = new System.Windows.Forms.TabControl();
            this.FormPage = new System.Windows.Forms.TabPage();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnExport = new System.Windows.Forms.ToolStripButton();
            this.btnColumnSelect = new System.Windows.Forms.ToolStripButton();
            this.btnShutDown = new System.Windows.Forms.ToolStripButton();
            this.jqgvOtherData = new AxJQGridViewControl.AxJQGridView();
            this.tcForm.SuspendLayout();
            this.FormPage.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvOtherData)).BeginInit();
            this.SuspendLayout();
            // 
            // tcForm
            // 
            this.tcForm.Controls.Add(this.FormPage);
            this.tcForm.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcForm.Location = new System.Drawing.Point(0, 43);
            this.tcForm.Name = "tcForm";
            this.tcForm.SelectedIndex = 0;
            this.tcForm.Size = new System.Drawing.Size(787, 456);
            this.tcForm.TabIndex = 0;
            // 
            // FormPage
            // 
            this.FormPage.Controls.Add(this.jqgvOtherData);
            this.FormPage.Location = new System.Drawing.Point(4, 21);
            this.FormPage.Name = "FormPage";
            this.FormPage.Padding = new System.Windows.Forms.Padding(3);
            this.FormPage.Size = new System.Drawing.Size(779, 431);
            this.FormPage.TabIndex = 0;
            this.FormPage.UseVisualStyleBackColor = true;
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
            this.toolStrip1.Size = new System.Drawing.Size(787, 43);
            this.toolStrip1.TabIndex = 1;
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
            this.btnShutDown.Text = "退出";
            this.btnShutDown.Click += new System.EventHandler(this.btnShutDown_Click);
            // 
            // jqgvOtherData
            // 
            this.jqgvOtherData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvOtherData.Location = new System.Drawing.Point(3, 3);
            this.jqgvOtherData.Name = "jqgvOtherData";
            this.jqgvOtherData.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvOtherData.OcxState")));
            this.jqgvOtherData.Size = new System.Drawing.Size(773, 425);
            this.jqgvOtherData.TabIndex = 0;
            this.jqgvOtherData.Resize += new System.EventHandler(this.jqgvOtherData_Resize);
            // 
            // OtherCompanyData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(787, 499);
            this.Controls.Add(this.tcForm);
            this.Controls.Add(this.toolStrip1);
            this.Name = "OtherCompanyData";
            this.ShowInTaskbar = false;
            this.Text = "对方单位数据";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.OtherCompanyData_Load);
            this.tcForm.ResumeLayout(false);
            this.FormPage.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvOtherData)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TabControl tcForm;
        private System.Windows.Forms.TabPage FormPage;
        private AxJQGridViewControl.AxJQGridView jqgvOtherData;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnExport;
        private System.Windows.Forms.ToolStripButton btnColumnSelect;
        private System.Windows.Forms.ToolStripButton btnShutDown;
    }
}
