namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    partial class SegmentReportUserControl
    {
        private System.ComponentModel.IContainer components = null;

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SegmentReportUserControl));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.tsrBtnSave = new System.Windows.Forms.ToolStripButton();
            this.tsrBtnCalculate = new System.Windows.Forms.ToolStripButton();
            this.tsrBtnDetail = new System.Windows.Forms.ToolStripButton();
            this.tsrBtnExport = new System.Windows.Forms.ToolStripButton();
            this.lblSegmentType = new System.Windows.Forms.Label();
            this.comboSegmentType = new System.Windows.Forms.ComboBox();
            this.grpSelectArea = new System.Windows.Forms.Panel();
            this.chkVersionComopare = new System.Windows.Forms.CheckBox();
            this.grpShowArea = new System.Windows.Forms.Panel();
            this.jqgvSegmentReport = new AxJQGridViewControl.AxJQGridView();
            this.sfileDialog = new System.Windows.Forms.SaveFileDialog();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip.SuspendLayout();
            this.grpSelectArea.SuspendLayout();
            this.grpShowArea.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvSegmentReport)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.AutoSize = false;
            this.toolStrip.BackColor = System.Drawing.Color.Transparent;
            this.toolStrip.CanOverflow = false;
            this.toolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip.ImageScalingSize = new System.Drawing.Size(0, 0);
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsrBtnSave,
            this.tsrBtnCalculate,
            this.tsrBtnDetail,
            this.tsrBtnExport});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.toolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStrip.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.toolStrip.Size = new System.Drawing.Size(904, 52);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip1";
            // 
            // tsrBtnSave
            // 
            this.tsrBtnSave.AutoSize = false;
            this.tsrBtnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnSave.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnSave.Image")));
            this.tsrBtnSave.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnSave.Name = "tsrBtnSave";
            this.tsrBtnSave.Size = new System.Drawing.Size(38, 38);
            this.tsrBtnSave.Text = "保存";
            this.tsrBtnSave.Click += new System.EventHandler(this.tsrBtnSave_Click);
            // 
            // tsrBtnCalculate
            // 
            this.tsrBtnCalculate.AutoSize = false;
            this.tsrBtnCalculate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnCalculate.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnCalculate.Image")));
            this.tsrBtnCalculate.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnCalculate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnCalculate.Name = "tsrBtnCalculate";
            this.tsrBtnCalculate.Size = new System.Drawing.Size(38, 38);
            this.tsrBtnCalculate.Text = "计算";
            this.tsrBtnCalculate.Click += new System.EventHandler(this.tsrBtnCalculate_Click);
            // 
            // tsrBtnDetail
            // 
            this.tsrBtnDetail.AutoSize = false;
            this.tsrBtnDetail.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnDetail.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnDetail.Image")));
            this.tsrBtnDetail.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnDetail.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnDetail.Name = "tsrBtnDetail";
            this.tsrBtnDetail.Size = new System.Drawing.Size(64, 38);
            this.tsrBtnDetail.Text = "明细查询";
            this.tsrBtnDetail.Click += new System.EventHandler(this.tsrBtnDetail_Click);
            // 
            // tsrBtnExport
            // 
            this.tsrBtnExport.AutoSize = false;
            this.tsrBtnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsrBtnExport.Image = ((System.Drawing.Image)(resources.GetObject("tsrBtnExport.Image")));
            this.tsrBtnExport.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.tsrBtnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsrBtnExport.Name = "tsrBtnExport";
            this.tsrBtnExport.Size = new System.Drawing.Size(38, 38);
            this.tsrBtnExport.Text = "导出";
            this.tsrBtnExport.Click += new System.EventHandler(this.tsrBtnExport_Click);
            // 
            // lblSegmentType
            // 
            this.lblSegmentType.AutoSize = true;
            this.lblSegmentType.Location = new System.Drawing.Point(7, 18);
            this.lblSegmentType.Name = "lblSegmentType";
            this.lblSegmentType.Size = new System.Drawing.Size(65, 12);
            this.lblSegmentType.TabIndex = 0;
            this.lblSegmentType.Text = "分部类型：";
            // 
            // comboSegmentType
            // 
            this.comboSegmentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSegmentType.FormattingEnabled = true;
            this.comboSegmentType.Location = new System.Drawing.Point(78, 15);
            this.comboSegmentType.Name = "comboSegmentType";
            this.comboSegmentType.Size = new System.Drawing.Size(154, 20);
            this.comboSegmentType.TabIndex = 1;
            this.comboSegmentType.SelectedIndexChanged += new System.EventHandler(this.comboSegmentType_SelectedIndexChanged);
            // 
            // grpSelectArea
            // 
            this.grpSelectArea.Controls.Add(this.chkVersionComopare);
            this.grpSelectArea.Controls.Add(this.comboSegmentType);
            this.grpSelectArea.Controls.Add(this.lblSegmentType);
            this.grpSelectArea.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpSelectArea.Location = new System.Drawing.Point(0, 52);
            this.grpSelectArea.Name = "grpSelectArea";
            this.grpSelectArea.Size = new System.Drawing.Size(904, 50);
            this.grpSelectArea.TabIndex = 3;
            this.grpSelectArea.Text = "选择分部报告";
            // 
            // chkVersionComopare
            // 
            this.chkVersionComopare.AutoSize = true;
            this.chkVersionComopare.Location = new System.Drawing.Point(256, 17);
            this.chkVersionComopare.Name = "chkVersionComopare";
            this.chkVersionComopare.Size = new System.Drawing.Size(72, 16);
            this.chkVersionComopare.TabIndex = 2;
            this.chkVersionComopare.Text = "版本比较";
            this.chkVersionComopare.UseVisualStyleBackColor = true;
            this.chkVersionComopare.CheckedChanged += new System.EventHandler(this.chkVersionComopare_CheckedChanged);
            // 
            // grpShowArea
            // 
            this.grpShowArea.Controls.Add(this.jqgvSegmentReport);
            this.grpShowArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpShowArea.Location = new System.Drawing.Point(0, 102);
            this.grpShowArea.Name = "grpShowArea";
            this.grpShowArea.Size = new System.Drawing.Size(904, 490);
            this.grpShowArea.TabIndex = 4;
            this.grpShowArea.Text = "详情";
            // 
            // jqgvSegmentReport
            // 
            this.jqgvSegmentReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvSegmentReport.Location = new System.Drawing.Point(0, 0);
            this.jqgvSegmentReport.Name = "jqgvSegmentReport";
            this.jqgvSegmentReport.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvSegmentReport.OcxState")));
            this.jqgvSegmentReport.Size = new System.Drawing.Size(904, 490);
            this.jqgvSegmentReport.TabIndex = 2;
            this.jqgvSegmentReport.AfterDataChange += new AxJQGridViewControl.IJQGridViewEvents_AfterDataChangeEventHandler(this.jqgvSegmentReport_AfterDataChange);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "分部报告_计算.gif");
            this.imageList1.Images.SetKeyName(1, "分部报告_保存.gif");
            this.imageList1.Images.SetKeyName(2, "分部报告_导出.gif");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "分部报告_明细查询.gif");
            // 
            // SegmentReportUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(246, 245, 247);
            this.Controls.Add(this.grpShowArea);
            this.Controls.Add(this.grpSelectArea);
            this.Controls.Add(this.toolStrip);
            this.Name = "SegmentReportUserControl";
            this.Size = new System.Drawing.Size(904, 592);
            this.Load += new System.EventHandler(this.SegmentReportUserControl_Load);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.grpSelectArea.ResumeLayout(false);
            this.grpSelectArea.PerformLayout();
            this.grpShowArea.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jqgvSegmentReport)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton tsrBtnSave;
        private System.Windows.Forms.ToolStripButton tsrBtnCalculate;
        private System.Windows.Forms.ToolStripButton tsrBtnExport;
        private System.Windows.Forms.Label lblSegmentType;
        private System.Windows.Forms.ComboBox comboSegmentType;
        private System.Windows.Forms.Panel grpSelectArea;
        private System.Windows.Forms.Panel grpShowArea;
        private AxJQGridViewControl.AxJQGridView jqgvSegmentReport;
        private System.Windows.Forms.SaveFileDialog sfileDialog;
        private System.Windows.Forms.ToolStripButton tsrBtnDetail;
        private System.Windows.Forms.CheckBox chkVersionComopare;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ImageList imageList2;
    }
}
