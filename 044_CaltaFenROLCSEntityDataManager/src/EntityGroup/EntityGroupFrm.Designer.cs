namespace CaltaFen.ROL.CS.EntityDataManager.EntityGroup
{
    partial class EntityGroupFrm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel P_Top;
        private System.Windows.Forms.ToolStrip tsTop;
        private System.Windows.Forms.ToolStripLabel tsLabelGroup;
        private System.Windows.Forms.ToolStripButton tsBtnAdd;
        private System.Windows.Forms.ToolStripButton tsbtnDelete;
        private System.Windows.Forms.ToolStripButton tsbtnSave;
        private System.Windows.Forms.ToolStripButton tsbtnUp;
        private System.Windows.Forms.ToolStripButton tsbtnDown;
        private System.Windows.Forms.ToolStripButton tsbtnSet;
        private System.Windows.Forms.ToolStripLabel tsLabelEntity;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbtnEntityAdd;
        private System.Windows.Forms.ToolStripButton tsbtnEntityDelete;
        private System.Windows.Forms.ToolStripButton tsbtnClose;
        private System.Windows.Forms.Panel P_Left;
        private System.Windows.Forms.Panel P_Right;
        private System.Windows.Forms.Panel P_Center;
        private System.Windows.Forms.TreeView gropTree;
        private System.Windows.Forms.Button btnStaticTree;
        private System.Windows.Forms.TextBox txtParentGroup;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.TextBox txtGroupName;
        private System.Windows.Forms.Label labParentGroup;
        private System.Windows.Forms.Label labGroupDes;
        private System.Windows.Forms.Label labGroupName;
        private System.Windows.Forms.CheckBox chbAutoGroup;
        private CaltaFen.ROL.Client.EntityTree.EntityTree entityTree;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerSource1;

        #region Windows 窗体设计器生成的代码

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

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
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
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("所有实体分组");
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine2 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine3 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine4 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine5 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine6 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine7 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine8 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine9 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityGroupFrm));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine10 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerSource1 = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.P_Top = new System.Windows.Forms.Panel();
            this.tsTop = new System.Windows.Forms.ToolStrip();
            this.tsLabelGroup = new System.Windows.Forms.ToolStripLabel();
            this.tsBtnAdd = new System.Windows.Forms.ToolStripButton();
            this.tsbtnDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbtnSave = new System.Windows.Forms.ToolStripButton();
            this.tsbtnUp = new System.Windows.Forms.ToolStripButton();
            this.tsbtnDown = new System.Windows.Forms.ToolStripButton();
            this.tsbtnSet = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsLabelEntity = new System.Windows.Forms.ToolStripLabel();
            this.tsbtnEntityAdd = new System.Windows.Forms.ToolStripButton();
            this.tsbtnEntityDelete = new System.Windows.Forms.ToolStripButton();
            this.tsbtnClose = new System.Windows.Forms.ToolStripButton();
            this.P_Left = new System.Windows.Forms.Panel();
            this.gropTree = new System.Windows.Forms.TreeView();
            this.P_Right = new System.Windows.Forms.Panel();
            this.entityTree = new CaltaFen.ROL.Client.EntityTree.EntityTree();
            this.txtEntityCount = new System.Windows.Forms.TextBox();
            this.P_Center = new System.Windows.Forms.Panel();
            this.btnFormula = new System.Windows.Forms.Button();
            this.txtMatchedFormula = new System.Windows.Forms.TextBox();
            this.labMatchedFormula = new System.Windows.Forms.Label();
            this.chbAutoGroup = new System.Windows.Forms.CheckBox();
            this.btnStaticTree = new System.Windows.Forms.Button();
            this.txtParentGroup = new System.Windows.Forms.TextBox();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.txtGroupName = new System.Windows.Forms.TextBox();
            this.labParentGroup = new System.Windows.Forms.Label();
            this.labGroupDes = new System.Windows.Forms.Label();
            this.labGroupName = new System.Windows.Forms.Label();
            this.P_Image = new System.Windows.Forms.Panel();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.P_Top.SuspendLayout();
            this.tsTop.SuspendLayout();
            this.P_Left.SuspendLayout();
            this.P_Right.SuspendLayout();
            this.P_Center.SuspendLayout();
            this.P_Image.SuspendLayout();
            this.SuspendLayout();
            // 
            // providerSource1
            // 
            propertyBinding1.Control = this;
            propertyBinding1.Member = "ParentId";
            propertyBinding1.Name = "ParentId";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "EntityViewId";
            propertyBinding2.Name = "EntityViewId";
            propertyBinding3.Control = this;
            propertyBinding3.Member = "AlertMessage";
            propertyBinding3.Name = "AlertMessage";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "GroupTreeItems";
            propertyBinding4.Name = "GroupTreeItems";
            propertyBinding5.Control = this;
            propertyBinding5.Member = "GroupName";
            propertyBinding5.Name = "GroupName";
            propertyBinding6.Control = this;
            propertyBinding6.Member = "Description";
            propertyBinding6.Name = "Description";
            propertyBinding7.Control = this;
            propertyBinding7.Member = "ParentGroup";
            propertyBinding7.Name = "ParentGroup";
            propertyBinding8.Control = this;
            propertyBinding8.Member = "SelectedItem";
            propertyBinding8.Name = "SelectedItem";
            propertyBinding9.Control = this;
            propertyBinding9.Member = "IsAuto";
            propertyBinding9.Name = "IsAuto";
            propertyBinding10.Control = this;
            propertyBinding10.Member = "MatchedFormula";
            propertyBinding10.Name = "MatchedFormula";
            propertyBinding11.Control = this;
            propertyBinding11.Member = "EntitiesCount";
            propertyBinding11.Name = "EntitiesCount";
            propertyBinding12.Control = this;
            propertyBinding12.Member = "NewItemKey";
            propertyBinding12.Name = "NewItemKey";
            propertyBinding13.Control = this;
            propertyBinding13.Member = "CurrentItemPath";
            propertyBinding13.Name = "CurrentItemPath";
            propertyBinding14.Control = this;
            propertyBinding14.Member = "SelectedEntities";
            propertyBinding14.Name = "SelectedEntities";
            propertyBinding15.Control = this;
            propertyBinding15.Member = "SelectedGroupItem";
            propertyBinding15.Name = "SelectedGroupItem";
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
            this.providerSource1.Bindings.Add(propertyBinding11);
            this.providerSource1.Bindings.Add(propertyBinding12);
            this.providerSource1.Bindings.Add(propertyBinding13);
            this.providerSource1.Bindings.Add(propertyBinding14);
            this.providerSource1.Bindings.Add(propertyBinding15);
            this.providerSource1.CanSetNull = false;
            // 
            // P_Top
            // 
            this.P_Top.Controls.Add(this.tsTop);
            this.P_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.P_Top.Location = new System.Drawing.Point(0, 0);
            this.P_Top.Name = "P_Top";
            this.P_Top.Size = new System.Drawing.Size(1037, 27);
            this.P_Top.TabIndex = 0;
            // 
            // tsTop
            // 
            this.tsTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsLabelGroup,
            this.tsBtnAdd,
            this.tsbtnDelete,
            this.tsbtnSave,
            this.tsbtnUp,
            this.tsbtnDown,
            this.tsbtnSet,
            this.toolStripSeparator1,
            this.tsLabelEntity,
            this.tsbtnEntityAdd,
            this.tsbtnEntityDelete,
            this.tsbtnClose});
            this.tsTop.Location = new System.Drawing.Point(0, 0);
            this.tsTop.Name = "tsTop";
            this.tsTop.Size = new System.Drawing.Size(1037, 27);
            this.tsTop.TabIndex = 0;
            this.tsTop.Text = "toolStrip1";
            // 
            // tsLabelGroup
            // 
            this.tsLabelGroup.Name = "tsLabelGroup";
            this.tsLabelGroup.Size = new System.Drawing.Size(41, 24);
            this.tsLabelGroup.Text = "分组：";
            // 
            // tsBtnAdd
            // 
            this.tsBtnAdd.Image = ((System.Drawing.Image)(resources.GetObject("tsBtnAdd.Image")));
            this.tsBtnAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsBtnAdd.Name = "tsBtnAdd";
            this.tsBtnAdd.Size = new System.Drawing.Size(49, 24);
            this.tsBtnAdd.Text = "新建";
            this.tsBtnAdd.Click += new System.EventHandler(this.tsBtnAdd_Click);
            // 
            // tsbtnDelete
            // 
            this.tsbtnDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnDelete.Image")));
            this.tsbtnDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnDelete.Name = "tsbtnDelete";
            this.tsbtnDelete.Size = new System.Drawing.Size(49, 24);
            this.tsbtnDelete.Text = "删除";
            this.tsbtnDelete.Click += new System.EventHandler(this.tsbtnDelete_Click);
            // 
            // tsbtnSave
            // 
            this.tsbtnSave.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnSave.Image")));
            this.tsbtnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnSave.Name = "tsbtnSave";
            this.tsbtnSave.Size = new System.Drawing.Size(49, 24);
            this.tsbtnSave.Text = "保存";
            this.tsbtnSave.Click += new System.EventHandler(this.tsbtnSave_Click);
            // 
            // tsbtnUp
            // 
            this.tsbtnUp.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnUp.Image")));
            this.tsbtnUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnUp.Name = "tsbtnUp";
            this.tsbtnUp.Size = new System.Drawing.Size(49, 24);
            this.tsbtnUp.Text = "上移";
            this.tsbtnUp.Click += new System.EventHandler(this.tsbtnUp_Click);
            // 
            // tsbtnDown
            // 
            this.tsbtnDown.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnDown.Image")));
            this.tsbtnDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnDown.Name = "tsbtnDown";
            this.tsbtnDown.Size = new System.Drawing.Size(49, 24);
            this.tsbtnDown.Text = "下移";
            this.tsbtnDown.Click += new System.EventHandler(this.tsbtnDown_Click);
            // 
            // tsbtnSet
            // 
            this.tsbtnSet.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnSet.Image")));
            this.tsbtnSet.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnSet.Name = "tsbtnSet";
            this.tsbtnSet.Size = new System.Drawing.Size(73, 24);
            this.tsbtnSet.Text = "重置缓存";
            this.tsbtnSet.Click += new System.EventHandler(this.tsbtnSet_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 27);
            // 
            // tsLabelEntity
            // 
            this.tsLabelEntity.Name = "tsLabelEntity";
            this.tsLabelEntity.Size = new System.Drawing.Size(41, 24);
            this.tsLabelEntity.Text = "实体：";
            // 
            // tsbtnEntityAdd
            // 
            this.tsbtnEntityAdd.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnEntityAdd.Image")));
            this.tsbtnEntityAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnEntityAdd.Name = "tsbtnEntityAdd";
            this.tsbtnEntityAdd.Size = new System.Drawing.Size(49, 24);
            this.tsbtnEntityAdd.Text = "添加";
            this.tsbtnEntityAdd.Click += new System.EventHandler(this.tsbtnEntityAdd_Click);
            // 
            // tsbtnEntityDelete
            // 
            this.tsbtnEntityDelete.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnEntityDelete.Image")));
            this.tsbtnEntityDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnEntityDelete.Name = "tsbtnEntityDelete";
            this.tsbtnEntityDelete.Size = new System.Drawing.Size(49, 24);
            this.tsbtnEntityDelete.Text = "移除";
            this.tsbtnEntityDelete.Click += new System.EventHandler(this.tsbtnEntityDelete_Click);
            // 
            // tsbtnClose
            // 
            this.tsbtnClose.Image = ((System.Drawing.Image)(resources.GetObject("tsbtnClose.Image")));
            this.tsbtnClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtnClose.Name = "tsbtnClose";
            this.tsbtnClose.Size = new System.Drawing.Size(49, 24);
            this.tsbtnClose.Text = "退出";
            this.tsbtnClose.Click += new System.EventHandler(this.tsbtnClose_Click);
            // 
            // P_Left
            // 
            this.P_Left.Controls.Add(this.gropTree);
            this.P_Left.Dock = System.Windows.Forms.DockStyle.Left;
            this.P_Left.Location = new System.Drawing.Point(0, 27);
            this.P_Left.Name = "P_Left";
            this.P_Left.Padding = new System.Windows.Forms.Padding(3);
            this.P_Left.Size = new System.Drawing.Size(200, 499);
            this.P_Left.TabIndex = 1;
            // 
            // gropTree
            // 
            this.gropTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gropTree.HideSelection = false;
            this.gropTree.Location = new System.Drawing.Point(3, 3);
            this.gropTree.Margin = new System.Windows.Forms.Padding(10);
            this.gropTree.Name = "gropTree";
            treeNode1.Name = "AllGroups";
            treeNode1.Tag = "AllGroups";
            treeNode1.Text = "所有实体分组";
            this.gropTree.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.gropTree.Size = new System.Drawing.Size(194, 493);
            this.gropTree.TabIndex = 0;
            this.gropTree.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.gropTree_BeforeExpand);
            this.gropTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.gropTree_AfterSelect);
            // 
            // P_Right
            // 
            this.P_Right.Controls.Add(this.entityTree);
            this.P_Right.Controls.Add(this.txtEntityCount);
            this.P_Right.Dock = System.Windows.Forms.DockStyle.Right;
            this.P_Right.Location = new System.Drawing.Point(637, 0);
            this.P_Right.Name = "P_Right";
            this.P_Right.Padding = new System.Windows.Forms.Padding(3);
            this.P_Right.Size = new System.Drawing.Size(200, 499);
            this.P_Right.TabIndex = 2;
            this.P_Right.Visible = false;
            // 
            // entityTree
            // 
            this.entityTree.AreaCodeMember = null;
            this.entityTree.ChildNodesMember = null;
            this.entityTree.CurrentNodeMember = null;
            this.entityTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entityTree.DomainName = null;
            this.entityTree.EntityGroupId = 0;
            this.entityTree.EntityViewIdMember = null;
            this.entityTree.FilterIndex = 0;
            this.entityTree.FilterNodeNameMember = null;
            this.entityTree.FilterPageCount = 0;
            this.entityTree.FilterResultMember = null;
            this.entityTree.GenerateSizeMember = 0;
            this.entityTree.IndexMember = 0;
            this.entityTree.IsFilter = false;
            this.entityTree.IsLoadedAllNodesMember = false;
            this.entityTree.KeyWordsMember = null;
            this.entityTree.Location = new System.Drawing.Point(3, 24);
            this.entityTree.Margin = new System.Windows.Forms.Padding(0);
            this.entityTree.ModelNameBaseMember = null;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTEntityTree";
            modelDefine1.Name = "ModelNEntityTree";
            modelDefine1.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.UnInit;
            modelDefine2.IsPostBack = false;
            modelDefine2.ModelType = "ModelTEntityTree";
            modelDefine2.Name = "ModelNEntityTree";
            modelDefine2.Provider = null;
            modelDefine2.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine2.References = null;
            modelDefine2.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.UnInit;
            modelDefine3.IsPostBack = false;
            modelDefine3.ModelType = "ModelTEntityTree";
            modelDefine3.Name = "ModelNEntityTree";
            modelDefine3.Provider = null;
            modelDefine3.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine3.References = null;
            modelDefine3.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.UnInit;
            modelDefine4.IsPostBack = false;
            modelDefine4.ModelType = "ModelTEntityTree";
            modelDefine4.Name = "ModelNEntityTree";
            modelDefine4.Provider = null;
            modelDefine4.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine4.References = null;
            modelDefine4.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.UnInit;
            modelDefine5.IsPostBack = false;
            modelDefine5.ModelType = "ModelTEntityTree";
            modelDefine5.Name = "ModelNEntityTree";
            modelDefine5.Provider = null;
            modelDefine5.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine5.References = null;
            modelDefine5.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.UnInit;
            modelDefine6.IsPostBack = false;
            modelDefine6.ModelType = "ModelTEntityTree";
            modelDefine6.Name = "ModelNEntityTree";
            modelDefine6.Provider = null;
            modelDefine6.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine6.References = null;
            modelDefine6.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.UnInit;
            modelDefine7.IsPostBack = false;
            modelDefine7.ModelType = "ModelTEntityTree";
            modelDefine7.Name = "ModelNEntityTree";
            modelDefine7.Provider = null;
            modelDefine7.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine7.References = null;
            modelDefine7.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.UnInit;
            modelDefine8.IsPostBack = false;
            modelDefine8.ModelType = "ModelTEntityTree";
            modelDefine8.Name = "ModelNEntityTree";
            modelDefine8.Provider = null;
            modelDefine8.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine8.References = null;
            modelDefine8.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.UnInit;
            modelDefine9.IsPostBack = false;
            modelDefine9.ModelType = "ModelTEntityTree";
            modelDefine9.Name = "ModelNEntityTree";
            modelDefine9.Provider = null;
            modelDefine9.ProviderType = "TreeControlLibrary.EntityTree.Provider";
            modelDefine9.References = null;
            modelDefine9.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.UnInit;
            this.entityTree.Models.Add(modelDefine1);
            this.entityTree.Models.Add(modelDefine2);
            this.entityTree.Models.Add(modelDefine3);
            this.entityTree.Models.Add(modelDefine4);
            this.entityTree.Models.Add(modelDefine5);
            this.entityTree.Models.Add(modelDefine6);
            this.entityTree.Models.Add(modelDefine7);
            this.entityTree.Models.Add(modelDefine8);
            this.entityTree.Models.Add(modelDefine9);
            this.entityTree.Name = "entityTree";
            this.entityTree.Padding = new System.Windows.Forms.Padding(3);
            this.entityTree.PeriodIdMember = null;
            this.entityTree.SelectedEntityKeyDatasMember = null;
            this.entityTree.Size = new System.Drawing.Size(194, 472);
            this.entityTree.TabIndex = 0;
            this.entityTree.TaskIdMember = 0;
            this.entityTree.TreeRoots = null;
            this.entityTree.WindowStyle = CaltaFen.ROL.UI.Window.Registory.EnumWindowStyle.Popup;
            // 
            // txtEntityCount
            // 
            this.txtEntityCount.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtEntityCount.Location = new System.Drawing.Point(3, 3);
            this.txtEntityCount.Margin = new System.Windows.Forms.Padding(10);
            this.txtEntityCount.Name = "txtEntityCount";
            this.txtEntityCount.ReadOnly = true;
            this.txtEntityCount.Size = new System.Drawing.Size(194, 21);
            this.txtEntityCount.TabIndex = 10;
            // 
            // P_Center
            // 
            this.P_Center.Controls.Add(this.btnFormula);
            this.P_Center.Controls.Add(this.txtMatchedFormula);
            this.P_Center.Controls.Add(this.labMatchedFormula);
            this.P_Center.Controls.Add(this.chbAutoGroup);
            this.P_Center.Controls.Add(this.btnStaticTree);
            this.P_Center.Controls.Add(this.txtParentGroup);
            this.P_Center.Controls.Add(this.txtDescription);
            this.P_Center.Controls.Add(this.txtGroupName);
            this.P_Center.Controls.Add(this.labParentGroup);
            this.P_Center.Controls.Add(this.labGroupDes);
            this.P_Center.Controls.Add(this.labGroupName);
            this.P_Center.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Center.Location = new System.Drawing.Point(0, 0);
            this.P_Center.Name = "P_Center";
            this.P_Center.Size = new System.Drawing.Size(837, 499);
            this.P_Center.TabIndex = 3;
            this.P_Center.Visible = false;
            // 
            // btnFormula
            // 
            this.btnFormula.Image = ((System.Drawing.Image)(resources.GetObject("btnFormula.Image")));
            this.btnFormula.Location = new System.Drawing.Point(406, 366);
            this.btnFormula.Name = "btnFormula";
            this.btnFormula.Size = new System.Drawing.Size(31, 23);
            this.btnFormula.TabIndex = 10;
            this.btnFormula.UseVisualStyleBackColor = true;
            this.btnFormula.Visible = false;
            this.btnFormula.Click += new System.EventHandler(this.btnFormula_Click);
            // 
            // txtMatchedFormula
            // 
            this.txtMatchedFormula.Location = new System.Drawing.Point(131, 367);
            this.txtMatchedFormula.Name = "txtMatchedFormula";
            this.txtMatchedFormula.ReadOnly = true;
            this.txtMatchedFormula.Size = new System.Drawing.Size(269, 21);
            this.txtMatchedFormula.TabIndex = 9;
            this.txtMatchedFormula.Visible = false;
            // 
            // labMatchedFormula
            // 
            this.labMatchedFormula.AutoSize = true;
            this.labMatchedFormula.Location = new System.Drawing.Point(51, 372);
            this.labMatchedFormula.Name = "labMatchedFormula";
            this.labMatchedFormula.Size = new System.Drawing.Size(65, 12);
            this.labMatchedFormula.TabIndex = 8;
            this.labMatchedFormula.Text = "匹配公式：";
            this.labMatchedFormula.Visible = false;
            // 
            // chbAutoGroup
            // 
            this.chbAutoGroup.AutoSize = true;
            this.chbAutoGroup.Location = new System.Drawing.Point(131, 330);
            this.chbAutoGroup.Name = "chbAutoGroup";
            this.chbAutoGroup.Size = new System.Drawing.Size(96, 16);
            this.chbAutoGroup.TabIndex = 7;
            this.chbAutoGroup.Text = "是否自动分组";
            this.chbAutoGroup.UseVisualStyleBackColor = true;
            this.chbAutoGroup.CheckedChanged += new System.EventHandler(this.chbAutoGroup_CheckedChanged);
            // 
            // btnStaticTree
            // 
            this.btnStaticTree.Location = new System.Drawing.Point(406, 271);
            this.btnStaticTree.Name = "btnStaticTree";
            this.btnStaticTree.Size = new System.Drawing.Size(31, 23);
            this.btnStaticTree.TabIndex = 6;
            this.btnStaticTree.Text = "...";
            this.btnStaticTree.UseVisualStyleBackColor = true;
            this.btnStaticTree.Click += new System.EventHandler(this.btnStaticTree_Click);
            // 
            // txtParentGroup
            // 
            this.txtParentGroup.Location = new System.Drawing.Point(131, 273);
            this.txtParentGroup.Name = "txtParentGroup";
            this.txtParentGroup.ReadOnly = true;
            this.txtParentGroup.Size = new System.Drawing.Size(269, 21);
            this.txtParentGroup.TabIndex = 5;
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(131, 103);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(269, 129);
            this.txtDescription.TabIndex = 4;
            // 
            // txtGroupName
            // 
            this.txtGroupName.Location = new System.Drawing.Point(131, 43);
            this.txtGroupName.Name = "txtGroupName";
            this.txtGroupName.Size = new System.Drawing.Size(269, 21);
            this.txtGroupName.TabIndex = 3;
            // 
            // labParentGroup
            // 
            this.labParentGroup.AutoSize = true;
            this.labParentGroup.Location = new System.Drawing.Point(49, 279);
            this.labParentGroup.Name = "labParentGroup";
            this.labParentGroup.Size = new System.Drawing.Size(65, 12);
            this.labParentGroup.TabIndex = 2;
            this.labParentGroup.Text = "上级分组：";
            // 
            // labGroupDes
            // 
            this.labGroupDes.AutoSize = true;
            this.labGroupDes.Location = new System.Drawing.Point(47, 159);
            this.labGroupDes.Name = "labGroupDes";
            this.labGroupDes.Size = new System.Drawing.Size(41, 12);
            this.labGroupDes.TabIndex = 1;
            this.labGroupDes.Text = "描述：";
            // 
            // labGroupName
            // 
            this.labGroupName.AutoSize = true;
            this.labGroupName.Location = new System.Drawing.Point(47, 49);
            this.labGroupName.Name = "labGroupName";
            this.labGroupName.Size = new System.Drawing.Size(65, 12);
            this.labGroupName.TabIndex = 0;
            this.labGroupName.Text = "分组名称：";
            // 
            // P_Image
            // 
            this.P_Image.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("P_Image.BackgroundImage")));
            this.P_Image.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.P_Image.Controls.Add(this.splitter2);
            this.P_Image.Controls.Add(this.P_Right);
            this.P_Image.Controls.Add(this.P_Center);
            this.P_Image.Dock = System.Windows.Forms.DockStyle.Fill;
            this.P_Image.Location = new System.Drawing.Point(200, 27);
            this.P_Image.Name = "P_Image";
            this.P_Image.Size = new System.Drawing.Size(837, 499);
            this.P_Image.TabIndex = 11;
            // 
            // splitter2
            // 
            this.splitter2.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter2.Location = new System.Drawing.Point(632, 0);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(5, 499);
            this.splitter2.TabIndex = 11;
            this.splitter2.TabStop = false;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.splitter1.Location = new System.Drawing.Point(200, 27);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(5, 499);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // EntityGroupFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1037, 526);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.P_Image);
            this.Controls.Add(this.P_Left);
            this.Controls.Add(this.P_Top);
            modelDefine10.IsPostBack = false;
            modelDefine10.ModelType = "ModelTEntityGroup";
            modelDefine10.Name = "ModelNEntityGroup";
            modelDefine10.Provider = this.providerSource1;
            modelDefine10.ProviderType = "UI.CS.ModelTEntityGroup.Provider";
            modelDefine10.References = null;
            modelDefine10.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.UnInit;
            this.Models.Add(modelDefine10);
            this.Name = "EntityGroupFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "实体分组管理";
            this.Load += new System.EventHandler(this.EntityGroupFrm_Load);
            this.P_Top.ResumeLayout(false);
            this.P_Top.PerformLayout();
            this.tsTop.ResumeLayout(false);
            this.tsTop.PerformLayout();
            this.P_Left.ResumeLayout(false);
            this.P_Right.ResumeLayout(false);
            this.P_Right.PerformLayout();
            this.P_Center.ResumeLayout(false);
            this.P_Center.PerformLayout();
            this.P_Image.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// 操作类型
        /// </summary>
        private string _operateType = string.Empty;
        private System.Windows.Forms.Panel P_Image;
        private System.Windows.Forms.Button btnFormula;
        private System.Windows.Forms.TextBox txtMatchedFormula;
        private System.Windows.Forms.Label labMatchedFormula;
        private System.Windows.Forms.TextBox txtEntityCount;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Splitter splitter2;
    }
}
