namespace CaltaFen.ROL.Client.Query
{
    partial class QueryDataCtrl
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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding22 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding23 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding24 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine2 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine3 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine4 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine5 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine6 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine7 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine8 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine9 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine10 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine11 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine12 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine13 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine14 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine15 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine16 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerQueryData = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.formPrint = new CaltaFen.ROL.Client.Query.FormPrint();
            this.SuspendLayout();
            // 
            // providerQueryData
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "ModalId";
            propertyBinding1.Name = "ModalId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "CurrentQueryIndex";
            propertyBinding2.Name = "CurrentQueryIndex";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "QueryItems";
            propertyBinding3.Name = "QueryItems";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "GridDatas";
            propertyBinding4.Name = "GridDatas";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "ExcelData";
            propertyBinding5.Name = "ExcelData";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "TotalCounts";
            propertyBinding6.Name = "TotalCounts";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "PageCounts";
            propertyBinding7.Name = "PageCounts";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "PageIndexs";
            propertyBinding8.Name = "PageIndexs";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "AlertMessage";
            propertyBinding9.Name = "AlertMessage";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "QueryItemInfo";
            propertyBinding10.Name = "QueryItemInfo";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "SelectFields";
            propertyBinding11.Name = "SelectFields";
            propertyBinding12.Control = this;
            propertyBinding12.Member = "ModalName";
            propertyBinding12.Name = "ModalName";
            propertyBinding13.Control = this;
            propertyBinding13.Member = "GroupId";
            propertyBinding13.Name = "GroupId";
            propertyBinding14.Control = this;
            propertyBinding14.Member = "FormDatas";
            propertyBinding14.Name = "FormDatas";
            propertyBinding15.Control = this;
            propertyBinding15.Member = "FunType";
            propertyBinding15.Name = "FunType";
            propertyBinding16.Control = this;
            propertyBinding16.Member = "EntityViewFinders";
            propertyBinding16.Name = "EntityViewFinders";
            propertyBinding17.Control = this;
            propertyBinding17.Member = "ModifyedAreas";
            propertyBinding17.Name = "ModifyedAreas";
            propertyBinding18.Control = this;
            propertyBinding18.Member = "ConditionDrags";
            propertyBinding18.Name = "ConditionDrags";
            propertyBinding19.Control = this;
            propertyBinding19.Member = "Information";
            propertyBinding19.Name = "Information";
            propertyBinding20.Control = this;
            propertyBinding20.Member = "PerPageCounts";
            propertyBinding20.Name = "PerPageCounts";
            propertyBinding21.Control = this;
            propertyBinding21.Member = "IsModifyed";
            propertyBinding21.Name = "IsModifyed";
            propertyBinding22.Control = this;
            propertyBinding22.Member = "IsDataModifyed";
            propertyBinding22.Name = "IsDataModifyed";
            propertyBinding23.Control = this;
            propertyBinding23.Member = "DataAreaList";
            propertyBinding23.Name = "DataAreaList";
            propertyBinding24.Control = this;
            propertyBinding24.Member = "IsAllowNullEntitys";
            propertyBinding24.Name = "IsAllowNullEntitys";
            this.providerQueryData.Bindings.Add(propertyBinding1);
            this.providerQueryData.Bindings.Add(propertyBinding2);
            this.providerQueryData.Bindings.Add(propertyBinding3);
            this.providerQueryData.Bindings.Add(propertyBinding4);
            this.providerQueryData.Bindings.Add(propertyBinding5);
            this.providerQueryData.Bindings.Add(propertyBinding6);
            this.providerQueryData.Bindings.Add(propertyBinding7);
            this.providerQueryData.Bindings.Add(propertyBinding8);
            this.providerQueryData.Bindings.Add(propertyBinding9);
            this.providerQueryData.Bindings.Add(propertyBinding10);
            this.providerQueryData.Bindings.Add(propertyBinding11);
            this.providerQueryData.Bindings.Add(propertyBinding12);
            this.providerQueryData.Bindings.Add(propertyBinding13);
            this.providerQueryData.Bindings.Add(propertyBinding14);
            this.providerQueryData.Bindings.Add(propertyBinding15);
            this.providerQueryData.Bindings.Add(propertyBinding16);
            this.providerQueryData.Bindings.Add(propertyBinding17);
            this.providerQueryData.Bindings.Add(propertyBinding18);
            this.providerQueryData.Bindings.Add(propertyBinding19);
            this.providerQueryData.Bindings.Add(propertyBinding20);
            this.providerQueryData.Bindings.Add(propertyBinding21);
            this.providerQueryData.Bindings.Add(propertyBinding22);
            this.providerQueryData.Bindings.Add(propertyBinding23);
            this.providerQueryData.Bindings.Add(propertyBinding24);
            this.providerQueryData.CanSetNull = false;
            // 
            // formPrint
            // 
            this.formPrint.Actions = null;
            this.formPrint.DomainName = null;
            this.formPrint.Location = new System.Drawing.Point(36, 49);
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTQueryFormPrint";
            modelDefine1.Name = "ModelNQueryFormPrint";
            modelDefine1.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine2.IsPostBack = false;
            modelDefine2.ModelType = "ModelTQueryFormPrint";
            modelDefine2.Name = "ModelNQueryFormPrint";
            modelDefine2.Provider = null;
            modelDefine2.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine2.References = null;
            modelDefine2.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine3.IsPostBack = false;
            modelDefine3.ModelType = "ModelTQueryFormPrint";
            modelDefine3.Name = "ModelNQueryFormPrint";
            modelDefine3.Provider = null;
            modelDefine3.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine3.References = null;
            modelDefine3.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine4.IsPostBack = false;
            modelDefine4.ModelType = "ModelTQueryFormPrint";
            modelDefine4.Name = "ModelNQueryFormPrint";
            modelDefine4.Provider = null;
            modelDefine4.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine4.References = null;
            modelDefine4.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine5.IsPostBack = false;
            modelDefine5.ModelType = "ModelTQueryFormPrint";
            modelDefine5.Name = "ModelNQueryFormPrint";
            modelDefine5.Provider = null;
            modelDefine5.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine5.References = null;
            modelDefine5.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine6.IsPostBack = false;
            modelDefine6.ModelType = "ModelTQueryFormPrint";
            modelDefine6.Name = "ModelNQueryFormPrint";
            modelDefine6.Provider = null;
            modelDefine6.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine6.References = null;
            modelDefine6.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine7.IsPostBack = false;
            modelDefine7.ModelType = "ModelTQueryFormPrint";
            modelDefine7.Name = "ModelNQueryFormPrint";
            modelDefine7.Provider = null;
            modelDefine7.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine7.References = null;
            modelDefine7.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine8.IsPostBack = false;
            modelDefine8.ModelType = "ModelTQueryFormPrint";
            modelDefine8.Name = "ModelNQueryFormPrint";
            modelDefine8.Provider = null;
            modelDefine8.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine8.References = null;
            modelDefine8.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine9.IsPostBack = false;
            modelDefine9.ModelType = "ModelTQueryFormPrint";
            modelDefine9.Name = "ModelNQueryFormPrint";
            modelDefine9.Provider = null;
            modelDefine9.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine9.References = null;
            modelDefine9.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine10.IsPostBack = false;
            modelDefine10.ModelType = "ModelTQueryFormPrint";
            modelDefine10.Name = "ModelNQueryFormPrint";
            modelDefine10.Provider = null;
            modelDefine10.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine10.References = null;
            modelDefine10.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine11.IsPostBack = false;
            modelDefine11.ModelType = "ModelTQueryFormPrint";
            modelDefine11.Name = "ModelNQueryFormPrint";
            modelDefine11.Provider = null;
            modelDefine11.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine11.References = null;
            modelDefine11.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine12.IsPostBack = false;
            modelDefine12.ModelType = "ModelTQueryFormPrint";
            modelDefine12.Name = "ModelNQueryFormPrint";
            modelDefine12.Provider = null;
            modelDefine12.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine12.References = null;
            modelDefine12.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine13.IsPostBack = false;
            modelDefine13.ModelType = "ModelTQueryFormPrint";
            modelDefine13.Name = "ModelNQueryFormPrint";
            modelDefine13.Provider = null;
            modelDefine13.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine13.References = null;
            modelDefine13.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine14.IsPostBack = false;
            modelDefine14.ModelType = "ModelTQueryFormPrint";
            modelDefine14.Name = "ModelNQueryFormPrint";
            modelDefine14.Provider = null;
            modelDefine14.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine14.References = null;
            modelDefine14.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            modelDefine15.IsPostBack = false;
            modelDefine15.ModelType = "ModelTQueryFormPrint";
            modelDefine15.Name = "ModelNQueryFormPrint";
            modelDefine15.Provider = null;
            modelDefine15.ProviderType = "CaltaFen.ROL.CS.DataInput.Print.FormPrint.Provider";
            modelDefine15.References = null;
            modelDefine15.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;
            this.formPrint.Models.Add(modelDefine1);
            this.formPrint.Models.Add(modelDefine2);
            this.formPrint.Models.Add(modelDefine3);
            this.formPrint.Models.Add(modelDefine4);
            this.formPrint.Models.Add(modelDefine5);
            this.formPrint.Models.Add(modelDefine6);
            this.formPrint.Models.Add(modelDefine7);
            this.formPrint.Models.Add(modelDefine8);
            this.formPrint.Models.Add(modelDefine9);
            this.formPrint.Models.Add(modelDefine10);
            this.formPrint.Models.Add(modelDefine11);
            this.formPrint.Models.Add(modelDefine12);
            this.formPrint.Models.Add(modelDefine13);
            this.formPrint.Models.Add(modelDefine14);
            this.formPrint.Models.Add(modelDefine15);
            this.formPrint.Name = "formPrint";
            this.formPrint.Size = new System.Drawing.Size(46, 19);
            this.formPrint.TabIndex = 0;
            this.formPrint.WindowStyle = CaltaFen.ROL.UI.Window.Registory.EnumWindowStyle.Normal;
            // 
            // QueryDataCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.formPrint);
            modelDefine16.IsPostBack = false;
            modelDefine16.ModelType = "ModelTQueryDataCtrl";
            modelDefine16.Name = "ModelNQueryDataCtrl";
            modelDefine16.Provider = this.providerQueryData;
            modelDefine16.ProviderType = "CaltaFen.ROL.Client.Query.QueryForm.Provider";
            modelDefine16.References = null;
            modelDefine16.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Empty;

            this.Models.Add(modelDefine16);
            this.Name = "QueryDataCtrl";
            this.ResumeLayout(false);
        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerQueryData;
        private FormPrint formPrint;
    }
}
