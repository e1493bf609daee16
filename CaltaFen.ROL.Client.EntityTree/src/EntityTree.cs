/*
 * Shows an entity tree whose nodes are fetched from a server model on demand. TreeControlEx asks
 * for data through four callbacks: roots, children, filter results and the path to a node to
 * expand. Each callback writes its request into bound properties, clears the result property, runs
 * one model action and converts the returned items with ToTreeNodes. The Init overloads set the
 * query context (task, period, area, view, group or explicit roots) and then call _userTree.Init;
 * the refresh button and a view change call it too. Node text colour comes from the entity's data
 * state, both when nodes are built and later through SetTreeNodeFontColor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;
using EntityTreeNodeDataItem = CaltaFen.ROL.UI.EntityTree.New.TreeNodeDataItem;

namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 客户端实体（单位）树：上方刷新、切换视图按钮，下方带检索的树（TreeControlEx）。
    /// 节点由服务器的实体树模型（ModelNEntityTree，见 EntityTreeControlConst）按需加载：
    /// 本控件以 XxxMember 等属性与模型的同名项绑定，调用模型的 LoadRoot、LoadChildNodes、Filter 等动作。
    /// </summary>
    public class EntityTree : ModelBoundControl
    {
        /// <summary>
        /// 选中实体节点后
        /// </summary>
        public delegate void EntityTreeAfterSelectHandler(object sender, TreeViewEventArgs e);

        /// <summary>
        /// 切换了实体视图
        /// </summary>
        public delegate void EntityViewChangedHandler(int entityViewId);

        /// <summary>
        /// 实体树模型（ModelTEntityTree）的数据项：引擎按本类的属性名收发模型的各项，
        /// 各项与 EntityTree 的同名（或 XxxMember）属性绑定。
        /// </summary>
        public class Provider
        {
            /// <summary>
            /// Property names and types mirror the model items; the constructor's bindings pair
            /// each item with the property of the same name, or the same name with a Member suffix.
            /// The node lists use the aliased EntityTreeNodeDataItem, not the library's
            /// TreeNodeDataItem.
            /// </summary>
            public string CurrentNode { get; set; }
            public List<EntityTreeNodeDataItem> ChildNodes { get; set; }
            public List<EntityTreeNodeDataItem> FilterResult { get; set; }
            public string KeyWords { get; set; }
            public string ModelNameBase { get; set; }
            public string EntityViewId { get; set; }
            public int TaskId { get; set; }
            public string PeriodId { get; set; }
            public string AreaCode { get; set; }
            public int Index { get; set; }
            public bool IsLoadedAllNodes { get; set; }
            public int GenerateSize { get; set; }
            public string FilterNodeName { get; set; }
            public List<string> SelectedEntityKeyDatas { get; set; }
            public List<string> TreeRoots { get; set; }
            public int FilterIndex { get; set; }
            public int FilterPageCount { get; set; }
            public int EntityGroupId { get; set; }
            public Dictionary<int, string> AllEntityViews { get; set; }
            public string ExpandNodeKey { get; set; }
            public List<string> ExpandNodesPath { get; set; }
            public DateTime QueryVersionDate { get; set; }
        }

        private readonly TreeControlEx _userTree;
        private readonly Button _btnRefresh;
        private readonly Button _btnEntityViewChange;
        private readonly ContextMenuStrip _menuViews;
        /// <summary>
        /// Starts at DateVersionForAll, the same value the setter stores in place of an unset date.
        /// </summary>
        private DateTime _queryVersionDate = TableDefine.DateVersionForAll;

        public EntityTree()
        {
            _userTree = new TreeControlEx { Dock = DockStyle.Fill, Name = "userTree" };
            Panel pnlTool = new Panel { Dock = DockStyle.Top, Height = 26, Name = "pnlTool" };
            _btnRefresh = new Button { Text = "刷新", Dock = DockStyle.Left, Width = 50, Name = "btnRefresh" };
            _btnEntityViewChange = new Button { Text = "视图", Dock = DockStyle.Left, Width = 50, Name = "btnEntityViewChange" };
            _menuViews = new ContextMenuStrip();
            // Both buttons dock left and docking lays out later-added controls first, so refresh
            // sits leftmost with the view button beside it. Likewise the tool panel, added after
            // the tree, takes the top strip and the tree fills the rest.
            pnlTool.Controls.Add(_btnEntityViewChange);
            pnlTool.Controls.Add(_btnRefresh);
            Controls.Add(_userTree);
            Controls.Add(pnlTool);

            // Refresh restarts the tree with whatever context the last Init or view change left in
            // the properties.
            _btnRefresh.Click += (s, e) => _userTree.Init();
            _btnEntityViewChange.Click += BtnEntityViewChange_Click;
            // These callbacks are the tree's only data source; each reads the model's answer from
            // a bound property right after the action call.
            _userTree.OnGetAllRoots = GetAllRoots;
            _userTree.OnGetChildNodes = GetChildNodes;
            _userTree.OnFilterTreeNodes = FilterTreeNodes;
            _userTree.OnGetExpandNodes = GetExpandNodes;
            // Selection in the inner tree is re-raised as this control's event with the inner
            // sender; without subscribers nothing is raised.
            _userTree.TreeViewAfterSelect += (s, e) =>
            {
                if (EntityTreeAfterSelectEvent != null)
                {
                    EntityTreeAfterSelectEvent(s, e);
                }
            };

            // The property names are strings, so the compiler does not check them; renaming a
            // property means changing its string here too.
            var provider = new ProviderSource();
            AddBinding(provider, EntityTreeControlConst.CurrentNode, "CurrentNodeMember");
            AddBinding(provider, EntityTreeControlConst.ChildNodes, "ChildNodesMember");
            AddBinding(provider, EntityTreeControlConst.FilterResult, "FilterResultMember");
            AddBinding(provider, EntityTreeControlConst.KeyWords, "KeyWordsMember");
            AddBinding(provider, EntityTreeControlConst.ModelNameBase, "ModelNameBaseMember");
            AddBinding(provider, EntityTreeControlConst.EntityViewId, "EntityViewIdMember");
            AddBinding(provider, EntityTreeControlConst.TaskId, "TaskIdMember");
            AddBinding(provider, EntityTreeControlConst.PeriodId, "PeriodIdMember");
            AddBinding(provider, EntityTreeControlConst.AreaCode, "AreaCodeMember");
            AddBinding(provider, EntityTreeControlConst.Index, "IndexMember");
            AddBinding(provider, EntityTreeControlConst.IsLoadedAllNodes, "IsLoadedAllNodesMember");
            AddBinding(provider, EntityTreeControlConst.GenerateSize, "GenerateSizeMember");
            AddBinding(provider, EntityTreeControlConst.FilterNodeName, "FilterNodeNameMember");
            AddBinding(provider, EntityTreeControlConst.SelectedEntityKeyDatas, "SelectedEntityKeyDatasMember");
            AddBinding(provider, EntityTreeControlConst.TreeRoots, "TreeRoots");
            AddBinding(provider, EntityTreeControlConst.FilterIndex, "FilterIndex");
            AddBinding(provider, EntityTreeControlConst.FilterPageCount, "FilterPageCount");
            AddBinding(provider, EntityTreeControlConst.EntityGroupId, "EntityGroupId");
            AddBinding(provider, EntityTreeControlConst.AllEntityViews, "AllEntityViews");
            AddBinding(provider, EntityTreeControlConst.ExpandNodeKey, "ExpandNodeKey");
            AddBinding(provider, EntityTreeControlConst.ExpandNodesPath, "ExpandNodesPath");
            AddBinding(provider, EntityTreeControlConst.QueryVersionDate, "QueryVersionDate");
            AddModel(provider, EntityTreeControlConst.ModelName, EntityTreeControlConst.ModelType, typeof(Provider));
        }

        #region 事件

        /// <summary>
        /// 选中实体节点后发生
        /// </summary>
        public event EntityTreeAfterSelectHandler EntityTreeAfterSelectEvent;

        /// <summary>
        /// 切换实体视图后发生
        /// </summary>
        public event EntityViewChangedHandler EntityViewChangedEvent;

        #endregion

        #region 属性

        /// <summary>
        /// 带检索的树
        /// </summary>
        [Browsable(false)]
        public TreeControlEx UserTreeMember
        {
            get { return _userTree; }
        }

        /// <summary>
        /// 是否显示刷新按钮
        /// </summary>
        public bool BtnRefreshVisible
        {
            get { return _btnRefresh.Visible; }
            set { _btnRefresh.Visible = value; }
        }

        /// <summary>
        /// 是否显示切换视图按钮
        /// </summary>
        public bool BtnEntityViewChangeVisible
        {
            get { return _btnEntityViewChange.Visible; }
            set { _btnEntityViewChange.Visible = value; }
        }

        /// <summary>
        /// 当前节点（加载其下级时为其主键）
        /// </summary>
        public string CurrentNodeMember { get; set; }

        /// <summary>
        /// 模型返回的下级节点
        /// </summary>
        public List<EntityTreeNodeDataItem> ChildNodesMember { get; set; }

        /// <summary>
        /// 模型返回的检索结果
        /// </summary>
        public List<EntityTreeNodeDataItem> FilterResultMember { get; set; }

        /// <summary>
        /// 检索关键字
        /// </summary>
        public string KeyWordsMember { get; set; }

        /// <summary>
        /// 树的基础模型名
        /// </summary>
        public string ModelNameBaseMember { get; set; }

        /// <summary>
        /// 实体视图ID
        /// </summary>
        public string EntityViewIdMember { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskIdMember { get; set; }

        /// <summary>
        /// 期间
        /// </summary>
        public string PeriodIdMember { get; set; }

        /// <summary>
        /// 组织机构编码
        /// </summary>
        public string AreaCodeMember { get; set; }

        /// <summary>
        /// 本批节点的起始位置
        /// </summary>
        public int IndexMember { get; set; }

        /// <summary>
        /// 树是否已全部加载
        /// </summary>
        public bool IsLoadedAllNodesMember { get; set; }

        /// <summary>
        /// 一批加载的节点数
        /// </summary>
        public int GenerateSizeMember { get; set; }

        /// <summary>
        /// 检索到的节点的名称
        /// </summary>
        public string FilterNodeNameMember { get; set; }

        /// <summary>
        /// 选中的实体主键
        /// </summary>
        public List<string> SelectedEntityKeyDatasMember { get; set; }

        /// <summary>
        /// 只以这些实体为顶级节点（按此顺序）；空为实体表的全部根
        /// </summary>
        public List<string> TreeRoots { get; set; }

        /// <summary>
        /// 检索结果的页号（从 1 起）
        /// </summary>
        public int FilterIndex { get; set; }

        /// <summary>
        /// 检索结果的页数
        /// </summary>
        public int FilterPageCount { get; set; }

        /// <summary>
        /// 实体分组ID，0 为不分组
        /// </summary>
        public int EntityGroupId { get; set; }

        /// <summary>
        /// 全部实体视图：视图ID - 视图名称
        /// </summary>
        public Dictionary<int, string> AllEntityViews { get; set; }

        /// <summary>
        /// 要展开到的节点主键
        /// </summary>
        public string ExpandNodeKey { get; set; }

        /// <summary>
        /// 要展开到的节点的主键路径
        /// </summary>
        public List<string> ExpandNodesPath { get; set; }

        /// <summary>
        /// 取实体的版本时间；未给出（DateTime 的默认值）时为全部版本（TableDefine.DateVersionForAll）
        /// </summary>
        public DateTime QueryVersionDate
        {
            get { return _queryVersionDate; }
            // Assigning default(DateTime) stores DateVersionForAll instead; any other date is kept
            // as given.
            set { _queryVersionDate = value == default(DateTime) ? TableDefine.DateVersionForAll : value; }
        }

        /// <summary>
        /// 是否处于检索状态
        /// </summary>
        public bool IsFilter { get; set; }

        /// <summary>
        /// 是否为上报用的树
        /// </summary>
        public bool IsUploadTree
        {
            // The flag lives only in the inner tree; this property just passes it through.
            get { return _userTree.IsUploadTree; }
            set { _userTree.IsUploadTree = value; }
        }

        #endregion

        #region 初始化

        /// <summary>
        /// 按任务、期间、组织机构加载实体树
        /// </summary>
        public void Init(int taskId, string periodId, string areaCode)
        {
            // Only the task context changes, and EntityViewIdMember and TreeRoots keep earlier
            // values. The group is reset to 0 so that a group from a view-based Init does not
            // carry over.
            TaskIdMember = taskId;
            PeriodIdMember = periodId;
            AreaCodeMember = areaCode;
            EntityGroupId = 0;
            _userTree.Init();
        }

        /// <summary>
        /// 按任务、期间、组织机构加载实体树；hasRoot 为真时展开第一个顶级节点
        /// </summary>
        public void Init(int taskId, string periodId, string areaCode, bool hasRoot)
        {
            // HasRoot is set before the reload it is meant for; the three-argument overload leaves
            // HasRoot as it was last set.
            _userTree.TreeControlBase.HasRoot = hasRoot;
            Init(taskId, periodId, areaCode);
        }

        /// <summary>
        /// 加载实体视图（entityGroupId 不为 0 时为该分组）的实体树
        /// </summary>
        public void Init(int entityViewId, int entityGroupId)
        {
            // This form always passes hasRoot true, so the first root is expanded.
            Init(entityViewId, entityGroupId, true);
        }

        /// <summary>
        /// 加载实体视图（entityGroupId 不为 0 时为该分组）的实体树；hasRoot 为真时展开第一个顶级节点
        /// </summary>
        public void Init(int entityViewId, int entityGroupId, bool hasRoot)
        {
            // The view ID is bound as a string, so the int is converted here; task, period and
            // area keep their earlier values.
            EntityViewIdMember = entityViewId.ToString();
            EntityGroupId = entityGroupId;
            _userTree.TreeControlBase.HasRoot = hasRoot;
            _userTree.Init();
        }

        /// <summary>
        /// 只以 treeRoots 中的实体为顶级节点加载实体树，并选中 selectedEntity
        /// </summary>
        public void Init(List<string> treeRoots, bool hasRoot, string selectedEntity)
        {
            // The roots are set before the tree is restarted, and the group is reset as in the
            // task overloads.
            TreeRoots = treeRoots;
            EntityGroupId = 0;
            _userTree.TreeControlBase.HasRoot = hasRoot;
            _userTree.Init();
            // ExpandByKey runs only after the tree has been restarted; a null or empty key expands
            // nothing.
            if (!string.IsNullOrEmpty(selectedEntity))
            {
                _userTree.TreeControlBase.ExpandByKey(selectedEntity);
            }
        }

        #endregion

        /// <summary>
        /// 按实体的数据状态（RolDataState）设节点文字的颜色，并记下状态
        /// </summary>
        public void SetTreeNodeFontColor(TreeNode node, int state)
        {
            // A null node is ignored.
            if (node == null)
            {
                return;
            }
            // The full name is needed because the alias EntityTreeNodeDataItem names a different
            // TreeNodeDataItem. ToTreeNodes puts the library type in Tag, so nodes it built also
            // get their stored state updated; nodes with any other Tag only change colour.
            CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem item = node.Tag as CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem;
            if (item != null)
            {
                item.State = state;
            }
            node.ForeColor = GetStateColor(state);
        }

        private static Color GetStateColor(int state)
        {
            // Any value not listed, including an int with no enum member, gets the system text
            // colour, so it reads as normal text.
            switch ((RolDataState)state)
            {
                case RolDataState.Uploaded:
                    return Color.Blue;
                case RolDataState.Confirmed:
                    return Color.Green;
                case RolDataState.Rejected:
                case RolDataState.PartialRejected:
                    return Color.Red;
                default:
                    return SystemColors.WindowText;
            }
        }

        private void RunModelAction(string action)
        {
            // The action name is the tree model name and the action joined by a dot; each caller
            // clears its own result member before calling.
            Action(EntityTreeControlConst.ModelName + "." + action);
        }

        private List<TreeNode> GetAllRoots(int generateSize, int index)
        {
            // The tree supplies the batch size and start index. The result is nulled first so that
            // a model answering nothing yields an empty list instead of the previous batch.
            GenerateSizeMember = generateSize;
            IndexMember = index;
            ChildNodesMember = null;
            RunModelAction(EntityTreeControlConst.ActionLoadRoot);
            return ToTreeNodes(ChildNodesMember);
        }

        private List<TreeNode> GetChildNodes(string nodeName, int generateSize, int index)
        {
            // nodeName is the node's Name, which ToTreeNodes sets to the entity key, so the model
            // receives the key of the node being expanded.
            CurrentNodeMember = nodeName;
            GenerateSizeMember = generateSize;
            IndexMember = index;
            ChildNodesMember = null;
            RunModelAction(EntityTreeControlConst.ActionLoadChildNodes);
            return ToTreeNodes(ChildNodesMember);
        }

        private List<TreeNode> FilterTreeNodes(string filter)
        {
            // A new search always starts at page 1 and sets filter mode; the old result is cleared
            // so that an empty answer yields no nodes.
            KeyWordsMember = filter;
            FilterIndex = 1;
            FilterResultMember = null;
            IsFilter = true;
            RunModelAction(EntityTreeControlConst.ActionFilter);
            return ToTreeNodes(FilterResultMember);
        }

        private List<TreeNode> GetExpandNodes(string expandKey, out List<string> expandNodesPath)
        {
            // Both nodes and path are cleared first; if the model fills neither, the caller gets
            // an empty list and a null path.
            ExpandNodeKey = expandKey;
            ChildNodesMember = null;
            ExpandNodesPath = null;
            RunModelAction(EntityTreeControlConst.ActionGetExpandedNodes);
            expandNodesPath = ExpandNodesPath;
            return ToTreeNodes(ChildNodesMember);
        }

        private List<TreeNode> ToTreeNodes(List<EntityTreeNodeDataItem> items)
        {
            List<TreeNode> nodes = new List<TreeNode>();
            // A null list from the model gives an empty node list, never null.
            if (items == null)
            {
                return nodes;
            }
            foreach (EntityTreeNodeDataItem item in items)
            {
                TreeNode node = new TreeNode();
                // Name holds the entity key, which GetChildNodes later sends back as the current
                // node.
                node.Name = item.EntityKeyData;
                node.Text = item.RowCaption;
                // The same image is used for selected and unselected states, so the icon does not
                // change on selection.
                node.ImageKey = node.SelectedImageKey = item.EntityCss;
                // Tag holds the converted library item, which SetTreeNodeFontColor later updates.
                node.Tag = Converter.TreeNodeDataItemConvertToControl(item);
                // Example: caption "A", Level 2 and NodesCount 5 give a three-line tooltip: "A",
                // "第2级", "子节点个数：5".
                node.ToolTipText = item.RowCaption + "\n第" + item.Level + "级" + "\n子节点个数：" + item.NodesCount;
                node.ForeColor = GetStateColor(item.State);
                nodes.Add(node);
            }
            return nodes;
        }

        /// <summary>
        /// 列出全部实体视图供选择；选中另一个视图后保存为当前视图并重新加载树
        /// </summary>
        private void BtnEntityViewChange_Click(object sender, EventArgs e)
        {
            // The view list is fetched again on every click. The menu is emptied before the null
            // check, so an empty answer leaves no stale entries and no menu is shown.
            RunModelAction(EntityTreeControlConst.ActionGetAllEntityViews);
            _menuViews.Items.Clear();
            if (AllEntityViews == null)
            {
                return;
            }
            foreach (KeyValuePair<int, string> view in AllEntityViews)
            {
                // The key is copied into a local so that each menu item's handler captures its own
                // view ID.
                int viewId = view.Key;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(view.Value);
                // The current view is ticked by comparing IDs as strings, since EntityViewIdMember
                // is a string.
                menuItem.Checked = viewId.ToString() == EntityViewIdMember;
                menuItem.Click += (s, args) => ChangeEntityView(viewId);
                _menuViews.Items.Add(menuItem);
            }
            // Opens the menu just below the button, aligned with its left edge.
            _menuViews.Show(_btnEntityViewChange, new Point(0, _btnEntityViewChange.Height));
        }

        private void ChangeEntityView(int entityViewId)
        {
            // Choosing the current view does nothing: no model action, no event and no reload.
            if (entityViewId.ToString() == EntityViewIdMember)
            {
                return;
            }
            // The new ID is stored before the action so the model receives it; listeners hear of
            // the change before the tree restarts with the new view.
            EntityViewIdMember = entityViewId.ToString();
            RunModelAction(EntityTreeControlConst.ActionChangeEntityView);
            if (EntityViewChangedEvent != null)
            {
                EntityViewChangedEvent(entityViewId);
            }
            _userTree.Init();
        }
    }
}
