/*
 * Loads a TreeView lazily through caller-supplied callbacks: roots come from OnGetAllRoots, and a
 * node's children come from OnGetChildNodes just before it expands. A node whose TreeNodeDataItem
 * reports children gets a placeholder child so it shows an expand sign, and BeforeExpand swaps
 * that placeholder for the first batch. When batching is on, a full batch ends with a "more" node
 * whose MoreInfo holds the parent key and the next start index; LoadMore replaces that node with
 * the next batch. Every named node added is indexed by Name in EntityTreeNodes, which path
 * expansion and search both read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.TreeControlEx
{
    /// <summary>
    /// 树的加载逻辑：通过 OnGetAllRoots、OnGetChildNodes 按需加载节点，节点展开时才取下级；
    /// 按批加载时（GenerateSize 或 Load10/LoadBy10 的 10 个）在末尾放一个“更多...”节点，双击
    /// 取下一批。已加载的节点按主键（TreeNode.Name）记在 EntityTreeNodes 中。
    /// </summary>
    public class TreeControlBase
    {
        /// <summary>
        /// 节点的加载方式
        /// </summary>
        public enum LoadType
        {
            /// <summary>
            /// 一次加载全部下级（或按 GenerateSize 分批）
            /// </summary>
            Default,

            /// <summary>
            /// 按单位版本加载，方式同 Default
            /// </summary>
            CompVersion,

            /// <summary>
            /// 每次加载 10 个
            /// </summary>
            Load10,

            /// <summary>
            /// 每次加载 10 个
            /// </summary>
            LoadBy10
        }

        /// <summary>
        /// 可展开但还未加载下级的节点下放的占位节点的名称
        /// </summary>
        internal const string DummyNodeName = "__dummy__";

        /// <summary>
        /// “更多...”节点的名称
        /// </summary>
        internal const string MoreNodeName = "__more__";

        /// <summary>
        /// This is the tree being driven; the TreeViewControl setter hooks its BeforeExpand event.
        /// </summary>
        private TreeView _treeView;

        public TreeControlBase()
        {
            EntityTreeNodes = new Dictionary<string, TreeNode>();
            SearchResultColor = Color.Yellow;
            DefaultPathString = string.Empty;
        }

        /// <summary>
        /// 所控制的 TreeView
        /// </summary>
        [Browsable(false)]
        public TreeView TreeViewControl
        {
            get { return _treeView; }
            set
            {
                // The handler moves from the old tree to the new one, so one instance never loads
                // into two trees. Setting null just unhooks it.
                if (_treeView != null)
                {
                    _treeView.BeforeExpand -= TreeView_BeforeExpand;
                }
                _treeView = value;
                if (_treeView != null)
                {
                    _treeView.BeforeExpand += TreeView_BeforeExpand;
                }
            }
        }

        public LoadType CurrentLoadType { get; set; }

        /// <summary>
        /// 每批加载的节点数，0 为全部
        /// </summary>
        public int GenerateSize { get; set; }

        public DelegateOnGetAllRoots OnGetAllRoots { get; set; }

        public DelegateOnGetChildNodes OnGetChildNodes { get; set; }

        public DelegateOnGetExpandNodes OnGetExpandNodes { get; set; }

        public DelegateOnGetFilterNodePath OnGetFilterNodePath { get; set; }

        public DelegateOnFilterTreeNodes OnFilterTreeNodes { get; set; }

        /// <summary>
        /// 已加载的节点，按主键
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, TreeNode> EntityTreeNodes
        {
            // a designer sets it to null (QueryTempletTree, FormSelector, FormulaForm): a new one is made when read
            get { return _entityTreeNodes ?? (_entityTreeNodes = new Dictionary<string, TreeNode>()); }
            set { _entityTreeNodes = value; }
        }

        private Dictionary<string, TreeNode> _entityTreeNodes;

        /// <summary>
        /// 加载后要展开并选中的节点的主键路径，以“/”分隔
        /// </summary>
        public string DefaultPathString { get; set; }

        /// <summary>
        /// 根节点是否只有一个并在加载后展开
        /// </summary>
        public bool HasRoot { get; set; }

        /// <summary>
        /// 回调一次返回全部下级，不再分批
        /// </summary>
        public bool IsLoadedAllNodes { get; set; }

        /// <summary>
        /// 展开到节点时按其主键路径逐层展开（OnGetFilterNodePath），否则用 OnGetExpandNodes
        /// </summary>
        public bool IsExpandByNodePath { get; set; }

        /// <summary>
        /// 为 true 时加入已存在主键的节点不再记入 EntityTreeNodes（重复主键不报错）
        /// </summary>
        public bool DicUnEnabled { get; set; }

        public bool IsLoadFromEntitySelect { get; set; }

        /// <summary>
        /// 是否处于检索结果中
        /// </summary>
        public bool IsSearched { get; set; }

        /// <summary>
        /// 当前检索到的节点
        /// </summary>
        public TreeNode CurrentSearchNode { get; set; }

        /// <summary>
        /// 检索到的节点的背景色
        /// </summary>
        public Color SearchResultColor { get; set; }

        /// <summary>
        /// 上次检索的文本
        /// </summary>
        public string[] SearchTexts { get; set; }

        /// <summary>
        /// 节点文字前加上节点的主键（代码），用于显示单位代码
        /// </summary>
        public bool ShowCode { get; set; }

        private int BatchSize
        {
            get
            {
                // IsLoadedAllNodes wins over everything else, and 0 means no batching. Load10 and
                // LoadBy10 force 10 whatever GenerateSize says. For the other types, GenerateSize
                // 25 gives 25, and 0 or a negative value gives 0.
                if (IsLoadedAllNodes)
                {
                    return 0;
                }
                if (CurrentLoadType == LoadType.Load10 || CurrentLoadType == LoadType.LoadBy10)
                {
                    return 10;
                }
                return GenerateSize > 0 ? GenerateSize : 0;
            }
        }

        /// <summary>
        /// 清空树并加载根节点；有默认路径时展开到它
        /// </summary>
        public void LoadRoots()
        {
            if (_treeView == null)
            {
                return;
            }
            _treeView.BeginUpdate();
            try
            {
                // The index is cleared together with the nodes so no key points at a removed node.
                // A null parent key at index 0 means the first batch of roots.
                _treeView.Nodes.Clear();
                EntityTreeNodes.Clear();
                AddBatch(_treeView.Nodes, null, 0);
                // Expanding the single root fires BeforeExpand, which loads its first batch of
                // children.
                if (HasRoot && _treeView.Nodes.Count > 0)
                {
                    _treeView.Nodes[0].Expand();
                }
            }
            finally
            {
                _treeView.EndUpdate();
            }
            if (!string.IsNullOrEmpty(DefaultPathString))
            {
                // The default path is applied after EndUpdate. Both '/' and '\\' separate keys and
                // empty segments are dropped, so "/A//B" gives A, B.
                string[] keys = DefaultPathString.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                if (keys.Length > 0)
                {
                    ExpandPath(keys);
                }
            }
        }

        /// <summary>
        /// 加载 parentKey 的一批下级（parentKey 为空时为根），加到 nodes 中；满一批时再放“更多...”
        /// </summary>
        private void AddBatch(TreeNodeCollection nodes, string parentKey, int index)
        {
            int batch = BatchSize;
            // A null parentKey means the root level. A missing callback or a null result adds
            // nothing, not even a more node.
            List<TreeNode> loaded = parentKey == null
                ? (OnGetAllRoots == null ? null : OnGetAllRoots(batch, index))
                : (OnGetChildNodes == null ? null : OnGetChildNodes(parentKey, batch, index));
            if (loaded == null)
            {
                return;
            }
            foreach (TreeNode node in loaded)
            {
                AddNode(nodes, node);
            }
            // A full batch may have more behind it, so a more node records where the next batch
            // starts: a batch of 10 fetched at index 20 that returns 10 nodes stores index 30. A
            // shorter batch ends the level, and no batch size means no more node.
            if (batch > 0 && loaded.Count >= batch)
            {
                nodes.Add(new TreeNode("更多...") { Name = MoreNodeName, Tag = new MoreInfo(parentKey, index + loaded.Count), ForeColor = Color.Gray });
            }
        }

        private void AddNode(TreeNodeCollection nodes, TreeNode node)
        {
            nodes.Add(node);
            // A node with an empty Name is shown but never indexed, so search without a callback
            // and ExpandByNodePath cannot reach it.
            if (!string.IsNullOrEmpty(node.Name))
            {
                // The first node with a key is indexed. A later node with the same key replaces
                // it, unless DicUnEnabled is set, in which case the first one stays.
                if (!EntityTreeNodes.ContainsKey(node.Name))
                {
                    EntityTreeNodes.Add(node.Name, node);
                }
                else if (!DicUnEnabled)
                {
                    EntityTreeNodes[node.Name] = node;
                }
            }
            TreeNodeDataItem item = node.Tag as TreeNodeDataItem;
            // The StartsWith check prevents a second prefix when the text already begins with the
            // code; for example, code 001 and text Head office becomes "001 Head office".
            if (ShowCode && item != null && !string.IsNullOrEmpty(item.EntityKeyData) && !node.Text.StartsWith(item.EntityKeyData))
            {
                node.Text = item.EntityKeyData + " " + node.Text;
            }
            // The placeholder is added only when the node has no children yet and its data item
            // counts some; nodes that arrive with children are shown as given.
            if (node.Nodes.Count == 0 && item != null && item.NodesCount > 0)
            {
                node.Nodes.Add(new TreeNode { Name = DummyNodeName });
            }
        }

        private void TreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            LoadChildren(e.Node);
        }

        /// <summary>
        /// 节点还只有占位节点时加载它的下级
        /// </summary>
        public void LoadChildren(TreeNode node)
        {
            // Loading happens only while the placeholder is the sole child, so repeated expands,
            // and ExpandPath calling this on every level, do nothing once a node is loaded.
            if (node.Nodes.Count != 1 || node.Nodes[0].Name != DummyNodeName)
            {
                return;
            }
            _treeView.BeginUpdate();
            try
            {
                // The placeholder is removed before the real children arrive. The node's Name is
                // the parent key passed to OnGetChildNodes.
                node.Nodes.Clear();
                AddBatch(node.Nodes, node.Name, 0);
            }
            finally
            {
                _treeView.EndUpdate();
            }
        }

        /// <summary>
        /// 若 node 是“更多...”节点，就把它换成下一批节点，返回 true
        /// </summary>
        public bool LoadMore(TreeNode node)
        {
            MoreInfo more = node == null ? null : node.Tag as MoreInfo;
            if (more == null)
            {
                return false;
            }
            // The next batch must go into the same collection the more node sat in, which is the
            // tree's root collection for a top-level more node.
            TreeNodeCollection nodes = node.Parent == null ? _treeView.Nodes : node.Parent.Nodes;
            _treeView.BeginUpdate();
            try
            {
                // Removing the node first lets the next batch's own more node, if any, end up
                // last.
                node.Remove();
                AddBatch(nodes, more.ParentKey, more.Index);
            }
            finally
            {
                _treeView.EndUpdate();
            }
            return true;
        }

        /// <summary>
        /// 展开到主键为 key 的节点并选中它
        /// </summary>
        public void ExpandByKey(string key)
        {
            ExpandByNodePath(key);
        }

        /// <summary>
        /// 展开到主键为 key 的节点并选中它：已加载的直接选中，否则按其主键路径逐层加载展开
        /// </summary>
        public void ExpandByNodePath(string key)
        {
            if (_treeView == null || string.IsNullOrEmpty(key))
            {
                return;
            }
            TreeNode node;
            // An indexed node is used only while it still belongs to this TreeView; otherwise the
            // path is looked up and rebuilt level by level.
            if (EntityTreeNodes.TryGetValue(key, out node) && node.TreeView == _treeView)
            {
                SelectNode(node);
                return;
            }
            List<string> path = null;
            // ExpandPath walks down from the root collection, so the ancestor keys from either
            // callback must start at a root and leave out key itself, which is appended below.
            if (IsExpandByNodePath || OnGetExpandNodes == null)
            {
                if (OnGetFilterNodePath != null)
                {
                    string[] parents = OnGetFilterNodePath(key);
                    if (parents != null)
                    {
                        path = new List<string>(parents);
                    }
                }
            }
            else
            {
                OnGetExpandNodes(key, out path);
            }
            if (path == null)
            {
                return;
            }
            // For example, ancestors A, B and key C give the path A, B, C.
            path.Add(key);
            ExpandPath(path.ToArray());
        }

        /// <summary>
        /// 按主键路径逐层展开（必要时加载“更多...”），选中能到达的最深一层
        /// </summary>
        private void ExpandPath(string[] keys)
        {
            TreeNodeCollection nodes = _treeView.Nodes;
            TreeNode found = null;
            foreach (string key in keys)
            {
                // A key missing at some level stops the walk, and the deepest node reached is
                // selected. If the first key is missing, nothing is selected.
                TreeNode next = FindInLevel(nodes, key);
                if (next == null)
                {
                    break;
                }
                found = next;
                LoadChildren(found);
                // Intermediate nodes expand only if loading gave them children; the last node is
                // selected but not expanded.
                if (found.Nodes.Count > 0 && key != keys[keys.Length - 1])
                {
                    found.Expand();
                }
                nodes = found.Nodes;
            }
            if (found != null)
            {
                SelectNode(found);
            }
        }

        /// <summary>
        /// Scans one level and, while key is absent, pulls one more batch through that level's more
        /// node. With batches of 10, the 36th child costs three extra loads before it is found.
        /// </summary>
        private TreeNode FindInLevel(TreeNodeCollection nodes, string key)
        {
            while (true)
            {
                TreeNode more = null;
                foreach (TreeNode node in nodes)
                {
                    if (node.Name == key)
                    {
                        return node;
                    }
                    if (node.Name == MoreNodeName)
                    {
                        more = node;
                    }
                }
                if (more == null || !LoadMore(more))
                {
                    return null;
                }
            }
        }

        private void SelectNode(TreeNode node)
        {
            node.EnsureVisible();
            _treeView.SelectedNode = node;
        }

        /// <summary>
        /// 按 filter 检索节点，并把找到的节点以 SearchResultColor 标出
        /// </summary>
        public List<TreeNode> Search(string filter)
        {
            // The previous search's colour is cleared first, even when the new filter is empty.
            ClearSearchColor();
            List<TreeNode> result = new List<TreeNode>();
            if (string.IsNullOrEmpty(filter))
            {
                IsSearched = false;
                return result;
            }
            // The space-separated words are kept for Matches; a filter callback receives the whole
            // string instead.
            SearchTexts = filter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (OnFilterTreeNodes != null)
            {
                List<TreeNode> nodes = OnFilterTreeNodes(filter);
                if (nodes != null)
                {
                    result.AddRange(nodes);
                }
            }
            else
            {
                // Without a callback only indexed, already loaded nodes are searched, so unloaded
                // children never match.
                foreach (TreeNode node in EntityTreeNodes.Values)
                {
                    if (Matches(node.Text))
                    {
                        result.Add(node);
                    }
                }
            }
            foreach (TreeNode node in result)
            {
                TreeNode shown;
                // A hit may be a node object that is not in the tree, so the colour goes to the
                // indexed node with the same key, if that key has been loaded.
                if (!string.IsNullOrEmpty(node.Name) && EntityTreeNodes.TryGetValue(node.Name, out shown))
                {
                    shown.BackColor = SearchResultColor;
                }
            }
            IsSearched = true;
            // The first hit becomes the current search node, or null when there are no hits.
            CurrentSearchNode = result.Count > 0 ? result[0] : null;
            return result;
        }

        /// <summary>
        /// Every stored word must occur in the text, case-insensitively and in any order: "north
        /// store" matches "Store North 12" but not "North 12".
        /// </summary>
        private bool Matches(string text)
        {
            if (text == null || SearchTexts == null)
            {
                return false;
            }
            foreach (string part in SearchTexts)
            {
                if (text.IndexOf(part, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 去掉检索结果的着色
        /// </summary>
        public void ClearSearchColor()
        {
            foreach (TreeNode node in EntityTreeNodes.Values)
            {
                // Only nodes painted in SearchResultColor are reset, so other back colours stay.
                if (node.BackColor == SearchResultColor)
                {
                    node.BackColor = Color.Empty;
                }
            }
        }

        /// <summary>
        /// “更多...”节点所记的上级主键与下一批的起始位置
        /// </summary>
        private class MoreInfo
        {
            public MoreInfo(string parentKey, int index)
            {
                ParentKey = parentKey;
                Index = index;
            }

            public string ParentKey { get; private set; }

            public int Index { get; private set; }
        }
    }
}
