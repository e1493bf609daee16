namespace CaltaFen.ROL.Client.GuideCommon
{
    partial class ReportSelector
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding10 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding11 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerReportSelector = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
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
            this.chkPrintForm = new System.Windows.Forms.CheckBox();
            this.pnlFormSelect = new System.Windows.Forms.Panel();
            this.pnlFormList = new System.Windows.Forms.Panel();
            this.lstFormList = new System.Windows.Forms.ListBox();
            this.pnlFormCount = new System.Windows.Forms.Panel();
            this.lblFormSelect = new System.Windows.Forms.Label();
            this.pnlResult.SuspendLayout();
            this.pnlResultList.SuspendLayout();
            this.pnlResultCount.SuspendLayout();
            this.pnlComboBox.SuspendLayout();
            this.pnlButton.SuspendLayout();
            this.pnlFormSelect.SuspendLayout();
            this.pnlFormList.SuspendLayout();
            this.pnlFormCount.SuspendLayout();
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
            propertyBinding5.Member = "CallFormChooseTitle";
            propertyBinding5.Name = "CallFormChooseTitle";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "Period";
            propertyBinding6.Name = "Period";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "DataAreaCode";
            propertyBinding7.Name = "DataAreaCode";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "EntityKey";
            propertyBinding8.Name = "EntityKey";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "OperateType";
            propertyBinding9.Name = "OperateType";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "AllFormCount";
            propertyBinding10.Name = "AllFormCount";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "FormFilter";
            propertyBinding11.Name = "FormFilter";
            this.providerReportSelector.Bindings.Add(propertyBinding1);
            this.providerReportSelector.Bindings.Add(propertyBinding2);
            this.providerReportSelector.Bindings.Add(propertyBinding3);
            this.providerReportSelector.Bindings.Add(propertyBinding4);
            this.providerReportSelector.Bindings.Add(propertyBinding5);
            this.providerReportSelector.Bindings.Add(propertyBinding6);
            this.providerReportSelector.Bindings.Add(propertyBinding7);
            this.providerReportSelector.Bindings.Add(propertyBinding8);
            this.providerReportSelector.Bindings.Add(propertyBinding9);
            this.providerReportSelector.Bindings.Add(propertyBinding10);
            this.providerReportSelector.Bindings.Add(propertyBinding11);
            this.providerReportSelector.CanSetNull = false;
            // 
            // pnlResult
            // 
            this.pnlResult.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlResult.Controls.Add(this.pnlResultList);
            this.pnlResult.Controls.Add(this.pnlResultCount);
            this.pnlResult.Location = new System.Drawing.Point(393, 87);
            this.pnlResult.Name = "pnlResult";
            this.pnlResult.Padding = new System.Windows.Forms.Padding(3);
            this.pnlResult.Size = new System.Drawing.Size(274, 394);
            this.pnlResult.TabIndex = 6;
            // 
            // pnlResultList
            // 
            this.pnlResultList.Controls.Add(this.lstResult);
            this.pnlResultList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlResultList.Location = new System.Drawing.Point(3, 33);
            this.pnlResultList.Name = "pnlResultList";
            this.pnlResultList.Size = new System.Drawing.Size(268, 358);
            this.pnlResultList.TabIndex = 1;
            // 
            // lstResult
            // 
            this.lstResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstResult.FormattingEnabled = true;
            this.lstResult.ItemHeight = 12;
            this.lstResult.Location = new System.Drawing.Point(0, 0);
            this.lstResult.Name = "lstResult";
            this.lstResult.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstResult.Size = new System.Drawing.Size(268, 358);
            this.lstResult.TabIndex = 0;
            // 
            // pnlResultCount
            // 
            this.pnlResultCount.Controls.Add(this.lblResult);
            this.pnlResultCount.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlResultCount.Location = new System.Drawing.Point(3, 3);
            this.pnlResultCount.Name = "pnlResultCount";
            this.pnlResultCount.Size = new System.Drawing.Size(268, 30);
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
            this.pnlComboBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlComboBox.Controls.Add(this.chkTitle);
            this.pnlComboBox.Controls.Add(this.chkName);
            this.pnlComboBox.Controls.Add(this.cmbFormGroup);
            this.pnlComboBox.Controls.Add(this.lblFromGroup);
            this.pnlComboBox.Location = new System.Drawing.Point(13, 47);
            this.pnlComboBox.Name = "pnlComboBox";
            this.pnlComboBox.Size = new System.Drawing.Size(654, 34);
            this.pnlComboBox.TabIndex = 7;
            // 
            // chkTitle
            // 
            this.chkTitle.AutoSize = true;
            this.chkTitle.Checked = true;
            this.chkTitle.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTitle.Location = new System.Drawing.Point(468, 9);
            this.chkTitle.Name = "chkTitle";
            this.chkTitle.Size = new System.Drawing.Size(72, 16);
            this.chkTitle.TabIndex = 3;
            this.chkTitle.Text = "显示标题";
            this.chkTitle.UseVisualStyleBackColor = true;
            // 
            // chkName
            // 
            this.chkName.AutoSize = true;
            this.chkName.Location = new System.Drawing.Point(383, 9);
            this.chkName.Name = "chkName";
            this.chkName.Size = new System.Drawing.Size(72, 16);
            this.chkName.TabIndex = 2;
            this.chkName.Text = "显示标识";
            this.chkName.UseVisualStyleBackColor = true;
            // 
            // cmbFormGroup
            // 
            this.cmbFormGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFormGroup.FormattingEnabled = true;
            this.cmbFormGroup.Location = new System.Drawing.Point(64, 7);
            this.cmbFormGroup.Name = "cmbFormGroup";
            this.cmbFormGroup.Size = new System.Drawing.Size(207, 20);
            this.cmbFormGroup.TabIndex = 1;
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
            this.pnlButton.Location = new System.Drawing.Point(293, 152);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(94, 263);
            this.pnlButton.TabIndex = 8;
            // 
            // btnAllDelete
            // 
            this.btnAllDelete.Location = new System.Drawing.Point(10, 210);
            this.btnAllDelete.Name = "btnAllDelete";
            this.btnAllDelete.Size = new System.Drawing.Size(75, 23);
            this.btnAllDelete.TabIndex = 3;
            this.btnAllDelete.Text = "全部删除";
            this.btnAllDelete.UseVisualStyleBackColor = true;
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(10, 150);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "删除";
            this.btnDelete.UseVisualStyleBackColor = true;
            // 
            // btnAllSelect
            // 
            this.btnAllSelect.Location = new System.Drawing.Point(10, 90);
            this.btnAllSelect.Name = "btnAllSelect";
            this.btnAllSelect.Size = new System.Drawing.Size(75, 23);
            this.btnAllSelect.TabIndex = 1;
            this.btnAllSelect.Text = "全部选择";
            this.btnAllSelect.UseVisualStyleBackColor = true;
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(10, 30);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 23);
            this.btnSelect.TabIndex = 0;
            this.btnSelect.Text = "选择";
            this.btnSelect.UseVisualStyleBackColor = true;
            // 
            // chkPrintForm
            // 
            this.chkPrintForm.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.chkPrintForm.AutoSize = true;
            this.chkPrintForm.Checked = true;
            this.chkPrintForm.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPrintForm.Location = new System.Drawing.Point(393, 487);
            this.chkPrintForm.Name = "chkPrintForm";
            this.chkPrintForm.Size = new System.Drawing.Size(84, 16);
            this.chkPrintForm.TabIndex = 9;
            this.chkPrintForm.Text = "不打印空表";
            this.chkPrintForm.UseVisualStyleBackColor = true;
            this.chkPrintForm.Visible = false;
            // 
            // pnlFormSelect
            // 
            this.pnlFormSelect.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlFormSelect.Controls.Add(this.pnlFormList);
            this.pnlFormSelect.Controls.Add(this.pnlFormCount);
            this.pnlFormSelect.Location = new System.Drawing.Point(13, 87);
            this.pnlFormSelect.Name = "pnlFormSelect";
            this.pnlFormSelect.Padding = new System.Windows.Forms.Padding(3);
            this.pnlFormSelect.Size = new System.Drawing.Size(274, 394);
            this.pnlFormSelect.TabIndex = 5;
            // 
            // pnlFormList
            // 
            this.pnlFormList.Controls.Add(this.lstFormList);
            this.pnlFormList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFormList.Location = new System.Drawing.Point(3, 33);
            this.pnlFormList.Name = "pnlFormList";
            this.pnlFormList.Size = new System.Drawing.Size(268, 358);
            this.pnlFormList.TabIndex = 2;
            // 
            // lstFormList
            // 
            this.lstFormList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFormList.FormattingEnabled = true;
            this.lstFormList.ItemHeight = 12;
            this.lstFormList.Location = new System.Drawing.Point(0, 0);
            this.lstFormList.Name = "lstFormList";
            this.lstFormList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstFormList.Size = new System.Drawing.Size(268, 358);
            this.lstFormList.TabIndex = 0;
            // 
            // pnlFormCount
            // 
            this.pnlFormCount.Controls.Add(this.lblFormSelect);
            this.pnlFormCount.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFormCount.Location = new System.Drawing.Point(3, 3);
            this.pnlFormCount.Name = "pnlFormCount";
            this.pnlFormCount.Size = new System.Drawing.Size(268, 30);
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
            // ReportSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlResult);
            this.Controls.Add(this.pnlComboBox);
            this.Controls.Add(this.pnlButton);
            this.Controls.Add(this.chkPrintForm);
            this.Controls.Add(this.pnlFormSelect);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTReportSelector";
            modelDefine1.Name = "ModelNReportSelector";
            modelDefine1.Provider = this.providerReportSelector;
            modelDefine1.ProviderType = "CaltaFen.ROL.Client.GuideCommon.ReportSelector.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.NonLazy;
            this.Models.Add(modelDefine1);
            this.Name = "ReportSelector";
            this.Size = new System.Drawing.Size(680, 550);
            this.Load += new System.EventHandler(this.ReportSelector_Load);
            this.pnlResult.ResumeLayout(false);
            this.pnlResultList.ResumeLayout(false);
            this.pnlResultCount.ResumeLayout(false);
            this.pnlResultCount.PerformLayout();
            this.pnlComboBox.ResumeLayout(false);
            this.pnlComboBox.PerformLayout();
            this.pnlButton.ResumeLayout(false);
            this.pnlFormSelect.ResumeLayout(false);
            this.pnlFormList.ResumeLayout(false);
            this.pnlFormCount.ResumeLayout(false);
            this.pnlFormCount.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerReportSelector;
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
        private System.Windows.Forms.CheckBox chkPrintForm;
        private System.Windows.Forms.Panel pnlFormSelect;
        private System.Windows.Forms.Panel pnlFormList;
        private System.Windows.Forms.ListBox lstFormList;
        private System.Windows.Forms.Panel pnlFormCount;
        private System.Windows.Forms.Label lblFormSelect;
    }
}
