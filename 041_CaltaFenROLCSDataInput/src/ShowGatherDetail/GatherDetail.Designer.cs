namespace CaltaFen.ROL.CS.DataInput.ShowGatherDetail
{
    partial class GatherDetail
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GatherDetail));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine2 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine3 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine4 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine5 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine6 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine7 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerGatherDetail = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.pnlButton = new System.Windows.Forms.Panel();
            this.btnPeriodSelect = new System.Windows.Forms.Button();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnTransfer = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.pnlGatherGridField = new System.Windows.Forms.Panel();
            this.pnlGridData = new System.Windows.Forms.Panel();
            this.axJQGridView = new AxJQGridViewControl.AxJQGridView();
            this.pnlPage = new System.Windows.Forms.Panel();
            this.pageSelect = new CaltaFen.CommonControl.Control.PageSelect.PageSelect();
            this.pnlCheckBox = new System.Windows.Forms.Panel();
            this.pnlChkBox = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.rbtnAllChild = new System.Windows.Forms.RadioButton();
            this.rbtnDirectChild = new System.Windows.Forms.RadioButton();
            this.rbtnSameLevel = new System.Windows.Forms.RadioButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.chkShowZero = new System.Windows.Forms.CheckBox();
            this.pnlPeriod = new System.Windows.Forms.Panel();
            this.cmbPeriod = new System.Windows.Forms.ComboBox();
            this.lblPeriod = new System.Windows.Forms.Label();
            this.pnlGatherTree = new System.Windows.Forms.Panel();
            this.entityTree = new CaltaFen.ROL.Client.EntityTree.EntityTree();
            this.xpSplitContainer1 = new CaltaFen.CommonControl.Control.XPSplitContainer.XPSplitContainer();
            this.pnlButton.SuspendLayout();
            this.pnlGatherGridField.SuspendLayout();
            this.pnlGridData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).BeginInit();
            this.pnlPage.SuspendLayout();
            this.pnlCheckBox.SuspendLayout();
            this.pnlChkBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlPeriod.SuspendLayout();
            this.pnlGatherTree.SuspendLayout();
            this.xpSplitContainer1.Panel1.SuspendLayout();
            this.xpSplitContainer1.Panel2.SuspendLayout();
            this.xpSplitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerGatherDetail
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "GatherGrid";
            propertyBinding1.Name = "GatherGrid";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "GatherEntity";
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
            propertyBinding7.Member = "TotalCount";
            propertyBinding7.Name = "TotalCount";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "PageCount";
            propertyBinding8.Name = "PageCount";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "PageIndex";
            propertyBinding9.Name = "PageIndex";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "ExcelData";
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
            propertyBinding14.Member = "EntityViewFinder";
            propertyBinding14.Name = "EntityViewFinder";
            propertyBinding15.Control = this;
            propertyBinding15.Member = "IsUsedByEFDC";
            propertyBinding15.Name = "IsUsedByEFDC";
            propertyBinding16.Control = this;
            propertyBinding16.Member = "FieldItems";
            propertyBinding16.Name = "FieldItems";
            this.providerGatherDetail.Bindings.Add(propertyBinding1);
            this.providerGatherDetail.Bindings.Add(propertyBinding2);
            this.providerGatherDetail.Bindings.Add(propertyBinding3);
            this.providerGatherDetail.Bindings.Add(propertyBinding4);
            this.providerGatherDetail.Bindings.Add(propertyBinding5);
            this.providerGatherDetail.Bindings.Add(propertyBinding6);
            this.providerGatherDetail.Bindings.Add(propertyBinding7);
            this.providerGatherDetail.Bindings.Add(propertyBinding8);
            this.providerGatherDetail.Bindings.Add(propertyBinding9);
            this.providerGatherDetail.Bindings.Add(propertyBinding10);
            this.providerGatherDetail.Bindings.Add(propertyBinding11);
            this.providerGatherDetail.Bindings.Add(propertyBinding12);
            this.providerGatherDetail.Bindings.Add(propertyBinding13);
            this.providerGatherDetail.Bindings.Add(propertyBinding14);
            this.providerGatherDetail.Bindings.Add(propertyBinding15);
            this.providerGatherDetail.Bindings.Add(propertyBinding16);
            this.providerGatherDetail.CanSetNull = false;
            // 
            // pnlButton
            // 
            this.pnlButton.Controls.Add(this.btnPeriodSelect);
            this.pnlButton.Controls.Add(this.btnSave);
            this.pnlButton.Controls.Add(this.btnTransfer);
            this.pnlButton.Controls.Add(this.btnClose);
            this.pnlButton.Controls.Add(this.btnExport);
            this.pnlButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlButton.Location = new System.Drawing.Point(0, 0);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(800, 49);
            this.pnlButton.TabIndex = 15;
            // 
            // btnPeriodSelect
            // 
            this.btnPeriodSelect.Location = new System.Drawing.Point(107, 13);
            this.btnPeriodSelect.Name = "btnPeriodSelect";
            this.btnPeriodSelect.Size = new System.Drawing.Size(83, 23);
            this.btnPeriodSelect.TabIndex = 16;
            this.btnPeriodSelect.Text = "选择时期(&P)";
            this.btnPeriodSelect.UseVisualStyleBackColor = true;
            this.btnPeriodSelect.Click += new System.EventHandler(this.btnPeriodSelect_Click);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(13, 13);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(83, 23);
            this.btnSave.TabIndex = 15;
            this.btnSave.Text = "保存数据(&S)";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnTransfer
            // 
            this.btnTransfer.Location = new System.Drawing.Point(201, 13);
            this.btnTransfer.Name = "btnTransfer";
            this.btnTransfer.Size = new System.Drawing.Size(75, 23);
            this.btnTransfer.TabIndex = 12;
            this.btnTransfer.Text = "转置(&T)";
            this.btnTransfer.UseVisualStyleBackColor = true;
            this.btnTransfer.Click += new System.EventHandler(this.btnTransfer_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(373, 13);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 14;
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(287, 13);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(75, 23);
            this.btnExport.TabIndex = 13;
            this.btnExport.Text = "导出(&E)";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // pnlGatherGridField
            // 
            this.pnlGatherGridField.Controls.Add(this.pnlGridData);
            this.pnlGatherGridField.Controls.Add(this.pnlPage);
            this.pnlGatherGridField.Controls.Add(this.pnlCheckBox);
            this.pnlGatherGridField.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGatherGridField.Location = new System.Drawing.Point(0, 0);
            this.pnlGatherGridField.Name = "pnlGatherGridField";
            this.pnlGatherGridField.Size = new System.Drawing.Size(525, 551);
            this.pnlGatherGridField.TabIndex = 16;
            // 
            // pnlGridData
            // 
            this.pnlGridData.Controls.Add(this.axJQGridView);
            this.pnlGridData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGridData.Location = new System.Drawing.Point(0, 50);
            this.pnlGridData.Name = "pnlGridData";
            this.pnlGridData.Padding = new System.Windows.Forms.Padding(4);
            this.pnlGridData.Size = new System.Drawing.Size(525, 468);
            this.pnlGridData.TabIndex = 16;
            // 
            // axJQGridView
            // 
            this.axJQGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axJQGridView.Location = new System.Drawing.Point(4, 4);
            this.axJQGridView.Name = "axJQGridView";
            this.axJQGridView.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axJQGridView.OcxState")));
            this.axJQGridView.Size = new System.Drawing.Size(517, 460);
            this.axJQGridView.TabIndex = 0;
            this.axJQGridView.OnSetEditData += new AxJQGridViewControl.IJQGridViewEvents_OnSetEditDataEventHandler(this.axJQGridView_OnSetEditData);
            this.axJQGridView.AfterSelectCell += new AxJQGridViewControl.IJQGridViewEvents_AfterSelectCellEventHandler(this.axJQGridView_AfterSelectCell);
            this.axJQGridView.AfterDataChange += new AxJQGridViewControl.IJQGridViewEvents_AfterDataChangeEventHandler(this.axJQGridView_AfterDataChange);
            this.axJQGridView.OnConvertShowText += new AxJQGridViewControl.IJQGridViewEvents_OnConvertShowTextEventHandler(this.axJQGridView_OnConvertShowText);
            // 
            // pnlPage
            // 
            this.pnlPage.Controls.Add(this.pageSelect);
            this.pnlPage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlPage.Location = new System.Drawing.Point(0, 518);
            this.pnlPage.Name = "pnlPage";
            this.pnlPage.Size = new System.Drawing.Size(525, 33);
            this.pnlPage.TabIndex = 17;
            // 
            // pageSelect
            // 
            this.pageSelect.AutoSize = true;
            this.pageSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pageSelect.Location = new System.Drawing.Point(0, 0);
            this.pageSelect.Name = "pageSelect";
            this.pageSelect.PageCount = 0;
            this.pageSelect.PageIndex = 0;
            this.pageSelect.Size = new System.Drawing.Size(525, 33);
            this.pageSelect.TabIndex = 0;
            this.pageSelect.TotalCount = 0;
            this.pageSelect.SelectPage += new CaltaFen.CommonControl.Control.PageSelect.DelegatePageSelect(this.pageSelect_SelectPage);
            // 
            // pnlCheckBox
            // 
            this.pnlCheckBox.Controls.Add(this.pnlChkBox);
            this.pnlCheckBox.Controls.Add(this.pnlPeriod);
            this.pnlCheckBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCheckBox.Location = new System.Drawing.Point(0, 0);
            this.pnlCheckBox.Name = "pnlCheckBox";
            this.pnlCheckBox.Size = new System.Drawing.Size(525, 50);
            this.pnlCheckBox.TabIndex = 15;
            // 
            // pnlChkBox
            // 
            this.pnlChkBox.Controls.Add(this.panel1);
            this.pnlChkBox.Controls.Add(this.panel2);
            this.pnlChkBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlChkBox.Location = new System.Drawing.Point(0, 0);
            this.pnlChkBox.Name = "pnlChkBox";
            this.pnlChkBox.Size = new System.Drawing.Size(525, 23);
            this.pnlChkBox.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rbtnAllChild);
            this.panel1.Controls.Add(this.rbtnDirectChild);
            this.panel1.Controls.Add(this.rbtnSameLevel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(402, 23);
            this.panel1.TabIndex = 31;
            // 
            // rbtnAllChild
            // 
            this.rbtnAllChild.AutoSize = true;
            this.rbtnAllChild.Location = new System.Drawing.Point(256, 3);
            this.rbtnAllChild.Name = "rbtnAllChild";
            this.rbtnAllChild.Size = new System.Drawing.Size(119, 16);
            this.rbtnAllChild.TabIndex = 2;
            this.rbtnAllChild.TabStop = true;
            this.rbtnAllChild.Text = "显示所有下级单位";
            this.rbtnAllChild.UseVisualStyleBackColor = true;
            // 
            // rbtnDirectChild
            // 
            this.rbtnDirectChild.AutoSize = true;
            this.rbtnDirectChild.Location = new System.Drawing.Point(123, 3);
            this.rbtnDirectChild.Name = "rbtnDirectChild";
            this.rbtnDirectChild.Size = new System.Drawing.Size(119, 16);
            this.rbtnDirectChild.TabIndex = 1;
            this.rbtnDirectChild.TabStop = true;
            this.rbtnDirectChild.Text = "显示直接下级单位";
            this.rbtnDirectChild.UseVisualStyleBackColor = true;
            // 
            // rbtnSameLevel
            // 
            this.rbtnSameLevel.AutoSize = true;
            this.rbtnSameLevel.Location = new System.Drawing.Point(14, 3);
            this.rbtnSameLevel.Name = "rbtnSameLevel";
            this.rbtnSameLevel.Size = new System.Drawing.Size(95, 16);
            this.rbtnSameLevel.TabIndex = 0;
            this.rbtnSameLevel.TabStop = true;
            this.rbtnSameLevel.Text = "显示同级单位";
            this.rbtnSameLevel.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.chkShowZero);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(402, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(123, 23);
            this.panel2.TabIndex = 32;
            // 
            // chkShowZero
            // 
            this.chkShowZero.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkShowZero.AutoSize = true;
            this.chkShowZero.Location = new System.Drawing.Point(20, 3);
            this.chkShowZero.Name = "chkShowZero";
            this.chkShowZero.Size = new System.Drawing.Size(96, 16);
            this.chkShowZero.TabIndex = 1;
            this.chkShowZero.Text = "是否显示空值";
            this.chkShowZero.UseVisualStyleBackColor = true;
            this.chkShowZero.CheckedChanged += new System.EventHandler(this.chkShowZero_CheckedChanged);
            // 
            // pnlPeriod
            // 
            this.pnlPeriod.Controls.Add(this.cmbPeriod);
            this.pnlPeriod.Controls.Add(this.lblPeriod);
            this.pnlPeriod.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlPeriod.Location = new System.Drawing.Point(0, 23);
            this.pnlPeriod.Name = "pnlPeriod";
            this.pnlPeriod.Size = new System.Drawing.Size(525, 27);
            this.pnlPeriod.TabIndex = 0;
            // 
            // cmbPeriod
            // 
            this.cmbPeriod.FormattingEnabled = true;
            this.cmbPeriod.Location = new System.Drawing.Point(54, 3);
            this.cmbPeriod.Name = "cmbPeriod";
            this.cmbPeriod.Size = new System.Drawing.Size(121, 20);
            this.cmbPeriod.TabIndex = 31;
            // 
            // lblPeriod
            // 
            this.lblPeriod.AutoSize = true;
            this.lblPeriod.Location = new System.Drawing.Point(11, 7);
            this.lblPeriod.Name = "lblPeriod";
            this.lblPeriod.Size = new System.Drawing.Size(41, 12);
            this.lblPeriod.TabIndex = 32;
            this.lblPeriod.Text = "时期：";
            // 
            // pnlGatherTree
            // 
            this.pnlGatherTree.Controls.Add(this.entityTree);
            this.pnlGatherTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlGatherTree.Location = new System.Drawing.Point(0, 0);
            this.pnlGatherTree.Name = "pnlGatherTree";
            this.pnlGatherTree.Size = new System.Drawing.Size(266, 551);
            this.pnlGatherTree.TabIndex = 15;
            // 
            // entityTree
            // 
            this.entityTree.AllEntityViews = null;
            this.entityTree.AreaCodeMember = null;
            this.entityTree.ChildNodesMember = null;
            this.entityTree.CurrentNodeMember = null;
            this.entityTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entityTree.DomainName = null;
            this.entityTree.EntityGroupId = 0;
            this.entityTree.EntityViewIdMember = null;
            this.entityTree.ExpandNodeKey = null;
            this.entityTree.ExpandNodesPath = null;
            this.entityTree.FilterIndex = 0;
            this.entityTree.FilterNodeNameMember = null;
            this.entityTree.FilterPageCount = 0;
            this.entityTree.FilterResultMember = null;
            this.entityTree.GenerateSizeMember = 0;
            this.entityTree.IndexMember = 0;
            this.entityTree.IsFilter = false;
            this.entityTree.IsLoadedAllNodesMember = false;
            this.entityTree.IsUploadTree = false;
            this.entityTree.KeyWordsMember = null;
            this.entityTree.Location = new System.Drawing.Point(0, 0);
            this.entityTree.Margin = new System.Windows.Forms.Padding(0);
            this.entityTree.ModelNameBaseMember = null;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTEntityTree";
            modelDefine1.Name = "ModelNEntityTree";
            modelDefine1.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine1.References = null;
            modelDefine1.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            modelDefine2.IsPostBack = false;
            modelDefine2.ModelType = "ModelTEntityTree";
            modelDefine2.Name = "ModelNEntityTree";
            modelDefine2.Provider = null;
            modelDefine2.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine2.References = null;
            modelDefine2.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            modelDefine3.IsPostBack = false;
            modelDefine3.ModelType = "ModelTEntityTree";
            modelDefine3.Name = "ModelNEntityTree";
            modelDefine3.Provider = null;
            modelDefine3.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine3.References = null;
            modelDefine3.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            modelDefine4.IsPostBack = false;
            modelDefine4.ModelType = "ModelTEntityTree";
            modelDefine4.Name = "ModelNEntityTree";
            modelDefine4.Provider = null;
            modelDefine4.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine4.References = null;
            modelDefine4.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            modelDefine5.IsPostBack = false;
            modelDefine5.ModelType = "ModelTEntityTree";
            modelDefine5.Name = "ModelNEntityTree";
            modelDefine5.Provider = null;
            modelDefine5.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine5.References = null;
            modelDefine5.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            modelDefine6.IsPostBack = false;
            modelDefine6.ModelType = "ModelTEntityTree";
            modelDefine6.Name = "ModelNEntityTree";
            modelDefine6.Provider = null;
            modelDefine6.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine6.References = null;
            modelDefine6.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.entityTree.Models.Add(modelDefine1);
            this.entityTree.Models.Add(modelDefine2);
            this.entityTree.Models.Add(modelDefine3);
            this.entityTree.Models.Add(modelDefine4);
            this.entityTree.Models.Add(modelDefine5);
            this.entityTree.Models.Add(modelDefine6);
            this.entityTree.Name = "entityTree";
            this.entityTree.Padding = new System.Windows.Forms.Padding(3);
            this.entityTree.PeriodIdMember = null;
            this.entityTree.QueryVersionDate = new System.DateTime(0L);
            this.entityTree.SelectedEntityKeyDatasMember = null;
            this.entityTree.SelfTag = null;
            this.entityTree.Size = new System.Drawing.Size(266, 551);
            this.entityTree.TabIndex = 1;
            this.entityTree.TaskIdMember = 0;
            this.entityTree.TreeRoots = null;
            this.entityTree.WindowStyle = default(CaltaFen.ROL.UI.Window.Registory.EnumWindowStyle);
            // 
            // xpSplitContainer1
            // 
            this.xpSplitContainer1.Cursor = System.Windows.Forms.Cursors.Default;
            this.xpSplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xpSplitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.xpSplitContainer1.Location = new System.Drawing.Point(0, 49);
            this.xpSplitContainer1.MouseHoverColor = System.Drawing.SystemColors.ControlDark;
            this.xpSplitContainer1.Name = "xpSplitContainer1";
            // 
            // xpSplitContainer1.Panel1
            // 
            this.xpSplitContainer1.Panel1.Controls.Add(this.pnlGatherTree);
            this.xpSplitContainer1.Panel1MinSize = 0;
            // 
            // xpSplitContainer1.Panel2
            // 
            this.xpSplitContainer1.Panel2.Controls.Add(this.pnlGatherGridField);
            this.xpSplitContainer1.Panel2MinSize = 0;
            this.xpSplitContainer1.Size = new System.Drawing.Size(800, 551);
            this.xpSplitContainer1.SplitterDistance = 266;
            this.xpSplitContainer1.SplitterWidth = 9;
            this.xpSplitContainer1.TabIndex = 2;
            // 
            // GatherDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.xpSplitContainer1);
            this.Controls.Add(this.pnlButton);
            modelDefine7.IsPostBack = false;
            modelDefine7.ModelType = "ModelTGatherDetail";
            modelDefine7.Name = "ModelNGatherDetail";
            modelDefine7.Provider = this.providerGatherDetail;
            modelDefine7.ProviderType = "UI.CS.DataInput.ShowGatherDetail.GatherDetail.Provider";
            modelDefine7.References = null;
            modelDefine7.State = default(CaltaFen.ROL.UI.Window.Core.ModelStateCode);
            this.Models.Add(modelDefine7);
            this.Name = "GatherDetail";
            this.Size = new System.Drawing.Size(800, 600);
            this.Load += new System.EventHandler(this.GatherDetail_Load);
            this.pnlButton.ResumeLayout(false);
            this.pnlGatherGridField.ResumeLayout(false);
            this.pnlGridData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.axJQGridView)).EndInit();
            this.pnlPage.ResumeLayout(false);
            this.pnlPage.PerformLayout();
            this.pnlCheckBox.ResumeLayout(false);
            this.pnlChkBox.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.pnlPeriod.ResumeLayout(false);
            this.pnlPeriod.PerformLayout();
            this.pnlGatherTree.ResumeLayout(false);
            this.xpSplitContainer1.Panel1.ResumeLayout(false);
            this.xpSplitContainer1.Panel2.ResumeLayout(false);
            this.xpSplitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerGatherDetail;
        private System.Windows.Forms.Panel pnlButton;
        private System.Windows.Forms.Panel pnlGatherGridField;
        private System.Windows.Forms.Panel pnlCheckBox;
        private System.Windows.Forms.Panel pnlGatherTree;
        private System.Windows.Forms.Panel pnlGridData;
        private AxJQGridViewControl.AxJQGridView axJQGridView;
        private CaltaFen.ROL.Client.EntityTree.EntityTree entityTree;
        private System.Windows.Forms.Panel pnlPage;
        private CaltaFen.CommonControl.Control.PageSelect.PageSelect pageSelect;
        private System.Windows.Forms.Panel pnlPeriod;
        private System.Windows.Forms.ComboBox cmbPeriod;
        private System.Windows.Forms.Label lblPeriod;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnTransfer;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnPeriodSelect;
        private System.Windows.Forms.Panel pnlChkBox;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.CheckBox chkShowZero;
        private System.Windows.Forms.RadioButton rbtnAllChild;
        private System.Windows.Forms.RadioButton rbtnDirectChild;
        private System.Windows.Forms.RadioButton rbtnSameLevel;
        private CaltaFen.CommonControl.Control.XPSplitContainer.XPSplitContainer xpSplitContainer1;
    }
}
