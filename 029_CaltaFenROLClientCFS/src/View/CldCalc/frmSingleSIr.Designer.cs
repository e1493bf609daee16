namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    partial class frmSingleSI
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components;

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
            this.components = new System.ComponentModel.Container();
            this.combRuleGroup = new ComboTree(false);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSingleSI));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.jqgvDebit = new AxJQGridViewControl.AxJQGridView();
            this.panel2 = new System.Windows.Forms.Panel();
            this.picDown = new System.Windows.Forms.PictureBox();
            this.picDebitInsertRow = new System.Windows.Forms.PictureBox();
            this.picDebitDeleteRow = new System.Windows.Forms.PictureBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.jqgvCredit = new AxJQGridViewControl.AxJQGridView();
            this.panel4 = new System.Windows.Forms.Panel();
            this.picUp = new System.Windows.Forms.PictureBox();
            this.picCreditInsertRow = new System.Windows.Forms.PictureBox();
            this.picCreditDeleteRow = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnConfirmAndContinue = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnConfirm = new System.Windows.Forms.Button();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvDebit)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDebitInsertRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDebitDeleteRow)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.jqgvCredit)).BeginInit();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCreditInsertRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCreditDeleteRow)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.panel3);
            this.groupBox1.Controls.Add(this.panel2);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Font = new System.Drawing.Font("宋体", 9F);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(662, 256);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "借方";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.jqgvDebit);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(3, 42);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(656, 211);
            this.panel3.TabIndex = 0;
            // 
            // jqgvDebit
            // 
            this.jqgvDebit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvDebit.Location = new System.Drawing.Point(0, 0);
            this.jqgvDebit.Name = "jqgvDebit";
            this.jqgvDebit.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvDebit.OcxState")));
            this.jqgvDebit.Size = new System.Drawing.Size(656, 211);
            this.jqgvDebit.TabIndex = 2;
            this.jqgvDebit.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(this.jqgvDebit_OnCellClick);
            this.jqgvDebit.AfterDataChange += new AxJQGridViewControl.IJQGridViewEvents_AfterDataChangeEventHandler(this.jqgvDebit_AfterDataChange);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.picDown);
            this.panel2.Controls.Add(this.picDebitInsertRow);
            this.panel2.Controls.Add(this.picDebitDeleteRow);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 17);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(656, 25);
            this.panel2.TabIndex = 0;
            // 
            // picDown
            // 
            this.picDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picDown.Dock = System.Windows.Forms.DockStyle.Right;
            this.picDown.Location = new System.Drawing.Point(581, 0);
            this.picDown.Name = "picDown";
            this.picDown.Size = new System.Drawing.Size(25, 25);
            this.picDown.TabIndex = 2;
            this.picDown.TabStop = false;
            this.picDown.Click += new System.EventHandler(this.picDown_Click);
            // 
            // picDebitInsertRow
            // 
            this.picDebitInsertRow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picDebitInsertRow.Dock = System.Windows.Forms.DockStyle.Right;
            this.picDebitInsertRow.Location = new System.Drawing.Point(606, 0);
            this.picDebitInsertRow.Name = "picDebitInsertRow";
            this.picDebitInsertRow.Size = new System.Drawing.Size(25, 25);
            this.picDebitInsertRow.TabIndex = 1;
            this.picDebitInsertRow.TabStop = false;
            this.picDebitInsertRow.Click += new System.EventHandler(this.picDebitInsertRow_Click);
            this.picDebitInsertRow.MouseHover += new System.EventHandler(this.picDebitInsertRow_MouseHover);
            // 
            // picDebitDeleteRow
            // 
            this.picDebitDeleteRow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picDebitDeleteRow.Dock = System.Windows.Forms.DockStyle.Right;
            this.picDebitDeleteRow.Location = new System.Drawing.Point(631, 0);
            this.picDebitDeleteRow.Name = "picDebitDeleteRow";
            this.picDebitDeleteRow.Size = new System.Drawing.Size(25, 25);
            this.picDebitDeleteRow.TabIndex = 0;
            this.picDebitDeleteRow.TabStop = false;
            this.picDebitDeleteRow.Click += new System.EventHandler(this.picDebitDeleteRow_Click);
            this.picDebitDeleteRow.MouseHover += new System.EventHandler(this.picDebitDeleteRow_MouseHover);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Size = new System.Drawing.Size(662, 516);
            this.splitContainer1.SplitterDistance = 256;
            this.splitContainer1.TabIndex = 1;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.panel5);
            this.groupBox2.Controls.Add(this.panel4);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Font = new System.Drawing.Font("宋体", 9F);
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(662, 256);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "贷方";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.jqgvCredit);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel5.Location = new System.Drawing.Point(3, 39);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(656, 214);
            this.panel5.TabIndex = 0;
            // 
            // jqgvCredit
            // 
            this.jqgvCredit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.jqgvCredit.Location = new System.Drawing.Point(0, 0);
            this.jqgvCredit.Name = "jqgvCredit";
            this.jqgvCredit.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("jqgvCredit.OcxState")));
            this.jqgvCredit.Size = new System.Drawing.Size(656, 214);
            this.jqgvCredit.TabIndex = 1;
            this.jqgvCredit.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(this.jqgvCredit_OnCellClick);
            this.jqgvCredit.AfterDataChange += new AxJQGridViewControl.IJQGridViewEvents_AfterDataChangeEventHandler(this.jqgvCredit_AfterDataChange);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.picUp);
            this.panel4.Controls.Add(this.picCreditInsertRow);
            this.panel4.Controls.Add(this.picCreditDeleteRow);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(3, 17);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(656, 22);
            this.panel4.TabIndex = 0;
            // 
            // picUp
            // 
            this.picUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picUp.Dock = System.Windows.Forms.DockStyle.Right;
            this.picUp.Location = new System.Drawing.Point(581, 0);
            this.picUp.Name = "picUp";
            this.picUp.Size = new System.Drawing.Size(25, 22);
            this.picUp.TabIndex = 4;
            this.picUp.TabStop = false;
            this.picUp.Click += new System.EventHandler(this.picUp_Click);
            // 
            // picCreditInsertRow
            // 
            this.picCreditInsertRow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picCreditInsertRow.Dock = System.Windows.Forms.DockStyle.Right;
            this.picCreditInsertRow.Location = new System.Drawing.Point(606, 0);
            this.picCreditInsertRow.Name = "picCreditInsertRow";
            this.picCreditInsertRow.Size = new System.Drawing.Size(25, 22);
            this.picCreditInsertRow.TabIndex = 3;
            this.picCreditInsertRow.TabStop = false;
            this.picCreditInsertRow.Click += new System.EventHandler(this.picCreditInsertRow_Click);
            this.picCreditInsertRow.MouseHover += new System.EventHandler(this.picCreditInsertRow_MouseHover);
            // 
            // picCreditDeleteRow
            // 
            this.picCreditDeleteRow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picCreditDeleteRow.Dock = System.Windows.Forms.DockStyle.Right;
            this.picCreditDeleteRow.Location = new System.Drawing.Point(631, 0);
            this.picCreditDeleteRow.Name = "picCreditDeleteRow";
            this.picCreditDeleteRow.Size = new System.Drawing.Size(25, 22);
            this.picCreditDeleteRow.TabIndex = 2;
            this.picCreditDeleteRow.TabStop = false;
            this.picCreditDeleteRow.Click += new System.EventHandler(this.picCreditDeleteRow_Click);
            this.picCreditDeleteRow.MouseHover += new System.EventHandler(this.picCreditDeleteRow_MouseHover);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnConfirmAndContinue);
            this.panel1.Controls.Add(this.combRuleGroup);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnConfirm);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 516);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(662, 34);
            this.panel1.TabIndex = 2;
            // 
            // btnConfirmAndContinue
            // 
            this.btnConfirmAndContinue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConfirmAndContinue.Location = new System.Drawing.Point(397, 6);
            this.btnConfirmAndContinue.Name = "btnConfirmAndContinue";
            this.btnConfirmAndContinue.Size = new System.Drawing.Size(75, 23);
            this.btnConfirmAndContinue.TabIndex = 1;
            this.btnConfirmAndContinue.Text = "添加";
            this.btnConfirmAndContinue.UseVisualStyleBackColor = true;
            this.btnConfirmAndContinue.Click += new System.EventHandler(this.btnConfirmAndContinue_Click);
            // 
            // combRuleGroup
            // 
            this.combRuleGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.combRuleGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.combRuleGroup.FormattingEnabled = true;
            this.combRuleGroup.Location = new System.Drawing.Point(59, 8);
            this.combRuleGroup.Name = "combRuleGroup";
            this.combRuleGroup.Size = new System.Drawing.Size(139, 20);
            this.combRuleGroup.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 4;
            this.label1.Text = "规则：";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(559, 6);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "关闭";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConfirm.Location = new System.Drawing.Point(478, 6);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(75, 23);
            this.btnConfirm.TabIndex = 0;
            this.btnConfirm.Text = "完成";
            this.btnConfirm.UseVisualStyleBackColor = true;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "调整抵销-新增图标.gif");
            this.imageList.Images.SetKeyName(1, "调整抵销-删除图标.gif");
            this.imageList.Images.SetKeyName(2, "调整抵销-上移.gif");
            this.imageList.Images.SetKeyName(3, "调整抵销-下移.gif");
            // 
            // frmSingleSI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(662, 550);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSingleSI";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "单笔抵销分录操作";
            this.Load += new System.EventHandler(this.frmSingleSI_Load);
            this.Move += new System.EventHandler(this.frmSingleSI_Move);
            this.groupBox1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jqgvDebit)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDebitInsertRow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDebitDeleteRow)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.jqgvCredit)).EndInit();
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCreditInsertRow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picCreditDeleteRow)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnConfirmAndContinue;
        private System.Windows.Forms.Button btnConfirm;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.PictureBox picDebitInsertRow;
        private System.Windows.Forms.PictureBox picDebitDeleteRow;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.PictureBox picCreditInsertRow;
        private System.Windows.Forms.PictureBox picCreditDeleteRow;
        private AxJQGridViewControl.AxJQGridView jqgvDebit;
        private AxJQGridViewControl.AxJQGridView jqgvCredit;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ToolTip toolTip1;
        private ComboTree combRuleGroup;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox picDown;
        private System.Windows.Forms.PictureBox picUp;
    }
}
