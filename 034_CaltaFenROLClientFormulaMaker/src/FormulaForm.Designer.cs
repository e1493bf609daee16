namespace CaltaFen.ROL.Client.FormulaMaker
{
    partial class FormulaForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase treeControlBase1 = new CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormulaForm));
            this.panel9 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.textBox_currentField = new System.Windows.Forms.TextBox();
            this.expressgroupBox = new System.Windows.Forms.GroupBox();
            this.comboBox_expressMode = new System.Windows.Forms.ComboBox();
            this.showgroupBox = new System.Windows.Forms.GroupBox();
            this.comboBox_showContent = new System.Windows.Forms.ComboBox();
            this.taskgroupBox = new System.Windows.Forms.GroupBox();
            this.comboBox_currentTask = new System.Windows.Forms.ComboBox();
            this.panel8 = new System.Windows.Forms.Panel();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.dataTimePanel = new System.Windows.Forms.Panel();
            this.TB_SQ = new System.Windows.Forms.NumericUpDown();
            this.TB_Year = new System.Windows.Forms.NumericUpDown();
            this.Bt_SQ = new System.Windows.Forms.Button();
            this.Year_bt = new System.Windows.Forms.Button();
            this.CB_Char = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.CB_Period = new System.Windows.Forms.CheckBox();
            this.CB_showEnum = new System.Windows.Forms.CheckBox();
            this.CB_Float = new System.Windows.Forms.CheckBox();
            this.CB_Col = new System.Windows.Forms.CheckBox();
            this.CB_Row = new System.Windows.Forms.CheckBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.BT_Check = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.TB_explain = new System.Windows.Forms.TextBox();
            this.panel14 = new System.Windows.Forms.Panel();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.radioButton_checkVerify = new System.Windows.Forms.RadioButton();
            this.radioButton_checkReasonable = new System.Windows.Forms.RadioButton();
            this.radioButton_checkLogic = new System.Windows.Forms.RadioButton();
            this.checkBox_autoRun = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.checkBox_balanceAjdust = new System.Windows.Forms.CheckBox();
            this.checkBox_calculate = new System.Windows.Forms.CheckBox();
            this.checkBox_verify = new System.Windows.Forms.CheckBox();
            this.panel15 = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.TB_Formula = new System.Windows.Forms.TextBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.BT_Canl = new System.Windows.Forms.Button();
            this.BT_Down = new System.Windows.Forms.Button();
            this.BT_UP = new System.Windows.Forms.Button();
            this.BT_OK = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.bottomsplit = new System.Windows.Forms.SplitContainer();
            this.b_mid_panel = new System.Windows.Forms.Panel();
            this.GrouptabCon = new System.Windows.Forms.TabControl();
            this.fieldPage = new System.Windows.Forms.TabPage();
            this.fieldList = new System.Windows.Forms.ListView();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel12 = new System.Windows.Forms.Panel();
            this.fieldTree = new System.Windows.Forms.TreeView();
            this.M_Rsplitter = new System.Windows.Forms.Splitter();
            this.b_right_panel = new System.Windows.Forms.Panel();
            this.enumTree = new System.Windows.Forms.TreeView();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.TV_FormulaTree = new CaltaFen.Library.UIClient.TreeControlEx.TreeControlEx();
            this.panel13 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.TB_Description = new System.Windows.Forms.TextBox();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel9.SuspendLayout();
            this.panel10.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.expressgroupBox.SuspendLayout();
            this.showgroupBox.SuspendLayout();
            this.taskgroupBox.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.dataTimePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TB_SQ)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TB_Year)).BeginInit();
            this.panel6.SuspendLayout();
            this.panel14.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panel15.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.bottomsplit.Panel1.SuspendLayout();
            this.bottomsplit.Panel2.SuspendLayout();
            this.bottomsplit.SuspendLayout();
            this.b_mid_panel.SuspendLayout();
            this.GrouptabCon.SuspendLayout();
            this.fieldPage.SuspendLayout();
            this.panel12.SuspendLayout();
            this.b_right_panel.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.panel10);
            this.panel9.Controls.Add(this.expressgroupBox);
            this.panel9.Controls.Add(this.showgroupBox);
            this.panel9.Controls.Add(this.taskgroupBox);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel9.Location = new System.Drawing.Point(0, 164);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(992, 50);
            this.panel9.TabIndex = 3;
            // 
            // panel10
            // 
            this.panel10.Controls.Add(this.groupBox6);
            this.panel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel10.Location = new System.Drawing.Point(454, 0);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(538, 50);
            this.panel10.TabIndex = 24;
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.textBox_currentField);
            this.groupBox6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox6.Location = new System.Drawing.Point(0, 0);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Padding = new System.Windows.Forms.Padding(3, 2, 3, 5);
            this.groupBox6.Size = new System.Drawing.Size(538, 50);
            this.groupBox6.TabIndex = 18;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "当前指标";
            // 
            // textBox_currentField
            // 
            this.textBox_currentField.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBox_currentField.Location = new System.Drawing.Point(3, 16);
            this.textBox_currentField.Name = "textBox_currentField";
            this.textBox_currentField.Size = new System.Drawing.Size(532, 21);
            this.textBox_currentField.TabIndex = 0;
            // 
            // expressgroupBox
            // 
            this.expressgroupBox.Controls.Add(this.comboBox_expressMode);
            this.expressgroupBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.expressgroupBox.Location = new System.Drawing.Point(321, 0);
            this.expressgroupBox.Name = "expressgroupBox";
            this.expressgroupBox.Size = new System.Drawing.Size(133, 50);
            this.expressgroupBox.TabIndex = 23;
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
            this.comboBox_expressMode.SelectedValueChanged += new System.EventHandler(this.comboBox_expressMode_SelectedIndexChanged);
            // 
            // showgroupBox
            // 
            this.showgroupBox.Controls.Add(this.comboBox_showContent);
            this.showgroupBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.showgroupBox.Location = new System.Drawing.Point(182, 0);
            this.showgroupBox.Name = "showgroupBox";
            this.showgroupBox.Size = new System.Drawing.Size(139, 50);
            this.showgroupBox.TabIndex = 22;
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
            // taskgroupBox
            // 
            this.taskgroupBox.Controls.Add(this.comboBox_currentTask);
            this.taskgroupBox.Dock = System.Windows.Forms.DockStyle.Left;
            this.taskgroupBox.Location = new System.Drawing.Point(0, 0);
            this.taskgroupBox.Name = "taskgroupBox";
            this.taskgroupBox.Size = new System.Drawing.Size(182, 50);
            this.taskgroupBox.TabIndex = 18;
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
            // panel8
            // 
            this.panel8.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel8.Location = new System.Drawing.Point(0, 154);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(992, 10);
            this.panel8.TabIndex = 3;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.dataTimePanel);
            this.groupBox4.Controls.Add(this.CB_Period);
            this.groupBox4.Controls.Add(this.CB_showEnum);
            this.groupBox4.Controls.Add(this.CB_Float);
            this.groupBox4.Controls.Add(this.CB_Col);
            this.groupBox4.Controls.Add(this.CB_Row);
            this.groupBox4.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox4.Location = new System.Drawing.Point(0, 112);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(992, 42);
            this.groupBox4.TabIndex = 2;
            this.groupBox4.TabStop = false;
            // 
            // dataTimePanel
            // 
            this.dataTimePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataTimePanel.Controls.Add(this.TB_SQ);
            this.dataTimePanel.Controls.Add(this.TB_Year);
            this.dataTimePanel.Controls.Add(this.Bt_SQ);
            this.dataTimePanel.Controls.Add(this.Year_bt);
            this.dataTimePanel.Controls.Add(this.CB_Char);
            this.dataTimePanel.Controls.Add(this.label4);
            this.dataTimePanel.Controls.Add(this.label3);
            this.dataTimePanel.Location = new System.Drawing.Point(670, 9);
            this.dataTimePanel.Name = "dataTimePanel";
            this.dataTimePanel.Size = new System.Drawing.Size(313, 30);
            this.dataTimePanel.TabIndex = 1;
            // 
            // TB_SQ
            // 
            this.TB_SQ.Location = new System.Drawing.Point(202, 5);
            this.TB_SQ.Name = "TB_SQ";
            this.TB_SQ.Size = new System.Drawing.Size(33, 21);
            this.TB_SQ.TabIndex = 7;
            // 
            // TB_Year
            // 
            this.TB_Year.Location = new System.Drawing.Point(66, 5);
            this.TB_Year.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.TB_Year.Name = "TB_Year";
            this.TB_Year.Size = new System.Drawing.Size(60, 21);
            this.TB_Year.TabIndex = 6;
            // 
            // Bt_SQ
            // 
            this.Bt_SQ.Location = new System.Drawing.Point(167, 4);
            this.Bt_SQ.Name = "Bt_SQ";
            this.Bt_SQ.Size = new System.Drawing.Size(29, 23);
            this.Bt_SQ.TabIndex = 5;
            this.Bt_SQ.UseVisualStyleBackColor = true;
            this.Bt_SQ.Click += new System.EventHandler(this.Bt_SQ_Click);
            // 
            // Year_bt
            // 
            this.Year_bt.Location = new System.Drawing.Point(37, 4);
            this.Year_bt.Name = "Year_bt";
            this.Year_bt.Size = new System.Drawing.Size(29, 23);
            this.Year_bt.TabIndex = 5;
            this.Year_bt.UseVisualStyleBackColor = true;
            this.Year_bt.Click += new System.EventHandler(this.button4_Click);
            // 
            // CB_Char
            // 
            this.CB_Char.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CB_Char.FormattingEnabled = true;
            this.CB_Char.Items.AddRange(new object[] {
            "年",
            "半年",
            "季",
            "月",
            "旬",
            "日",
            "周",
            "期",
            ""});
            this.CB_Char.Location = new System.Drawing.Point(241, 5);
            this.CB_Char.Name = "CB_Char";
            this.CB_Char.Size = new System.Drawing.Size(71, 20);
            this.CB_Char.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(132, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(29, 12);
            this.label4.TabIndex = 0;
            this.label4.Text = "时期";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 12);
            this.label3.TabIndex = 0;
            this.label3.Text = "年度";
            // 
            // CB_Period
            // 
            this.CB_Period.AutoSize = true;
            this.CB_Period.Location = new System.Drawing.Point(264, 15);
            this.CB_Period.Name = "CB_Period";
            this.CB_Period.Size = new System.Drawing.Size(108, 16);
            this.CB_Period.TabIndex = 0;
            this.CB_Period.Text = "显示时期选择项";
            this.CB_Period.UseVisualStyleBackColor = true;
            this.CB_Period.CheckedChanged += new System.EventHandler(this.CB_Period_CheckedChanged);
            // 
            // CB_showEnum
            // 
            this.CB_showEnum.AutoSize = true;
            this.CB_showEnum.Enabled = false;
            this.CB_showEnum.Location = new System.Drawing.Point(379, 15);
            this.CB_showEnum.Name = "CB_showEnum";
            this.CB_showEnum.Size = new System.Drawing.Size(96, 16);
            this.CB_showEnum.TabIndex = 0;
            this.CB_showEnum.Text = "显示枚举字典";
            this.CB_showEnum.UseVisualStyleBackColor = true;
            this.CB_showEnum.Visible = false;
            this.CB_showEnum.CheckedChanged += new System.EventHandler(this.checkBox4_CheckedChanged);
            // 
            // CB_Float
            // 
            this.CB_Float.AutoSize = true;
            this.CB_Float.Location = new System.Drawing.Point(149, 15);
            this.CB_Float.Name = "CB_Float";
            this.CB_Float.Size = new System.Drawing.Size(108, 16);
            this.CB_Float.TabIndex = 0;
            this.CB_Float.Text = "浮动行取合计数";
            this.CB_Float.UseVisualStyleBackColor = true;
            this.CB_Float.CheckedChanged += new System.EventHandler(this.CB_Float_CheckedChanged);
            // 
            // CB_Col
            // 
            this.CB_Col.AutoSize = true;
            this.CB_Col.Location = new System.Drawing.Point(82, 15);
            this.CB_Col.Name = "CB_Col";
            this.CB_Col.Size = new System.Drawing.Size(60, 16);
            this.CB_Col.TabIndex = 0;
            this.CB_Col.Text = "列通配";
            this.CB_Col.UseVisualStyleBackColor = true;
            this.CB_Col.CheckedChanged += new System.EventHandler(this.CB_Col_CheckedChanged);
            // 
            // CB_Row
            // 
            this.CB_Row.AutoSize = true;
            this.CB_Row.Location = new System.Drawing.Point(15, 15);
            this.CB_Row.Name = "CB_Row";
            this.CB_Row.Size = new System.Drawing.Size(60, 16);
            this.CB_Row.TabIndex = 0;
            this.CB_Row.Text = "行通配";
            this.CB_Row.UseVisualStyleBackColor = true;
            this.CB_Row.CheckedChanged += new System.EventHandler(this.CB_Row_CheckedChanged);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.BT_Check);
            this.panel6.Controls.Add(this.label2);
            this.panel6.Controls.Add(this.TB_explain);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel6.Location = new System.Drawing.Point(0, 82);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(992, 30);
            this.panel6.TabIndex = 0;
            // 
            // BT_Check
            // 
            this.BT_Check.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.BT_Check.Location = new System.Drawing.Point(902, 3);
            this.BT_Check.Name = "BT_Check";
            this.BT_Check.Size = new System.Drawing.Size(80, 23);
            this.BT_Check.TabIndex = 0;
            this.BT_Check.Text = "正确性检查";
            this.BT_Check.UseVisualStyleBackColor = true;
            this.BT_Check.Click += new System.EventHandler(this.BT_Check_Click);
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "公式说明";
            // 
            // TB_explain
            // 
            this.TB_explain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TB_explain.Location = new System.Drawing.Point(67, 4);
            this.TB_explain.Multiline = true;
            this.TB_explain.Name = "TB_explain";
            this.TB_explain.Size = new System.Drawing.Size(782, 21);
            this.TB_explain.TabIndex = 1;
            this.TB_explain.Click += new System.EventHandler(this.TB_explain_Click);
            this.TB_explain.TextChanged += new System.EventHandler(this.TB_explain_TextChanged);
            this.TB_explain.Enter += new System.EventHandler(this.TB_explain_Enter);
            this.TB_explain.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TB_explain_KeyUp);
            // 
            // panel14
            // 
            this.panel14.Controls.Add(this.groupBox5);
            this.panel14.Controls.Add(this.checkBox_autoRun);
            this.panel14.Controls.Add(this.groupBox3);
            this.panel14.Controls.Add(this.panel15);
            this.panel14.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel14.Location = new System.Drawing.Point(0, 52);
            this.panel14.Name = "panel14";
            this.panel14.Size = new System.Drawing.Size(992, 30);
            this.panel14.TabIndex = 2;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.radioButton_checkVerify);
            this.groupBox5.Controls.Add(this.radioButton_checkReasonable);
            this.groupBox5.Controls.Add(this.radioButton_checkLogic);
            this.groupBox5.Location = new System.Drawing.Point(342, 1);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(272, 28);
            this.groupBox5.TabIndex = 6;
            this.groupBox5.TabStop = false;
            // 
            // radioButton_checkVerify
            // 
            this.radioButton_checkVerify.AutoSize = true;
            this.radioButton_checkVerify.Location = new System.Drawing.Point(181, 7);
            this.radioButton_checkVerify.Name = "radioButton_checkVerify";
            this.radioButton_checkVerify.Size = new System.Drawing.Size(83, 16);
            this.radioButton_checkVerify.TabIndex = 2;
            this.radioButton_checkVerify.TabStop = true;
            this.radioButton_checkVerify.Text = "核实性审核";
            this.radioButton_checkVerify.UseVisualStyleBackColor = true;
            this.radioButton_checkVerify.Click += new System.EventHandler(this.radioButton_checkVerify_Click);
            // 
            // radioButton_checkReasonable
            // 
            this.radioButton_checkReasonable.AutoSize = true;
            this.radioButton_checkReasonable.Location = new System.Drawing.Point(92, 7);
            this.radioButton_checkReasonable.Name = "radioButton_checkReasonable";
            this.radioButton_checkReasonable.Size = new System.Drawing.Size(83, 16);
            this.radioButton_checkReasonable.TabIndex = 1;
            this.radioButton_checkReasonable.TabStop = true;
            this.radioButton_checkReasonable.Text = "合理性审核";
            this.radioButton_checkReasonable.UseVisualStyleBackColor = true;
            this.radioButton_checkReasonable.Click += new System.EventHandler(this.radioButton_checkReasonable_Click);
            // 
            // radioButton_checkLogic
            // 
            this.radioButton_checkLogic.AutoSize = true;
            this.radioButton_checkLogic.Location = new System.Drawing.Point(3, 7);
            this.radioButton_checkLogic.Name = "radioButton_checkLogic";
            this.radioButton_checkLogic.Size = new System.Drawing.Size(83, 16);
            this.radioButton_checkLogic.TabIndex = 0;
            this.radioButton_checkLogic.TabStop = true;
            this.radioButton_checkLogic.Text = "逻辑性审核";
            this.radioButton_checkLogic.UseVisualStyleBackColor = true;
            this.radioButton_checkLogic.Click += new System.EventHandler(this.radioButton_checkLogic_Click);
            // 
            // checkBox_autoRun
            // 
            this.checkBox_autoRun.AutoSize = true;
            this.checkBox_autoRun.Location = new System.Drawing.Point(263, 8);
            this.checkBox_autoRun.Name = "checkBox_autoRun";
            this.checkBox_autoRun.Size = new System.Drawing.Size(72, 16);
            this.checkBox_autoRun.TabIndex = 5;
            this.checkBox_autoRun.Text = "自动执行";
            this.checkBox_autoRun.UseVisualStyleBackColor = true;
            this.checkBox_autoRun.Click += new System.EventHandler(this.checkBox_autoRun_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.checkBox_balanceAjdust);
            this.groupBox3.Controls.Add(this.checkBox_calculate);
            this.groupBox3.Controls.Add(this.checkBox_verify);
            this.groupBox3.Location = new System.Drawing.Point(71, 1);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(188, 28);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            // 
            // checkBox_balanceAjdust
            // 
            this.checkBox_balanceAjdust.AutoSize = true;
            this.checkBox_balanceAjdust.Location = new System.Drawing.Point(111, 8);
            this.checkBox_balanceAjdust.Name = "checkBox_balanceAjdust";
            this.checkBox_balanceAjdust.Size = new System.Drawing.Size(72, 16);
            this.checkBox_balanceAjdust.TabIndex = 2;
            this.checkBox_balanceAjdust.Text = "平衡调整";
            this.checkBox_balanceAjdust.UseVisualStyleBackColor = true;
            this.checkBox_balanceAjdust.Click += new System.EventHandler(this.checkBox_balanceAjdust_Click);
            // 
            // checkBox_calculate
            // 
            this.checkBox_calculate.AutoSize = true;
            this.checkBox_calculate.Location = new System.Drawing.Point(58, 8);
            this.checkBox_calculate.Name = "checkBox_calculate";
            this.checkBox_calculate.Size = new System.Drawing.Size(48, 16);
            this.checkBox_calculate.TabIndex = 1;
            this.checkBox_calculate.Text = "运算";
            this.checkBox_calculate.UseVisualStyleBackColor = true;
            this.checkBox_calculate.Click += new System.EventHandler(this.checkBox_calculate_Click);
            // 
            // checkBox_verify
            // 
            this.checkBox_verify.AutoSize = true;
            this.checkBox_verify.Location = new System.Drawing.Point(6, 8);
            this.checkBox_verify.Name = "checkBox_verify";
            this.checkBox_verify.Size = new System.Drawing.Size(48, 16);
            this.checkBox_verify.TabIndex = 0;
            this.checkBox_verify.Text = "审核";
            this.checkBox_verify.UseVisualStyleBackColor = true;
            this.checkBox_verify.Click += new System.EventHandler(this.checkBox_verify_Click);
            // 
            // panel15
            // 
            this.panel15.Controls.Add(this.label5);
            this.panel15.Location = new System.Drawing.Point(0, 3);
            this.panel15.Name = "panel15";
            this.panel15.Size = new System.Drawing.Size(68, 24);
            this.panel15.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(13, 6);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(53, 12);
            this.label5.TabIndex = 3;
            this.label5.Text = "使用范围";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(992, 52);
            this.panel1.TabIndex = 0;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.TB_Formula);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel4.Location = new System.Drawing.Point(68, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(781, 52);
            this.panel4.TabIndex = 4;
            // 
            // TB_Formula
            // 
            this.TB_Formula.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.TB_Formula.Location = new System.Drawing.Point(0, 9);
            this.TB_Formula.Multiline = true;
            this.TB_Formula.Name = "TB_Formula";
            this.TB_Formula.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TB_Formula.Size = new System.Drawing.Size(781, 43);
            this.TB_Formula.TabIndex = 0;
            this.TB_Formula.Click += new System.EventHandler(this.TB_Formula_Click);
            this.TB_Formula.TextChanged += new System.EventHandler(this.TB_Formula_TextChanged);
            this.TB_Formula.Enter += new System.EventHandler(this.TB_Formula_Enter);
            this.TB_Formula.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TB_Formula_KeyUp);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.BT_Canl);
            this.panel3.Controls.Add(this.BT_Down);
            this.panel3.Controls.Add(this.BT_UP);
            this.panel3.Controls.Add(this.BT_OK);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel3.Location = new System.Drawing.Point(849, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(143, 52);
            this.panel3.TabIndex = 3;
            // 
            // BT_Canl
            // 
            this.BT_Canl.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.BT_Canl.Location = new System.Drawing.Point(53, 29);
            this.BT_Canl.Name = "BT_Canl";
            this.BT_Canl.Size = new System.Drawing.Size(80, 23);
            this.BT_Canl.TabIndex = 1;
            this.BT_Canl.Text = "取消";
            this.BT_Canl.UseVisualStyleBackColor = true;
            this.BT_Canl.Click += new System.EventHandler(this.button2_Click);
            // 
            // BT_Down
            // 
            this.BT_Down.Location = new System.Drawing.Point(4, 32);
            this.BT_Down.Name = "BT_Down";
            this.BT_Down.Size = new System.Drawing.Size(30, 20);
            this.BT_Down.TabIndex = 2;
            this.BT_Down.Text = "↓";
            this.BT_Down.UseVisualStyleBackColor = true;
            this.BT_Down.Visible = false;
            this.BT_Down.Click += new System.EventHandler(this.BT_Down_Click);
            // 
            // BT_UP
            // 
            this.BT_UP.Location = new System.Drawing.Point(4, 10);
            this.BT_UP.Name = "BT_UP";
            this.BT_UP.Size = new System.Drawing.Size(30, 20);
            this.BT_UP.TabIndex = 2;
            this.BT_UP.Text = "↑";
            this.BT_UP.UseVisualStyleBackColor = true;
            this.BT_UP.Visible = false;
            this.BT_UP.Click += new System.EventHandler(this.BT_UP_Click);
            // 
            // BT_OK
            // 
            this.BT_OK.Location = new System.Drawing.Point(53, 5);
            this.BT_OK.Name = "BT_OK";
            this.BT_OK.Size = new System.Drawing.Size(80, 23);
            this.BT_OK.TabIndex = 0;
            this.BT_OK.Text = "确定";
            this.BT_OK.UseVisualStyleBackColor = true;
            this.BT_OK.Click += new System.EventHandler(this.button1_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(68, 52);
            this.panel2.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "当前公式";
            // 
            // bottomsplit
            // 
            this.bottomsplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bottomsplit.Location = new System.Drawing.Point(0, 224);
            this.bottomsplit.Name = "bottomsplit";
            // 
            // bottomsplit.Panel1
            // 
            this.bottomsplit.Panel1.Controls.Add(this.b_mid_panel);
            this.bottomsplit.Panel1.Controls.Add(this.M_Rsplitter);
            this.bottomsplit.Panel1.Controls.Add(this.b_right_panel);
            // 
            // bottomsplit.Panel2
            // 
            this.bottomsplit.Panel2.Controls.Add(this.groupBox2);
            this.bottomsplit.Panel2.Controls.Add(this.panel13);
            this.bottomsplit.Panel2.Controls.Add(this.groupBox1);
            this.bottomsplit.Size = new System.Drawing.Size(992, 349);
            this.bottomsplit.SplitterDistance = 728;
            this.bottomsplit.TabIndex = 1;
            // 
            // b_mid_panel
            // 
            this.b_mid_panel.Controls.Add(this.GrouptabCon);
            this.b_mid_panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.b_mid_panel.Location = new System.Drawing.Point(0, 0);
            this.b_mid_panel.Name = "b_mid_panel";
            this.b_mid_panel.Size = new System.Drawing.Size(479, 349);
            this.b_mid_panel.TabIndex = 4;
            // 
            // GrouptabCon
            // 
            this.GrouptabCon.Controls.Add(this.fieldPage);
            this.GrouptabCon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GrouptabCon.ItemSize = new System.Drawing.Size(60, 20);
            this.GrouptabCon.Location = new System.Drawing.Point(0, 0);
            this.GrouptabCon.Name = "GrouptabCon";
            this.GrouptabCon.SelectedIndex = 0;
            this.GrouptabCon.Size = new System.Drawing.Size(479, 349);
            this.GrouptabCon.TabIndex = 6;
            this.GrouptabCon.SelectedIndexChanged += new System.EventHandler(this.GrouptabCon_SelectedIndexChanged);
            this.GrouptabCon.SizeChanged += new System.EventHandler(this.GrouptabCon_SizeChanged);
            this.GrouptabCon.Click += new System.EventHandler(this.GrouptabCon_Click);
            this.GrouptabCon.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GrouptabCon_KeyDown);
            // 
            // fieldPage
            // 
            this.fieldPage.Controls.Add(this.fieldList);
            this.fieldPage.Controls.Add(this.splitter1);
            this.fieldPage.Controls.Add(this.panel12);
            this.fieldPage.Location = new System.Drawing.Point(4, 24);
            this.fieldPage.Name = "fieldPage";
            this.fieldPage.Padding = new System.Windows.Forms.Padding(3);
            this.fieldPage.Size = new System.Drawing.Size(471, 321);
            this.fieldPage.TabIndex = 1;
            this.fieldPage.Text = "指标选择";
            this.fieldPage.UseVisualStyleBackColor = true;
            // 
            // fieldList
            // 
            this.fieldList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.fieldList.Location = new System.Drawing.Point(236, 3);
            this.fieldList.MultiSelect = false;
            this.fieldList.Name = "fieldList";
            this.fieldList.Size = new System.Drawing.Size(232, 315);
            this.fieldList.TabIndex = 2;
            this.fieldList.UseCompatibleStateImageBehavior = false;
            this.fieldList.View = System.Windows.Forms.View.Details;
            this.fieldList.Click += new System.EventHandler(this.fieldList_Click);
            this.fieldList.DoubleClick += new System.EventHandler(this.fieldList_DoubleClick);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(233, 3);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 315);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // panel12
            // 
            this.panel12.Controls.Add(this.fieldTree);
            this.panel12.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel12.Location = new System.Drawing.Point(3, 3);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(230, 315);
            this.panel12.TabIndex = 0;
            // 
            // fieldTree
            // 
            this.fieldTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldTree.Location = new System.Drawing.Point(0, 0);
            this.fieldTree.Name = "fieldTree";
            this.fieldTree.Size = new System.Drawing.Size(230, 315);
            this.fieldTree.TabIndex = 0;
            this.fieldTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.fieldTree_BeforeExpand);
            this.fieldTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.fieldTree_AfterSelect);
            // 
            // M_Rsplitter
            // 
            this.M_Rsplitter.Dock = System.Windows.Forms.DockStyle.Right;
            this.M_Rsplitter.Location = new System.Drawing.Point(479, 0);
            this.M_Rsplitter.Name = "M_Rsplitter";
            this.M_Rsplitter.Size = new System.Drawing.Size(3, 349);
            this.M_Rsplitter.TabIndex = 3;
            this.M_Rsplitter.TabStop = false;
            // 
            // b_right_panel
            // 
            this.b_right_panel.BackColor = System.Drawing.SystemColors.Control;
            this.b_right_panel.Controls.Add(this.enumTree);
            this.b_right_panel.Dock = System.Windows.Forms.DockStyle.Right;
            this.b_right_panel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.b_right_panel.Location = new System.Drawing.Point(482, 0);
            this.b_right_panel.Name = "b_right_panel";
            this.b_right_panel.Size = new System.Drawing.Size(246, 349);
            this.b_right_panel.TabIndex = 2;
            // 
            // enumTree
            // 
            this.enumTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.enumTree.ItemHeight = 20;
            this.enumTree.Location = new System.Drawing.Point(0, 0);
            this.enumTree.Name = "enumTree";
            this.enumTree.Size = new System.Drawing.Size(246, 349);
            this.enumTree.TabIndex = 0;
            this.enumTree.DoubleClick += new System.EventHandler(this.enumTree_DoubleClick);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.TV_FormulaTree);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(260, 159);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "待选公式";
            // 
            // TV_FormulaTree
            // 
            ((System.Windows.Forms.Control)this.TV_FormulaTree).Dock = System.Windows.Forms.DockStyle.Fill;
            this.TV_FormulaTree.FilterIndex = -1;
            this.TV_FormulaTree.FilterListSelectionMode = System.Windows.Forms.SelectionMode.One;
            this.TV_FormulaTree.FilterResultHeight = 250;
            this.TV_FormulaTree.FilterSelectedIndex = -1;
            this.TV_FormulaTree.IsAllTreeViewLoaded = false;
            this.TV_FormulaTree.IsShowReusltColor = true;
            this.TV_FormulaTree.IsStaticTree = false;
            this.TV_FormulaTree.IsUploadTree = false;
            this.TV_FormulaTree.LastFilterString = "";
            ((System.Windows.Forms.Control)this.TV_FormulaTree).Location = new System.Drawing.Point(3, 17);
            this.TV_FormulaTree.MouseClicks = 0;
            ((System.Windows.Forms.Control)this.TV_FormulaTree).Name = "TV_FormulaTree";
            this.TV_FormulaTree.NodeFullPath = null;
            this.TV_FormulaTree.OnFilterTreeNodes = null;
            this.TV_FormulaTree.OnGetAllRoots = null;
            this.TV_FormulaTree.OnGetChildNodes = null;
            this.TV_FormulaTree.OnGetExpandNodes = null;
            this.TV_FormulaTree.OnGetFilterNodePath = null;
            ((System.Windows.Forms.Control)this.TV_FormulaTree).Size = new System.Drawing.Size(254, 139);
            ((System.Windows.Forms.Control)this.TV_FormulaTree).TabIndex = 0;
            treeControlBase1.CurrentLoadType = default(CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase.LoadType);
            treeNode1.Name = "";
            treeNode1.Text = "";
            treeControlBase1.CurrentSearchNode = treeNode1;
            treeControlBase1.DefaultPathString = "";
            treeControlBase1.EntityTreeNodes = null;
            treeControlBase1.GenerateSize = 0;
            treeControlBase1.IsLoadedAllNodes = false;
            treeControlBase1.IsLoadFromEntitySelect = false;
            treeControlBase1.IsSearched = false;
            treeControlBase1.OnFilterTreeNodes = null;
            treeControlBase1.OnGetAllRoots = null;
            treeControlBase1.OnGetChildNodes = null;
            treeControlBase1.OnGetExpandNodes = null;
            treeControlBase1.OnGetFilterNodePath = null;
            treeControlBase1.SearchResultColor = System.Drawing.Color.Yellow;
            treeControlBase1.SearchTexts = null;
            this.TV_FormulaTree.TreeControlBase = treeControlBase1;
            this.TV_FormulaTree.TreeViewNodeMouseDoubleClick += new CaltaFen.Library.UIClient.TreeControlEx.DelegateOnTreeViewNodeMouseDoubleClick(this.TV_FormulaTree_TreeViewNodeMouseDoubleClick);
            this.TV_FormulaTree.TreeViewAfterSelect += new CaltaFen.Library.UIClient.TreeControlEx.DelegateOnTreeViewAfterSelect(this.TV_FormulaTree_TreeViewAfterSelect);
            ((System.Windows.Forms.Control)this.TV_FormulaTree).DoubleClick += new System.EventHandler(this.TV_FormulaTree_DoubleClick);
            // 
            // panel13
            // 
            this.panel13.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel13.Location = new System.Drawing.Point(0, 159);
            this.panel13.Name = "panel13";
            this.panel13.Size = new System.Drawing.Size(260, 10);
            this.panel13.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.TB_Description);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox1.Location = new System.Drawing.Point(0, 169);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(260, 180);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "公式描述";
            // 
            // TB_Description
            // 
            this.TB_Description.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TB_Description.Location = new System.Drawing.Point(3, 17);
            this.TB_Description.Multiline = true;
            this.TB_Description.Name = "TB_Description";
            this.TB_Description.Size = new System.Drawing.Size(254, 160);
            this.TB_Description.TabIndex = 0;
            // 
            // panel11
            // 
            this.panel11.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel11.Location = new System.Drawing.Point(0, 214);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(992, 10);
            this.panel11.TabIndex = 2;
            // 
            // FormulaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(992, 573);
            this.Controls.Add(this.bottomsplit);
            this.Controls.Add(this.panel11);
            this.Controls.Add(this.panel9);
            this.Controls.Add(this.panel8);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel14);
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormulaForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "公式生成器";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormulaForm_FormClosed);
            this.Load += new System.EventHandler(this.FormulaForm_Load);
            this.panel9.ResumeLayout(false);
            this.panel10.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.expressgroupBox.ResumeLayout(false);
            this.showgroupBox.ResumeLayout(false);
            this.taskgroupBox.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.dataTimePanel.ResumeLayout(false);
            this.dataTimePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TB_SQ)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TB_Year)).EndInit();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.panel14.ResumeLayout(false);
            this.panel14.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.panel15.ResumeLayout(false);
            this.panel15.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.bottomsplit.Panel1.ResumeLayout(false);
            this.bottomsplit.Panel2.ResumeLayout(false);
            this.bottomsplit.ResumeLayout(false);
            this.b_mid_panel.ResumeLayout(false);
            this.GrouptabCon.ResumeLayout(false);
            this.fieldPage.ResumeLayout(false);
            this.panel12.ResumeLayout(false);
            this.b_right_panel.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer bottomsplit;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox TB_Description;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.TextBox TB_Formula;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button BT_Canl;
        private System.Windows.Forms.Button BT_OK;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Panel dataTimePanel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox CB_Period;
        private System.Windows.Forms.CheckBox CB_showEnum;
        private System.Windows.Forms.CheckBox CB_Float;
        private System.Windows.Forms.CheckBox CB_Col;
        private System.Windows.Forms.CheckBox CB_Row;
        private System.Windows.Forms.ComboBox CB_Char;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel b_right_panel;
        private System.Windows.Forms.Panel b_mid_panel;
        private System.Windows.Forms.Splitter M_Rsplitter;
        private System.Windows.Forms.TreeView enumTree;
        private System.Windows.Forms.TabControl GrouptabCon;
        private System.Windows.Forms.TabPage fieldPage;
        private System.Windows.Forms.ListView fieldList;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.TreeView fieldTree;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.GroupBox taskgroupBox;
        private System.Windows.Forms.ComboBox comboBox_currentTask;
        private System.Windows.Forms.GroupBox expressgroupBox;
        private System.Windows.Forms.ComboBox comboBox_expressMode;
        private System.Windows.Forms.GroupBox showgroupBox;
        private System.Windows.Forms.ComboBox comboBox_showContent;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.TextBox textBox_currentField;
        private System.Windows.Forms.Button Year_bt;
        private System.Windows.Forms.Button Bt_SQ;
        private System.Windows.Forms.NumericUpDown TB_Year;
        private System.Windows.Forms.NumericUpDown TB_SQ;
        private System.Windows.Forms.Button BT_UP;
        private System.Windows.Forms.Button BT_Down;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.Panel panel6;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TB_explain;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton radioButton_checkVerify;
        private System.Windows.Forms.RadioButton radioButton_checkReasonable;
        private System.Windows.Forms.RadioButton radioButton_checkLogic;
        private System.Windows.Forms.CheckBox checkBox_autoRun;
        private System.Windows.Forms.CheckBox checkBox_balanceAjdust;
        private System.Windows.Forms.CheckBox checkBox_calculate;
        private System.Windows.Forms.CheckBox checkBox_verify;
        private System.Windows.Forms.Panel panel15;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button BT_Check;
        private System.Windows.Forms.GroupBox groupBox3;
        private CaltaFen.Library.UIClient.TreeControlEx.TreeControlEx TV_FormulaTree;
    }
}
