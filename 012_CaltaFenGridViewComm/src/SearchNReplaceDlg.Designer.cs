using System.Windows.Forms;
namespace CaltaFen.GridViewComm
{
    partial class SearchNReplaceDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器生成的代码

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.palTools = new System.Windows.Forms.Panel();
            this.btnReplaceAll = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.palSearchContent = new System.Windows.Forms.Panel();
            this.comboBoxString = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.palSearchRange = new System.Windows.Forms.Panel();
            this.comboBoxRange = new System.Windows.Forms.ComboBox();
            this.lblSearchOrReplaceRange = new System.Windows.Forms.Label();
            this.palCheckOption = new System.Windows.Forms.Panel();
            this.groupBoxCheckOption = new System.Windows.Forms.GroupBox();
            this.checkBoxAllFit = new System.Windows.Forms.CheckBox();
            this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.panelTools = new System.Windows.Forms.Panel();
            this.panelReplaceText = new System.Windows.Forms.Panel();
            this.comboBoxToReplaceStr = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.toolStripButtonQuickSearch = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonQuickReplace = new System.Windows.Forms.ToolStripButton();
            this.ToolsTable = new ToolStrip();
            this.tableLayoutPanelMain.SuspendLayout();
            this.palTools.SuspendLayout();
            this.palSearchContent.SuspendLayout();
            this.palSearchRange.SuspendLayout();
            this.palCheckOption.SuspendLayout();
            this.groupBoxCheckOption.SuspendLayout();
            this.panelTools.SuspendLayout();
            this.ToolsTable.SuspendLayout();
            this.panelReplaceText.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanelMain.ColumnCount = 1;
            this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelMain.Controls.Add(this.palTools, 0, 5);
            this.tableLayoutPanelMain.Controls.Add(this.palSearchContent, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.palSearchRange, 0, 3);
            this.tableLayoutPanelMain.Controls.Add(this.palCheckOption, 0, 4);
            this.tableLayoutPanelMain.Controls.Add(this.panelTools, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.panelReplaceText, 0, 2);
            this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelMain.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            this.tableLayoutPanelMain.RowCount = 6;
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28f));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43f));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45f));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45f));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36f));
            this.tableLayoutPanelMain.Size = new System.Drawing.Size(383, 278);
            this.tableLayoutPanelMain.TabIndex = 0;
            // 
            // palTools
            // 
            this.palTools.Controls.Add(this.btnReplaceAll);
            this.palTools.Controls.Add(this.btnNext);
            this.palTools.Controls.Add(this.btnClose);
            this.palTools.Dock = System.Windows.Forms.DockStyle.Fill;
            this.palTools.Location = new System.Drawing.Point(4, 244);
            this.palTools.Name = "palTools";
            this.palTools.Size = new System.Drawing.Size(375, 30);
            this.palTools.TabIndex = 1;
            // 
            // btnReplaceAll
            // 
            this.btnReplaceAll.Location = new System.Drawing.Point(3, 3);
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Size = new System.Drawing.Size(89, 23);
            this.btnReplaceAll.TabIndex = 1;
            this.btnReplaceAll.Text = "全部替换(&A)";
            this.btnReplaceAll.UseVisualStyleBackColor = true;
            this.btnReplaceAll.Click += new System.EventHandler(this.btnReplaceAll_Click);
            // 
            // btnNext
            // 
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.Location = new System.Drawing.Point(166, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(100, 23);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "查找下一个(&F)";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(272, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "退出(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // palSearchContent
            // 
            this.palSearchContent.Controls.Add(this.comboBoxString);
            this.palSearchContent.Controls.Add(this.label2);
            this.palSearchContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.palSearchContent.Location = new System.Drawing.Point(4, 33);
            this.palSearchContent.Name = "palSearchContent";
            this.palSearchContent.Size = new System.Drawing.Size(375, 37);
            this.palSearchContent.TabIndex = 0;
            // 
            // comboBoxString
            // 
            this.comboBoxString.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxString.FormattingEnabled = true;
            this.comboBoxString.Location = new System.Drawing.Point(0, 16);
            this.comboBoxString.Name = "comboBoxString";
            this.comboBoxString.Size = new System.Drawing.Size(375, 20);
            this.comboBoxString.TabIndex = 1;
            this.comboBoxString.TextChanged += new System.EventHandler(this.comboBoxString_TextChanged);
            // 
            // label2
            // 
            this.label2.Dock = System.Windows.Forms.DockStyle.Top;
            this.label2.Location = new System.Drawing.Point(0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(375, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "查找内容(&N):";
            // 
            // palSearchRange
            // 
            this.palSearchRange.Controls.Add(this.comboBoxRange);
            this.palSearchRange.Controls.Add(this.lblSearchOrReplaceRange);
            this.palSearchRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.palSearchRange.Location = new System.Drawing.Point(4, 123);
            this.palSearchRange.Name = "palSearchRange";
            this.palSearchRange.Size = new System.Drawing.Size(375, 39);
            this.palSearchRange.TabIndex = 1;
            // 
            // comboBoxRange
            // 
            this.comboBoxRange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxRange.FormattingEnabled = true;
            this.comboBoxRange.Items.AddRange(new object[] {
            "当前表格",
            "选中区域"});
            this.comboBoxRange.Location = new System.Drawing.Point(0, 18);
            this.comboBoxRange.Name = "comboBoxRange";
            this.comboBoxRange.Size = new System.Drawing.Size(375, 20);
            this.comboBoxRange.TabIndex = 1;
            this.comboBoxRange.SelectedIndexChanged += new System.EventHandler(this.comboBoxRange_SelectedIndexChanged);
            // 
            // lblSearchOrReplaceRange
            // 
            this.lblSearchOrReplaceRange.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSearchOrReplaceRange.Location = new System.Drawing.Point(0, 0);
            this.lblSearchOrReplaceRange.Name = "lblSearchOrReplaceRange";
            this.lblSearchOrReplaceRange.Size = new System.Drawing.Size(375, 18);
            this.lblSearchOrReplaceRange.TabIndex = 0;
            this.lblSearchOrReplaceRange.Text = "查找范围(&L):";
            // 
            // palCheckOption
            // 
            this.palCheckOption.Controls.Add(this.groupBoxCheckOption);
            this.palCheckOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.palCheckOption.Location = new System.Drawing.Point(4, 169);
            this.palCheckOption.Name = "palCheckOption";
            this.palCheckOption.Size = new System.Drawing.Size(375, 68);
            this.palCheckOption.TabIndex = 6;
            // 
            // groupBoxCheckOption
            // 
            this.groupBoxCheckOption.Controls.Add(this.checkBoxAllFit);
            this.groupBoxCheckOption.Controls.Add(this.checkBoxCaseSensitive);
            this.groupBoxCheckOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxCheckOption.Location = new System.Drawing.Point(0, 0);
            this.groupBoxCheckOption.Name = "groupBoxCheckOption";
            this.groupBoxCheckOption.Size = new System.Drawing.Size(375, 68);
            this.groupBoxCheckOption.TabIndex = 0;
            this.groupBoxCheckOption.TabStop = false;
            this.groupBoxCheckOption.Text = "查找选项(&O)";
            // 
            // checkBoxAllFit
            // 
            this.checkBoxAllFit.AutoSize = true;
            this.checkBoxAllFit.Location = new System.Drawing.Point(16, 45);
            this.checkBoxAllFit.Name = "checkBoxAllFit";
            this.checkBoxAllFit.Size = new System.Drawing.Size(90, 16);
            this.checkBoxAllFit.TabIndex = 1;
            this.checkBoxAllFit.Text = "全字匹配(&W)";
            this.checkBoxAllFit.UseVisualStyleBackColor = true;
            this.checkBoxAllFit.CheckedChanged += new System.EventHandler(this.checkBoxAllFit_CheckedChanged);
            // 
            // checkBoxCaseSensitive
            // 
            this.checkBoxCaseSensitive.AutoSize = true;
            this.checkBoxCaseSensitive.Location = new System.Drawing.Point(16, 23);
            this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.checkBoxCaseSensitive.Size = new System.Drawing.Size(102, 16);
            this.checkBoxCaseSensitive.TabIndex = 0;
            this.checkBoxCaseSensitive.Text = "大小写匹配(&C)";
            this.checkBoxCaseSensitive.UseVisualStyleBackColor = true;
            this.checkBoxCaseSensitive.CheckedChanged += new System.EventHandler(this.checkBoxCaseSensitive_CheckedChanged);
            // 
            // panelTools
            // 
            this.panelTools.Controls.Add(this.ToolsTable);
            this.panelTools.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTools.Location = new System.Drawing.Point(4, 4);
            this.panelTools.Name = "panelTools";
            this.panelTools.Size = new System.Drawing.Size(375, 22);
            this.panelTools.TabIndex = 7;
            // 
            // ToolsTable
            // 
            this.ToolsTable.BackColor = System.Drawing.Color.Transparent;
            this.ToolsTable.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ToolsTable.CanOverflow = false;
            this.ToolsTable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonQuickSearch,
            this.toolStripButtonQuickReplace});
            this.ToolsTable.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.ToolsTable.Location = new System.Drawing.Point(0, 0);
            this.ToolsTable.Name = "ToolsTable";
            this.ToolsTable.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.ToolsTable.Size = new System.Drawing.Size(375, 23);
            this.ToolsTable.TabIndex = 0;
            this.ToolsTable.Text = "toolStrip1";
            // 
            // toolStripButtonQuickSearch
            // 
            this.toolStripButtonQuickSearch.Image = ResourceImage.Search;
            this.toolStripButtonQuickSearch.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonQuickSearch.Name = "toolStripButtonQuickSearch";
            this.toolStripButtonQuickSearch.Size = new System.Drawing.Size(73, 20);
            this.toolStripButtonQuickSearch.Text = "快速查找";
            this.toolStripButtonQuickSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // toolStripButtonQuickReplace
            // 
            this.toolStripButtonQuickReplace.Checked = true;
            this.toolStripButtonQuickReplace.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonQuickReplace.Image = ResourceImage.Replace;
            this.toolStripButtonQuickReplace.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonQuickReplace.Name = "toolStripButtonQuickReplace";
            this.toolStripButtonQuickReplace.Size = new System.Drawing.Size(73, 20);
            this.toolStripButtonQuickReplace.Text = "快速替换";
            this.toolStripButtonQuickReplace.Click += new System.EventHandler(this.toolStripButtonQuickReplace_Click);
            // 
            // panelReplaceText
            // 
            this.panelReplaceText.Controls.Add(this.comboBoxToReplaceStr);
            this.panelReplaceText.Controls.Add(this.label1);
            this.panelReplaceText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelReplaceText.Location = new System.Drawing.Point(4, 77);
            this.panelReplaceText.Name = "panelReplaceText";
            this.panelReplaceText.Size = new System.Drawing.Size(375, 39);
            this.panelReplaceText.TabIndex = 8;
            // 
            // comboBoxToReplaceStr
            // 
            this.comboBoxToReplaceStr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxToReplaceStr.FormattingEnabled = true;
            this.comboBoxToReplaceStr.Location = new System.Drawing.Point(0, 18);
            this.comboBoxToReplaceStr.Name = "comboBoxToReplaceStr";
            this.comboBoxToReplaceStr.Size = new System.Drawing.Size(375, 20);
            this.comboBoxToReplaceStr.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(375, 18);
            this.label1.TabIndex = 1;
            this.label1.Text = "替换为(&P):";
            // 
            // SearchNReplaceDlg
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(383, 278);
            this.Controls.Add(this.tableLayoutPanelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(230, 202);
            this.Name = "SearchNReplaceDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "查找和替换";
            this.Deactivate += new System.EventHandler(this.SearchNReplaceDlg_Deactivate);
            this.Load += new System.EventHandler(this.SearchNReplaceDlg_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.SearchNReplaceDlg_KeyDown);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.palTools.ResumeLayout(false);
            this.palSearchContent.ResumeLayout(false);
            this.palSearchRange.ResumeLayout(false);
            this.palCheckOption.ResumeLayout(false);
            this.groupBoxCheckOption.ResumeLayout(false);
            this.groupBoxCheckOption.PerformLayout();
            this.panelTools.ResumeLayout(false);
            this.panelTools.PerformLayout();
            this.ToolsTable.ResumeLayout(false);
            this.ToolsTable.PerformLayout();
            this.panelReplaceText.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private System.Windows.Forms.GroupBox groupBoxCheckOption;
        private System.Windows.Forms.Panel palTools;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Panel palSearchContent;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel palSearchRange;
        private System.Windows.Forms.ComboBox comboBoxString;
        private System.Windows.Forms.ComboBox comboBoxRange;
        private System.Windows.Forms.Label lblSearchOrReplaceRange;
        private System.Windows.Forms.CheckBox checkBoxCaseSensitive;
        private System.Windows.Forms.CheckBox checkBoxAllFit;
        private System.Windows.Forms.Panel palCheckOption;
        private System.Windows.Forms.Panel panelTools;
        private System.Windows.Forms.ToolStrip ToolsTable;
        private System.Windows.Forms.ToolStripButton toolStripButtonQuickSearch;
        private System.Windows.Forms.ToolStripButton toolStripButtonQuickReplace;
        private Button btnReplaceAll;
        private Panel panelReplaceText;
        private Label label1;
        private ComboBox comboBoxToReplaceStr;
    }
}
