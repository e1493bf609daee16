namespace CaltaFen.ROL.Client.FieldSelector
{
    partial class ChooseFieldFrm
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseFieldFrm));
            this.panel_top2 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.taskgroupBox = new System.Windows.Forms.GroupBox();
            this.comboBox_currentTask = new System.Windows.Forms.ComboBox();
            this.showgroupBox = new System.Windows.Forms.GroupBox();
            this.comboBox_showContent = new System.Windows.Forms.ComboBox();
            this.expressgroupBox = new System.Windows.Forms.GroupBox();
            this.comboBox_expressMode = new System.Windows.Forms.ComboBox();
            this.curfieldgroup = new System.Windows.Forms.GroupBox();
            this.textBox_currentField = new System.Windows.Forms.TextBox();
            this.panel_top2_right = new System.Windows.Forms.Panel();
            this.btngroup = new System.Windows.Forms.GroupBox();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.button_OK = new System.Windows.Forms.Button();
            this.panel_MainPanel = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel_rightInMain = new System.Windows.Forms.Panel();
            this.selfieldgroup = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.selectFieldGridView = new AxJQGridViewControl.AxJQGridView();
            this.panel_right_button = new System.Windows.Forms.Panel();
            this.button_addSomeField = new System.Windows.Forms.Button();
            this.button_deleteAllFields = new System.Windows.Forms.Button();
            this.button_moveUpField = new System.Windows.Forms.Button();
            this.button_deleteSomeField = new System.Windows.Forms.Button();
            this.button_moveDownField = new System.Windows.Forms.Button();
            this.button_formula = new System.Windows.Forms.Button();
            this.button1_addAllFields = new System.Windows.Forms.Button();
            this.panel_right_top = new System.Windows.Forms.Panel();
            this.panel_right_top_right = new System.Windows.Forms.Panel();
            this.textBox_fieldTitle = new System.Windows.Forms.TextBox();
            this.panel_right_top_left = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.fieldPage = new System.Windows.Forms.TabPage();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.FieldList = new System.Windows.Forms.ListView();
            this.fieldTree = new System.Windows.Forms.TreeView();
            this.GrouptabCon = new System.Windows.Forms.TabControl();
            this.panel_top2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.taskgroupBox.SuspendLayout();
            this.showgroupBox.SuspendLayout();
            this.expressgroupBox.SuspendLayout();
            this.curfieldgroup.SuspendLayout();
            this.panel_top2_right.SuspendLayout();
            this.btngroup.SuspendLayout();
            this.panel_MainPanel.SuspendLayout();
            this.panel_rightInMain.SuspendLayout();
            this.selfieldgroup.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.selectFieldGridView)).BeginInit();
            this.panel_right_button.SuspendLayout();
            this.panel_right_top.SuspendLayout();
            this.panel_right_top_right.SuspendLayout();
            this.panel_right_top_left.SuspendLayout();
            this.fieldPage.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.GrouptabCon.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_top2
            // 
            this.panel_top2.Controls.Add(this.flowLayoutPanel1);
            this.panel_top2.Controls.Add(this.panel_top2_right);
            this.panel_top2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_top2.Location = new System.Drawing.Point(0, 0);
            this.panel_top2.Name = "panel_top2";
            this.panel_top2.Size = new System.Drawing.Size(1227, 49);
            this.panel_top2.TabIndex = 8;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.taskgroupBox);
            this.flowLayoutPanel1.Controls.Add(this.showgroupBox);
            this.flowLayoutPanel1.Controls.Add(this.expressgroupBox);
            this.flowLayoutPanel1.Controls.Add(this.curfieldgroup);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1049, 49);
            this.flowLayoutPanel1.TabIndex = 5;
            // 
            // taskgroupBox
            // 
            this.taskgroupBox.Controls.Add(this.comboBox_currentTask);
            this.taskgroupBox.Location = new System.Drawing.Point(3, 3);
            this.taskgroupBox.Name = "taskgroupBox";
            this.taskgroupBox.Size = new System.Drawing.Size(182, 41);
            this.taskgroupBox.TabIndex = 6;
            this.taskgroupBox.TabStop = false;
            this.taskgroupBox.Text = "任务";
            // 
            // comboBox_currentTask
            // 
            this.comboBox_currentTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_currentTask.FormattingEnabled = true;
            this.comboBox_currentTask.Location = new System.Drawing.Point(5, 14);
            this.comboBox_currentTask.Name = "comboBox_currentTask";
            this.comboBox_currentTask.Size = new System.Drawing.Size(171, 20);
            this.comboBox_currentTask.TabIndex = 0;
            this.comboBox_currentTask.SelectedIndexChanged += new System.EventHandler(this.comboBox_currentTask_SelectedIndexChanged);
            // 
            // showgroupBox
            // 
            this.showgroupBox.Controls.Add(this.comboBox_showContent);
            this.showgroupBox.Location = new System.Drawing.Point(191, 3);
            this.showgroupBox.Name = "showgroupBox";
            this.showgroupBox.Size = new System.Drawing.Size(133, 41);
            this.showgroupBox.TabIndex = 5;
            this.showgroupBox.TabStop = false;
            this.showgroupBox.Text = "显示内容";
            // 
            // comboBox_showContent
            // 
            this.comboBox_showContent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_showContent.FormattingEnabled = true;
            this.comboBox_showContent.Location = new System.Drawing.Point(6, 15);
            this.comboBox_showContent.Name = "comboBox_showContent";
            this.comboBox_showContent.Size = new System.Drawing.Size(121, 20);
            this.comboBox_showContent.TabIndex = 0;
            this.comboBox_showContent.SelectedIndexChanged += new System.EventHandler(this.comboBox_showContent_SelectedIndexChanged);
            // 
            // expressgroupBox
            // 
            this.expressgroupBox.Controls.Add(this.comboBox_expressMode);
            this.expressgroupBox.Location = new System.Drawing.Point(330, 3);
            this.expressgroupBox.Name = "expressgroupBox";
            this.expressgroupBox.Size = new System.Drawing.Size(139, 41);
            this.expressgroupBox.TabIndex = 9;
            this.expressgroupBox.TabStop = false;
            this.expressgroupBox.Text = "表达方式";
            // 
            // comboBox_expressMode
            // 
            this.comboBox_expressMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_expressMode.FormattingEnabled = true;
            this.comboBox_expressMode.Location = new System.Drawing.Point(6, 15);
            this.comboBox_expressMode.Name = "comboBox_expressMode";
            this.comboBox_expressMode.Size = new System.Drawing.Size(121, 20);
            this.comboBox_expressMode.TabIndex = 0;
            this.comboBox_expressMode.SelectedIndexChanged += new System.EventHandler(this.comboBox_expressMode_SelectedIndexChanged);
            // 
            // curfieldgroup
            // 
            this.curfieldgroup.Controls.Add(this.textBox_currentField);
            this.curfieldgroup.Location = new System.Drawing.Point(475, 3);
            this.curfieldgroup.Name = "curfieldgroup";
            this.curfieldgroup.Padding = new System.Windows.Forms.Padding(3, 2, 3, 5);
            this.curfieldgroup.Size = new System.Drawing.Size(568, 41);
            this.curfieldgroup.TabIndex = 10;
            this.curfieldgroup.TabStop = false;
            this.curfieldgroup.Text = "当前指标";
            // 
            // textBox_currentField
            // 
            this.textBox_currentField.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_currentField.Location = new System.Drawing.Point(3, 16);
            this.textBox_currentField.Name = "textBox_currentField";
            this.textBox_currentField.ReadOnly = true;
            this.textBox_currentField.Size = new System.Drawing.Size(562, 21);
            this.textBox_currentField.TabIndex = 0;
            // 
            // panel_top2_right
            // 
            this.panel_top2_right.Controls.Add(this.btngroup);
            this.panel_top2_right.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_top2_right.Location = new System.Drawing.Point(1049, 0);
            this.panel_top2_right.Name = "panel_top2_right";
            this.panel_top2_right.Size = new System.Drawing.Size(178, 49);
            this.panel_top2_right.TabIndex = 4;
            // 
            // btngroup
            // 
            this.btngroup.Controls.Add(this.button_Cancel);
            this.btngroup.Controls.Add(this.button_OK);
            this.btngroup.Location = new System.Drawing.Point(6, 3);
            this.btngroup.Name = "btngroup";
            this.btngroup.Size = new System.Drawing.Size(163, 41);
            this.btngroup.TabIndex = 4;
            this.btngroup.TabStop = false;
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(82, 13);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 0;
            this.button_Cancel.Text = "取消(&C)";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // button_OK
            // 
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Location = new System.Drawing.Point(6, 13);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 0;
            this.button_OK.Text = "确定(&O)";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // panel_MainPanel
            // 
            this.panel_MainPanel.Controls.Add(this.GrouptabCon);
            this.panel_MainPanel.Controls.Add(this.splitter1);
            this.panel_MainPanel.Controls.Add(this.panel_rightInMain);
            this.panel_MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_MainPanel.Location = new System.Drawing.Point(0, 49);
            this.panel_MainPanel.Name = "panel_MainPanel";
            this.panel_MainPanel.Size = new System.Drawing.Size(1227, 654);
            this.panel_MainPanel.TabIndex = 9;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(946, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 654);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // panel_rightInMain
            // 
            this.panel_rightInMain.Controls.Add(this.selfieldgroup);
            this.panel_rightInMain.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel_rightInMain.Location = new System.Drawing.Point(949, 0);
            this.panel_rightInMain.Name = "panel_rightInMain";
            this.panel_rightInMain.Size = new System.Drawing.Size(278, 654);
            this.panel_rightInMain.TabIndex = 2;
            // 
            // selfieldgroup
            // 
            this.selfieldgroup.Controls.Add(this.panel3);
            this.selfieldgroup.Controls.Add(this.panel_right_button);
            this.selfieldgroup.Controls.Add(this.panel_right_top);
            this.selfieldgroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selfieldgroup.Location = new System.Drawing.Point(0, 0);
            this.selfieldgroup.Name = "selfieldgroup";
            this.selfieldgroup.Size = new System.Drawing.Size(278, 654);
            this.selfieldgroup.TabIndex = 6;
            this.selfieldgroup.TabStop = false;
            this.selfieldgroup.Text = "已选查询指标";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.selectFieldGridView);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(46, 40);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.panel3.Size = new System.Drawing.Size(229, 611);
            this.panel3.TabIndex = 9;
            // 
            // selectFieldGridView
            // 
            this.selectFieldGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectFieldGridView.Location = new System.Drawing.Point(3, 5);
            this.selectFieldGridView.Name = "selectFieldGridView";
            this.selectFieldGridView.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("selectFieldGridView.OcxState")));
            this.selectFieldGridView.Size = new System.Drawing.Size(223, 603);
            this.selectFieldGridView.TabIndex = 0;
            this.selectFieldGridView.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(this.selectFieldGridView_OnCellClick);
            this.selectFieldGridView.Leave += new System.EventHandler(this.selectFieldGridView_Leave);
            // 
            // panel_right_button
            // 
            this.panel_right_button.Controls.Add(this.button_addSomeField);
            this.panel_right_button.Controls.Add(this.button_deleteAllFields);
            this.panel_right_button.Controls.Add(this.button_moveUpField);
            this.panel_right_button.Controls.Add(this.button_deleteSomeField);
            this.panel_right_button.Controls.Add(this.button_moveDownField);
            this.panel_right_button.Controls.Add(this.button_formula);
            this.panel_right_button.Controls.Add(this.button1_addAllFields);
            this.panel_right_button.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_right_button.Location = new System.Drawing.Point(3, 40);
            this.panel_right_button.Name = "panel_right_button";
            this.panel_right_button.Size = new System.Drawing.Size(43, 611);
            this.panel_right_button.TabIndex = 10;
            // 
            // button_addSomeField
            // 
            this.button_addSomeField.Image = ((System.Drawing.Image)(resources.GetObject("button_addSomeField.Image")));
            this.button_addSomeField.Location = new System.Drawing.Point(7, 46);
            this.button_addSomeField.Name = "button_addSomeField";
            this.button_addSomeField.Size = new System.Drawing.Size(30, 30);
            this.button_addSomeField.TabIndex = 1;
            this.button_addSomeField.UseVisualStyleBackColor = true;
            this.button_addSomeField.Click += new System.EventHandler(this.button_addSomeField_Click);
            // 
            // button_deleteAllFields
            // 
            this.button_deleteAllFields.Image = ((System.Drawing.Image)(resources.GetObject("button_deleteAllFields.Image")));
            this.button_deleteAllFields.Location = new System.Drawing.Point(7, 170);
            this.button_deleteAllFields.Name = "button_deleteAllFields";
            this.button_deleteAllFields.Size = new System.Drawing.Size(30, 30);
            this.button_deleteAllFields.TabIndex = 10;
            this.button_deleteAllFields.UseVisualStyleBackColor = true;
            this.button_deleteAllFields.Click += new System.EventHandler(this.button_deleteAllFields_Click);
            // 
            // button_moveUpField
            // 
            this.button_moveUpField.Enabled = false;
            this.button_moveUpField.Image = ((System.Drawing.Image)(resources.GetObject("button_moveUpField.Image")));
            this.button_moveUpField.Location = new System.Drawing.Point(7, 225);
            this.button_moveUpField.Name = "button_moveUpField";
            this.button_moveUpField.Size = new System.Drawing.Size(30, 30);
            this.button_moveUpField.TabIndex = 5;
            this.button_moveUpField.UseVisualStyleBackColor = true;
            this.button_moveUpField.Click += new System.EventHandler(this.button_moveUpField_Click);
            // 
            // button_deleteSomeField
            // 
            this.button_deleteSomeField.Image = ((System.Drawing.Image)(resources.GetObject("button_deleteSomeField.Image")));
            this.button_deleteSomeField.Location = new System.Drawing.Point(7, 82);
            this.button_deleteSomeField.Name = "button_deleteSomeField";
            this.button_deleteSomeField.Size = new System.Drawing.Size(30, 30);
            this.button_deleteSomeField.TabIndex = 2;
            this.button_deleteSomeField.UseVisualStyleBackColor = true;
            this.button_deleteSomeField.Click += new System.EventHandler(this.button_deleteSomeField_Click);
            // 
            // button_moveDownField
            // 
            this.button_moveDownField.Enabled = false;
            this.button_moveDownField.Image = ((System.Drawing.Image)(resources.GetObject("button_moveDownField.Image")));
            this.button_moveDownField.Location = new System.Drawing.Point(7, 261);
            this.button_moveDownField.Name = "button_moveDownField";
            this.button_moveDownField.Size = new System.Drawing.Size(30, 30);
            this.button_moveDownField.TabIndex = 6;
            this.button_moveDownField.UseVisualStyleBackColor = true;
            this.button_moveDownField.Click += new System.EventHandler(this.button_moveDownField_Click);
            // 
            // button_formula
            // 
            this.button_formula.Enabled = false;
            this.button_formula.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button_formula.Image = ((System.Drawing.Image)(resources.GetObject("button_formula.Image")));
            this.button_formula.Location = new System.Drawing.Point(7, 316);
            this.button_formula.Name = "button_formula";
            this.button_formula.Size = new System.Drawing.Size(30, 30);
            this.button_formula.TabIndex = 7;
            this.button_formula.UseVisualStyleBackColor = true;
            this.button_formula.Click += new System.EventHandler(this.button_formula_Click);
            // 
            // button1_addAllFields
            // 
            this.button1_addAllFields.Image = ((System.Drawing.Image)(resources.GetObject("button1_addAllFields.Image")));
            this.button1_addAllFields.Location = new System.Drawing.Point(7, 134);
            this.button1_addAllFields.Name = "button1_addAllFields";
            this.button1_addAllFields.Size = new System.Drawing.Size(30, 30);
            this.button1_addAllFields.TabIndex = 3;
            this.button1_addAllFields.UseVisualStyleBackColor = true;
            this.button1_addAllFields.Click += new System.EventHandler(this.button1_addAllFields_Click);
            // 
            // panel_right_top
            // 
            this.panel_right_top.Controls.Add(this.panel_right_top_right);
            this.panel_right_top.Controls.Add(this.panel_right_top_left);
            this.panel_right_top.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel_right_top.Location = new System.Drawing.Point(3, 17);
            this.panel_right_top.Name = "panel_right_top";
            this.panel_right_top.Size = new System.Drawing.Size(272, 23);
            this.panel_right_top.TabIndex = 0;
            // 
            // panel_right_top_right
            // 
            this.panel_right_top_right.Controls.Add(this.textBox_fieldTitle);
            this.panel_right_top_right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_right_top_right.Location = new System.Drawing.Point(67, 0);
            this.panel_right_top_right.Name = "panel_right_top_right";
            this.panel_right_top_right.Size = new System.Drawing.Size(205, 23);
            this.panel_right_top_right.TabIndex = 0;
            // 
            // textBox_fieldTitle
            // 
            this.textBox_fieldTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_fieldTitle.Location = new System.Drawing.Point(0, 0);
            this.textBox_fieldTitle.Name = "textBox_fieldTitle";
            this.textBox_fieldTitle.ReadOnly = true;
            this.textBox_fieldTitle.Size = new System.Drawing.Size(205, 21);
            this.textBox_fieldTitle.TabIndex = 4;
            // 
            // panel_right_top_left
            // 
            this.panel_right_top_left.Controls.Add(this.label3);
            this.panel_right_top_left.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_right_top_left.Location = new System.Drawing.Point(0, 0);
            this.panel_right_top_left.Name = "panel_right_top_left";
            this.panel_right_top_left.Size = new System.Drawing.Size(67, 23);
            this.panel_right_top_left.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(1, 4);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 2;
            this.label3.Text = "指标标题：";
            // 
            // fieldPage
            // 
            this.fieldPage.Controls.Add(this.splitContainer1);
            this.fieldPage.Location = new System.Drawing.Point(4, 21);
            this.fieldPage.Name = "fieldPage";
            this.fieldPage.Size = new System.Drawing.Size(938, 629);
            this.fieldPage.TabIndex = 1;
            this.fieldPage.Text = "指标选择";
            this.fieldPage.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.fieldTree);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.FieldList);
            this.splitContainer1.Size = new System.Drawing.Size(938, 629);
            this.splitContainer1.SplitterDistance = 312;
            this.splitContainer1.TabIndex = 0;
            // 
            // FieldList
            // 
            this.FieldList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FieldList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.FieldList.Location = new System.Drawing.Point(0, 0);
            this.FieldList.Name = "FieldList";
            this.FieldList.Size = new System.Drawing.Size(622, 629);
            this.FieldList.TabIndex = 0;
            this.FieldList.UseCompatibleStateImageBehavior = false;
            this.FieldList.View = System.Windows.Forms.View.Details;
            this.FieldList.DoubleClick += new System.EventHandler(this.button_addSomeField_Click);
            this.FieldList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.FieldList_ColumnClick);
            // 
            // fieldTree
            // 
            this.fieldTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldTree.Location = new System.Drawing.Point(0, 0);
            this.fieldTree.Name = "fieldTree";
            this.fieldTree.Size = new System.Drawing.Size(312, 629);
            this.fieldTree.TabIndex = 0;
            this.fieldTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.fieldTree_AfterSelect);
            // 
            // GrouptabCon
            // 
            this.GrouptabCon.Controls.Add(this.fieldPage);
            this.GrouptabCon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GrouptabCon.Location = new System.Drawing.Point(0, 0);
            this.GrouptabCon.Name = "GrouptabCon";
            this.GrouptabCon.SelectedIndex = 0;
            this.GrouptabCon.Size = new System.Drawing.Size(946, 654);
            this.GrouptabCon.TabIndex = 3;
            this.GrouptabCon.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // ChooseFieldFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1227, 703);
            this.Controls.Add(this.panel_MainPanel);
            this.Controls.Add(this.panel_top2);
            this.DoubleBuffered = true;
            this.Name = "ChooseFieldFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "指标选择器";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.ChooseFromFormFrm_Load);
            this.Shown += new System.EventHandler(this.ChooseFromFormFrm_Shown);
            this.panel_top2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.taskgroupBox.ResumeLayout(false);
            this.showgroupBox.ResumeLayout(false);
            this.expressgroupBox.ResumeLayout(false);
            this.curfieldgroup.ResumeLayout(false);
            this.curfieldgroup.PerformLayout();
            this.panel_top2_right.ResumeLayout(false);
            this.btngroup.ResumeLayout(false);
            this.panel_MainPanel.ResumeLayout(false);
            this.panel_rightInMain.ResumeLayout(false);
            this.selfieldgroup.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.selectFieldGridView)).EndInit();
            this.panel_right_button.ResumeLayout(false);
            this.panel_right_top.ResumeLayout(false);
            this.panel_right_top_right.ResumeLayout(false);
            this.panel_right_top_right.PerformLayout();
            this.panel_right_top_left.ResumeLayout(false);
            this.panel_right_top_left.PerformLayout();
            this.fieldPage.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.GrouptabCon.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel_top2;
        private System.Windows.Forms.GroupBox btngroup;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Panel panel_top2_right;
        private System.Windows.Forms.Panel panel_MainPanel;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panel_rightInMain;
        private System.Windows.Forms.GroupBox selfieldgroup;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel_right_button;
        private System.Windows.Forms.Button button_addSomeField;
        private System.Windows.Forms.Button button_deleteAllFields;
        private System.Windows.Forms.Button button_moveUpField;
        private System.Windows.Forms.Button button_deleteSomeField;
        private System.Windows.Forms.Button button_moveDownField;
        private System.Windows.Forms.Button button_formula;
        private System.Windows.Forms.Button button1_addAllFields;
        private System.Windows.Forms.Panel panel_right_top;
        private System.Windows.Forms.Panel panel_right_top_right;
        private System.Windows.Forms.TextBox textBox_fieldTitle;
        private System.Windows.Forms.Panel panel_right_top_left;
        private System.Windows.Forms.Label label3;
        private AxJQGridViewControl.AxJQGridView selectFieldGridView;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.GroupBox taskgroupBox;
        private System.Windows.Forms.ComboBox comboBox_currentTask;
        private System.Windows.Forms.GroupBox showgroupBox;
        private System.Windows.Forms.ComboBox comboBox_showContent;
        private System.Windows.Forms.GroupBox expressgroupBox;
        private System.Windows.Forms.ComboBox comboBox_expressMode;
        private System.Windows.Forms.GroupBox curfieldgroup;
        private System.Windows.Forms.TextBox textBox_currentField;
        private System.Windows.Forms.TabControl GrouptabCon;
        private System.Windows.Forms.TabPage fieldPage;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView fieldTree;
        private System.Windows.Forms.ListView FieldList;
    }
}
