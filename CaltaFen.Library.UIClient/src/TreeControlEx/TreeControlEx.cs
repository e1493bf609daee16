/*
 * Wraps a TreeView with a search bar above and a hidden result list below, and hands all loading
 * to a TreeControlBase bound to that tree. A search runs TreeControlBase.Search and lists each
 * hit's text. Picking a list entry selects that node, loading and expanding along its key path
 * when it is not in the tree yet. The callback properties forward to the current TreeControlBase,
 * and tree events are re-raised with this control as the sender. Double-clicking a more node loads
 * the next batch instead of raising the double-click event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CaltaFen.Library.UIClient.TreeControlEx
{
    /// <summary>
    /// 带检索的树控件：上方检索栏，中间树（由 TreeControlBase 按需加载），下方检索结果列表。
    /// 检索结果中选一项即展开到该节点并选中它。双击节点时发生 TreeViewNodeMouseDoubleClick；
    /// 双击“更多...”节点加载下一批。
    /// </summary>
    public class TreeControlEx : UserControl
    {
        private readonly TreeView _treeView;
        private readonly Panel _pnlSearch;
        private readonly TextBox _txtSearch;
        private readonly ListBox _lstFilter;
        private TreeControlBase _treeControlBase;
        /// <summary>
        /// Holds the hits of the last search; list entries map to it by index, so both are refilled
        /// together.
        /// </summary>
        private List<TreeNode> _filterResult = new List<TreeNode>();
        private bool _useCustomForeColor;

        public TreeControlEx()
        {
            _treeView = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            _pnlSearch = new Panel { Dock = DockStyle.Top, Height = 26, Padding = new Padding(1) };
            Button btnSearch = new Button { Text = "查找", Dock = DockStyle.Right, Width = 50 };
            _txtSearch = new TextBox { Dock = DockStyle.Fill };
            _pnlSearch.Controls.Add(_txtSearch);
            _pnlSearch.Controls.Add(btnSearch);
            // The result list starts hidden; SetFilterResultPanel shows it.
            _lstFilter = new ListBox { Dock = DockStyle.Bottom, Height = 120, IntegralHeight = false, Visible = false };

            // The fill-docked tree is added first, so the list and search panel, added later, are
            // docked first and the tree takes the rest.
            Controls.Add(_treeView);
            Controls.Add(_lstFilter);
            Controls.Add(_pnlSearch);

            btnSearch.Click += (s, e) => DoFilter(_txtSearch.Text.Trim());
            _txtSearch.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                {
                    DoFilter(_txtSearch.Text.Trim());
                    // Keeps the Enter key press from reaching the TextBox once it has started a
                    // search.
                    e.SuppressKeyPress = true;
                }
            };
            _lstFilter.SelectedIndexChanged += LstFilter_SelectedIndexChanged;
            _treeView.AfterSelect += TreeView_AfterSelect;
            _treeView.BeforeSelect += TreeView_BeforeSelect;
            _treeView.NodeMouseClick += TreeView_NodeMouseClick;
            _treeView.NodeMouseDoubleClick += TreeView_NodeMouseDoubleClick;
            _treeView.DrawNode += TreeView_DrawNode;

            FilterIndex = -1;
            IsShowReusltColor = true;
            LastFilterString = string.Empty;
            // Assigned through the property so the new instance is bound to _treeView.
            TreeControlBase = new TreeControlBase();
        }

        /// <summary>
        /// 树
        /// </summary>
        [Browsable(false)]
        public TreeView TreeView
        {
            get { return _treeView; }
        }

        /// <summary>
        /// 树的加载逻辑
        /// </summary>
        public TreeControlBase TreeControlBase
        {
            get { return _treeControlBase; }
            set
            {
                // The replaced instance is detached so it stops loading on expand, and null
                // becomes a fresh instance, so the property is never null. Callbacks set on the
                // old instance are not carried over.
                if (_treeControlBase != null && _treeControlBase != value)
                {
                    _treeControlBase.TreeViewControl = null;
                }
                _treeControlBase = value ?? new TreeControlBase();
                _treeControlBase.TreeViewControl = _treeView;
            }
        }

        public DelegateOnGetAllRoots OnGetAllRoots
        {
            get { return _treeControlBase.OnGetAllRoots; }
            set { _treeControlBase.OnGetAllRoots = value; }
        }

        public DelegateOnGetChildNodes OnGetChildNodes
        {
            get { return _treeControlBase.OnGetChildNodes; }
            set { _treeControlBase.OnGetChildNodes = value; }
        }

        public DelegateOnGetExpandNodes OnGetExpandNodes
        {
            get { return _treeControlBase.OnGetExpandNodes; }
            set { _treeControlBase.OnGetExpandNodes = value; }
        }

        public DelegateOnGetFilterNodePath OnGetFilterNodePath
        {
            get { return _treeControlBase.OnGetFilterNodePath; }
            set { _treeControlBase.OnGetFilterNodePath = value; }
        }

        public DelegateOnFilterTreeNodes OnFilterTreeNodes
        {
            get { return _treeControlBase.OnFilterTreeNodes; }
            set { _treeControlBase.OnFilterTreeNodes = value; }
        }

        /// <summary>
        /// 选中节点后发生
        /// </summary>
        public event DelegateOnTreeViewAfterSelect TreeViewAfterSelect;

        /// <summary>
        /// 选中节点前发生，可取消
        /// </summary>
        public event DelegateOnTreeViewBeforeSelect TreeViewBeforeSelect;

        /// <summary>
        /// 双击节点时发生（“更多...”节点除外）
        /// </summary>
        public event DelegateOnTreeViewNodeMouseDoubleClick TreeViewNodeMouseDoubleClick;

        /// <summary>
        /// 在节点上按下鼠标右键时发生
        /// </summary>
        public event TreeNodeMouseClickEventHandler OnTreeViewNodeRightMouseClick;

        /// <summary>
        /// 检索结果列表中选中项的位置，-1 为无
        /// </summary>
        public int FilterIndex { get; set; }

        /// <summary>
        /// 检索结果列表中当前选中项的位置，-1 为无
        /// </summary>
        public int FilterSelectedIndex
        {
            get { return _lstFilter.SelectedIndex; }
            set
            {
                // Values at or beyond the item count are ignored, and -1 clears the selection.
                if (value < _lstFilter.Items.Count)
                {
                    _lstFilter.SelectedIndex = value;
                }
            }
        }

        public SelectionMode FilterListSelectionMode
        {
            get { return _lstFilter.SelectionMode; }
            set { _lstFilter.SelectionMode = value; }
        }

        /// <summary>
        /// 检索结果列表的高度
        /// </summary>
        public int FilterResultHeight
        {
            get { return _lstFilter.Height; }
            set { _lstFilter.Height = value; }
        }

        /// <summary>
        /// 全部节点已加载，检索只在已加载的节点中进行
        /// </summary>
        public bool IsAllTreeViewLoaded { get; set; }

        /// <summary>
        /// 是否给检索到的节点着色
        /// </summary>
        public bool IsShowReusltColor { get; set; }

        /// <summary>
        /// 节点由使用者直接加入树，Init 不加载
        /// </summary>
        public bool IsStaticTree { get; set; }

        /// <summary>
        /// 是否为上报用的树
        /// </summary>
        public bool IsUploadTree { get; set; }

        /// <summary>
        /// 上次检索的文本
        /// </summary>
        public string LastFilterString { get; set; }

        /// <summary>
        /// 最近一次在节点上按下鼠标的次数
        /// </summary>
        public int MouseClicks { get; set; }

        /// <summary>
        /// 选中节点从根起的主键路径，以“/”分隔
        /// </summary>
        public string NodeFullPath { get; set; }

        /// <summary>
        /// 失去焦点时仍突出显示选中的节点
        /// </summary>
        public bool HighLightSelection
        {
            get { return !_treeView.HideSelection; }
            set { _treeView.HideSelection = !value; }
        }

        /// <summary>
        /// 按节点自己的 ForeColor 画节点文字（选中时也是）
        /// </summary>
        public bool UseCustomForeColor
        {
            get { return _useCustomForeColor; }
            set
            {
                _useCustomForeColor = value;
                // Owner drawing is switched on only when needed; otherwise TreeView_DrawNode is
                // not called.
                _treeView.DrawMode = value ? TreeViewDrawMode.OwnerDrawText : TreeViewDrawMode.Normal;
            }
        }

        /// <summary>
        /// 加载树
        /// </summary>
        public void Init()
        {
            _lstFilter.Items.Clear();
            _filterResult.Clear();
            // The list and cached hits are cleared even for a static tree, whose nodes the caller
            // adds directly.
            if (!IsStaticTree)
            {
                _treeControlBase.LoadRoots();
            }
        }

        /// <summary>
        /// 重新加载树，showCode 为 true 时节点文字前显示节点的代码
        /// </summary>
        public void Reload(bool showCode)
        {
            // ShowCode applies only as nodes are added, so the whole tree is reloaded.
            _treeControlBase.ShowCode = showCode;
            Init();
        }

        /// <summary>
        /// 显示或隐藏检索栏
        /// </summary>
        public void SetSearchPanel(bool visible)
        {
            _pnlSearch.Visible = visible;
        }

        /// <summary>
        /// 显示或隐藏检索结果列表
        /// </summary>
        public void SetFilterResultPanel(bool visible)
        {
            _lstFilter.Visible = visible;
        }

        private void DoFilter(string filter)
        {
            LastFilterString = filter;
            bool showColor = IsShowReusltColor;
            // When everything is loaded, the remote filter is switched off for this one search so
            // Search scans EntityTreeNodes instead. The finally block restores it even if Search
            // throws.
            DelegateOnFilterTreeNodes remote = _treeControlBase.OnFilterTreeNodes;
            if (IsAllTreeViewLoaded)
            {
                _treeControlBase.OnFilterTreeNodes = null;
            }
            try
            {
                _filterResult = _treeControlBase.Search(filter);
            }
            finally
            {
                _treeControlBase.OnFilterTreeNodes = remote;
            }
            // Search always colours its hits, so the colour is stripped again when colouring is
            // turned off.
            if (!showColor)
            {
                _treeControlBase.ClearSearchColor();
            }
            _lstFilter.BeginUpdate();
            try
            {
                _lstFilter.Items.Clear();
                foreach (TreeNode node in _filterResult)
                {
                    _lstFilter.Items.Add(node.Text);
                }
            }
            finally
            {
                _lstFilter.EndUpdate();
            }
            // An empty filter clears the list silently, while a non-empty filter with no hits
            // shows a message. Selecting index 0 fires SelectedIndexChanged, which jumps to the
            // first hit.
            if (_filterResult.Count == 0 && filter.Length > 0)
            {
                CommonControl.CommonMsgDlg.MsgDlg("没有找到符合条件的节点");
            }
            else if (_filterResult.Count > 0)
            {
                _lstFilter.SelectedIndex = 0;
            }
        }

        private void LstFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = _lstFilter.SelectedIndex;
            FilterIndex = index;
            // A cleared list (-1) or an index past the hits only records FilterIndex.
            if (index < 0 || index >= _filterResult.Count)
            {
                return;
            }
            TreeNode found = _filterResult[index];
            // A hit still in this tree is selected directly. A hit that is not in the tree, such
            // as one returned by OnFilterTreeNodes for an unloaded level, is reached by key
            // through ExpandByNodePath, which loads each level on the way.
            if (found.TreeView == _treeView)
            {
                found.EnsureVisible();
                _treeView.SelectedNode = found;
            }
            else
            {
                _treeControlBase.ExpandByNodePath(found.Name);
            }
            // Records the tree's actual selection, which is a shallower node when path expansion
            // stopped early.
            _treeControlBase.CurrentSearchNode = _treeView.SelectedNode;
        }

        private void TreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            MouseClicks = e.Clicks;
            if (e.Button == MouseButtons.Right && OnTreeViewNodeRightMouseClick != null)
            {
                OnTreeViewNodeRightMouseClick(this, e);
            }
        }

        private void TreeView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (TreeViewBeforeSelect != null)
            {
                TreeViewBeforeSelect(this, e);
            }
        }

        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            List<string> keys = new List<string>();
            // Walks up to the root collecting Names, so root A, child B and grandchild C give
            // "A/B/C". A node without a Name adds an empty segment.
            for (TreeNode node = e.Node; node != null; node = node.Parent)
            {
                keys.Insert(0, node.Name);
            }
            NodeFullPath = string.Join("/", keys.ToArray());
            if (TreeViewAfterSelect != null)
            {
                TreeViewAfterSelect(this, e);
            }
        }

        private void TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // LoadMore returns true only for a more node, which is used up here and never reaches
            // double-click handlers.
            if (_treeControlBase.LoadMore(e.Node))
            {
                return;
            }
            if (TreeViewNodeMouseDoubleClick != null)
            {
                TreeViewNodeMouseDoubleClick(e.Node);
            }
        }

        private void TreeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (!_useCustomForeColor)
            {
                e.DrawDefault = true;
                return;
            }
            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            // Selected rows get the system highlight background. Other rows get the node's back
            // colour, including search colouring, or else the tree's.
            Color back = selected ? SystemColors.Highlight : (e.Node.BackColor.IsEmpty ? _treeView.BackColor : e.Node.BackColor);
            Color fore = e.Node.ForeColor.IsEmpty ? _treeView.ForeColor : e.Node.ForeColor;
            // A node's own ForeColor wins even when it is selected; only nodes without one switch
            // to HighlightText.
            if (selected && e.Node.ForeColor.IsEmpty)
            {
                fore = SystemColors.HighlightText;
            }
            using (Brush brush = new SolidBrush(back))
            {
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            // NodeFont falls back to the tree font, and NoPrefix keeps '&' literal in node text.
            TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont ?? _treeView.Font, e.Bounds, fore,
                                  TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
        }
    }
}
