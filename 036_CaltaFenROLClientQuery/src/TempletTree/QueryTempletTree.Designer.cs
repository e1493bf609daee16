namespace CaltaFen.ROL.Client.Query.TempletTree
{
    partial class QueryTempletTree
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
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding propertyBinding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase treeControlBase1 = new CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QueryTempletTree));
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerTempletTree = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.treeControlEx = new CaltaFen.Library.UIClient.TreeControlEx.TreeControlEx();
            this.imglTreeNode = new System.Windows.Forms.ImageList(this.components);
            this.tvSearch = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // providerTempletTree
            // 
            propertyBinding3.Control = this;
            propertyBinding3.Member = "CurrentNode";
            propertyBinding3.Name = "CurrentNode";
            propertyBinding1.Control = this;
            propertyBinding1.Member = "ChildNodes";
            propertyBinding1.Name = "ChildNodes";
            propertyBinding2.Control = this;
            propertyBinding2.Member = "FunType";
            propertyBinding2.Name = "FunType";
            propertyBinding4.Control = this;
            propertyBinding4.Member = "IsGroupTree";
            propertyBinding4.Name = "IsGroupTree";
            this.providerTempletTree.Bindings.Add(propertyBinding3);
            this.providerTempletTree.Bindings.Add(propertyBinding1);
            this.providerTempletTree.Bindings.Add(propertyBinding2);
            this.providerTempletTree.Bindings.Add(propertyBinding4);
            this.providerTempletTree.CanSetNull = false;
            // 
            // treeControlEx
            // 
            this.treeControlEx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeControlEx.FilterIndex = -1;
            this.treeControlEx.FilterListSelectionMode = System.Windows.Forms.SelectionMode.One;
            this.treeControlEx.FilterSelectedIndex = -1;
            this.treeControlEx.IsAllTreeViewLoaded = false;
            this.treeControlEx.IsShowReusltColor = true;
            this.treeControlEx.IsStaticTree = false;
            this.treeControlEx.LastFilterString = "";
            this.treeControlEx.Location = new System.Drawing.Point(3, 3);
            this.treeControlEx.MouseClicks = 1;
            this.treeControlEx.Name = "treeControlEx";
            this.treeControlEx.NodeFullPath = null;
            this.treeControlEx.OnFilterTreeNodes = null;
            this.treeControlEx.OnGetAllRoots = null;
            this.treeControlEx.OnGetChildNodes = null;
            this.treeControlEx.OnGetFilterNodePath = null;
            this.treeControlEx.Size = new System.Drawing.Size(237, 422);
            this.treeControlEx.TabIndex = 0;
            treeControlBase1.CurrentLoadType = CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase.LoadType.Load10;
            treeNode1.Name = "";
            treeNode1.Text = "";
            treeControlBase1.CurrentSearchNode = treeNode1;
            treeControlBase1.DefaultPathString = "";
            treeControlBase1.EntityTreeNodes = null;
            treeControlBase1.GenerateSize = 0;
            treeControlBase1.IsLoadedAllNodes = false;
            treeControlBase1.IsLoadFromEntitySelect = false;
            treeControlBase1.IsSearched = false;
            treeControlBase1.OnFilterTreeNodes = null;
            treeControlBase1.OnGetAllRoots = null;
            treeControlBase1.OnGetChildNodes = null;
            treeControlBase1.OnGetFilterNodePath = null;
            treeControlBase1.SearchResultColor = System.Drawing.Color.Yellow;
            treeControlBase1.SearchTexts = null;
            this.treeControlEx.TreeControlBase = treeControlBase1;
            this.treeControlEx.TreeViewBeforeSelect += new CaltaFen.Library.UIClient.TreeControlEx.DelegateOnTreeViewBeforeSelect(this.treeControlEx_TreeViewBeforeSelect);
            this.treeControlEx.TreeViewAfterSelect += new CaltaFen.Library.UIClient.TreeControlEx.DelegateOnTreeViewAfterSelect(this.treeControlEx_TreeViewAfterSelect);
            this.treeControlEx.TreeViewNodeMouseDoubleClick += new CaltaFen.Library.UIClient.TreeControlEx.DelegateOnTreeViewNodeMouseDoubleClick(this.treeControlEx_TreeViewNodeMouseDoubleClick);
            // 
            // imglTreeNode
            // 
            this.imglTreeNode.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglTreeNode.ImageStream")));
            this.imglTreeNode.TransparentColor = System.Drawing.Color.Transparent;
            this.imglTreeNode.Images.SetKeyName(0, Const_TempletDefine);
            this.imglTreeNode.Images.SetKeyName(1, Const_TempletGroup);
            this.imglTreeNode.Images.SetKeyName(2, "Root");
            // 
            // tvSearch
            // 
            this.tvSearch.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tvSearch.HideSelection = false;
            this.tvSearch.Location = new System.Drawing.Point(3, 425);
            this.tvSearch.Name = "tvSearch";
            this.tvSearch.ShowLines = false;
            this.tvSearch.ShowNodeToolTips = true;
            this.tvSearch.ShowPlusMinus = false;
            this.tvSearch.ShowRootLines = false;
            this.tvSearch.Size = new System.Drawing.Size(237, 97);
            this.tvSearch.TabIndex = 1;
            this.tvSearch.Visible = false;
            this.tvSearch.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvSearch_NodeMouseDoubleClick);
            this.tvSearch.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvSearch_AfterSelect);
            this.tvSearch.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvSearch_BeforeSelect);
            // 
            // QueryTempletTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeControlEx);
            this.Controls.Add(this.tvSearch);
            this.DoubleBuffered = true;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTQueryTempletTree";
            modelDefine1.Name = "ModelNQueryTempletTree";
            modelDefine1.Provider = this.providerTempletTree;
            modelDefine1.ProviderType = "UI.CS.Query.TempletTree.QueryTempletTree.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Lazy;
            this.Models.Add(modelDefine1);
            this.Name = "QueryTempletTree";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(243, 525);
            this.ResumeLayout(false);

        }

        #endregion
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerTempletTree;
        private CaltaFen.Library.UIClient.TreeControlEx.TreeControlEx treeControlEx;
        private System.Windows.Forms.ImageList imglTreeNode;
        private System.Windows.Forms.TreeView tvSearch;
    }
}
