namespace CaltaFen.ROL.CS.DataInput.FormEditor
{
    partial class FormEditorHelper
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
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
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // propertyBinding1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "FormId";
            propertyBinding1.Name = "FormId";
            // 
            // propertyBinding2
            // 
            propertyBinding2.Control = this;
            propertyBinding2.Member = "FloatDatas";
            propertyBinding2.Name = "FloatDatas";
            // 
            // propertyBinding3
            // 
            propertyBinding3.Control = this;
            propertyBinding3.Member = "RegionDataLoadInfo";
            propertyBinding3.Name = "RegionDataLoadInfo";
            // 
            // propertyBinding4
            // 
            propertyBinding4.Control = this;
            propertyBinding4.Member = "FormPara";
            propertyBinding4.Name = "FormPara";
            // 
            // propertyBinding5
            // 
            propertyBinding5.Control = this;
            propertyBinding5.Member = "AreaCode";
            propertyBinding5.Name = "AreaCode";
            // 
            // propertyBinding6
            // 
            propertyBinding6.Control = this;
            propertyBinding6.Member = "TaskId";
            propertyBinding6.Name = "TaskId";
            // 
            // propertyBinding7
            // 
            propertyBinding7.Control = this;
            propertyBinding7.Member = "EntityKeys";

            propertyBinding7.Name = "EntityKeys";
            // 
            // propertyBinding8
            // 
            propertyBinding8.Control = this;
            propertyBinding8.Member = "RowFilter";
            propertyBinding8.Name = "RowFilter";
            // 
            // providerSource1
            // 
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.Bindings.Add(propertyBinding7);
            this.providerSource1.Bindings.Add(propertyBinding8);
            this.providerSource1.CanSetNull = false;
            // 
            // FormEditorHelper
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DomainName = "FormParasHelper";
            // 
            // modelDefine1
            // 
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTFormEditorHelper";
            modelDefine1.Name = "ModelNFormEditorHelper";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "UI.CS.DataInput.FormEditor.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.None;
            this.Models.Add(modelDefine1);
            this.Name = "FormEditorHelper";
            this.Size = new System.Drawing.Size(150, 31);
            this.ResumeLayout(false);

        }

        #endregion


    }
}
