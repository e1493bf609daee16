using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.CS.Gather.NodeGather
{
    partial class FormSelector
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerReportSelector = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.pnlFormSelect = new System.Windows.Forms.Panel();
            this.pnlFormList = new System.Windows.Forms.Panel();
            this.lstFormList = new System.Windows.Forms.ListBox();
            this.pnlFormCount = new System.Windows.Forms.Panel();
            this.lblFormSelect = new System.Windows.Forms.Label();
            this.pnlResult = new System.Windows.Forms.Panel();
            this.pnlResultList = new System.Windows.Forms.Panel();
            this.lstResult = new System.Windows.Forms.ListBox();
            this.pnlResultCount = new System.Windows.Forms.Panel();
            this.lblResult = new System.Windows.Forms.Label();
            this.pnlComboBox = new System.Windows.Forms.Panel();
            this.chkTitle = new System.Windows.Forms.CheckBox();
            this.chkName = new System.Windows.Forms.CheckBox();
            this.cmbFormGroup = new System.Windows.Forms.ComboBox();
            this.lblFromGroup = new System.Windows.Forms.Label();
            this.pnlButton = new System.Windows.Forms.Panel();
            this.btnAllDelete = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnAllSelect = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnConfirm = new System.Windows.Forms.Button();
            this.tableLayoutPanel.SuspendLayout();
            this.pnlFormSelect.SuspendLayout();
            this.pnlFormList.SuspendLayout();
            this.pnlFormCount.SuspendLayout();
            this.pnlResult.SuspendLayout();
            this.pnlResultList.SuspendLayout();
            this.pnlResultCount.SuspendLayout();
            this.pnlComboBox.SuspendLayout();
            this.pnlButton.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerReportSelector
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskId";
            propertyBinding1.Name = "TaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "GroupId";
            propertyBinding2.Name = "GroupId";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "GroupList";
            propertyBinding3.Name = "GroupList";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "FormList";
            propertyBinding4.Name = "FormList";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "HasFormFormula";
            propertyBinding5.Name = "HasFormFormula";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "HasDocument";
            propertyBinding6.Name = "HasDocument";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "HasTextInfoForm";
            propertyBinding7.Name = "HasTextInfoForm";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "IsOnlyWrite";
            propertyBinding8.Name = "IsOnlyWrite";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "AllFormCount";
            propertyBinding9.Name = "AllFormCount";
            this.providerReportSelector.Bindings.Add(propertyBinding1);
            this.providerReportSelector.Bindings.Add(propertyBinding2);
            this.providerReportSelector.Bindings.Add(propertyBinding3);
            this.providerReportSelector.Bindings.Add(propertyBinding4);
            this.providerReportSelector.Bindings.Add(propertyBinding5);
            this.providerReportSelector.Bindings.Add(propertyBinding6);
            this.providerReportSelector.Bindings.Add(propertyBinding7);
            this.providerReportSelector.Bindings.Add(propertyBinding8);
            this.providerReportSelector.Bindings.Add(propertyBinding9);
            this.providerReportSelector.CanSetNull = false;
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 7;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 280F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 280F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.tableLayoutPanel.Controls.Add(this.pnlFormSelect, 2, 2);
            this.tableLayoutPanel.Controls.Add(this.pnlResult, 4, 2);
            this.tableLayoutPanel.Controls.Add(this.pnlComboBox, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.pnlButton, 3, 2);
            this.tableLayoutPanel.Controls.Add(this.panel1, 2, 3);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 400F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(680, 501);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // pnlFormSelect
            // 
            this.pnlFormSelect.Controls.Add(this.pnlFormList);
            this.pnlFormSelect.Controls.Add(this.pnlFormCount);
            this.pnlFormSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFormSelect.Location = new System.Drawing.Point(13, 46);
            this.pnlFormSelect.Name = "pnlFormSelect";
            this.pnlFormSelect.Size = new System.Drawing.Size(274, 394);
            this.pnlFormSelect.TabIndex = 0;
            // 
            // pnlFormList
            // 
            this.pnlFormList.Controls.Add(this.lstFormList);
            this.pnlFormList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFormList.Location = new System.Drawing.Point(0, 30);
            this.pnlFormList.Name = "pnlFormList";
            this.pnlFormList.Padding = new System.Windows.Forms.Padding(3);
            this.pnlFormList.Size = new System.Drawing.Size(274, 364);
            this.pnlFormList.TabIndex = 2;
            // 
            // lstFormList
            // 
            this.lstFormList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFormList.FormattingEnabled = true;
            this.lstFormList.ItemHeight = 12;
            this.lstFormList.Location = new System.Drawing.Point(3, 3);
            this.lstFormList.Name = "lstFormList";
            this.lstFormList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstFormList.Size = new System.Drawing.Size(268, 352);
            this.lstFormList.TabIndex = 0;
            this.lstFormList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstFormList_MouseDoubleClick);
            // 
            // pnlFormCount
            // 
            this.pnlFormCount.Controls.Add(this.lblFormSelect);
            this.pnlFormCount.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFormCount.Location = new System.Drawing.Point(0, 0);
            this.pnlFormCount.Name = "pnlFormCount";
            this.pnlFormCount.Size = new System.Drawing.Size(274, 30);
            this.pnlFormCount.TabIndex = 1;
            // 
            // lblFormSelect
            // 
            this.lblFormSelect.AutoSize = true;
            this.lblFormSelect.Location = new System.Drawing.Point(1, 9);
            this.lblFormSelect.Name = "lblFormSelect";
            this.lblFormSelect.Size = new System.Drawing.Size(0, 12);
            this.lblFormSelect.TabIndex = 0;
            // 
            // pnlResult
            // 
            this.pnlResult.Controls.Add(this.pnlResultList);
            this.pnlResult.Controls.Add(this.pnlResultCount);
            this.pnlResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlResult.Location = new System.Drawing.Point(393, 46);
            this.pnlResult.Name = "pnlResult";
            this.pnlResult.Size = new System.Drawing.Size(274, 394);
            this.pnlResult.TabIndex = 1;
            // 
            // pnlResultList
            // 
            this.pnlResultList.Controls.Add(this.lstResult);
            this.pnlResultList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlResultList.Location = new System.Drawing.Point(0, 30);
            this.pnlResultList.Name = "pnlResultList";
            this.pnlResultList.Padding = new System.Windows.Forms.Padding(3);
            this.pnlResultList.Size = new System.Drawing.Size(274, 364);
            this.pnlResultList.TabIndex = 1;
            // 
            // lstResult
            // 
            this.lstResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstResult.FormattingEnabled = true;
            this.lstResult.ItemHeight = 12;
            this.lstResult.Location = new System.Drawing.Point(3, 3);
            this.lstResult.Name = "lstResult";
            this.lstResult.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstResult.Size = new System.Drawing.Size(268, 352);
            this.lstResult.TabIndex = 0;
            this.lstResult.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lstResult_MouseDoubleClick);
            // 
            // pnlResultCount
            // 
            this.pnlResultCount.Controls.Add(this.lblResult);
            this.pnlResultCount.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlResultCount.Location = new System.Drawing.Point(0, 0);
            this.pnlResultCount.Name = "pnlResultCount";
            this.pnlResultCount.Size = new System.Drawing.Size(274, 30);
            this.pnlResultCount.TabIndex = 0;
            // 
            // lblResult
            // 
            this.lblResult.AutoSize = true;
            this.lblResult.Location = new System.Drawing.Point(1, 9);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(0, 12);
            this.lblResult.TabIndex = 0;
            // 
            // pnlComboBox
            // 
            this.tableLayoutPanel.SetColumnSpan(this.pnlComboBox, 3);
            this.pnlComboBox.Controls.Add(this.chkTitle);
            this.pnlComboBox.Controls.Add(this.chkName);
            this.pnlComboBox.Controls.Add(this.cmbFormGroup);
            this.pnlComboBox.Controls.Add(this.lblFromGroup);
            this.pnlComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlComboBox.Location = new System.Drawing.Point(13, 6);
            this.pnlComboBox.Name = "pnlComboBox";
            this.pnlComboBox.Size = new System.Drawing.Size(654, 34);
            this.pnlComboBox.TabIndex = 2;
            // 
            // chkTitle
            // 
            this.chkTitle.AutoSize = true;
            this.chkTitle.Location = new System.Drawing.Point(485, 8);
            this.chkTitle.Name = "chkTitle";
            this.chkTitle.Size = new System.Drawing.Size(72, 16);
            this.chkTitle.TabIndex = 3;
            this.chkTitle.Text = "显示标题";
            this.chkTitle.UseVisualStyleBackColor = true;
            this.chkTitle.CheckedChanged += new System.EventHandler(this.chkTitle_CheckedChanged);
            // 
            // chkName
            // 
            this.chkName.AutoSize = true;
            this.chkName.Location = new System.Drawing.Point(383, 8);
            this.chkName.Name = "chkName";
            this.chkName.Size = new System.Drawing.Size(72, 16);
            this.chkName.TabIndex = 2;
            this.chkName.Text = "显示标识";
            this.chkName.UseVisualStyleBackColor = true;
            this.chkName.CheckedChanged += new System.EventHandler(this.chkName_CheckedChanged);
            // 
            // cmbFormGroup
            // 
            this.cmbFormGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormGroup.FormattingEnabled = true;
            this.cmbFormGroup.Location = new System.Drawing.Point(64, 7);
            this.cmbFormGroup.Name = "cmbFormGroup";
            this.cmbFormGroup.Size = new System.Drawing.Size(207, 20);
            this.cmbFormGroup.TabIndex = 1;
            this.cmbFormGroup.SelectedIndexChanged += new System.EventHandler(this.cmbFormGroup_SelectedIndexChanged);
            // 
            // lblFromGroup
            // 
            this.lblFromGroup.AutoSize = true;
            this.lblFromGroup.Location = new System.Drawing.Point(1, 11);
            this.lblFromGroup.Name = "lblFromGroup";
            this.lblFromGroup.Size = new System.Drawing.Size(65, 12);
            this.lblFromGroup.TabIndex = 0;
            this.lblFromGroup.Text = "报表分组：";
            // 
            // pnlButton
            // 
            this.pnlButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlButton.Controls.Add(this.btnAllDelete);
            this.pnlButton.Controls.Add(this.btnDelete);
            this.pnlButton.Controls.Add(this.btnAllSelect);
            this.pnlButton.Controls.Add(this.btnSelect);
            this.pnlButton.Location = new System.Drawing.Point(293, 111);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(94, 263);
            this.pnlButton.TabIndex = 3;
            // 
            // btnAllDelete
            // 
            this.btnAllDelete.Location = new System.Drawing.Point(10, 209);
            this.btnAllDelete.Name = "btnAllDelete";
            this.btnAllDelete.Size = new System.Drawing.Size(75, 25);
            this.btnAllDelete.TabIndex = 3;
            this.btnAllDelete.Text = "全部删除";
            this.btnAllDelete.UseVisualStyleBackColor = true;
            this.btnAllDelete.Click += new System.EventHandler(this.btnAllDelete_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(10, 149);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 25);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "删除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnAllSelect
            // 
            this.btnAllSelect.Location = new System.Drawing.Point(10, 89);
            this.btnAllSelect.Name = "btnAllSelect";
            this.btnAllSelect.Size = new System.Drawing.Size(75, 25);
            this.btnAllSelect.TabIndex = 1;
            this.btnAllSelect.Text = "全部选择";
            this.btnAllSelect.UseVisualStyleBackColor = true;
            this.btnAllSelect.Click += new System.EventHandler(this.btnAllSelect_Click);
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(10, 29);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 25);
            this.btnSelect.TabIndex = 0;
            this.btnSelect.Text = "选择";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tableLayoutPanel.SetColumnSpan(this.panel1, 3);
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.btnConfirm);
            this.panel1.Location = new System.Drawing.Point(197, 447);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(286, 46);
            this.panel1.TabIndex = 4;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(161, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Location = new System.Drawing.Point(53, 9);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(75, 23);
            this.btnConfirm.TabIndex = 0;
            this.btnConfirm.Text = "确定";
            this.btnConfirm.UseVisualStyleBackColor = true;
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // FormSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTReportSelector";
            modelDefine1.Name = "ModelNReportSelector";
            modelDefine1.Provider = this.providerReportSelector;
            modelDefine1.ProviderType = "CaltaFen.ROL.Client.GuideCommon.ReportSelector.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Loaded;
            this.Models.Add(modelDefine1);
            this.Name = "FormSelector";
            this.Size = new System.Drawing.Size(680, 501);
            this.Load += new System.EventHandler(this.ReportSelector_Load);
            this.tableLayoutPanel.ResumeLayout(false);
            this.pnlFormSelect.ResumeLayout(false);
            this.pnlFormList.ResumeLayout(false);
            this.pnlFormCount.ResumeLayout(false);
            this.pnlFormCount.PerformLayout();
            this.pnlResult.ResumeLayout(false);
            this.pnlResultList.ResumeLayout(false);
            this.pnlResultCount.ResumeLayout(false);
            this.pnlResultCount.PerformLayout();
            this.pnlComboBox.ResumeLayout(false);
            this.pnlComboBox.PerformLayout();
            this.pnlButton.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private ProviderSource providerReportSelector;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Panel pnlFormSelect;
        private System.Windows.Forms.Panel pnlFormList;
        private System.Windows.Forms.ListBox lstFormList;
        private System.Windows.Forms.Panel pnlFormCount;
        private System.Windows.Forms.Label lblFormSelect;
        private System.Windows.Forms.Panel pnlResult;
        private System.Windows.Forms.Panel pnlResultList;
        private System.Windows.Forms.ListBox lstResult;
        private System.Windows.Forms.Panel pnlResultCount;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.Panel pnlComboBox;
        private System.Windows.Forms.CheckBox chkTitle;
        private System.Windows.Forms.CheckBox chkName;
        private System.Windows.Forms.ComboBox cmbFormGroup;
        private System.Windows.Forms.Label lblFromGroup;
        private System.Windows.Forms.Panel pnlButton;
        private System.Windows.Forms.Button btnAllDelete;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnAllSelect;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnConfirm;
    }
}
