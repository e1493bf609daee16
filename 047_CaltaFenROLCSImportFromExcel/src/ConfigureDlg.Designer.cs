namespace CaltaFen.ROL.CS.ImportFromExcel
{
    partial class ConfigureDlg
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

        #region 组件设计器生成的代码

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureDlg));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.cbTask = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbPeriod = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbDataArea = new System.Windows.Forms.ComboBox();
            this.P_Top = new System.Windows.Forms.Panel();
            this.P_Center = new System.Windows.Forms.Panel();
            this.axJQGridView = new AxJQGridViewControl.AxJQGridView();
            this.P_Buttom = new System.Windows.Forms.Panel();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.P_Top.SuspendLayout();
            this.P_Center.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).BeginInit();
            this.P_Buttom.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSource
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "Files";
            propertyBinding1.Name = "Files";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "FolderName";
            propertyBinding2.Name = "FolderName";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "AlertMessage";
            propertyBinding3.Name = "AlertMessage";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "TaskItems";
            propertyBinding4.Name = "TaskItems";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "PeriodItems";
            propertyBinding5.Name = "PeriodItems";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "DataAreaItems";
            propertyBinding6.Name = "DataAreaItems";
            this.providerSource.Bindings.Add(propertyBinding1);
            this.providerSource.Bindings.Add(propertyBinding2);
            this.providerSource.Bindings.Add(propertyBinding3);
            this.providerSource.Bindings.Add(propertyBinding4);
            this.providerSource.Bindings.Add(propertyBinding5);
            this.providerSource.Bindings.Add(propertyBinding6);
            this.providerSource.CanSetNull = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "任务：";
            // 
            // cbTask
            // 
            this.cbTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTask.DropDownWidth = 200;
            this.cbTask.FormattingEnabled = true;
            this.cbTask.Location = new System.Drawing.Point(59, 8);
            this.cbTask.Name = "cbTask";
            this.cbTask.Size = new System.Drawing.Size(158, 20);
            this.cbTask.TabIndex = 1;
            this.cbTask.SelectedIndexChanged += new System.EventHandler(this.cbTask_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(235, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "时期：";
            // 
            // cbPeriod
            // 
            this.cbPeriod.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.cbPeriod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPeriod.FormattingEnabled = true;
            this.cbPeriod.Location = new System.Drawing.Point(279, 8);
            this.cbPeriod.Name = "cbPeriod";
            this.cbPeriod.Size = new System.Drawing.Size(139, 20);
            this.cbPeriod.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(437, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "分区：";
            // 
            // cbDataArea
            // 
            this.cbDataArea.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDataArea.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataArea.FormattingEnabled = true;
            this.cbDataArea.Location = new System.Drawing.Point(478, 8);
            this.cbDataArea.Name = "cbDataArea";
            this.cbDataArea.Size = new System.Drawing.Size(121, 20);
            this.cbDataArea.TabIndex = 6;
            // 
            // P_Top
            // 
            this.P_Top.Controls.Add(this.cbPeriod);
            this.P_Top.Controls.Add(this.cbTask);
            this.P_Top.Controls.Add(this.label1);
            this.P_Top.Controls.Add(this.cbDataArea);
            this.P_Top.Controls.Add(this.label2);
            this.P_Top.Controls.Add(this.label3);
            this.P_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.P_Top.Location = new System.Drawing.Point(0, 0);
            this.P_Top.Name = "P_Top";
            this.P_Top.Size = new System.Drawing.Size(615, 39);
            this.P_Top.TabIndex = 7;
            // 
            // P_Center
            // 
            this.P_Center.Controls.Add(this.axJQGridView);
            this.P_Center.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Center.Location = new System.Drawing.Point(0, 39);
            this.P_Center.Name = "P_Center";
            this.P_Center.Padding = new System.Windows.Forms.Padding(3);
            this.P_Center.Size = new System.Drawing.Size(615, 252);
            this.P_Center.TabIndex = 8;
            // 
            // axJQGridView
            // 
            this.axJQGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView.Location = new System.Drawing.Point(3, 3);
            this.axJQGridView.Name = "axJQGridView";
            this.axJQGridView.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView.OcxState")));
            this.axJQGridView.Size = new System.Drawing.Size(609, 246);
            this.axJQGridView.TabIndex = 0;
            // 
            // P_Buttom
            // 
            this.P_Buttom.Controls.Add(this.checkBox1);
            this.P_Buttom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.P_Buttom.Location = new System.Drawing.Point(0, 291);
            this.P_Buttom.Name = "P_Buttom";
            this.P_Buttom.Size = new System.Drawing.Size(615, 44);
            this.P_Buttom.TabIndex = 9;
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(17, 14);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(96, 16);
            this.checkBox1.TabIndex = 2;
            this.checkBox1.Text = "是否追加数据";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // ConfigureDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.P_Center);
            this.Controls.Add(this.P_Buttom);
            this.Controls.Add(this.P_Top);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTConfigureDlg";
            modelDefine1.Name = "ModelNConfigureDlg";
            modelDefine1.Provider = this.providerSource;
            modelDefine1.ProviderType = "UI.CS.ConfigureDlg.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.OnlyBinding;
            this.Models.Add(modelDefine1);
            this.Name = "ConfigureDlg";
            this.Size = new System.Drawing.Size(615, 335);
            this.Load += new System.EventHandler(this.ConfigureDlg_Load);
            this.P_Top.ResumeLayout(false);
            this.P_Top.PerformLayout();
            this.P_Center.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).EndInit();
            this.P_Buttom.ResumeLayout(false);
            this.P_Buttom.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbTask;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbPeriod;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbDataArea;
        private System.Windows.Forms.Panel P_Top;
        private System.Windows.Forms.Panel P_Center;
        private System.Windows.Forms.Panel P_Buttom;
        private AxJQGridViewControl.AxJQGridView axJQGridView;
        private System.Windows.Forms.CheckBox checkBox1;
    }
}
