namespace CaltaFen.ROL.CS.DataInput.DataMultiVer
{
    partial class MyFloatControl
    {
        private System.ComponentModel.IContainer components;
        private AxJQGridViewControl.AxJQGridView axJQGridView1;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding10 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MyFloatControl));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.axJQGridView1 = new AxJQGridViewControl.AxJQGridView();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "FloatRegId";
            propertyBinding1.Name = "FloatRegId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "TaskId";
            propertyBinding2.Name = "TaskId";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "DataAreaCode";
            propertyBinding3.Name = "DataAreaCode";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "MasterKeys";
            propertyBinding4.Name = "MasterKeys";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "FormId";
            propertyBinding5.Name = "FormId";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "VersionId";
            propertyBinding6.Name = "VersionId";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "PageIndex";
            propertyBinding7.Name = "PageIndex";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "FormData";
            propertyBinding8.Name = "FormData";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "TotalPage";
            propertyBinding9.Name = "TotalPage";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "CurrentPageIndex";
            propertyBinding10.Name = "CurrentPageIndex";
            this.providerSource1.Bindings.Add(propertyBinding1);
            this.providerSource1.Bindings.Add(propertyBinding2);
            this.providerSource1.Bindings.Add(propertyBinding3);
            this.providerSource1.Bindings.Add(propertyBinding4);
            this.providerSource1.Bindings.Add(propertyBinding5);
            this.providerSource1.Bindings.Add(propertyBinding6);
            this.providerSource1.Bindings.Add(propertyBinding7);
            this.providerSource1.Bindings.Add(propertyBinding8);
            this.providerSource1.Bindings.Add(propertyBinding9);
            this.providerSource1.Bindings.Add(propertyBinding10);
            this.providerSource1.CanSetNull = false;
            // 
            // axJQGridView1
            // 
            this.axJQGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView1.Location = new System.Drawing.Point(0, 0);
            this.axJQGridView1.Name = "axJQGridView1";
            this.axJQGridView1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView1.OcxState")));
            this.axJQGridView1.Size = new System.Drawing.Size(542, 354);
            this.axJQGridView1.TabIndex = 0;
            // 
            // MyFloatControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.axJQGridView1);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTFloatRegIncrmtDetail";
            modelDefine1.Name = "ModelNFloatRegIncrmtDetail";
            modelDefine1.Provider = this.providerSource1;
            modelDefine1.ProviderType = "UI.CS.FloatRegIncrmtDetail.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "MyFloatControl";
            this.Size = new System.Drawing.Size(542, 354);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
