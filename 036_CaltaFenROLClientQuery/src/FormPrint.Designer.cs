using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.Client.Query
{
	public partial class FormPrint
    {
        private IContainer components;
        private ProviderSource providerFormPrint;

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
            this.components = new global::System.ComponentModel.Container();
            global::CaltaFen.ROL.UI.Window.DataBind.PropertyBinding PropertyBinding_2 = new global::CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            global::CaltaFen.ROL.UI.Window.Core.ModelDefine ModelDefine_2 = new global::CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerFormPrint = new global::CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);


            this.SuspendLayout();

            // 
            // providerFormPrint
            // 
            PropertyBinding_2.Control = this;
            PropertyBinding_2.Member = "Actions";
            PropertyBinding_2.Name = "Actions";
            this.providerFormPrint.Bindings.Add(PropertyBinding_2);
            this.providerFormPrint.CanSetNull = false;
            // 
            // FormPrint
            // 

            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            ModelDefine_2.IsPostBack = false;
            ModelDefine_2.ModelType = "ModelTQueryFormPrint";
            ModelDefine_2.Name = "ModelNQueryFormPrint";
            ModelDefine_2.Provider = this.providerFormPrint;
            ModelDefine_2.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            ModelDefine_2.References = null;
            ModelDefine_2.State = global::CaltaFen.ROL.UI.Window.Core.ModelStateCode.Edit;

            this.Models.Add(ModelDefine_2);
            this.Name = "FormPrint";

            this.ResumeLayout(false);
        }

    }
}
