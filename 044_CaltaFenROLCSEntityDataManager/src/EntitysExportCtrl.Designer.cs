namespace CaltaFen.ROL.CS.EntityDataManager
{
    partial class EntitysExportCtrl
    {
        /// <summary>
        /// 必需的设计器变量
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private CaltaFen.CommonControl.Control.SelectGuide.SelectGuide selectGuide;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerEntitysExportCtrl;

        /// <summary>
        /// 设计器支持所需的方法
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
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.selectGuide = new CaltaFen.CommonControl.Control.SelectGuide.SelectGuide();
            this.providerEntitysExportCtrl = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.SuspendLayout();
            // 
            // selectGuide
            // 
            this.selectGuide.CurStep = 0;
            this.selectGuide.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectGuide.Location = new System.Drawing.Point(0, 0);
            this.selectGuide.Name = "selectGuide";
            this.selectGuide.Size = new System.Drawing.Size(742, 566);
            this.selectGuide.TabIndex = 0;
            this.selectGuide.TotalStep = 0;
            this.selectGuide.GuideSelectStep += new CaltaFen.CommonControl.Control.SelectGuide.SelectGuide.DelegateOnGuideSelectStep(this.selectGuide_GuideSelectStep);
            // 
            // providerEntitysExportCtrl
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "TableId";
            propertyBinding1.Name = "TableId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "QueryVersionDate";
            propertyBinding2.Name = "QueryVersionDate";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "SelectedEntityKeyDatas";
            propertyBinding3.Name = "SelectedEntityKeyDatas";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "FileType";
            propertyBinding4.Name = "FileType";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "FieldIds";
            propertyBinding5.Name = "FieldIds";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "ExportData";
            propertyBinding6.Name = "ExportData";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "AlertMessage";
            propertyBinding7.Name = "AlertMessage";
            this.providerEntitysExportCtrl.Bindings.Add(propertyBinding1);
            this.providerEntitysExportCtrl.Bindings.Add(propertyBinding2);
            this.providerEntitysExportCtrl.Bindings.Add(propertyBinding3);
            this.providerEntitysExportCtrl.Bindings.Add(propertyBinding4);
            this.providerEntitysExportCtrl.Bindings.Add(propertyBinding5);
            this.providerEntitysExportCtrl.Bindings.Add(propertyBinding6);
            this.providerEntitysExportCtrl.Bindings.Add(propertyBinding7);
            this.providerEntitysExportCtrl.CanSetNull = false;
            // 
            // EntitysExportCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(742, 566);
            this.Controls.Add(this.selectGuide);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTEntitysExport";
            modelDefine1.Name = "ModelNEntitysExport";
            modelDefine1.Provider = this.providerEntitysExportCtrl;
            modelDefine1.ProviderType = "UI.EntityManage.EntitysExport.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine1);
            this.Name = "EntitysExportCtrl";
            this.Text = "导出实体";
            this.ResumeLayout(false);
        }
    }
}
