namespace CaltaFen.ROL.Client.Cache.UI.EntityCache
{
    partial class PeriodCacheCtrl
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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding10 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine4 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding6.Control = this;
            propertyBinding6.Member = "TaskId";
            propertyBinding6.Name = "TaskId";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "Periods";
            propertyBinding7.Name = "Periods";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "AllPeriods";
            propertyBinding8.Name = "AllPeriods";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "EntityViewId";
            propertyBinding9.Name = "PeriodEntityViewId";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "DimensionNames";
            propertyBinding10.Name = "DimensionNames";
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.Bindings.Add(propertyBinding7);
            this.providerSource1.Bindings.Add(propertyBinding8);
            this.providerSource1.Bindings.Add(propertyBinding9);
            this.providerSource1.Bindings.Add(propertyBinding10);
            this.providerSource1.CanSetNull = false;
            // 
            // PeriodCacheCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            modelDefine4.IsPostBack = false;
            modelDefine4.ModelType = "ModelTPeriodCache";
            modelDefine4.Name = "ModelNPeriodCache";
            modelDefine4.Provider = this.providerSource1;
            modelDefine4.ProviderType = "CaltaFen.ROL.CS.Cache.PeriodCache";
            modelDefine4.References = null;
            modelDefine4.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Common;
            this.Models.Add(modelDefine4);
            this.Name = "PeriodCacheCtrl";
            this.ResumeLayout(false);

        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;
    }
}
