namespace CaltaFen.ROL.CS.DataInput.Print
{
    partial class FormPrint
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerFormPrint;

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

        #region UIModel 设计代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertybinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modeldefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerFormPrint = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // providerFormPrint
            // 
            propertybinding1.Control = this;
            propertybinding1.Member = "Actions";
            propertybinding1.Name = "Actions";
            this.providerFormPrint.Bindings.Add(propertybinding1);
            this.providerFormPrint.CanSetNull = false;
            // 
            // FormPrint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            modeldefine1.IsPostBack = false;
            modeldefine1.ModelType = "ModelTFormPrint";
            modeldefine1.Name = "ModelNFormPrint";
            modeldefine1.Provider = this.providerFormPrint;
            modeldefine1.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modeldefine1.References = null;
            modeldefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Finish;
            this.Models.Add(modeldefine1);
            this.Name = "FormPrint";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
