using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

using AxJQGridViewControl;
using System.ComponentModel;

namespace CaltaFen.ROL.CS.CWExtraction.PenetrateQuery
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;
	partial class PenetrateGrid
	{
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private ProviderSource providerSource;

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PenetrateGrid));
			this.providerSource = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
			this.axJQGrid = new AxJQGridViewControl.AxJQGridView();
			this.pageSelect = new CaltaFen.CommonControl.Control.PageSelect.PageSelect();
			((System.ComponentModel.ISupportInitialize)(this.axJQGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// providerSource
			// 
			PropertyBinding propertyBinding1 = new PropertyBinding();
			PropertyBinding propertyBinding2 = new PropertyBinding();
			PropertyBinding propertyBinding3 = new PropertyBinding();
			PropertyBinding propertyBinding4 = new PropertyBinding();
			PropertyBinding propertyBinding5 = new PropertyBinding();
			PropertyBinding propertyBinding6 = new PropertyBinding();
			PropertyBinding propertyBinding7 = new PropertyBinding();
			PropertyBinding propertyBinding8 = new PropertyBinding();
			PropertyBinding propertyBinding9 = new PropertyBinding();
			PropertyBinding propertyBinding10 = new PropertyBinding();
			PropertyBinding propertyBinding11 = new PropertyBinding();
			PropertyBinding propertyBinding12 = new PropertyBinding();
			PropertyBinding propertyBinding13 = new PropertyBinding();
			PropertyBinding propertyBinding14 = new PropertyBinding();
			PropertyBinding propertyBinding15 = new PropertyBinding();
			PropertyBinding propertyBinding16 = new PropertyBinding();
			PropertyBinding propertyBinding17 = new PropertyBinding();
			propertyBinding1.Control = this;
			propertyBinding1.Member = "GatherGridMember";
			propertyBinding1.Name = "GatherGrid";
			propertyBinding2.Control = this;
			propertyBinding2.Member = "GatherEntityMember";
			propertyBinding2.Name = "GatherEntity";
			propertyBinding3.Control = this;
			propertyBinding3.Member = "QueryItem";
			propertyBinding3.Name = "QueryItem";
			propertyBinding4.Control = this;
			propertyBinding4.Member = "GridData";
			propertyBinding4.Name = "GridData";
			propertyBinding5.Control = this;
			propertyBinding5.Member = "AlertMessage";
			propertyBinding5.Name = "AlertMessage";
			propertyBinding6.Control = this;
			propertyBinding6.Member = "PeriodItems";
			propertyBinding6.Name = "PeriodItems";
			propertyBinding7.Control = this;
			propertyBinding7.Member = "TotalCountMember";
			propertyBinding7.Name = "TotalCount";
			propertyBinding8.Control = this;
			propertyBinding8.Member = "PageCountMember";
			propertyBinding8.Name = "PageCount";
			propertyBinding9.Control = this;
			propertyBinding9.Member = "PageIndexMember";
			propertyBinding9.Name = "PageIndex";
			propertyBinding10.Control = this;
			propertyBinding10.Member = "ExcelDataMember";
			propertyBinding10.Name = "ExcelData";
			propertyBinding11.Control = this;
			propertyBinding11.Member = "ExportMessage";
			propertyBinding11.Name = "ExportMessage";
			propertyBinding12.Control = this;
			propertyBinding12.Member = "IsHistory";
			propertyBinding12.Name = "IsHistory";
			propertyBinding13.Control = this;
			propertyBinding13.Member = "FormData";
			propertyBinding13.Name = "FormData";
			propertyBinding14.Control = this;
			propertyBinding14.Member = "BlockGuidMember";
			propertyBinding14.Name = "BlockGuid";
			propertyBinding15.Control = this;
			propertyBinding15.Member = "EntityViewFinder";
			propertyBinding15.Name = "EntityViewFinder";
			propertyBinding16.Control = this;
			propertyBinding16.Member = "IsUsedByEFDC";
			propertyBinding16.Name = "IsUsedByEFDC";
			propertyBinding17.Control = this;
			propertyBinding17.Member = "FieldItems";
			propertyBinding17.Name = "FieldItems";
			this.providerSource.Bindings.Add(propertyBinding1);
			this.providerSource.Bindings.Add(propertyBinding2);
			this.providerSource.Bindings.Add(propertyBinding3);
			this.providerSource.Bindings.Add(propertyBinding4);
			this.providerSource.Bindings.Add(propertyBinding5);
			this.providerSource.Bindings.Add(propertyBinding6);
			this.providerSource.Bindings.Add(propertyBinding7);
			this.providerSource.Bindings.Add(propertyBinding8);
			this.providerSource.Bindings.Add(propertyBinding9);
			this.providerSource.Bindings.Add(propertyBinding10);
			this.providerSource.Bindings.Add(propertyBinding11);
			this.providerSource.Bindings.Add(propertyBinding12);
			this.providerSource.Bindings.Add(propertyBinding13);
			this.providerSource.Bindings.Add(propertyBinding14);
			this.providerSource.Bindings.Add(propertyBinding15);
			this.providerSource.Bindings.Add(propertyBinding16);
			this.providerSource.Bindings.Add(propertyBinding17);
			this.providerSource.CanSetNull = false;
			// 
			// axJQGrid
			// 
			this.axJQGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.axJQGrid.Location = new System.Drawing.Point(0, 0);
			this.axJQGrid.Name = "axJQGrid";
			this.axJQGrid.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGrid.OcxState")));
			this.axJQGrid.Size = new System.Drawing.Size(515, 289);
			this.axJQGrid.TabIndex = 0;
			// 
			// pageSelect
			// 
			this.pageSelect.AutoSize = true;
			this.pageSelect.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pageSelect.Location = new System.Drawing.Point(0, 289);
			this.pageSelect.Name = "pageSelect";
			this.pageSelect.PageCount = 0;
			this.pageSelect.PageIndex = 0;
			this.pageSelect.Size = new System.Drawing.Size(515, 35);
			this.pageSelect.TabIndex = 6;
			this.pageSelect.TotalCount = 0;
			// 
			// PenetrateGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.axJQGrid);
			this.Controls.Add(this.pageSelect);
			this.DomainName = "";
			ModelDefine modelDefine1 = new ModelDefine();
			modelDefine1.IsPostBack = false;
			modelDefine1.ModelType = "ModelTGatherDetail";
			modelDefine1.Name = "ModelNGatherDetail";
			modelDefine1.Provider = this.providerSource;
			modelDefine1.ProviderType = "UI.CS.DataInput.ShowGatherDetail.GatherDetail.Provider";
			modelDefine1.References = null;
			modelDefine1.State = ModelStateCode.未加载模型;
			this.Models.Add(modelDefine1);
			this.Name = "PenetrateGrid";
			this.Size = new System.Drawing.Size(515, 324);
			((System.ComponentModel.ISupportInitialize)(this.axJQGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private AxJQGridView axJQGrid;
		private CaltaFen.CommonControl.Control.PageSelect.PageSelect pageSelect;
	}
}
