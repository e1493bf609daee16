using CaltaFen.ROL.BLL;
using CaltaFen.ROL.CS.Gather;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.Window.UI;
namespace CaltaFen.ROL.CS.DataInput.MeasureConversion
{
    partial class MeasureConversion 
    {
       private double _divisor;
       private byte _fractionDigits;
       private System.String _unitTitle;
       private AmountConversionInfo.ConversionManner _manner;
       private double _balanceRange;
       private bool _keep;
       private bool _convertByDivisor;
       private bool _isCancel;
 
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
 
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
 
        #region 组件设计器生成的代码
 
        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
          
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelNConversion = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.cmbDivisor = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbTitle = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmbManner = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.cbKeep = new System.Windows.Forms.CheckBox();
            this.btnConvert = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lab1 = new System.Windows.Forms.Label();
            this.lab2 = new System.Windows.Forms.Label();
            this.tbFractionDigits = new System.Windows.Forms.NumericUpDown();
            this.tbBalanceRange = new System.Windows.Forms.NumericUpDown();
            this.chbCancel = new System.Windows.Forms.CheckBox();
            this.tb1 = new System.Windows.Forms.TextBox();
            this.tb2 = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.tbFractionDigits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbBalanceRange)).BeginInit();
            this.SuspendLayout();
            // 
            // propertyBinding4
            // 
            propertyBinding4.Control = this;
            propertyBinding4.Member = "Condition";
            propertyBinding4.Name = "Condition";
            // 
            // propertyBinding5
            // 
            propertyBinding5.Control = this;
            propertyBinding5.Member = "AlertMessage";
            propertyBinding5.Name = "AlertMessage";
            // 
            // providerSource1
            // 
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.CanSetNull = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(26, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "转换除数：";
            // 
            // cmbDivisor
            // 
            this.cmbDivisor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDivisor.FormattingEnabled = true;
            this.cmbDivisor.Items.AddRange(new object[] {
            "1",
            "10",
            "100",
            "1,000",
            "10,000",
            "100,000,000",
            "自定义"});
            this.cmbDivisor.Location = new System.Drawing.Point(104, 21);
            this.cmbDivisor.Name = "cmbDivisor";
            this.cmbDivisor.Size = new System.Drawing.Size(207, 20);
            this.cmbDivisor.TabIndex = 1;
            this.cmbDivisor.SelectedIndexChanged += new System.EventHandler(this.cmbDivisor_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(26, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "新金额单位：";
            // 
            // cmbTitle
            // 
            this.cmbTitle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTitle.FormattingEnabled = true;
            this.cmbTitle.Items.AddRange(new object[] {
            "元",
            "百元",
            "千元",
            "万元",
            "亿元",
            "自定义"});
            this.cmbTitle.Location = new System.Drawing.Point(104, 82);
            this.cmbTitle.Name = "cmbTitle";
            this.cmbTitle.Size = new System.Drawing.Size(207, 20);
            this.cmbTitle.TabIndex = 3;
            this.cmbTitle.SelectedIndexChanged += new System.EventHandler(this.cmbTitle_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(26, 147);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "转换方式：";
            // 
            // cmbManner
            // 
            this.cmbManner.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbManner.FormattingEnabled = true;
            this.cmbManner.Items.AddRange(new object[] {
            "四舍五入转换",
            "按平衡公式转换"});
            this.cmbManner.Location = new System.Drawing.Point(104, 143);
            this.cmbManner.Name = "cmbManner";
            this.cmbManner.Size = new System.Drawing.Size(207, 20);
            this.cmbManner.TabIndex = 5;
            this.cmbManner.SelectedIndexChanged += new System.EventHandler(this.cmbManner_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(26, 178);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(77, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "保留小数位：";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(26, 208);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "平衡范围：";
            // 
            // cbKeep
            // 
            this.cbKeep.AutoSize = true;
            this.cbKeep.Location = new System.Drawing.Point(28, 250);
            this.cbKeep.Name = "cbKeep";
            this.cbKeep.Size = new System.Drawing.Size(120, 16);
            this.cbKeep.TabIndex = 10;
            this.cbKeep.Text = "记录并保持该状态";
            this.cbKeep.UseVisualStyleBackColor = true;
            this.cbKeep.CheckedChanged += new System.EventHandler(this.cbKeep_CheckedChanged);
            // 
            // btnConvert
            // 
            this.btnConvert.Location = new System.Drawing.Point(93, 287);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(75, 23);
            this.btnConvert.TabIndex = 11;
            this.btnConvert.Text = "转换(&Z)";
            this.btnConvert.UseVisualStyleBackColor = true;
            this.btnConvert.Click += new System.EventHandler(this.button1_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(186, 287);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lab1
            // 
            this.lab1.AutoSize = true;
            this.lab1.Location = new System.Drawing.Point(141, 57);
            this.lab1.Name = "lab1";
            this.lab1.Size = new System.Drawing.Size(65, 12);
            this.lab1.TabIndex = 13;
            this.lab1.Text = "自定义值：";
            // 
            // lab2
            // 
            this.lab2.AutoSize = true;
            this.lab2.Location = new System.Drawing.Point(141, 118);
            this.lab2.Name = "lab2";
            this.lab2.Size = new System.Drawing.Size(65, 12);
            this.lab2.TabIndex = 15;
            this.lab2.Text = "自定义值：";
            // 
            // tbFractionDigits
            // 
            this.tbFractionDigits.Location = new System.Drawing.Point(104, 173);
            this.tbFractionDigits.Name = "tbFractionDigits";
            this.tbFractionDigits.Size = new System.Drawing.Size(205, 21);
            this.tbFractionDigits.TabIndex = 17;
            // 
            // tbBalanceRange
            // 
            this.tbBalanceRange.Location = new System.Drawing.Point(104, 204);
            this.tbBalanceRange.Name = "tbBalanceRange";
            this.tbBalanceRange.Size = new System.Drawing.Size(205, 21);
            this.tbBalanceRange.TabIndex = 18;
            // 
            // chbCancel
            // 
            this.chbCancel.AutoSize = true;
            this.chbCancel.Location = new System.Drawing.Point(168, 249);
            this.chbCancel.Name = "chbCancel";
            this.chbCancel.Size = new System.Drawing.Size(84, 16);
            this.chbCancel.TabIndex = 20;
            this.chbCancel.Text = "恢复到默认";
            this.chbCancel.UseVisualStyleBackColor = true;
            this.chbCancel.CheckedChanged += new System.EventHandler(this.chbCancel_CheckedChanged);
            // 
            // tb1
            // 
            this.tb1.Location = new System.Drawing.Point(213, 51);
            this.tb1.Name = "tb1";
            this.tb1.Size = new System.Drawing.Size(96, 21);
            this.tb1.TabIndex = 21;
            this.tb1.TextChanged += new System.EventHandler(this.tb1_TextChanged);
            // 
            // tb2
            // 
            this.tb2.Location = new System.Drawing.Point(213, 112);
            this.tb2.Name = "tb2";
            this.tb2.Size = new System.Drawing.Size(96, 21);
            this.tb2.TabIndex = 22;
            // 
            // MeasureConversion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tb2);
            this.Controls.Add(this.tb1);
            this.Controls.Add(this.chbCancel);
            this.Controls.Add(this.tbBalanceRange);
            this.Controls.Add(this.tbFractionDigits);
            this.Controls.Add(this.lab2);
            this.Controls.Add(this.lab1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.cbKeep);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbManner);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbTitle);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cmbDivisor);
            this.Controls.Add(this.label1);
            this.DomainName = "Conversion";
            modelNConversion.IsPostBack = false;
            modelNConversion.ModelType = "ModelTConversion";
            modelNConversion.Name = "ModelNConversion";
            modelNConversion.Provider = this.providerSource1;
            modelNConversion.ProviderType = "UI.CS.Conversion.Provider";
            modelNConversion.References = null;
            modelNConversion.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.新状态;
            this.Models.Add(modelNConversion);
            this.Name = "MeasureConversion";
            this.Size = new System.Drawing.Size(351, 339);
            this.Load += new System.EventHandler(this.MeasureConversion_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tbFractionDigits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbBalanceRange)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
 
        #endregion
        #region UI 控件
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbDivisor;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cmbTitle;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmbManner;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox cbKeep;
        private System.Windows.Forms.Button btnConvert;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lab2;
        private System.Windows.Forms.Label lab1;
        private System.Windows.Forms.NumericUpDown tbBalanceRange;
        private System.Windows.Forms.NumericUpDown tbFractionDigits;
        private System.Windows.Forms.CheckBox chbCancel;
        private System.Windows.Forms.TextBox tb1;
        private System.Windows.Forms.TextBox tb2;
 
        #endregion
    } 
}
