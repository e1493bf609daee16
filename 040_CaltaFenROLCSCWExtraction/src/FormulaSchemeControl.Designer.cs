namespace CaltaFen.ROL.CS.CWExtraction
{
    partial class FormulaSchemeControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding10 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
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
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerFormulaScheme = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // providerFormulaScheme
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TaskIdMember";
            propertyBinding1.Name = "TaskId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "FormIdMember";
            propertyBinding2.Name = "FormId";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "FormCodeMember";
            propertyBinding3.Name = "FormCode";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "FormTypeMember";
            propertyBinding4.Name = "FormType";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "FormulaSchemeIdMember";
            propertyBinding5.Name = "FormulaSchemeId";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "DescriptionMember";
            propertyBinding6.Name = "Description";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "FormulaSchemeListMember";
            propertyBinding7.Name = "FormulaSchemeList";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "IsSuccessMember";
            propertyBinding8.Name = "IsSuccess";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "ExceptionMessageMember";
            propertyBinding9.Name = "ExceptionMessage";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "PeriodMember";
            propertyBinding10.Name = "Period";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "CompanyIdMember";
            propertyBinding11.Name = "CompanyId";
            propertyBinding12.Control = this;
            propertyBinding12.Member = "JsonStringMember";
            propertyBinding12.Name = "JsonString";
            propertyBinding13.Control = this;
            propertyBinding13.Member = "ComputerNameMember";
            propertyBinding13.Name = "ComputerName";
            propertyBinding14.Control = this;
            propertyBinding14.Member = "IpAddressMember";
            propertyBinding14.Name = "IpAddress";
            propertyBinding15.Control = this;
            propertyBinding15.Member = "IsIncludeUnchargedMember";
            propertyBinding15.Name = "IsIncludeUncharged";
            propertyBinding16.Control = this;
            propertyBinding16.Member = "DataAreaCodeMember";
            propertyBinding16.Name = "DataAreaCode";
            propertyBinding17.Control = this;
            propertyBinding17.Member = "EntityKeysMember";
            propertyBinding17.Name = "EntityKeys";
            propertyBinding18.Control = this;
            propertyBinding18.Member = "IsChangePeriodMember";
            propertyBinding18.Name = "IsChangePeriod";
            propertyBinding19.Control = this;
            propertyBinding19.Member = "IsCoverDataMember";
            propertyBinding19.Name = "IsCoverData";
            propertyBinding20.Control = this;
            propertyBinding20.Member = "StartPeriodsMember";
            propertyBinding20.Name = "StartPeriods";
            propertyBinding21.Control = this;
            propertyBinding21.Member = "EndPeriodsMember";
            propertyBinding21.Name = "EndPeriods";
            this.providerFormulaScheme.Bindings.Add(propertyBinding1);
            this.providerFormulaScheme.Bindings.Add(propertyBinding2);
            this.providerFormulaScheme.Bindings.Add(propertyBinding3);
            this.providerFormulaScheme.Bindings.Add(propertyBinding4);
            this.providerFormulaScheme.Bindings.Add(propertyBinding5);
            this.providerFormulaScheme.Bindings.Add(propertyBinding6);
            this.providerFormulaScheme.Bindings.Add(propertyBinding7);
            this.providerFormulaScheme.Bindings.Add(propertyBinding8);
            this.providerFormulaScheme.Bindings.Add(propertyBinding9);
            this.providerFormulaScheme.Bindings.Add(propertyBinding10);
            this.providerFormulaScheme.Bindings.Add(propertyBinding11);
            this.providerFormulaScheme.Bindings.Add(propertyBinding12);
            this.providerFormulaScheme.Bindings.Add(propertyBinding13);
            this.providerFormulaScheme.Bindings.Add(propertyBinding14);
            this.providerFormulaScheme.Bindings.Add(propertyBinding15);
            this.providerFormulaScheme.Bindings.Add(propertyBinding16);
            this.providerFormulaScheme.Bindings.Add(propertyBinding17);
            this.providerFormulaScheme.Bindings.Add(propertyBinding18);
            this.providerFormulaScheme.Bindings.Add(propertyBinding19);
            this.providerFormulaScheme.Bindings.Add(propertyBinding20);
            this.providerFormulaScheme.Bindings.Add(propertyBinding21);
            this.providerFormulaScheme.CanSetNull = false;
            // 
            // FormulaSchemeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.DomainName = "EfdcDomain";
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTCWFormulaScheme";
            modelDefine1.Name = "ModelNCWFormulaScheme";
            modelDefine1.Provider = this.providerFormulaScheme;
            modelDefine1.ProviderType = "CaltaFen.ROL.CS.CWExtraction.FormulaScheme.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.ModelUnInited;
            this.Models.Add(modelDefine1);
            this.Name = "FormulaSchemeControl";
            this.ResumeLayout(false);

        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerFormulaScheme;

    }
}
