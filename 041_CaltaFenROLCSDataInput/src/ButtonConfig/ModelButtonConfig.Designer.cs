namespace CaltaFen.ROL.CS.DataInput.ButtonConfig
{
    partial class ModelButtonConfig
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerButtonConfig;
        private System.Windows.Forms.ListView listView1;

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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding11 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding12 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding13 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding14 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding15 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding16 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding17 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding18 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding19 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding20 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding21 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine2 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerButtonConfig = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.listView1 = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // providerButtonConfig
            // 
            propertyBinding11.Control = this;
            propertyBinding11.Member = "AllButtons";
            propertyBinding11.Name = "AllButtons";
            propertyBinding12.Control = this;
            propertyBinding12.Member = "ModuleButtons";
            propertyBinding12.Name = "ModuleButtons";
            propertyBinding13.Control = this;
            propertyBinding13.Member = "ShowButtons";
            propertyBinding13.Name = "ShowButtons";
            propertyBinding14.Control = this;
            propertyBinding14.Member = "TabRef";
            propertyBinding14.Name = "TabRef";
            propertyBinding15.Control = this;
            propertyBinding15.Member = "ModuleRef";
            propertyBinding15.Name = "ModuleRef";
            propertyBinding16.Control = this;
            propertyBinding16.Member = "ModuleName";
            propertyBinding16.Name = "ModuleName";
            propertyBinding17.Control = this;
            propertyBinding17.Member = "TaskId";
            propertyBinding17.Name = "TaskId";
            propertyBinding18.Control = this;
            propertyBinding18.Member = "Source";
            propertyBinding18.Name = "Source";
            propertyBinding19.Control = this;
            propertyBinding19.Member = "Target";
            propertyBinding19.Name = "Target";
            propertyBinding20.Control = this;
            propertyBinding20.Member = "IsInit";
            propertyBinding20.Name = "IsInit";
            propertyBinding21.Control = this;
            propertyBinding21.Member = "UserID";
            propertyBinding21.Name = "UserID";
            this.providerButtonConfig.Bindings.Add(propertyBinding11);
            this.providerButtonConfig.Bindings.Add(propertyBinding12);
            this.providerButtonConfig.Bindings.Add(propertyBinding13);
            this.providerButtonConfig.Bindings.Add(propertyBinding14);
            this.providerButtonConfig.Bindings.Add(propertyBinding15);
            this.providerButtonConfig.Bindings.Add(propertyBinding16);
            this.providerButtonConfig.Bindings.Add(propertyBinding17);
            this.providerButtonConfig.Bindings.Add(propertyBinding18);
            this.providerButtonConfig.Bindings.Add(propertyBinding19);
            this.providerButtonConfig.Bindings.Add(propertyBinding20);
            this.providerButtonConfig.Bindings.Add(propertyBinding21);
            this.providerButtonConfig.CanSetNull = false;
            // 
            // listView1
            // 
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(643, 377);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            // 
            // ModelButtonConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            modelDefine2.IsPostBack = false;
            modelDefine2.ModelType = "ModelTButtonConfig";
            modelDefine2.Name = "ModelNButtonConfig";
            modelDefine2.Provider = this.providerButtonConfig;
            modelDefine2.ProviderType = "CaltaFen.ROL.CS.DataInput.ButtonConfig.Provider";
            modelDefine2.References = null;
            modelDefine2.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Ready;
            this.Models.Add(modelDefine2);
            this.Name = "ModelButtonConfig";
            this.Size = new System.Drawing.Size(643, 377);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
