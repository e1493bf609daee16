namespace CaltaFen.ROL.Client.EvaluateValue
{
    partial class UnitEdit
    {
        /// <summary>
        /// 数据元件
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.GroupBox groupBoxSelectUnit;

        private System.Windows.Forms.TextBox textBoxMasterUnit;

        private System.Windows.Forms.Label labelNotInUnit;

        private System.Windows.Forms.Label labelEvaluateUnit;

        private System.Windows.Forms.Label labelMasterUnit;

        private System.Windows.Forms.Button buttonMasterUnit;

        private System.Windows.Forms.TextBox textBoxNotInUnit;

        private System.Windows.Forms.TextBox textBoxEvaluateUnit;

        private System.Windows.Forms.Button buttonNotInUnit;

        private System.Windows.Forms.Button buttonEvaluateUnit;

        private UI.Window.DataBind.ProviderSource providerSource1;

        private System.Windows.Forms.Button btnContinue;

        private System.Windows.Forms.Button buttonCancel;

        private System.Windows.Forms.Button buttonOK;
       

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing">释放状态</param>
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
            UI.Window.DataBind.PropertyBinding propertyBinding1 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding2 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding3 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding4 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding5 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.DataBind.PropertyBinding propertyBinding6 = new UI.Window.DataBind.PropertyBinding();
            UI.Window.Core.ModelDefine modelDefine1 = new UI.Window.Core.ModelDefine();
            this.providerSource1 = new UI.Window.DataBind.ProviderSource(this.components);
            this.groupBoxSelectUnit = new System.Windows.Forms.GroupBox();
            this.buttonNotInUnit = new System.Windows.Forms.Button();
            this.buttonEvaluateUnit = new System.Windows.Forms.Button();
            this.buttonMasterUnit = new System.Windows.Forms.Button();
            this.textBoxNotInUnit = new System.Windows.Forms.TextBox();
            this.textBoxEvaluateUnit = new System.Windows.Forms.TextBox();
            this.textBoxMasterUnit = new System.Windows.Forms.TextBox();
            this.labelNotInUnit = new System.Windows.Forms.Label();
            this.labelEvaluateUnit = new System.Windows.Forms.Label();
            this.labelMasterUnit = new System.Windows.Forms.Label();
            this.btnContinue = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBoxSelectUnit.SuspendLayout();
            this.SuspendLayout();
            // 
            // propertyBinding1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "Uniteunit";
            propertyBinding1.Name = "Uniteunit";
            // 
            // propertyBinding2
            // 
            propertyBinding2.Control = this;
            propertyBinding2.Member = "Evaluateunit";
            propertyBinding2.Name = "Evaluateunit";
            // 
            // propertyBinding3
            // 
            propertyBinding3.Control = this;
            propertyBinding3.Member = "Unevaluateunit";
            propertyBinding3.Name = "Unevaluateunit";
            // 
            // propertyBinding4
            // 
            propertyBinding4.Control = this;
            propertyBinding4.Member = "TaskId";
            propertyBinding4.Name = "TaskId";
            // 
            // propertyBinding5
            // 
            propertyBinding5.Control = this;
            propertyBinding5.Member = "Info";
            propertyBinding5.Name = "Info";
            // 
            // propertyBinding6
            // 
            propertyBinding6.Control = this;
            propertyBinding6.Member = "EuconfigId";
            propertyBinding6.Name = "EuconfigId";
            // 
            // providerSource1
            // 
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.CanSetNull = false;
            // 
            // groupBoxSelectUnit
            // 
            this.groupBoxSelectUnit.Controls.Add(this.buttonNotInUnit);
            this.groupBoxSelectUnit.Controls.Add(this.buttonEvaluateUnit);
            this.groupBoxSelectUnit.Controls.Add(this.buttonMasterUnit);
            this.groupBoxSelectUnit.Controls.Add(this.textBoxNotInUnit);
            this.groupBoxSelectUnit.Controls.Add(this.textBoxEvaluateUnit);
            this.groupBoxSelectUnit.Controls.Add(this.textBoxMasterUnit);
            this.groupBoxSelectUnit.Controls.Add(this.labelNotInUnit);
            this.groupBoxSelectUnit.Controls.Add(this.labelEvaluateUnit);
            this.groupBoxSelectUnit.Controls.Add(this.labelMasterUnit);
            this.groupBoxSelectUnit.Location = new System.Drawing.Point(13, 15);
            this.groupBoxSelectUnit.Name = "groupBoxSelectUnit";
            this.groupBoxSelectUnit.Size = new System.Drawing.Size(474, 158);
            this.groupBoxSelectUnit.TabIndex = 0;
            this.groupBoxSelectUnit.TabStop = false;
            this.groupBoxSelectUnit.Text = "选择单位配置";
            // 
            // buttonNotInUnit
            // 
            this.buttonNotInUnit.Location = new System.Drawing.Point(364, 105);
            this.buttonNotInUnit.Name = "buttonNotInUnit";
            this.buttonNotInUnit.Size = new System.Drawing.Size(97, 23);
            this.buttonNotInUnit.TabIndex = 8;
            this.buttonNotInUnit.Text = "选择目标单位";
            this.buttonNotInUnit.UseVisualStyleBackColor = true;
            this.buttonNotInUnit.Click += new System.EventHandler(this.buttonNotInUnit_Click);
            // 
            // buttonEvaluateUnit
            // 
            this.buttonEvaluateUnit.Location = new System.Drawing.Point(364, 73);
            this.buttonEvaluateUnit.Name = "buttonEvaluateUnit";
            this.buttonEvaluateUnit.Size = new System.Drawing.Size(97, 23);
            this.buttonEvaluateUnit.TabIndex = 7;
            this.buttonEvaluateUnit.Text = "选择目标单位";
            this.buttonEvaluateUnit.UseVisualStyleBackColor = true;
            this.buttonEvaluateUnit.Click += new System.EventHandler(this.buttonEvaluateUnit_Click);
            // 
            // buttonMasterUnit
            // 
            this.buttonMasterUnit.Location = new System.Drawing.Point(364, 41);
            this.buttonMasterUnit.Name = "buttonMasterUnit";
            this.buttonMasterUnit.Size = new System.Drawing.Size(97, 23);
            this.buttonMasterUnit.TabIndex = 6;
            this.buttonMasterUnit.Text = "选择目标单位";
            this.buttonMasterUnit.UseVisualStyleBackColor = true;
            this.buttonMasterUnit.Click += new System.EventHandler(this.buttonMasterUnit_Click);
            // 
            // textBoxNotInUnit
            // 
            this.textBoxNotInUnit.Location = new System.Drawing.Point(145, 107);
            this.textBoxNotInUnit.Name = "textBoxNotInUnit";
            this.textBoxNotInUnit.ReadOnly = true;
            this.textBoxNotInUnit.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.textBoxNotInUnit.Size = new System.Drawing.Size(213, 21);
            this.textBoxNotInUnit.TabIndex = 5;
            // 
            // textBoxEvaluateUnit
            // 
            this.textBoxEvaluateUnit.Location = new System.Drawing.Point(145, 75);
            this.textBoxEvaluateUnit.Name = "textBoxEvaluateUnit";
            this.textBoxEvaluateUnit.ReadOnly = true;
            this.textBoxEvaluateUnit.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.textBoxEvaluateUnit.Size = new System.Drawing.Size(213, 21);
            this.textBoxEvaluateUnit.TabIndex = 4;
            // 
            // textBoxMasterUnit
            // 
            this.textBoxMasterUnit.Location = new System.Drawing.Point(145, 43);
            this.textBoxMasterUnit.Name = "textBoxMasterUnit";
            this.textBoxMasterUnit.ReadOnly = true;
            this.textBoxMasterUnit.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.textBoxMasterUnit.Size = new System.Drawing.Size(213, 21);
            this.textBoxMasterUnit.TabIndex = 3;
            // 
            // labelNotInUnit
            // 
            this.labelNotInUnit.AutoSize = true;
            this.labelNotInUnit.Location = new System.Drawing.Point(14, 110);
            this.labelNotInUnit.Name = "labelNotInUnit";
            this.labelNotInUnit.Size = new System.Drawing.Size(125, 12);
            this.labelNotInUnit.TabIndex = 2;
            this.labelNotInUnit.Text = "不含评估增减值单位：";
            // 
            // labelEvaluateUnit
            // 
            this.labelEvaluateUnit.AutoSize = true;
            this.labelEvaluateUnit.Location = new System.Drawing.Point(38, 78);
            this.labelEvaluateUnit.Name = "labelEvaluateUnit";
            this.labelEvaluateUnit.Size = new System.Drawing.Size(101, 12);
            this.labelEvaluateUnit.TabIndex = 1;
            this.labelEvaluateUnit.Text = "评估增减值单位：";
            // 
            // labelMasterUnit
            // 
            this.labelMasterUnit.AutoSize = true;
            this.labelMasterUnit.Location = new System.Drawing.Point(74, 46);
            this.labelMasterUnit.Name = "labelMasterUnit";
            this.labelMasterUnit.Size = new System.Drawing.Size(65, 12);
            this.labelMasterUnit.TabIndex = 0;
            this.labelMasterUnit.Text = "合并单位：";
            // 
            // btnContinue
            // 
            this.btnContinue.Location = new System.Drawing.Point(100, 181);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new System.Drawing.Size(95, 23);
            this.btnContinue.TabIndex = 14;
            this.btnContinue.Text = "提交并继续";
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(305, 181);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(77, 23);
            this.buttonCancel.TabIndex = 13;
            this.buttonCancel.Text = "取 消";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(211, 181);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(77, 23);
            this.buttonOK.TabIndex = 12;
            this.buttonOK.Text = "提 交";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // UnitEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.groupBoxSelectUnit);
            this.Controls.Add(this.buttonOK);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTUpdate";
            modelDefine1.Name = "ModelNUpdate";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "CaltaFen.ROL.Client.EvaluateValue.UnitEdit";
            modelDefine1.References = null;
            modelDefine1.State = UI.Window.Core.ModelStateCode.Normal;
            this.Models.Add(modelDefine1);
            this.Name = "UnitEdit";
            this.Size = new System.Drawing.Size(500, 220);
            this.groupBoxSelectUnit.ResumeLayout(false);
            this.groupBoxSelectUnit.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
