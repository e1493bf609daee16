using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.Window.Core;

namespace CaltaFen.ROL.Client.Cache.UI.Profile
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
    partial class SystemOptionCtrl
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
            PropertyBinding bindingKeys = new PropertyBinding();
            PropertyBinding bindingResultKeys = new PropertyBinding();
            ModelDefine modelNameSystemOptionCacheModelDefine = new ModelDefine();
            this.providerSource1 = new ProviderSource(this.components);
            this.SuspendLayout();


            bindingKeys.Control = ((System.ComponentModel.IComponent)(this));
            bindingKeys.Member = "Keys";
            bindingKeys.Name = "Keys";

            bindingResultKeys.Control = ((System.ComponentModel.IComponent)(this));
            bindingResultKeys.Member = "ResultOptionValues";
            bindingResultKeys.Name = "ResultOptionValues";

            this.providerSource1.Bindings.Add(bindingKeys);
            this.providerSource1.Bindings.Add(bindingResultKeys);
            this.providerSource1.CanSetNull = false;

            // 
            // SystemOptionCtrl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.DomainName = "SystemOption";

              
            modelNameSystemOptionCacheModelDefine.IsPostBack = false;
            modelNameSystemOptionCacheModelDefine.ModelType = "ModelTSystemOptionCache";
            modelNameSystemOptionCacheModelDefine.Name = "ModelNSystemOptionCache";
            modelNameSystemOptionCacheModelDefine.Provider = this.providerSource1;
            modelNameSystemOptionCacheModelDefine.ProviderType = "CaltaFen.ROL.CS.Cache.SystemOptionCache";
            modelNameSystemOptionCacheModelDefine.References = null;
            modelNameSystemOptionCacheModelDefine.State = ModelStateCode.Idle;
            base.Models.Add(modelNameSystemOptionCacheModelDefine);

            this.Name = "SystemOptionCtrl";
            this.Size = new System.Drawing.Size(351, 108);
            this.ResumeLayout(false);
        }

        #endregion

        private ProviderSource providerSource1;
    }
}
