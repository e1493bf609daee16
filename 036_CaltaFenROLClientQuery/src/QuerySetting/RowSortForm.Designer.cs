namespace CaltaFen.ROL.Client.Query.QuerySetting
{
    partial class RowSortForm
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
            this.components = new System.ComponentModel.Container();
            this.groupBoxRow = new System.Windows.Forms.GroupBox();
            this.comboBoxRowFormate = new System.Windows.Forms.ComboBox();
            this.comboBoxRowName = new System.Windows.Forms.ComboBox();
            this.checkBoxRowSet = new System.Windows.Forms.CheckBox();
            this.checkBoxContainRow = new System.Windows.Forms.CheckBox();
            this.textBoxRowInterval = new System.Windows.Forms.TextBox();
            this.textBoxRowStart = new System.Windows.Forms.TextBox();
            this.textBoxRowPosition = new System.Windows.Forms.TextBox();
            this.labelRowFormat = new System.Windows.Forms.Label();
            this.labelRowInterval = new System.Windows.Forms.Label();
            this.labelRowStart = new System.Windows.Forms.Label();
            this.labelRowPosition = new System.Windows.Forms.Label();
            this.labelRowName = new System.Windows.Forms.Label();
            this.groupBoxColumn = new System.Windows.Forms.GroupBox();
            this.comboBoxColumnFormate = new System.Windows.Forms.ComboBox();
            this.comboBoxColumnName = new System.Windows.Forms.ComboBox();
            this.checkBoxColumnSet = new System.Windows.Forms.CheckBox();
            this.checkBoxContainColumn = new System.Windows.Forms.CheckBox();
            this.textBoxColumnInterval = new System.Windows.Forms.TextBox();
            this.textBoxColumnStart = new System.Windows.Forms.TextBox();
            this.textBoxColumnPosition = new System.Windows.Forms.TextBox();
            this.labelColumnFormate = new System.Windows.Forms.Label();
            this.labelColumnInterval = new System.Windows.Forms.Label();
            this.labelColumnStart = new System.Windows.Forms.Label();
            this.labelColumnPosition = new System.Windows.Forms.Label();
            this.labelColumnName = new System.Windows.Forms.Label();
            this.groupBoxSort = new System.Windows.Forms.GroupBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.textBoxSortSet = new System.Windows.Forms.TextBox();
            this.textBoxSortName = new System.Windows.Forms.TextBox();
            this.groupBoxSortSub = new System.Windows.Forms.GroupBox();
            this.radioButtonMode3 = new System.Windows.Forms.RadioButton();
            this.radioButtonMode2 = new System.Windows.Forms.RadioButton();
            this.radioButtonMode1 = new System.Windows.Forms.RadioButton();
            this.checkBoxSortUsingSet = new System.Windows.Forms.CheckBox();
            this.labelSortSet = new System.Windows.Forms.Label();
            this.labelSortMode = new System.Windows.Forms.Label();
            this.labelSortName = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBoxRow.SuspendLayout();
            this.groupBoxColumn.SuspendLayout();
            this.groupBoxSort.SuspendLayout();
            this.groupBoxSortSub.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxRow
            // 
            this.groupBoxRow.Controls.Add(this.comboBoxRowFormate);
            this.groupBoxRow.Controls.Add(this.comboBoxRowName);
            this.groupBoxRow.Controls.Add(this.checkBoxRowSet);
            this.groupBoxRow.Controls.Add(this.checkBoxContainRow);
            this.groupBoxRow.Controls.Add(this.textBoxRowInterval);
            this.groupBoxRow.Controls.Add(this.textBoxRowStart);
            this.groupBoxRow.Controls.Add(this.textBoxRowPosition);
            this.groupBoxRow.Controls.Add(this.labelRowFormat);
            this.groupBoxRow.Controls.Add(this.labelRowInterval);
            this.groupBoxRow.Controls.Add(this.labelRowStart);
            this.groupBoxRow.Controls.Add(this.labelRowPosition);
            this.groupBoxRow.Controls.Add(this.labelRowName);
            this.groupBoxRow.Location = new System.Drawing.Point(12, 12);
            this.groupBoxRow.Name = "groupBoxRow";
            this.groupBoxRow.Size = new System.Drawing.Size(420, 128);
            this.groupBoxRow.TabIndex = 0;
            this.groupBoxRow.TabStop = false;
            this.groupBoxRow.Text = "行次设置";
            // 
            // comboBoxRowFormate
            // 
            this.comboBoxRowFormate.DropDownHeight = 1;
            this.comboBoxRowFormate.FormattingEnabled = true;
            this.comboBoxRowFormate.IntegralHeight = false;
            this.comboBoxRowFormate.Location = new System.Drawing.Point(73, 79);
            this.comboBoxRowFormate.Name = "comboBoxRowFormate";
            this.comboBoxRowFormate.Size = new System.Drawing.Size(114, 20);
            this.comboBoxRowFormate.TabIndex = 5;
            this.comboBoxRowFormate.Text = "{0}.";
            this.comboBoxRowFormate.Validated += new System.EventHandler(this.comboBoxRowFormate_Validated);
            this.comboBoxRowFormate.DropDown += new System.EventHandler(this.comboBoxRowFormate_DropDown);
            // 
            // comboBoxRowName
            // 
            this.comboBoxRowName.FormattingEnabled = true;
            this.comboBoxRowName.Items.AddRange(new object[] {
            "行次1",
            "行次2",
            "行次3"});
            this.comboBoxRowName.Location = new System.Drawing.Point(73, 24);
            this.comboBoxRowName.Name = "comboBoxRowName";
            this.comboBoxRowName.Size = new System.Drawing.Size(114, 20);
            this.comboBoxRowName.TabIndex = 1;
            this.comboBoxRowName.Text = "行次";
            this.comboBoxRowName.Validated += new System.EventHandler(this.comboBoxRowName_Validated);
            // 
            // checkBoxRowSet
            // 
            this.checkBoxRowSet.AutoSize = true;
            this.checkBoxRowSet.Location = new System.Drawing.Point(73, 105);
            this.checkBoxRowSet.Name = "checkBoxRowSet";
            this.checkBoxRowSet.Size = new System.Drawing.Size(72, 16);
            this.checkBoxRowSet.TabIndex = 7;
            this.checkBoxRowSet.Text = "启用设置";
            this.checkBoxRowSet.UseVisualStyleBackColor = true;
            // 
            // checkBoxContainRow
            // 
            this.checkBoxContainRow.AutoSize = true;
            this.checkBoxContainRow.Location = new System.Drawing.Point(251, 78);
            this.checkBoxContainRow.Name = "checkBoxContainRow";
            this.checkBoxContainRow.Size = new System.Drawing.Size(102, 16);
            this.checkBoxContainRow.TabIndex = 6;
            this.checkBoxContainRow.Text = "包含合计行/栏";
            this.checkBoxContainRow.UseVisualStyleBackColor = true;
            // 
            // textBoxRowInterval
            // 
            this.textBoxRowInterval.Location = new System.Drawing.Point(253, 51);
            this.textBoxRowInterval.Name = "textBoxRowInterval";
            this.textBoxRowInterval.Size = new System.Drawing.Size(114, 21);
            this.textBoxRowInterval.TabIndex = 4;
            this.textBoxRowInterval.Text = "1";
            this.textBoxRowInterval.Validated += new System.EventHandler(this.textBoxRowInterval_Validated);
            this.textBoxRowInterval.Click += new System.EventHandler(this.textBoxRowInterval_Click);
            this.textBoxRowInterval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // textBoxRowStart
            // 
            this.textBoxRowStart.Location = new System.Drawing.Point(73, 51);
            this.textBoxRowStart.Name = "textBoxRowStart";
            this.textBoxRowStart.Size = new System.Drawing.Size(114, 21);
            this.textBoxRowStart.TabIndex = 3;
            this.textBoxRowStart.Text = "1";
            this.textBoxRowStart.Validated += new System.EventHandler(this.textBoxRowStart_Validated);
            this.textBoxRowStart.Click += new System.EventHandler(this.textBoxRowStart_Click);
            this.textBoxRowStart.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // textBoxRowPosition
            // 
            this.textBoxRowPosition.Location = new System.Drawing.Point(253, 24);
            this.textBoxRowPosition.Name = "textBoxRowPosition";
            this.textBoxRowPosition.Size = new System.Drawing.Size(114, 21);
            this.textBoxRowPosition.TabIndex = 2;
            this.textBoxRowPosition.Text = "1";
            this.textBoxRowPosition.Validated += new System.EventHandler(this.textBoxRowPosition_Validated);
            this.textBoxRowPosition.Click += new System.EventHandler(this.textBoxRowPosition_Click);
            this.textBoxRowPosition.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // labelRowFormat
            // 
            this.labelRowFormat.AutoSize = true;
            this.labelRowFormat.Location = new System.Drawing.Point(6, 81);
            this.labelRowFormat.Name = "labelRowFormat";
            this.labelRowFormat.Size = new System.Drawing.Size(41, 12);
            this.labelRowFormat.TabIndex = 4;
            this.labelRowFormat.Text = "格式：";
            // 
            // labelRowInterval
            // 
            this.labelRowInterval.AutoSize = true;
            this.labelRowInterval.Location = new System.Drawing.Point(206, 54);
            this.labelRowInterval.Name = "labelRowInterval";
            this.labelRowInterval.Size = new System.Drawing.Size(41, 12);
            this.labelRowInterval.TabIndex = 3;
            this.labelRowInterval.Text = "间隔：";
            // 
            // labelRowStart
            // 
            this.labelRowStart.AutoSize = true;
            this.labelRowStart.Location = new System.Drawing.Point(6, 54);
            this.labelRowStart.Name = "labelRowStart";
            this.labelRowStart.Size = new System.Drawing.Size(65, 12);
            this.labelRowStart.TabIndex = 2;
            this.labelRowStart.Text = "起始行次：";
            // 
            // labelRowPosition
            // 
            this.labelRowPosition.AutoSize = true;
            this.labelRowPosition.Location = new System.Drawing.Point(206, 27);
            this.labelRowPosition.Name = "labelRowPosition";
            this.labelRowPosition.Size = new System.Drawing.Size(41, 12);
            this.labelRowPosition.TabIndex = 1;
            this.labelRowPosition.Text = "位置：";
            // 
            // labelRowName
            // 
            this.labelRowName.AutoSize = true;
            this.labelRowName.Location = new System.Drawing.Point(6, 27);
            this.labelRowName.Name = "labelRowName";
            this.labelRowName.Size = new System.Drawing.Size(65, 12);
            this.labelRowName.TabIndex = 0;
            this.labelRowName.Text = "行次名称：";
            // 
            // groupBoxColumn
            // 
            this.groupBoxColumn.Controls.Add(this.comboBoxColumnFormate);
            this.groupBoxColumn.Controls.Add(this.comboBoxColumnName);
            this.groupBoxColumn.Controls.Add(this.checkBoxColumnSet);
            this.groupBoxColumn.Controls.Add(this.checkBoxContainColumn);
            this.groupBoxColumn.Controls.Add(this.textBoxColumnInterval);
            this.groupBoxColumn.Controls.Add(this.textBoxColumnStart);
            this.groupBoxColumn.Controls.Add(this.textBoxColumnPosition);
            this.groupBoxColumn.Controls.Add(this.labelColumnFormate);
            this.groupBoxColumn.Controls.Add(this.labelColumnInterval);
            this.groupBoxColumn.Controls.Add(this.labelColumnStart);
            this.groupBoxColumn.Controls.Add(this.labelColumnPosition);
            this.groupBoxColumn.Controls.Add(this.labelColumnName);
            this.groupBoxColumn.Location = new System.Drawing.Point(12, 146);
            this.groupBoxColumn.Name = "groupBoxColumn";
            this.groupBoxColumn.Size = new System.Drawing.Size(420, 128);
            this.groupBoxColumn.TabIndex = 12;
            this.groupBoxColumn.TabStop = false;
            this.groupBoxColumn.Text = "栏次设置";
            // 
            // comboBoxColumnFormate
            // 
            this.comboBoxColumnFormate.DropDownHeight = 1;
            this.comboBoxColumnFormate.FormattingEnabled = true;
            this.comboBoxColumnFormate.IntegralHeight = false;
            this.comboBoxColumnFormate.Location = new System.Drawing.Point(73, 78);
            this.comboBoxColumnFormate.Name = "comboBoxColumnFormate";
            this.comboBoxColumnFormate.Size = new System.Drawing.Size(114, 20);
            this.comboBoxColumnFormate.TabIndex = 12;
            this.comboBoxColumnFormate.Text = "{0}.";
            this.comboBoxColumnFormate.Validated += new System.EventHandler(this.comboBoxColumnFormate_Validated);
            this.comboBoxColumnFormate.DropDown += new System.EventHandler(this.comboBoxColumnFormate_DropDown);
            // 
            // comboBoxColumnName
            // 
            this.comboBoxColumnName.FormattingEnabled = true;
            this.comboBoxColumnName.Items.AddRange(new object[] {
            "栏次1",
            "栏次2",
            "栏次3"});
            this.comboBoxColumnName.Location = new System.Drawing.Point(73, 24);
            this.comboBoxColumnName.Name = "comboBoxColumnName";
            this.comboBoxColumnName.Size = new System.Drawing.Size(114, 20);
            this.comboBoxColumnName.TabIndex = 8;
            this.comboBoxColumnName.Text = "栏次";
            this.comboBoxColumnName.Validated += new System.EventHandler(this.comboBoxColumnName_Validated);
            // 
            // checkBoxColumnSet
            // 
            this.checkBoxColumnSet.AutoSize = true;
            this.checkBoxColumnSet.Location = new System.Drawing.Point(73, 105);
            this.checkBoxColumnSet.Name = "checkBoxColumnSet";
            this.checkBoxColumnSet.Size = new System.Drawing.Size(72, 16);
            this.checkBoxColumnSet.TabIndex = 14;
            this.checkBoxColumnSet.Text = "启用设置";
            this.checkBoxColumnSet.UseVisualStyleBackColor = true;
            // 
            // checkBoxContainColumn
            // 
            this.checkBoxContainColumn.AutoSize = true;
            this.checkBoxContainColumn.Location = new System.Drawing.Point(251, 78);
            this.checkBoxContainColumn.Name = "checkBoxContainColumn";
            this.checkBoxContainColumn.Size = new System.Drawing.Size(102, 16);
            this.checkBoxContainColumn.TabIndex = 13;
            this.checkBoxContainColumn.Text = "包含合计行/栏";
            this.checkBoxContainColumn.UseVisualStyleBackColor = true;
            // 
            // textBoxColumnInterval
            // 
            this.textBoxColumnInterval.Location = new System.Drawing.Point(253, 51);
            this.textBoxColumnInterval.Name = "textBoxColumnInterval";
            this.textBoxColumnInterval.Size = new System.Drawing.Size(114, 21);
            this.textBoxColumnInterval.TabIndex = 11;
            this.textBoxColumnInterval.Text = "1";
            this.textBoxColumnInterval.Validated += new System.EventHandler(this.textBoxColumnInterval_Validated);
            this.textBoxColumnInterval.Click += new System.EventHandler(this.textBoxColumnInterval_Click);
            this.textBoxColumnInterval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // textBoxColumnStart
            // 
            this.textBoxColumnStart.Location = new System.Drawing.Point(73, 51);
            this.textBoxColumnStart.Name = "textBoxColumnStart";
            this.textBoxColumnStart.Size = new System.Drawing.Size(114, 21);
            this.textBoxColumnStart.TabIndex = 10;
            this.textBoxColumnStart.Text = "1";
            this.textBoxColumnStart.TextChanged += new System.EventHandler(this.textBoxColumnStart_TextChanged);
            this.textBoxColumnStart.Click += new System.EventHandler(this.textBoxColumnStart_Click);
            this.textBoxColumnStart.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // textBoxColumnPosition
            // 
            this.textBoxColumnPosition.Location = new System.Drawing.Point(253, 24);
            this.textBoxColumnPosition.Name = "textBoxColumnPosition";
            this.textBoxColumnPosition.Size = new System.Drawing.Size(114, 21);
            this.textBoxColumnPosition.TabIndex = 9;
            this.textBoxColumnPosition.Text = "1";
            this.textBoxColumnPosition.TextChanged += new System.EventHandler(this.textBoxColumnPosition_TextChanged);
            this.textBoxColumnPosition.Click += new System.EventHandler(this.textBoxColumnPosition_Click);
            this.textBoxColumnPosition.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox_KeyPress);
            // 
            // labelColumnFormate
            // 
            this.labelColumnFormate.AutoSize = true;
            this.labelColumnFormate.Location = new System.Drawing.Point(6, 81);
            this.labelColumnFormate.Name = "labelColumnFormate";
            this.labelColumnFormate.Size = new System.Drawing.Size(41, 12);
            this.labelColumnFormate.TabIndex = 4;
            this.labelColumnFormate.Text = "格式：";
            // 
            // labelColumnInterval
            // 
            this.labelColumnInterval.AutoSize = true;
            this.labelColumnInterval.Location = new System.Drawing.Point(206, 54);
            this.labelColumnInterval.Name = "labelColumnInterval";
            this.labelColumnInterval.Size = new System.Drawing.Size(41, 12);
            this.labelColumnInterval.TabIndex = 3;
            this.labelColumnInterval.Text = "间隔：";
            // 
            // labelColumnStart
            // 
            this.labelColumnStart.AutoSize = true;
            this.labelColumnStart.Location = new System.Drawing.Point(6, 54);
            this.labelColumnStart.Name = "labelColumnStart";
            this.labelColumnStart.Size = new System.Drawing.Size(65, 12);
            this.labelColumnStart.TabIndex = 2;
            this.labelColumnStart.Text = "起始栏次：";
            // 
            // labelColumnPosition
            // 
            this.labelColumnPosition.AutoSize = true;
            this.labelColumnPosition.Location = new System.Drawing.Point(206, 27);
            this.labelColumnPosition.Name = "labelColumnPosition";
            this.labelColumnPosition.Size = new System.Drawing.Size(41, 12);
            this.labelColumnPosition.TabIndex = 1;
            this.labelColumnPosition.Text = "位置：";
            // 
            // labelColumnName
            // 
            this.labelColumnName.AutoSize = true;
            this.labelColumnName.Location = new System.Drawing.Point(6, 27);
            this.labelColumnName.Name = "labelColumnName";
            this.labelColumnName.Size = new System.Drawing.Size(65, 12);
            this.labelColumnName.TabIndex = 0;
            this.labelColumnName.Text = "栏次名称：";
            // 
            // groupBoxSort
            // 
            this.groupBoxSort.Controls.Add(this.buttonBrowse);
            this.groupBoxSort.Controls.Add(this.textBoxSortSet);
            this.groupBoxSort.Controls.Add(this.textBoxSortName);
            this.groupBoxSort.Controls.Add(this.groupBoxSortSub);
            this.groupBoxSort.Controls.Add(this.checkBoxSortUsingSet);
            this.groupBoxSort.Controls.Add(this.labelSortSet);
            this.groupBoxSort.Controls.Add(this.labelSortMode);
            this.groupBoxSort.Controls.Add(this.labelSortName);
            this.groupBoxSort.Location = new System.Drawing.Point(12, 280);
            this.groupBoxSort.Name = "groupBoxSort";
            this.groupBoxSort.Size = new System.Drawing.Size(420, 184);
            this.groupBoxSort.TabIndex = 13;
            this.groupBoxSort.TabStop = false;
            this.groupBoxSort.Text = "排名设置";
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Location = new System.Drawing.Point(332, 132);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(30, 23);
            this.buttonBrowse.TabIndex = 17;
            this.buttonBrowse.Text = "…";
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // textBoxSortSet
            // 
            this.textBoxSortSet.Location = new System.Drawing.Point(73, 133);
            this.textBoxSortSet.Name = "textBoxSortSet";
            this.textBoxSortSet.ReadOnly = true;
            this.textBoxSortSet.Size = new System.Drawing.Size(253, 21);
            this.textBoxSortSet.TabIndex = 17;
            // 
            // textBoxSortName
            // 
            this.textBoxSortName.Location = new System.Drawing.Point(73, 20);
            this.textBoxSortName.Name = "textBoxSortName";
            this.textBoxSortName.Size = new System.Drawing.Size(253, 21);
            this.textBoxSortName.TabIndex = 15;
            this.textBoxSortName.Text = "排名";
            // 
            // groupBoxSortSub
            // 
            this.groupBoxSortSub.Controls.Add(this.radioButtonMode3);
            this.groupBoxSortSub.Controls.Add(this.radioButtonMode2);
            this.groupBoxSortSub.Controls.Add(this.radioButtonMode1);
            this.groupBoxSortSub.Location = new System.Drawing.Point(73, 40);
            this.groupBoxSortSub.Name = "groupBoxSortSub";
            this.groupBoxSortSub.Size = new System.Drawing.Size(253, 87);
            this.groupBoxSortSub.TabIndex = 16;
            this.groupBoxSortSub.TabStop = false;
            // 
            // radioButtonMode3
            // 
            this.radioButtonMode3.AutoSize = true;
            this.radioButtonMode3.Checked = true;
            this.radioButtonMode3.Location = new System.Drawing.Point(6, 59);
            this.radioButtonMode3.Name = "radioButtonMode3";
            this.radioButtonMode3.Size = new System.Drawing.Size(83, 16);
            this.radioButtonMode3.TabIndex = 2;
            this.radioButtonMode3.TabStop = true;
            this.radioButtonMode3.Tag = "3";
            this.radioButtonMode3.Text = "不允许并列";
            this.radioButtonMode3.UseVisualStyleBackColor = true;
            // 
            // radioButtonMode2
            // 
            this.radioButtonMode2.AutoSize = true;
            this.radioButtonMode2.Location = new System.Drawing.Point(6, 37);
            this.radioButtonMode2.Name = "radioButtonMode2";
            this.radioButtonMode2.Size = new System.Drawing.Size(239, 16);
            this.radioButtonMode2.TabIndex = 1;
            this.radioButtonMode2.TabStop = true;
            this.radioButtonMode2.Tag = "2";
            this.radioButtonMode2.Text = "允许并列，顺序排序（如：1，2，2，3）";
            this.radioButtonMode2.UseVisualStyleBackColor = true;
            // 
            // radioButtonMode1
            // 
            this.radioButtonMode1.AutoSize = true;
            this.radioButtonMode1.Location = new System.Drawing.Point(6, 15);
            this.radioButtonMode1.Name = "radioButtonMode1";
            this.radioButtonMode1.Size = new System.Drawing.Size(239, 16);
            this.radioButtonMode1.TabIndex = 0;
            this.radioButtonMode1.TabStop = true;
            this.radioButtonMode1.Tag = "1";
            this.radioButtonMode1.Text = "允许并列，跳开排序（如：1，2，2，4）";
            this.radioButtonMode1.UseVisualStyleBackColor = true;
            // 
            // checkBoxSortUsingSet
            // 
            this.checkBoxSortUsingSet.AutoSize = true;
            this.checkBoxSortUsingSet.Location = new System.Drawing.Point(73, 162);
            this.checkBoxSortUsingSet.Name = "checkBoxSortUsingSet";
            this.checkBoxSortUsingSet.Size = new System.Drawing.Size(72, 16);
            this.checkBoxSortUsingSet.TabIndex = 18;
            this.checkBoxSortUsingSet.Text = "启用设置";
            this.checkBoxSortUsingSet.UseVisualStyleBackColor = true;
            // 
            // labelSortSet
            // 
            this.labelSortSet.AutoSize = true;
            this.labelSortSet.Location = new System.Drawing.Point(6, 136);
            this.labelSortSet.Name = "labelSortSet";
            this.labelSortSet.Size = new System.Drawing.Size(41, 12);
            this.labelSortSet.TabIndex = 14;
            this.labelSortSet.Text = "设置：";
            // 
            // labelSortMode
            // 
            this.labelSortMode.AutoSize = true;
            this.labelSortMode.Location = new System.Drawing.Point(6, 78);
            this.labelSortMode.Name = "labelSortMode";
            this.labelSortMode.Size = new System.Drawing.Size(41, 12);
            this.labelSortMode.TabIndex = 13;
            this.labelSortMode.Text = "方式：";
            // 
            // labelSortName
            // 
            this.labelSortName.AutoSize = true;
            this.labelSortName.Location = new System.Drawing.Point(6, 26);
            this.labelSortName.Name = "labelSortName";
            this.labelSortName.Size = new System.Drawing.Size(41, 12);
            this.labelSortName.TabIndex = 12;
            this.labelSortName.Text = "名称：";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(140, 473);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 19;
            this.buttonOK.Text = "确定(&O)";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(230, 473);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 20;
            this.buttonCancel.Text = "取消(&C)";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // RowSortForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 512);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxSort);
            this.Controls.Add(this.groupBoxColumn);
            this.Controls.Add(this.groupBoxRow);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "RowSortForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "行次栏、排名";
            this.groupBoxRow.ResumeLayout(false);
            this.groupBoxRow.PerformLayout();
            this.groupBoxColumn.ResumeLayout(false);
            this.groupBoxColumn.PerformLayout();
            this.groupBoxSort.ResumeLayout(false);
            this.groupBoxSort.PerformLayout();
            this.groupBoxSortSub.ResumeLayout(false);
            this.groupBoxSortSub.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBoxRow;
        private System.Windows.Forms.CheckBox checkBoxRowSet;
        private System.Windows.Forms.CheckBox checkBoxContainRow;
        private System.Windows.Forms.TextBox textBoxRowInterval;
        private System.Windows.Forms.TextBox textBoxRowStart;
        private System.Windows.Forms.TextBox textBoxRowPosition;
        private System.Windows.Forms.Label labelRowFormat;
        private System.Windows.Forms.Label labelRowInterval;
        private System.Windows.Forms.Label labelRowStart;
        private System.Windows.Forms.Label labelRowPosition;
        private System.Windows.Forms.Label labelRowName;
        private System.Windows.Forms.GroupBox groupBoxColumn;
        private System.Windows.Forms.CheckBox checkBoxColumnSet;
        private System.Windows.Forms.CheckBox checkBoxContainColumn;
        private System.Windows.Forms.TextBox textBoxColumnInterval;
        private System.Windows.Forms.TextBox textBoxColumnStart;
        private System.Windows.Forms.TextBox textBoxColumnPosition;
        private System.Windows.Forms.Label labelColumnFormate;
        private System.Windows.Forms.Label labelColumnInterval;
        private System.Windows.Forms.Label labelColumnStart;
        private System.Windows.Forms.Label labelColumnPosition;
        private System.Windows.Forms.Label labelColumnName;
        private System.Windows.Forms.GroupBox groupBoxSort;
        private System.Windows.Forms.TextBox textBoxSortSet;
        private System.Windows.Forms.TextBox textBoxSortName;
        private System.Windows.Forms.GroupBox groupBoxSortSub;
        private System.Windows.Forms.RadioButton radioButtonMode3;
        private System.Windows.Forms.RadioButton radioButtonMode2;
        private System.Windows.Forms.RadioButton radioButtonMode1;
        private System.Windows.Forms.CheckBox checkBoxSortUsingSet;
        private System.Windows.Forms.Label labelSortSet;
        private System.Windows.Forms.Label labelSortMode;
        private System.Windows.Forms.Label labelSortName;
        private System.Windows.Forms.Button buttonBrowse;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.ComboBox comboBoxColumnName;
        private System.Windows.Forms.ComboBox comboBoxRowName;
        private System.Windows.Forms.ComboBox comboBoxRowFormate;
        private System.Windows.Forms.ComboBox comboBoxColumnFormate;
        private System.Windows.Forms.ErrorProvider errorProvider1;
    }
}
