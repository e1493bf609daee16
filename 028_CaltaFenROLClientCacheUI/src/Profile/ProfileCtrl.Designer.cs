namespace CaltaFen.ROL.Client.Cache.UI.Profile
{
    partial class ProfileCtrl
    {
        private System.ComponentModel.IContainer components;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;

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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "Profiles";
            propertyBinding1.Name = "Profiles";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "SectionList";
            propertyBinding2.Name = "SectionList";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "ResultProfileExists";
            propertyBinding3.Name = "ResultProfileExists";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "ResultStr";
            propertyBinding4.Name = "ResultStr";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.CanSetNull = false;
            // 
            // ProfileCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTProfileCache";
            modelDefine1.Name = "ModelNProfileCache";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "CaltaFen.ROL.CS.Cache.ProfileCache";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Normal;
            this.Models.Add(modelDefine1);
            this.Name = "ProfileCtrl";
            this.ResumeLayout(false);
        }
    }
}
