using System;

using System.Drawing;

using System.Windows.Forms;
using CaltaFen.ROL.UI.Window;
using CaltaFen.CommonControl;


namespace CaltaFen.ROL.CS.DataInput.Export
{
    partial class ExportDataCtrl
    {

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancle;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerExportDataCtrl;
        private System.Windows.Forms.CheckBox chkBackColor;
        private System.Windows.Forms.ComboBox cmbFileType;
        private System.Windows.Forms.Label lblTxt;
        private System.Windows.Forms.CheckBox chkExportPrintLabel;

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
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerExportDataCtrl = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancle = new System.Windows.Forms.Button();
            this.chkBackColor = new System.Windows.Forms.CheckBox();
            this.cmbFileType = new System.Windows.Forms.ComboBox();
            this.lblTxt = new System.Windows.Forms.Label();
            this.chkExportPrintLabel = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // providerExportDataCtrl
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "FileType";
            propertyBinding1.Name = "FileType";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "IsExportBackColor";
            propertyBinding2.Name = "IsExportBackColor";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "IsExportPrintLabel";
            propertyBinding3.Name = "IsExportPrintLabel";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "FileName";
            propertyBinding4.Name = "FileName";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "ExportData";
            propertyBinding5.Name = "ExportData";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "AlertMessage";
            propertyBinding6.Name = "AlertMessage";
            this.providerExportDataCtrl.Bindings.Add(propertyBinding1);
            this.providerExportDataCtrl.Bindings.Add(propertyBinding2);
            this.providerExportDataCtrl.Bindings.Add(propertyBinding3);
            this.providerExportDataCtrl.Bindings.Add(propertyBinding4);
            this.providerExportDataCtrl.Bindings.Add(propertyBinding5);
            this.providerExportDataCtrl.Bindings.Add(propertyBinding6);
            this.providerExportDataCtrl.CanSetNull = false;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(84, 152);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "确定(&O)";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancle
            // 
            this.btnCancle.Location = new System.Drawing.Point(171, 152);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.Size = new System.Drawing.Size(75, 23);
            this.btnCancle.TabIndex = 4;
            this.btnCancle.Text = "取消(&C)";
            this.btnCancle.UseVisualStyleBackColor = true;
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // chkBackColor
            // 
            this.chkBackColor.AutoSize = true;
            this.chkBackColor.Checked = true;
            this.chkBackColor.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkBackColor.Location = new System.Drawing.Point(144, 83);
            this.chkBackColor.Name = "chkBackColor";
            this.chkBackColor.Size = new System.Drawing.Size(108, 16);
            this.chkBackColor.TabIndex = 8;
            this.chkBackColor.Text = "导出单元格背景";
            this.chkBackColor.UseVisualStyleBackColor = true;
            // 
            // cmbFileType
            // 
            this.cmbFileType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFileType.FormattingEnabled = true;
            this.cmbFileType.Location = new System.Drawing.Point(144, 50);
            this.cmbFileType.Name = "cmbFileType";
            this.cmbFileType.Size = new System.Drawing.Size(147, 20);
            this.cmbFileType.TabIndex = 7;
            // 
            // lblTxt
            // 
            this.lblTxt.AutoSize = true;
            this.lblTxt.Location = new System.Drawing.Point(40, 54);
            this.lblTxt.Name = "lblTxt";
            this.lblTxt.Size = new System.Drawing.Size(101, 12);
            this.lblTxt.TabIndex = 6;
            this.lblTxt.Text = "请选择文件类型：";
            // 
            // chkExportPrintLabel
            // 
            this.chkExportPrintLabel.AutoSize = true;
            this.chkExportPrintLabel.Checked = true;
            this.chkExportPrintLabel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkExportPrintLabel.Location = new System.Drawing.Point(144, 105);
            this.chkExportPrintLabel.Name = "chkExportPrintLabel";
            this.chkExportPrintLabel.Size = new System.Drawing.Size(96, 16);
            this.chkExportPrintLabel.TabIndex = 9;
            this.chkExportPrintLabel.Text = "导出打印标签";
            this.chkExportPrintLabel.UseVisualStyleBackColor = true;
            // 
            // ExportDataCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkExportPrintLabel);
            this.Controls.Add(this.chkBackColor);
            this.Controls.Add(this.cmbFileType);
            this.Controls.Add(this.lblTxt);
            this.Controls.Add(this.btnCancle);
            this.Controls.Add(this.btnOk);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTExportData";
            modelDefine1.Name = "ModelNExportData";
            modelDefine1.Provider = this.providerExportDataCtrl;
            modelDefine1.ProviderType = "UI.CS.DataIput.Export.ExportDataCtrl.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "ExportDataCtrl";
            this.Size = new System.Drawing.Size(330, 193);
            this.Load += new System.EventHandler(this.ExportDataCtrl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
