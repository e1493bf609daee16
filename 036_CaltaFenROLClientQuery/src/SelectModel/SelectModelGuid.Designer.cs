namespace CaltaFen.ROL.Client.Query.SelectModel
{
    partial class SelectModelGuid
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
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "SelectedTasks";
            propertyBinding1.Name = "SelectedTasks";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "EntitySelectKeyDatas";
            propertyBinding2.Name = "EntitySelectKeyDatas";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "ReturnFieldsInfoList";
            propertyBinding3.Name = "ReturnFieldsInfoList";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "OpeType";
            propertyBinding4.Name = "OpeType";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "FieldAccesses";
            propertyBinding5.Name = "FieldAccesses";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "ModelType";
            propertyBinding6.Name = "ModelType";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "QueryItemBlock";
            propertyBinding7.Name = "QueryItemBlock";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.Bindings.Add(propertyBinding7);
            this.providerSource1.CanSetNull = false;
            // 
            // SelectModelGuid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTSelectModel";
            modelDefine1.Name = "ModelNSelectModel";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "UI.CS.SelectModel.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "SelectModelGuid";
            this.Size = new System.Drawing.Size(648, 504);
            this.Load += new System.EventHandler(this.SelectModelGuid_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
    }
}
