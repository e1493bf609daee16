/*
 * Shows query templates as a lazily loaded tree, with a second view for search results. Init wires
 * the tree control's root and child callbacks to GetAllQueryRoots and GetQueryChildNodes; each one
 * sets the bound properties, runs a model action and turns ChildNodes into TreeNodes through
 * SetNodesToList, which also records every loaded item in GroupNodes or DefineNodes.
 * SearchModalByName matches those recorded items by key, caption or initials, rebuilds their
 * hierarchy in tvSearch with BuildTree, and switches which of the two views is visible. Selection
 * and double-click events from both views are re-raised through this control's own events, with
 * groups and the root node held back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.CommonControl;
using System.Linq;
using EntityTreeControl = CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase;

namespace CaltaFen.ROL.Client.Query.TempletTree
{
    public partial class QueryTempletTree : CaltaFen.ROL.UI.Window.UIControl
    {
        #region 常量定义
        /// <summary>
        /// Serves both as an image key, registered on imglTreeNode by the designer, and as the
        /// EntityCss value that marks an item as a group.
        /// </summary>
        private const string Const_TempletGroup = "TempletGroup";
        private const string Const_TempletDefine = "TempletDefine";
        #endregion

        #region 属性定义

        /// <summary>
        /// 获取或设置当前节点名称
        /// </summary>
        public string CurrentNode { get; set; }

        /// <summary>
        /// 获取或设置当前节点的子节点列表数据
        /// </summary>
        public List<CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem> ChildNodes { get; set; }

        /// <summary>
        /// 功能类型：查询设置为1，统计本表为2，统计跨表为4
        /// </summary>
        public int FunType { get; set; }

        /// <summary>
        ///IsGroupTree
        /// </summary>
        public bool IsGroupTree { get; set; }

        /// <summary>
        /// When true, SetNodesToList skips items whose EntityKeyData is in FilterTreeNodes, so
        /// FilterTreeNodes must be non-null whenever this flag is set.
        /// </summary>
        public bool IsIncompleteTree;

        public List<string> FilterTreeNodes;

        /// <summary>
        /// 保存所有的分组节点
        /// </summary>
        private Dictionary<string, CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem> GroupNodes;
        /// <summary>
        /// 保存所以的模板节点
        /// </summary>
        private Dictionary<string, CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem> DefineNodes;
        /// <summary>
        /// Filled by CheckNode during a search and cleared at the start of the next one; it holds
        /// no duplicates because CheckNode tests Contains before adding.
        /// </summary>
        public List<TreeNodeDataItem> SearchResult { get; set; }
        /// <summary>
        /// Remembers the last search text, so that repeating the same text while the result view is
        /// showing switches back to the full tree.
        /// </summary>
        public string SearchString { get; set; }
        /// <summary>
        /// 获取当前的节点ID
        /// </summary>
        public string CurrentNodeText
        {
            get
            {
                // Exactly one of the two views is visible at a time, so the hidden tree control
                // means the search view is active. Either branch throws if that view has no
                // selected node.
                if (!treeControlEx.Visible)
                {
                    return tvSearch.SelectedNode.Text;
                }
                return treeControlEx.TreeView.SelectedNode.Text;
            }
        }
        /// <summary>
        /// 获取当前的节点
        /// </summary>
        public TreeNode CurrentNodeInfo
        {
            get
            {
                if (!treeControlEx.Visible)
                {
                    return tvSearch.SelectedNode;
                }
                return treeControlEx.TreeView.SelectedNode;
            }
        }
        /// <summary>
        /// 得到树的控件
        /// </summary>
        public TreeView QueryTreeView { get { return treeControlEx.TreeView; } }

        /// <summary>
        /// Exposes the underlying tree logic object, whose load type and options the constructor
        /// and Init adjust.
        /// </summary>
        public EntityTreeControl QueryTreeControl { get { return treeControlEx.TreeControlBase; } }


        /// <summary>
        /// Setting this directly does not show or hide tvSearch, so callers must keep the two views
        /// consistent themselves.
        /// </summary>
        public bool QueryTreeVisible { get { return treeControlEx.Visible; } set { treeControlEx.Visible = value; } }
        #endregion

        #region 初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public QueryTempletTree()
        {
            this.InitializeComponent();
            this.treeControlEx.SetSearchPanel(false);
            this.treeControlEx.SetFilterResultPanel(false);
            // Replaces the load type assigned in InitializeComponent, so this value is the one in
            // effect after construction.
            this.treeControlEx.TreeControlBase.CurrentLoadType = CaltaFen.Library.UIClient.TreeControlEx.TreeControlBase.LoadType.LoadBy10;
            this.treeControlEx.TreeControlBase.TreeViewControl.ShowNodeToolTips = true;
            this.treeControlEx.HighLightSelection = true;
            this.treeControlEx.UseCustomForeColor = true;
            this.treeControlEx.UseCustomForeColor = true;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(bool isGroupTree, int funType)
        {
            //实例化
            if (GroupNodes == null)
            {
                // The dictionaries are created here and filled by SetNodesToList; they must exist
                // before any load callback runs, or SetNodesToList fails on a null dictionary.
                GroupNodes = new Dictionary<string,TreeNodeDataItem>();
            }
            if (DefineNodes == null)
            {
                DefineNodes = new Dictionary<string, CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem>();
            }

            // Clearing makes a repeated Init start the search index from scratch, so results from
            // an earlier load cannot show up in later searches.
            GroupNodes.Clear();
            DefineNodes.Clear();
            this.IsGroupTree = isGroupTree;
            if (IsGroupTree)
            {
                // HasRoot is only ever switched on here; a later Init with isGroupTree false
                // leaves an earlier true value in place.
                this.treeControlEx.TreeControlBase.HasRoot = true;
            }

            this.FunType = funType;
            this.treeControlEx.TreeControlBase.DicUnEnabled = true;


            // The callbacks are assigned before treeControlEx.Init below, so the first load
            // already goes through this control's model actions.
            this.treeControlEx.OnGetAllRoots = GetAllQueryRoots;
            this.treeControlEx.OnGetChildNodes = GetQueryChildNodes;
            this.treeControlEx.TreeControlBase.IsLoadedAllNodes = true;
            this.treeControlEx.TreeView.ImageList = this.imglTreeNode;
            this.treeControlEx.TreeControlBase.IsExpandByNodePath = true;

            // The busy indicator is closed in the finally block, so it is also closed when loading
            // fails and the method returns early.
            CommonControl.ShowGIFProc.Start("", "正在加载模板数据，请稍候");
            try
            {
                treeControlEx.Init();
            }
            catch (Exception ex)
            {
                // After a load failure the method returns without rethrowing, leaving the tree
                // empty or partly filled; the finally block still reactivates the parent form.
                CommonMsgDlg.MsgDlg("加载模板数据失败，请重新尝试。");
                return;
            }
            finally
            {
                if (this.ParentForm != null)
                {
                    ParentForm.Activate();
                }
                ShowGIFProc.End();
            }

        }

        /// <summary>
        /// 查找完成后委托
        /// </summary>
        public delegate void SearchEndEventHandler();
        /// <summary>
        /// 查找完成后委托
        /// </summary>
        public event SearchEndEventHandler SearchEndEvent;

        /// <summary>
        /// Matches SearchModalByName's signature so the call can be posted back to the UI thread.
        /// </summary>
        public delegate void SearchEventHandler(object searchStr);

        /// <summary>
        /// 按编号、名称或拼音首字母检索模板
        /// </summary>
        public void SearchModalByName(object searchString)
        {

            // A call from another thread is re-posted asynchronously and returns at once, so
            // SearchEndEvent is raised later on the UI thread, not before this call returns.
            if (this.InvokeRequired)
            {
                SearchEventHandler d = new SearchEventHandler(SearchModalByName);

                this.BeginInvoke(d, searchString);
                return;
            }
            //如果查询字符串为空，还原为查询前的树
            if (string.IsNullOrEmpty(searchString.ToString()) ||
                (!string.IsNullOrEmpty(searchString.ToString()) && searchString.Equals(this.SearchString) && tvSearch.Visible))
            {
                // Restore branch: taken for empty text, or for the same text again while results
                // are showing. For example, searching "ab" twice in a row shows the results and
                // then returns to the full tree.
                this.tvSearch.Visible = false;
                this.treeControlEx.Dock = DockStyle.Fill;
                this.treeControlEx.Visible = true;
                this.SearchString = searchString.ToString();
            }
            else
            {
                // Only items that SetNodesToList has recorded since the last Init are searched, so
                // nodes the tree has not loaded yet cannot match.
                if (this.SearchResult == null)
                {
                    this.SearchResult = new List<TreeNodeDataItem>();
                }
                this.SearchResult.Clear();
                if (this.GroupNodes.Count > 0)
                {
                    foreach (KeyValuePair<string, TreeNodeDataItem> node in this.GroupNodes)
                    {
                        this.CheckNode(node, searchString);
                    }
                }
                if (this.DefineNodes.Count > 0)
                {
                    foreach (KeyValuePair<string, TreeNodeDataItem> node in this.DefineNodes)
                    {
                        this.CheckNode(node, searchString);
                    }
                }
                this.tvSearch.BeginUpdate();
                try
                {
                    this.tvSearch.Nodes.Clear();
                    // An empty result still switches to the search view, so the user sees an empty
                    // list behind the message box.
                    if (this.SearchResult.Count > 0)
                    {
                        List<TreeNode> nodesList = BuildTree(this.SearchResult);
                        this.tvSearch.ImageList = this.imglTreeNode;
                        for (int i = 0; i < nodesList.Count; i++)
                        {
                            TreeNode tn = nodesList.ElementAt(i);
                            tvSearch.Nodes.Add(tn);
                        }
                    }
                    else
                    {
                        CommonMsgDlg.MsgDlg("没有检索结果，请重新输入检索条件。");
                    }
                    this.SearchString = searchString.ToString();
                    this.tvSearch.Visible = true;
                    this.tvSearch.Dock = DockStyle.Fill;
                    this.treeControlEx.Visible = false;
                }
                finally
                {
                    this.tvSearch.EndUpdate();
                }
            }
            if (SearchEndEvent != null)
                SearchEndEvent();
        }
        /// <summary>
        /// 将数据转为TreeView
        /// </summary>
        /// <param name="treeNodeDataItems">数据项</param>
        /// <returns>完成结点信息的列表</returns>
        private List<TreeNode> BuildTree(List<TreeNodeDataItem> treeNodeDataItems)
        {
            // TreeViewNodes stays index-aligned with treeNodeDataItems, which lets the second loop
            // pair each item with its node by position.
            List<TreeNode> TreeViewNodes = new List<TreeNode>();
            List<TreeNode> resultNodes = new List<TreeNode>();

            Dictionary<string, TreeNode> treeNodes = new Dictionary<string, TreeNode>();
            foreach (TreeNodeDataItem tn in treeNodeDataItems)
            {
                TreeNode node = DataItem2TreeNode(tn);
                TreeViewNodes.Add(node);
                if (tn.NodesCount > 0 || tn.EntityCss.Equals(Const_TempletGroup))
                {
                    // Groups are keyed with the suffix "_g" and templates with "d", so a group and
                    // a template that share a key do not collide. Two items with the same key and
                    // kind would make Add throw.
                    treeNodes.Add(tn.EntityKeyData + "_g", node);
                }
                else
                {
                    treeNodes.Add(tn.EntityKeyData + "d", node);
                }
            }
            for (int i = 0; i < treeNodeDataItems.Count; i++)
            {
                TreeNode tnTemp = null;
                CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem tnItemTemp = treeNodeDataItems.ElementAt(i);
                // Walks the parent path from the nearest ancestor outward and stops at the first
                // one that is itself a group in the result set. For example, with path [A, B] and
                // only A found, the node is placed under A; with neither found, it becomes a
                // top-level node.
                for (int j = tnItemTemp.ParentsEntityKeyDataPath.Length - 1; j >= 0; j--)
                {
                    if (treeNodes.TryGetValue(tnItemTemp.ParentsEntityKeyDataPath[j] + "_g", out tnTemp))
                    {
                        break;
                    }
                }
                if (tnTemp == null)
                {
                    resultNodes.Add(TreeViewNodes[i]);
                }
                else
                {
                    tnTemp.Nodes.Add(TreeViewNodes[i]);
                }
            }
            //这个循环设置树提示
            for (int i = 0; i < TreeViewNodes.Count; i++)
            {
                TreeNode tnTemp = TreeViewNodes.ElementAt(i);
                // Tag always holds the data item, because DataItem2TreeNode sets it for every
                // node.
                CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem tnItemTemp = (CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)(tnTemp.Tag);
                if (tnItemTemp.NodesCount > 0 || tnItemTemp.EntityCss.Equals(Const_TempletGroup))
                {
                    tnTemp.ToolTipText = "分组{" + tnItemTemp.EntityKeyData + "," + tnItemTemp.RowCaption + "}";
                }
                else
                {
                    tnTemp.ToolTipText = "模板{" + tnItemTemp.EntityKeyData + "," + tnItemTemp.RowCaption + "}";
                }
            }
            // Only the top-level nodes are returned; the others are reachable as their children.
            return resultNodes;
        }

        /// <summary>
        /// Builds a display node for one search result; the node's Name is the item's key and its
        /// Tag is the item itself, which the selection handlers read back.
        /// </summary>
        private TreeNode DataItem2TreeNode(TreeNodeDataItem dataitem)
        {
            TreeNode child = new TreeNode();

            if (dataitem.NodesCount > 0 || dataitem.EntityCss.Equals(Const_TempletGroup))
            {
                child.ImageKey = child.SelectedImageKey = Const_TempletGroup;
            }
            else
            {
                child.ImageKey = child.SelectedImageKey = Const_TempletDefine;
            }
            child.Name = dataitem.EntityKeyData;
            // This assignment replaces the key chosen above, so the image shown follows EntityCss,
            // the same rule SetNodesToList uses for lazily loaded nodes.
            child.ImageKey = child.SelectedImageKey = dataitem.EntityCss;
            child.Text = dataitem.RowCaption;
            child.Tag = dataitem;
            return child;
        }
        /// <summary>
        /// 检查节点
        /// </summary>
        /// <param name="node">节点</param>
        /// <param name="searchString">检索条件</param>
        private void CheckNode(KeyValuePair<string, TreeNodeDataItem> node, object searchString)
        {
            // Case-insensitive substring match on the dictionary key, the caption, or the
            // caption's initials from GetChineseSpell. For example, "ab" matches a key of "XAbc".
            // Any one of the three is enough.
            if (node.Key.ToLower().Contains(searchString.ToString().ToLower()) || 
                node.Value.RowCaption.ToLower().Contains(searchString.ToString().ToLower()) || 
                QueryTempletTree.GetChineseSpell(node.Value.RowCaption).ToLower().Contains(searchString.ToString().ToLower()))
            {
                if (!this.SearchResult.Contains(node.Value))
                {
                    this.SearchResult.Add(node.Value);
                }
            }
        }
        #region 取汉字拼音首字母
        /// <summary>
        /// 获取字符串的拼音简称（static）
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        public static string GetChineseSpell(string strText)
        {
            // Builds the result one character at a time by passing each one to getSpell, so the
            // output has exactly one character per input character. Throws on a null string.
            int len = strText.Length;
            string myStr = "";
            for (int i = 0; i < len; i++)
            {
                myStr += getSpell(strText.Substring(i, 1));
            }
            return myStr;
        }

        /// <summary>
        /// 获取中文汉字的拼音首字母
        /// </summary>
        /// <param name="cnChar">中文汉字</param>
        /// <returns>参数cnChar如果是中文汉字的话，返回这个汉字的拼音的首字母，
        /// 否则原样返回字符</returns>
        public static string getSpell(string cnChar)
        {
            // Relies on the system's default code page: a character that encodes to a single byte
            // is returned unchanged, and a multi-byte character is looked up by its first two
            // bytes.
            byte[] arrCN = Encoding.Default.GetBytes(cnChar);
            if (arrCN.Length > 1)
            {
                int area = (short)arrCN[0];
                int pos = (short)arrCN[1];
                // Combines the first byte as the high part and the second as the low part; for
                // example, bytes 100 and 20 give 100*256+20 = 25620.
                int code = (area << 8) + pos;
                int[] areacode = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 
                    48119,48119,49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446,
                    52218, 52698, 52698, 52698, 52980, 53689, 54481 };
                // Finds the range that contains the code: range i runs from areacode[i] up to, but
                // not including, areacode[i+1], and the last range ends at 55290. A hit in range i
                // returns the letter 'A'+i, so a code in range 2 returns "C".
                for (int i = 0; i < 26; i++)
                {
                    int max = 55290;
                    if (i != 25) max = areacode[i + 1];
                    if (areacode[i] <= code && code < max)
                    {
                        return Encoding.Default.GetString(new byte[] { (byte)(65 + i) });
                    }
                }
                // A multi-byte character whose code falls outside every range is returned as "*".
                return "*";
            }
            else
                return cnChar;
        }
        #endregion 取汉字拼音首字母

        /// <summary>
        /// 获取所有根节点
        /// </summary>
        /// <returns>查询树根节点列表</returns>
        private List<TreeNode> GetAllQueryRoots(int generateSize, int index)
        {
            // Both loaders use ChildNodes as the exchange area with the model, so it is created on
            // first use and emptied before each action.
            if (this.ChildNodes == null)
            {
                this.ChildNodes = new List<CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem>();
            }
            this.ChildNodes.Clear();

            this.SetLoadTreeProperty(index, generateSize);
            // The action receives its parameters and returns its data through the provider
            // bindings declared in the designer; the result is read back from ChildNodes
            // immediately afterwards.
            this.Action("ModelNQueryTempletTree.GetAllQueryRoots");
            List<TreeNode> nodeslist = SetNodesToList();
            if (nodeslist != null)
            {
                return nodeslist;
            }
            else
            {
                // Null, not an empty list, is returned when the action produced no items, matching
                // what SetNodesToList returns.
                return null;
            }
        }

        /// <summary>
        /// 获取查询树子节点
        /// </summary>
        /// <param name="nodeName">父节点名称</param>
        /// <returns>子节点列表</returns>
        private List<TreeNode> GetQueryChildNodes(string nodeName, int generateSize, int index)
        {
            if (this.ChildNodes == null)
            {
                this.ChildNodes = new List<CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem>();
            }
            this.ChildNodes.Clear();

            // CurrentNode is one of the bound properties, so it must be set before Action, which
            // uses it to find the parent's children.
            this.CurrentNode = nodeName;
            this.SetLoadTreeProperty(index, generateSize);
            this.Action("ModelNQueryTempletTree.GetQueryChildNodes");
            List<TreeNode> nodeslist = SetNodesToList();
            if (nodeslist != null)
            {
                return nodeslist;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 设置加载树的相关属性
        /// </summary>
        /// <param name="index"></param>
        /// <param name="generateSize"></param>
        private void SetLoadTreeProperty(int index, int generateSize)
        {
            // index and generateSize are not used here; the only effect is to empty ChildNodes
            // before the model action.
            if (this.ChildNodes != null)
            {
                this.ChildNodes.Clear();
            }
        }

        /// <summary>
        /// 将List<TreeNodeDataItem>转化为List<TreeNode>
        /// </summary>
        private List<TreeNode> SetNodesToList()
        {
            List<TreeNode> nodesList = new List<TreeNode>();

            // An empty or missing ChildNodes gives null, but a list whose items are all filtered
            // out gives an empty list.
            if (this.ChildNodes != null && this.ChildNodes.Count != 0)
            {
                foreach (CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem node in this.ChildNodes)
                {
                    if (IsIncompleteTree && FilterTreeNodes.Contains(node.EntityKeyData))
                        continue;
                    // The model's item type is converted to the tree control's type, which is the
                    // type used as Tag and as the value type of the search dictionaries.
                    CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem valueNode = Converter.TreeNodeDataItemConvertToControl(node);
                    TreeNode child = new TreeNode();
                    child.Name = valueNode.EntityKeyData;
                    child.ImageKey = child.SelectedImageKey = valueNode.EntityCss;
                    child.Text = valueNode.RowCaption;
                    child.Tag = valueNode;


                    // An item counts as a group if it has children or if its EntityCss names it a
                    // group; the same rule is applied in BuildTree and in the selection handlers.
                    if (valueNode.NodesCount > 0 || valueNode.EntityCss.Equals(Const_TempletGroup))
                    {
                        // The first item seen for a key is kept, so loading the same node again
                        // does not replace or duplicate its search entry.
                        if (!GroupNodes.ContainsKey(valueNode.EntityKeyData))
                        {
                            GroupNodes.Add(valueNode.EntityKeyData, valueNode);
                        }
                        child.ToolTipText = "分组{" + valueNode.EntityKeyData + "," + valueNode.RowCaption + "}";
                    }
                    else
                    {
                        if (!DefineNodes.ContainsKey(valueNode.EntityKeyData))
                        {
                            DefineNodes.Add(valueNode.EntityKeyData, valueNode);
                        }
                        child.ToolTipText = "模板{" + valueNode.EntityKeyData + "," + valueNode.RowCaption + "}";
                    }
                    nodesList.Add(child);
                }
                return nodesList;
            }
            else
            {
                return null;
            }
        }

        private void treeControlEx_TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // The synthetic root node is identified by both its Name and its Text; selecting it
            // expands it and raises nothing.
            if (e.Node.Name.Equals("Root") && e.Node.Text.Equals("根节点"))
            {
                e.Node.Expand();
                return;
            }
            // The data item is converted back to the model's type only to read EntityCss; the
            // NodesCount check below reads the raw Tag.
            CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem dataItem =
                Converter.ControlConvertToTreeNodeDataItem((CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)e.Node.Tag);
            // Groups are not forwarded to the host. The NodesCount check also stops items that
            // were loaded as groups because they have children, even though their EntityCss is not
            // the group name.
            if (!dataItem.EntityCss.Equals(Const_TempletGroup))
            {
                if (((CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)e.Node.Tag).NodesCount > 0)
                {
                    return;
                }
                if (this.QueryTreeNodeAfterSelect != null)
                {
                    QueryTreeNodeAfterSelect(sender, e);
                }
            }
        }

        /// <summary>
        /// Raised only for template nodes, never for groups or the root, from either the tree view
        /// or the search view.
        /// </summary>
        public delegate void DelegateOnQueryTreeNodeAfterSelect(object sender, TreeViewEventArgs e);
        public event DelegateOnQueryTreeNodeAfterSelect QueryTreeNodeAfterSelect;

        /// <summary>
        /// Passes only the node, without the sender, so handlers cannot tell which view was
        /// double-clicked.
        /// </summary>
        public delegate void DelegateOnQueryTreeNodeMouseDoubleClick(TreeNode e);
        public event DelegateOnQueryTreeNodeMouseDoubleClick QueryTreeNodeMouseDoubleClick;

        public delegate void DelegateOnQueryTreeNodeBeforeSelect(object sender, TreeViewCancelEventArgs e);
        public event DelegateOnQueryTreeNodeBeforeSelect QueryTreeNodeBeforeSelect;

        /// <summary>
        /// Double-clicks are forwarded for every node, groups and the root included, unlike
        /// selection.
        /// </summary>
        private void treeControlEx_TreeViewNodeMouseDoubleClick(TreeNode e)
        {
            if (QueryTreeNodeMouseDoubleClick != null)
            {
                QueryTreeNodeMouseDoubleClick(e);

            }
        }

        /// <summary>
        /// Handlers can cancel the selection through e, because the same arguments object is passed
        /// on.
        /// </summary>
        private void treeControlEx_TreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (QueryTreeNodeBeforeSelect != null)
            {
                QueryTreeNodeBeforeSelect(sender, e);
            }
        }

        /// <summary>
        /// Mirrors treeControlEx_TreeViewAfterSelect so that selecting in the search view behaves
        /// the same as selecting in the tree.
        /// </summary>
        private void tvSearch_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Name.Equals("Root") && e.Node.Text.Equals("根节点"))
            {
                e.Node.Expand();
                return;
            }
            CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem dataItem =
                Converter.ControlConvertToTreeNodeDataItem((CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)e.Node.Tag);
            if (!dataItem.EntityCss.Equals(Const_TempletGroup))
            {
                if (((CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem)e.Node.Tag).NodesCount > 0)
                {
                    return;
                }
                if (this.QueryTreeNodeAfterSelect != null)
                {
                    QueryTreeNodeAfterSelect(sender, e);
                }
            }
        }

        private void tvSearch_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (QueryTreeNodeBeforeSelect != null)
            {
                QueryTreeNodeBeforeSelect(sender, e);
            }
        }

        /// <summary>
        /// Forwards only e.Node, to match the single-argument event that the tree control's
        /// double-click also raises.
        /// </summary>
        private void tvSearch_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (QueryTreeNodeMouseDoubleClick != null)
            {
                QueryTreeNodeMouseDoubleClick(e.Node);
            }
        }
        #endregion
    }
}
