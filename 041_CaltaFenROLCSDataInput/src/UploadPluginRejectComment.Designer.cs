namespace CaltaFen.ROL.CS.DataInput
{
    partial class UploadPluginRejectComment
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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadPluginRejectComment));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.P_Buttom = new System.Windows.Forms.Panel();
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.P_Center = new System.Windows.Forms.Panel();
            this.btnFilter = new System.Windows.Forms.Button();
            this.btnTranspose = new System.Windows.Forms.Button();
            this.axJQGridView1 = new AxJQGridViewControl.AxJQGridView();
            this.P_Buttom.SuspendLayout();
            this.P_Center.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "Period";
            propertyBinding1.Name = "Period";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "DataAreaCode";
            propertyBinding2.Name = "DataAreaCode";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "EntityKey";
            propertyBinding3.Name = "EntityKey";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "ListItems";
            propertyBinding4.Name = "ListItems";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "PluginTask";
            propertyBinding5.Name = "PluginTask";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "TaskArray";
            propertyBinding6.Name = "TaskArray";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "TaskTitles";
            propertyBinding7.Name = "TaskTitles";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "DirectChilds";
            propertyBinding8.Name = "DirectChilds";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "Statistics";
            propertyBinding9.Name = "Statistics";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.Bindings.Add(propertyBinding7);
            this.providerSource1.Bindings.Add(propertyBinding8);
            this.providerSource1.Bindings.Add(propertyBinding9);
            this.providerSource1.CanSetNull = false;
            // 
            // P_Buttom
            // 
            this.P_Buttom.Controls.Add(this.lblInfo);
            this.P_Buttom.Controls.Add(this.btnCancel);
            this.P_Buttom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.P_Buttom.Location = new System.Drawing.Point(0, 333);
            this.P_Buttom.Name = "P_Buttom";
            this.P_Buttom.Size = new System.Drawing.Size(767, 54);
            this.P_Buttom.TabIndex = 0;
            // 
            // lblInfo
            // 
            this.lblInfo.AutoSize = true;
            this.lblInfo.Location = new System.Drawing.Point(410, 3);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(323, 12);
            this.lblInfo.TabIndex = 1;
            this.lblInfo.Text = "当前单位任务统计：未上报 5 个 已上报 0 个 被退回 0 个";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(343, 19);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "关闭(&C)";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // P_Center
            // 
            this.P_Center.Controls.Add(this.btnFilter);
            this.P_Center.Controls.Add(this.btnTranspose);
            this.P_Center.Controls.Add(this.axJQGridView1);
            this.P_Center.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Center.Location = new System.Drawing.Point(0, 0);
            this.P_Center.Name = "P_Center";
            this.P_Center.Padding = new System.Windows.Forms.Padding(3);
            this.P_Center.Size = new System.Drawing.Size(767, 333);
            this.P_Center.TabIndex = 1;
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new System.Drawing.Point(108, 13);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(75, 23);
            this.btnFilter.TabIndex = 2;
            this.btnFilter.Text = "过滤";
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new System.EventHandler(this.BtnFilterClick);
            // 
            // btnTranspose
            // 
            this.btnTranspose.Location = new System.Drawing.Point(27, 13);
            this.btnTranspose.Name = "btnTranspose";
            this.btnTranspose.Size = new System.Drawing.Size(75, 23);
            this.btnTranspose.TabIndex = 1;
            this.btnTranspose.Text = "转置";
            this.btnTranspose.UseVisualStyleBackColor = true;
            this.btnTranspose.Click += new System.EventHandler(this.BtnTransposeClick);
            // 
            // axJQGridView1
            // 
            this.axJQGridView1.Location = new System.Drawing.Point(3, 48);
            this.axJQGridView1.Name = "axJQGridView1";
            this.axJQGridView1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView1.OcxState")));
            this.axJQGridView1.Size = new System.Drawing.Size(761, 282);
            this.axJQGridView1.TabIndex = 0;
            this.axJQGridView1.OnCellClick += new AxJQGridViewControl.IJQGridViewEvents_OnCellClickEventHandler(this.axJQGridView1_OnCellClick);
            // 
            // UploadPluginRejectComment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.P_Center);
            this.Controls.Add(this.P_Buttom);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTUploadPluginRejectComment";
            modelDefine1.Name = "ModelNUploadPluginRejectComment";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "UI.CS.ModelTUploadPluginRejectComment.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Init;
            this.Models.Add(modelDefine1);
            this.Name = "UploadPluginRejectComment";
            this.Size = new System.Drawing.Size(767, 387);
            this.Load += new System.EventHandler(this.UploadPluginRejectComment_Load);
            this.P_Buttom.ResumeLayout(false);
            this.P_Buttom.PerformLayout();
            this.P_Center.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel P_Buttom;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel P_Center;
        private AxJQGridViewControl.AxJQGridView axJQGridView1;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
        private System.Windows.Forms.Button btnFilter;
        private System.Windows.Forms.Button btnTranspose;
        private System.Windows.Forms.Label lblInfo;

    }
}
