namespace CaltaFen.ROL.Client.Query.QuerySetting
{
    partial class BlockSettingCtrl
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.pnlButton = new System.Windows.Forms.Panel();
            this.btnCancle = new System.Windows.Forms.Button();
            this.btnSubmit = new System.Windows.Forms.Button();
            this.pnlProperty = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.grpCondition = new System.Windows.Forms.GroupBox();
            this.txtAutoWrapLine = new System.Windows.Forms.TextBox();
            this.chkAutoWrapLine = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbDisplayType = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.grpRelation = new System.Windows.Forms.GroupBox();
            this.btnRelation = new System.Windows.Forms.Button();
            this.cmbRelationBlock = new System.Windows.Forms.ComboBox();
            this.cmbRelationType = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.grpAlignment = new System.Windows.Forms.GroupBox();
            this.txtHorzIndentation = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbHorzAlign = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.grpBasicProperty = new System.Windows.Forms.GroupBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnFormula = new System.Windows.Forms.Button();
            this.chkTotal = new System.Windows.Forms.CheckBox();
            this.chkEmpty = new System.Windows.Forms.CheckBox();
            this.txtRowNum = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblPerPageInfo = new System.Windows.Forms.Label();
            this.txtPerPage = new System.Windows.Forms.TextBox();
            this.chkPerPage = new System.Windows.Forms.CheckBox();
            this.lblPerPage = new System.Windows.Forms.Label();
            this.txtFormula = new System.Windows.Forms.TextBox();
            this.lblFormula = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.pnlButton.SuspendLayout();
            this.pnlProperty.SuspendLayout();
            this.panel3.SuspendLayout();
            this.grpCondition.SuspendLayout();
            this.grpRelation.SuspendLayout();
            this.grpAlignment.SuspendLayout();
            this.panel1.SuspendLayout();
            this.grpBasicProperty.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButton
            // 
            this.pnlButton.Controls.Add(this.btnCancle);
            this.pnlButton.Controls.Add(this.btnSubmit);
            this.pnlButton.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButton.Location = new System.Drawing.Point(0, 373);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(431, 57);
            this.pnlButton.TabIndex = 0;
            // 
            // btnCancle
            // 
            this.btnCancle.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnCancle.Location = new System.Drawing.Point(221, 17);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 1;
            this.btnCancle.Text = "取消(C)";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnSubmit
            // 
            this.btnSubmit.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.btnSubmit.Location = new System.Drawing.Point(134, 17);
            this.btnSubmit.Name = "btnSubmit";
            this.btnSubmit.Size = new System.Drawing.Size(75, 23);
            this.btnSubmit.TabIndex = 0;
            this.btnSubmit.Text = "确定(&O)";
            this.btnSubmit.UseVisualStyleBackColor = true;
            this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
            // 
            // pnlProperty
            // 
            this.pnlProperty.Controls.Add(this.panel3);
            this.pnlProperty.Controls.Add(this.panel1);
            this.pnlProperty.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlProperty.Location = new System.Drawing.Point(0, 0);
            this.pnlProperty.Name = "pnlProperty";
            this.pnlProperty.Padding = new System.Windows.Forms.Padding(3);
            this.pnlProperty.Size = new System.Drawing.Size(431, 373);
            this.pnlProperty.TabIndex = 1;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.grpCondition);
            this.panel3.Controls.Add(this.grpRelation);
            this.panel3.Controls.Add(this.grpAlignment);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(3, 143);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(5);
            this.panel3.Size = new System.Drawing.Size(425, 227);
            this.panel3.TabIndex = 7;
            // 
            // grpCondition
            // 
            this.grpCondition.Controls.Add(this.txtAutoWrapLine);
            this.grpCondition.Controls.Add(this.chkAutoWrapLine);
            this.grpCondition.Controls.Add(this.label4);
            this.grpCondition.Controls.Add(this.cmbDisplayType);
            this.grpCondition.Controls.Add(this.label5);
            this.grpCondition.Controls.Add(this.label6);
            this.grpCondition.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpCondition.Location = new System.Drawing.Point(5, 86);
            this.grpCondition.Name = "grpCondition";
            this.grpCondition.Size = new System.Drawing.Size(415, 58);
            this.grpCondition.TabIndex = 5;
            this.grpCondition.TabStop = false;
            this.grpCondition.Text = "条件块设置";
            // 
            // txtAutoWrapLine
            // 
            this.txtAutoWrapLine.Location = new System.Drawing.Point(296, 24);
            this.txtAutoWrapLine.Name = "txtAutoWrapLine";
            this.txtAutoWrapLine.Size = new System.Drawing.Size(70, 21);
            this.txtAutoWrapLine.TabIndex = 16;
            this.txtAutoWrapLine.Text = "0";
            // 
            // chkAutoWrapLine
            // 
            this.chkAutoWrapLine.AutoSize = true;
            this.chkAutoWrapLine.Location = new System.Drawing.Point(273, 27);
            this.chkAutoWrapLine.Name = "chkAutoWrapLine";
            this.chkAutoWrapLine.Size = new System.Drawing.Size(15, 14);
            this.chkAutoWrapLine.TabIndex = 17;
            this.chkAutoWrapLine.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.label4.Location = new System.Drawing.Point(206, 28);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(70, 12);
            this.label4.TabIndex = 15;
            this.label4.Text = "自动换行：";
            // 
            // cmbDisplayType
            // 
            this.cmbDisplayType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDisplayType.FormattingEnabled = true;
            this.cmbDisplayType.Location = new System.Drawing.Point(93, 24);
            this.cmbDisplayType.Name = "cmbDisplayType";
            this.cmbDisplayType.Size = new System.Drawing.Size(100, 20);
            this.cmbDisplayType.TabIndex = 14;
            this.cmbDisplayType.Tag = "";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label5.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.label5.Location = new System.Drawing.Point(17, 28);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(70, 12);
            this.label5.TabIndex = 13;
            this.label5.Text = "显示类型：";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label6.ForeColor = System.Drawing.Color.Red;
            this.label6.Location = new System.Drawing.Point(367, 28);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(45, 12);
            this.label6.TabIndex = 13;
            this.label6.Text = "(间隔)";
            // 
            // grpRelation
            // 
            this.grpRelation.Controls.Add(this.btnRelation);
            this.grpRelation.Controls.Add(this.cmbRelationBlock);
            this.grpRelation.Controls.Add(this.cmbRelationType);
            this.grpRelation.Controls.Add(this.label9);
            this.grpRelation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpRelation.Location = new System.Drawing.Point(5, 164);
            this.grpRelation.Name = "grpRelation";
            this.grpRelation.Size = new System.Drawing.Size(419, 58);
            this.grpRelation.TabIndex = 6;
            this.grpRelation.TabStop = false;
            this.grpRelation.Text = "关联块";
            // 
            // btnRelation
            // 
            this.btnRelation.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnRelation.Image = global::CaltaFen.ROL.Client.Query.Properties.Resources.shuxingshezhi_01;
            this.btnRelation.Location = new System.Drawing.Point(327, 25);
            this.btnRelation.Name = "btnRelation";
            this.btnRelation.Size = new System.Drawing.Size(20, 20);
            this.btnRelation.TabIndex = 16;
            this.btnRelation.UseVisualStyleBackColor = true;
            this.btnRelation.Click += new System.EventHandler(this.btnRelation_Click);
            // 
            // cmbRelationBlock
            // 
            this.cmbRelationBlock.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRelationBlock.FormattingEnabled = true;
            this.cmbRelationBlock.Location = new System.Drawing.Point(213, 25);
            this.cmbRelationBlock.Name = "cmbRelationBlock";
            this.cmbRelationBlock.Size = new System.Drawing.Size(107, 20);
            this.cmbRelationBlock.TabIndex = 15;
            this.cmbRelationBlock.Visible = false;
            // 
            // cmbRelationType
            // 
            this.cmbRelationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbRelationType.FormattingEnabled = true;
            this.cmbRelationType.Location = new System.Drawing.Point(93, 25);
            this.cmbRelationType.Name = "cmbRelationType";
            this.cmbRelationType.Size = new System.Drawing.Size(113, 20);
            this.cmbRelationType.TabIndex = 14;
            this.cmbRelationType.Tag = "";
            this.cmbRelationType.SelectedIndexChanged += new System.EventHandler(this.cmbRelationType_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label9.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.label9.Location = new System.Drawing.Point(17, 28);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(70, 12);
            this.label9.TabIndex = 13;
            this.label9.Text = "关联类型：";
            // 
            // grpAlignment
            // 
            this.grpAlignment.Controls.Add(this.txtHorzIndentation);
            this.grpAlignment.Controls.Add(this.label3);
            this.grpAlignment.Controls.Add(this.cmbHorzAlign);
            this.grpAlignment.Controls.Add(this.label2);
            this.grpAlignment.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpAlignment.Location = new System.Drawing.Point(5, 8);
            this.grpAlignment.Name = "grpAlignment";
            this.grpAlignment.Size = new System.Drawing.Size(415, 58);
            this.grpAlignment.TabIndex = 4;
            this.grpAlignment.TabStop = false;
            this.grpAlignment.Text = "对齐方式";
            // 
            // txtHorzIndentation
            // 
            this.txtHorzIndentation.Location = new System.Drawing.Point(273, 24);
            this.txtHorzIndentation.Name = "txtHorzIndentation";
            this.txtHorzIndentation.Size = new System.Drawing.Size(136, 21);
            this.txtHorzIndentation.TabIndex = 16;
            this.txtHorzIndentation.Text = "0";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label3.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.label3.Location = new System.Drawing.Point(203, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(70, 12);
            this.label3.TabIndex = 15;
            this.label3.Text = "水平缩进：";
            // 
            // cmbHorzAlign
            // 
            this.cmbHorzAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbHorzAlign.FormattingEnabled = true;
            this.cmbHorzAlign.Location = new System.Drawing.Point(111, 24);
            this.cmbHorzAlign.Name = "cmbHorzAlign";
            this.cmbHorzAlign.Size = new System.Drawing.Size(79, 20);
            this.cmbHorzAlign.TabIndex = 14;
            this.cmbHorzAlign.Tag = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.label2.Location = new System.Drawing.Point(14, 28);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 12);
            this.label2.TabIndex = 13;
            this.label2.Text = "水平对齐方式：";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.grpBasicProperty);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(3);
            this.panel1.Size = new System.Drawing.Size(425, 140);
            this.panel1.TabIndex = 4;
            // 
            // grpBasicProperty
            // 
            this.grpBasicProperty.Controls.Add(this.panel4);
            this.grpBasicProperty.Controls.Add(this.panel2);
            this.grpBasicProperty.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpBasicProperty.ForeColor = System.Drawing.SystemColors.ControlText;
            this.grpBasicProperty.Location = new System.Drawing.Point(3, 3);
            this.grpBasicProperty.Name = "grpBasicProperty";
            this.grpBasicProperty.Size = new System.Drawing.Size(419, 134);
            this.grpBasicProperty.TabIndex = 1;
            this.grpBasicProperty.TabStop = false;
            this.grpBasicProperty.Text = "基础属性";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnFormula);
            this.panel4.Controls.Add(this.chkTotal);
            this.panel4.Controls.Add(this.chkEmpty);
            this.panel4.Controls.Add(this.txtRowNum);
            this.panel4.Controls.Add(this.label1);
            this.panel4.Controls.Add(this.lblPerPageInfo);
            this.panel4.Controls.Add(this.txtPerPage);
            this.panel4.Controls.Add(this.chkPerPage);
            this.panel4.Controls.Add(this.lblPerPage);
            this.panel4.Controls.Add(this.txtFormula);
            this.panel4.Controls.Add(this.lblFormula);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(3, 45);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(413, 86);
            this.panel4.TabIndex = 1;
            // 
            // btnFormula
            // 
            this.btnFormula.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnFormula.Image = global::CaltaFen.ROL.Client.Query.Properties.Resources.formula_select;
            this.btnFormula.Location = new System.Drawing.Point(383, 6);
            this.btnFormula.Name = "btnFormula";
            this.btnFormula.Size = new System.Drawing.Size(23, 23);
            this.btnFormula.TabIndex = 58;
            this.btnFormula.UseVisualStyleBackColor = true;
            this.btnFormula.Click += new System.EventHandler(this.btnFormula_Click);
            // 
            // chkTotal
            // 
            this.chkTotal.AutoSize = true;
            this.chkTotal.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkTotal.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.chkTotal.Location = new System.Drawing.Point(179, 65);
            this.chkTotal.Name = "chkTotal";
            this.chkTotal.Size = new System.Drawing.Size(76, 16);
            this.chkTotal.TabIndex = 57;
            this.chkTotal.Text = "显示合计";
            this.chkTotal.UseVisualStyleBackColor = true;
            // 
            // chkEmpty
            // 
            this.chkEmpty.AutoSize = true;
            this.chkEmpty.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.chkEmpty.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.chkEmpty.Location = new System.Drawing.Point(83, 65);
            this.chkEmpty.Name = "chkEmpty";
            this.chkEmpty.Size = new System.Drawing.Size(76, 16);
            this.chkEmpty.TabIndex = 56;
            this.chkEmpty.Text = "显示空值";
            this.chkEmpty.UseVisualStyleBackColor = true;
            // 
            // txtRowNum
            // 
            this.txtRowNum.Location = new System.Drawing.Point(334, 37);
            this.txtRowNum.Name = "txtRowNum";
            this.txtRowNum.Size = new System.Drawing.Size(70, 21);
            this.txtRowNum.TabIndex = 55;
            this.txtRowNum.Text = "0";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.label1.Location = new System.Drawing.Point(263, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 12);
            this.label1.TabIndex = 54;
            this.label1.Text = "保留行数：";
            // 
            // lblPerPageInfo
            // 
            this.lblPerPageInfo.AutoSize = true;
            this.lblPerPageInfo.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblPerPageInfo.ForeColor = System.Drawing.Color.Red;
            this.lblPerPageInfo.Location = new System.Drawing.Point(177, 41);
            this.lblPerPageInfo.Name = "lblPerPageInfo";
            this.lblPerPageInfo.Size = new System.Drawing.Size(71, 12);
            this.lblPerPageInfo.TabIndex = 53;
            this.lblPerPageInfo.Text = "(每页行数)";
            // 
            // txtPerPage
            // 
            this.txtPerPage.Location = new System.Drawing.Point(106, 37);
            this.txtPerPage.Name = "txtPerPage";
            this.txtPerPage.ReadOnly = true;
            this.txtPerPage.Size = new System.Drawing.Size(70, 21);
            this.txtPerPage.TabIndex = 52;
            this.txtPerPage.Text = "20";
            // 
            // chkPerPage
            // 
            this.chkPerPage.AutoSize = true;
            this.chkPerPage.Checked = true;
            this.chkPerPage.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPerPage.Location = new System.Drawing.Point(83, 40);
            this.chkPerPage.Name = "chkPerPage";
            this.chkPerPage.Size = new System.Drawing.Size(15, 14);
            this.chkPerPage.TabIndex = 51;
            this.chkPerPage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.chkPerPage.UseVisualStyleBackColor = true;
            // 
            // lblPerPage
            // 
            this.lblPerPage.AutoSize = true;
            this.lblPerPage.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblPerPage.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.lblPerPage.Location = new System.Drawing.Point(9, 41);
            this.lblPerPage.Name = "lblPerPage";
            this.lblPerPage.Size = new System.Drawing.Size(70, 12);
            this.lblPerPage.TabIndex = 50;
            this.lblPerPage.Text = "显示分页：";
            // 
            // txtFormula
            // 
            this.txtFormula.Location = new System.Drawing.Point(56, 7);
            this.txtFormula.Name = "txtFormula";
            this.txtFormula.Size = new System.Drawing.Size(323, 21);
            this.txtFormula.TabIndex = 48;
            // 
            // lblFormula
            // 
            this.lblFormula.AutoSize = true;
            this.lblFormula.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblFormula.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.lblFormula.Location = new System.Drawing.Point(9, 11);
            this.lblFormula.Name = "lblFormula";
            this.lblFormula.Size = new System.Drawing.Size(44, 12);
            this.lblFormula.TabIndex = 47;
            this.lblFormula.Text = "条件：";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.lblTitle);
            this.panel2.Controls.Add(this.txtTitle);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 17);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(413, 28);
            this.panel2.TabIndex = 0;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTitle.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.lblTitle.Location = new System.Drawing.Point(9, 7);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(44, 12);
            this.lblTitle.TabIndex = 34;
            this.lblTitle.Text = "标题：";
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new System.Drawing.Point(55, 4);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(349, 21);
            this.txtTitle.TabIndex = 35;
            // 
            // BlockSettingCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(431, 430);
            this.Controls.Add(this.pnlProperty);
            this.Controls.Add(this.pnlButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "BlockSettingCtrl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.pnlButton.ResumeLayout(false);
            this.pnlProperty.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.grpCondition.ResumeLayout(false);
            this.grpCondition.PerformLayout();
            this.grpRelation.ResumeLayout(false);
            this.grpRelation.PerformLayout();
            this.grpAlignment.ResumeLayout(false);
            this.grpAlignment.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.grpBasicProperty.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel pnlButton;
        private System.Windows.Forms.Panel pnlProperty;
        private System.Windows.Forms.Button btnCancle;
        private System.Windows.Forms.Button btnSubmit;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox grpBasicProperty;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.GroupBox grpCondition;
        private System.Windows.Forms.TextBox txtAutoWrapLine;
        private System.Windows.Forms.CheckBox chkAutoWrapLine;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbDisplayType;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox grpRelation;
        private System.Windows.Forms.ComboBox cmbRelationBlock;
        private System.Windows.Forms.ComboBox cmbRelationType;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox grpAlignment;
        private System.Windows.Forms.TextBox txtHorzIndentation;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbHorzAlign;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.CheckBox chkTotal;
        private System.Windows.Forms.CheckBox chkEmpty;
        private System.Windows.Forms.TextBox txtRowNum;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblPerPageInfo;
        private System.Windows.Forms.TextBox txtPerPage;
        private System.Windows.Forms.CheckBox chkPerPage;
        private System.Windows.Forms.Label lblPerPage;
        private System.Windows.Forms.TextBox txtFormula;
        private System.Windows.Forms.Label lblFormula;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.Button btnRelation;
        private System.Windows.Forms.Button btnFormula;
    }
}
