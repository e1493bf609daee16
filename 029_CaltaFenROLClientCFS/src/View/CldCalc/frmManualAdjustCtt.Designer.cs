namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    partial class frmManualAdjustCtt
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmManualAdjustCtt));
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlRecordInfo = new System.Windows.Forms.Panel();
            this.rdoBig = new System.Windows.Forms.RadioButton();
            this.rdoSmall = new System.Windows.Forms.RadioButton();
            this.btnConfirm = new System.Windows.Forms.Button();
            this.chkEqual = new System.Windows.Forms.CheckBox();
            this.grpManualCtt = new System.Windows.Forms.GroupBox();
            this.jqgvManualCtt = new AxJQGridViewControl.AxJQGridView();
            this.pnlRecordInfo.SuspendLayout();
            this.grpManualCtt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvManualCtt)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(695, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // pnlRecordInfo
            // 
            this.pnlRecordInfo.Controls.Add(this.rdoBig);
            this.pnlRecordInfo.Controls.Add(this.rdoSmall);
            this.pnlRecordInfo.Controls.Add(this.btnCancel);
            this.pnlRecordInfo.Controls.Add(this.btnConfirm);
            this.pnlRecordInfo.Controls.Add(this.chkEqual);
            this.pnlRecordInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlRecordInfo.Location = new System.Drawing.Point(0, 491);
            this.pnlRecordInfo.Name = "pnlRecordInfo";
            this.pnlRecordInfo.Size = new System.Drawing.Size(799, 35);
            this.pnlRecordInfo.TabIndex = 5;
            // 
            // rdoBig
            // 
            this.rdoBig.AutoSize = true;
            this.rdoBig.Location = new System.Drawing.Point(197, 10);
            this.rdoBig.Name = "rdoBig";
            this.rdoBig.Size = new System.Drawing.Size(71, 16);
            this.rdoBig.TabIndex = 4;
            this.rdoBig.TabStop = true;
            this.rdoBig.Text = "按大抵销";
            this.rdoBig.UseVisualStyleBackColor = true;
            this.rdoBig.CheckedChanged += new System.EventHandler(this.rdoBig_CheckedChanged);
            // 
            // rdoSmall
            // 
            this.rdoSmall.AutoSize = true;
            this.rdoSmall.Location = new System.Drawing.Point(120, 10);
            this.rdoSmall.Name = "rdoSmall";
            this.rdoSmall.Size = new System.Drawing.Size(71, 16);
            this.rdoSmall.TabIndex = 3;
            this.rdoSmall.TabStop = true;
            this.rdoSmall.Text = "按小抵销";
            this.rdoSmall.UseVisualStyleBackColor = true;
            this.rdoSmall.CheckedChanged += new System.EventHandler(this.rdoSmall_CheckedChanged);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConfirm.Location = new System.Drawing.Point(614, 7);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(75, 23);
            this.btnConfirm.TabIndex = 1;
            this.btnConfirm.Text = "确定";
            this.btnConfirm.UseVisualStyleBackColor = true;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // chkEqual
            // 
            this.chkEqual.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkEqual.AutoSize = true;
            this.chkEqual.Location = new System.Drawing.Point(12, 14);
            this.chkEqual.Name = "chkEqual";
            this.chkEqual.Size = new System.Drawing.Size(84, 16);
            this.chkEqual.TabIndex = 0;
            this.chkEqual.Text = "借贷必相等";
            this.chkEqual.UseVisualStyleBackColor = true;
            // 
            // grpManualCtt
            // 
            this.grpManualCtt.Controls.Add(this.jqgvManualCtt);
            this.grpManualCtt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpManualCtt.Location = new System.Drawing.Point(0, 0);
            this.grpManualCtt.Name = "grpManualCtt";
            this.grpManualCtt.Size = new System.Drawing.Size(799, 491);
            this.grpManualCtt.TabIndex = 6;
            this.grpManualCtt.TabStop = false;
            // 
            // jqgvManualCtt
            // 
            this.jqgvManualCtt.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvManualCtt.Location = new System.Drawing.Point(3, 17);
            this.jqgvManualCtt.Name = "jqgvManualCtt";
            this.jqgvManualCtt.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvManualCtt.OcxState")));
            this.jqgvManualCtt.Size = new System.Drawing.Size(793, 471);
            this.jqgvManualCtt.TabIndex = 2;
            this.jqgvManualCtt.AfterDataChange += new AxJQGridViewControl.IJQGridViewEvents_AfterDataChangeEventHandler(this.jqgvManualCtt_AfterDataChange);
            // 
            // frmManualAdjustCtt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(799, 526);
            this.Controls.Add(this.grpManualCtt);
            this.Controls.Add(this.pnlRecordInfo);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimizeBox = false;
            this.Name = "frmManualAdjustCtt";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "手动抵销分录";
            this.Load += new System.EventHandler(this.frmManualAdjustCtt_Load);
            this.pnlRecordInfo.ResumeLayout(false);
            this.pnlRecordInfo.PerformLayout();
            this.grpManualCtt.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jqgvManualCtt)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlRecordInfo;
        private System.Windows.Forms.Button btnConfirm;
        private System.Windows.Forms.CheckBox chkEqual;
        private System.Windows.Forms.GroupBox grpManualCtt;
        private AxJQGridViewControl.AxJQGridView jqgvManualCtt;
        private System.Windows.Forms.RadioButton rdoBig;
        private System.Windows.Forms.RadioButton rdoSmall;
    }
}
