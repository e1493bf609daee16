namespace CaltaFen.ROL.CS.DataInput.InformationViewer
{
    partial class ErrorInfoCtrl : CaltaFen.ROL.UI.Window.UIControl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource ErrorInfoCtrlProvider;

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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.ErrorInfoCtrlProvider = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // propertyBinding1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskId";
            propertyBinding1.Name = "TaskId";
            // 
            // propertyBinding4
            // 
            propertyBinding4.Control = this;
            propertyBinding4.Member = "FormId";
            propertyBinding4.Name = "FormId";
            // 
            // propertyBinding2
            // 
            propertyBinding2.Control = this;
            propertyBinding2.Member = "Expression";
            propertyBinding2.Name = "Expression";
            // 
            // propertyBinding5
            // 
            propertyBinding5.Control = this;
            propertyBinding5.Member = "Index";
            propertyBinding5.Name = "Index";
            // 
            // propertyBinding3
            // 
            propertyBinding3.Control = this;
            propertyBinding3.Member = "DataLinks";
            propertyBinding3.Name = "DataLinks";
            // 
            // propertyBinding6
            // 
            propertyBinding6.Control = this;
            propertyBinding6.Member = "AlertMessage";
            propertyBinding6.Name = "AlertMessage";
            // 
            // ErrorInfoCtrlProvider
            // 
            this.ErrorInfoCtrlProvider.Bindings.Add(propertyBinding1);
            this.ErrorInfoCtrlProvider.Bindings.Add(propertyBinding4);
            this.ErrorInfoCtrlProvider.Bindings.Add(propertyBinding2);
            this.ErrorInfoCtrlProvider.Bindings.Add(propertyBinding5);
            this.ErrorInfoCtrlProvider.Bindings.Add(propertyBinding3);
            this.ErrorInfoCtrlProvider.Bindings.Add(propertyBinding6);
            this.ErrorInfoCtrlProvider.CanSetNull = false;
            // 
            // ErrorInfoCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTErrorInfoCtrl";
            modelDefine1.Name = "ModelNErrorInfoCtrl";
            modelDefine1.Provider = this.ErrorInfoCtrlProvider;
            modelDefine1.ProviderType = "UI.CS.CS.DataInput.InformationViewer.ErrorInfoCtrl.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Loaded;
            this.Models.Add(modelDefine1);
            this.Name = "ErrorInfoCtrl";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
