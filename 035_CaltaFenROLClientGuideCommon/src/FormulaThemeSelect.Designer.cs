namespace CaltaFen.ROL.Client.GuideCommon
{
    partial class FormulaThemeSelect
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

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerFormulaSelect = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.pnlList = new System.Windows.Forms.Panel();
            this.lstFormulaList = new System.Windows.Forms.ListBox();
            this.pnlResult = new System.Windows.Forms.Panel();
            this.pnlResultList = new System.Windows.Forms.Panel();
            this.lstResult = new System.Windows.Forms.ListBox();
            this.pnlLabelResult = new System.Windows.Forms.Panel();
            this.lblResult = new System.Windows.Forms.Label();
            this.pnlButton = new System.Windows.Forms.Panel();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnSelect = new System.Windows.Forms.Button();
            this.pnlLabel = new System.Windows.Forms.Panel();
            this.lblFormulaList = new System.Windows.Forms.Label();
            this.pnlFormulaList = new System.Windows.Forms.Panel();
            this.pnlList.SuspendLayout();
            this.pnlResult.SuspendLayout();
            this.pnlResultList.SuspendLayout();
            this.pnlLabelResult.SuspendLayout();
            this.pnlButton.SuspendLayout();
            this.pnlLabel.SuspendLayout();
            this.pnlFormulaList.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerFormulaSelect
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "FormulaList";
            propertyBinding1.Name = "FormulaList";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "TaskId";
            propertyBinding2.Name = "TaskId";
            this.providerFormulaSelect.Bindings.Add(propertyBinding1);
            this.providerFormulaSelect.Bindings.Add(propertyBinding2);
            this.providerFormulaSelect.CanSetNull = false;
            // 
            // pnlList
            // 
            this.pnlList.Controls.Add(this.lstFormulaList);
            this.pnlList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlList.Location = new System.Drawing.Point(3, 33);
            this.pnlList.Name = "pnlList";
            this.pnlList.Size = new System.Drawing.Size(268, 358);
            this.pnlList.TabIndex = 5;
            // 
            // lstFormulaList
            // 
            this.lstFormulaList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFormulaList.FormattingEnabled = true;
            this.lstFormulaList.ItemHeight = 12;
            this.lstFormulaList.Location = new System.Drawing.Point(0, 0);
            this.lstFormulaList.Name = "lstFormulaList";
            this.lstFormulaList.Size = new System.Drawing.Size(268, 352);
            this.lstFormulaList.TabIndex = 0;
            // 
            // pnlResult
            // 
            this.pnlResult.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlResult.Controls.Add(this.pnlResultList);
            this.pnlResult.Controls.Add(this.pnlLabelResult);
            this.pnlResult.Location = new System.Drawing.Point(398, 78);
            this.pnlResult.Name = "pnlResult";
            this.pnlResult.Padding = new System.Windows.Forms.Padding(3);
            this.pnlResult.Size = new System.Drawing.Size(274, 394);
            this.pnlResult.TabIndex = 7;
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
            this.lstResult.Size = new System.Drawing.Size(268, 352);
            this.lstResult.TabIndex = 0;
            // 
            // pnlLabelResult
            // 
            this.pnlLabelResult.Controls.Add(this.lblResult);
            this.pnlLabelResult.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLabelResult.Location = new System.Drawing.Point(3, 3);
            this.pnlLabelResult.Name = "pnlLabelResult";
            this.pnlLabelResult.Size = new System.Drawing.Size(268, 30);
            this.pnlLabelResult.TabIndex = 0;
            // 
            // lblResult
            // 
            this.lblResult.AutoSize = true;
            this.lblResult.Location = new System.Drawing.Point(1, 9);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new System.Drawing.Size(83, 12);
            this.lblResult.TabIndex = 0;
            this.lblResult.Text = "已选公式方案 ";
            // 
            // pnlButton
            // 
            this.pnlButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlButton.Controls.Add(this.btnDelete);
            this.pnlButton.Controls.Add(this.btnSelect);
            this.pnlButton.Location = new System.Drawing.Point(293, 153);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(94, 250);
            this.pnlButton.TabIndex = 6;
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(10, 141);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "删除";
            this.btnDelete.UseVisualStyleBackColor = true;
            // 
            // btnSelect
            // 
            this.btnSelect.Location = new System.Drawing.Point(10, 86);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 23);
            this.btnSelect.TabIndex = 0;
            this.btnSelect.Text = "选择";
            this.btnSelect.UseVisualStyleBackColor = true;
            // 
            // pnlLabel
            // 
            this.pnlLabel.Controls.Add(this.lblFormulaList);
            this.pnlLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLabel.Location = new System.Drawing.Point(3, 3);
            this.pnlLabel.Name = "pnlLabel";
            this.pnlLabel.Size = new System.Drawing.Size(268, 30);
            this.pnlLabel.TabIndex = 4;
            // 
            // lblFormulaList
            // 
            this.lblFormulaList.AutoSize = true;
            this.lblFormulaList.Location = new System.Drawing.Point(1, 9);
            this.lblFormulaList.Name = "lblFormulaList";
            this.lblFormulaList.Size = new System.Drawing.Size(0, 12);
            this.lblFormulaList.TabIndex = 1;
            // 
            // pnlFormulaList
            // 
            this.pnlFormulaList.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlFormulaList.Controls.Add(this.pnlList);
            this.pnlFormulaList.Controls.Add(this.pnlLabel);
            this.pnlFormulaList.Location = new System.Drawing.Point(8, 78);
            this.pnlFormulaList.Name = "pnlFormulaList";
            this.pnlFormulaList.Padding = new System.Windows.Forms.Padding(3);
            this.pnlFormulaList.Size = new System.Drawing.Size(274, 394);
            this.pnlFormulaList.TabIndex = 8;
            // 
            // FormulaThemeSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlFormulaList);
            this.Controls.Add(this.pnlResult);
            this.Controls.Add(this.pnlButton);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTFormulaSelect";
            modelDefine1.Name = "ModelNFormulaSelect";
            modelDefine1.Provider = this.providerFormulaSelect;
            modelDefine1.ProviderType = "CaltaFen.ROL.Client.GuideCommon.FormulaSelect.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "FormulaThemeSelect";
            this.Size = new System.Drawing.Size(680, 550);
            this.Load += new System.EventHandler(this.FormulaSelect_Load);
            this.pnlList.ResumeLayout(false);
            this.pnlResult.ResumeLayout(false);
            this.pnlResultList.ResumeLayout(false);
            this.pnlLabelResult.ResumeLayout(false);
            this.pnlLabelResult.PerformLayout();
            this.pnlButton.ResumeLayout(false);
            this.pnlLabel.ResumeLayout(false);
            this.pnlLabel.PerformLayout();
            this.pnlFormulaList.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerFormulaSelect;
        private System.Windows.Forms.Panel pnlFormulaList;
        private System.Windows.Forms.Panel pnlList;
        private System.Windows.Forms.ListBox lstFormulaList;
        private System.Windows.Forms.Panel pnlResult;
        private System.Windows.Forms.Panel pnlResultList;
        private System.Windows.Forms.ListBox lstResult;
        private System.Windows.Forms.Panel pnlLabelResult;
        private System.Windows.Forms.Label lblResult;
        private System.Windows.Forms.Panel pnlButton;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Panel pnlLabel;
        private System.Windows.Forms.Label lblFormulaList;
    }
}
