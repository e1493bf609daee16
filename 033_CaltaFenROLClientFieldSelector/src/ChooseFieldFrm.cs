/*
 * Collects a list of chosen fields for the caller. The left side shows form grids on tabs and,
 * optionally, a tree of field groups and tables with a field list beside it; the tabs are one
 * FormsFrm for all forms of the task plus one per root form group. The right side shows the picks
 * in selectFieldGridView. All data comes through the delegate-typed properties, which the host
 * must set, together with SetIsShowFieldTree, before the form loads, since Load and later clicks
 * call most of them without null checks. Picks flow through selectOne, selectMuil,
 * ShowFieldInfoToGrid and the add-all button into selectFieldList and selectFieldId; grid row r
 * shows list entry r-1, and a blank row is kept last for the next pick. The _loadFinished flag
 * keeps the combo, task and resize handlers idle while tabs are rebuilt, and
 * GetAllFieldsSelectedInfo hands back the list after the dialog closes.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.GridViewComm;
using CaltaFen.ROL.Client.FieldSelector.Comm;
using CaltaFen.ROL.Definitions;
using JQGridViewControl;

#endregion

namespace CaltaFen.ROL.Client.FieldSelector
{
    public partial class ChooseFieldFrm : Form
    {
        #region global

        #region 委托定义

        private delegate bool IncreaseHeadle(int nValue);

        #endregion

        /// <summary>
        /// Grid of the combined "所有表单分组" tab, created in LoadAllForms. It is null until Load runs,
        /// and the display combo handlers, which call it directly, only act once _loadFinished is
        /// true. selectOne also repoints it to whichever tab grid supplied the last single pick.
        /// </summary>
        private CommonForm.FormsFrm _formsFrm;
        /// <summary>
        /// Every embedded FormsFrm built by LoadAllForms and loadChildGroup; the display combo
        /// handlers loop over it so a mode change reaches all tabs.
        /// </summary>
        private List<CommonForm.FormsFrm> FormsFrms = new List<CommonForm.FormsFrm>();
        /// <summary>
        /// Task filter: a value of 0 or more limits the tabs to that task's root groups, while a
        /// negative value (the -1 "all tasks" entry) uses the unfiltered lookups.
        /// </summary>
        private int _currentTaskId;
        private bool _ifTextBox_fieldTitleEvent = true;
        /// <summary>
        /// False while tabs are being built (during Load and on a task change). The combo, task and
        /// tab-resize handlers do nothing until it is true, which keeps them from touching grids
        /// that don't exist yet.
        /// </summary>
        private bool _loadFinished;
        private IList<TaskDefine> _taskDefines;
        /// <summary>
        /// Single-pick mode: a new pick replaces the selection instead of being appended, and the
        /// bulk and move buttons start disabled.
        /// </summary>
        private bool _selOne;
        /// <summary>
        /// Tab pages added by loadChildGroup, so a reload can take them off GrouptabCon while
        /// leaving the designer's fieldPage alone.
        /// </summary>
        private List<TabPage> pages = new List<TabPage>();
        /// <summary>
        /// Set by the constructors that take a task id; when it stays false, Load fills the task
        /// combo so the user can switch tasks.
        /// </summary>
        private bool hideTask;
        private bool flag = false;
        private IList<FormDefine> _formDefines;
        /// <summary>
        /// Chosen fields in display order: entry i is shown on grid row i+1, because row 0 is the
        /// header. GetAllFieldsSelectedInfo returns this list as it is.
        /// </summary>
        private List<CommonClass.ReturnFieldsInfo> selectFieldList = new List<CommonClass.ReturnFieldsInfo>();
        /// <summary>
        /// FieldId of every chosen entry. It is used only for membership tests in IfCanAdd1 and for
        /// lookups by value, so its order need not follow selectFieldList after a move. Adds and
        /// deletes update both lists together.
        /// </summary>
        private List<int> selectFieldId = new List<int>(); 
        /// <summary>
        /// Root form groups of the current task, one tab per entry; refilled on each
        /// loadChildGroup.
        /// </summary>
        private List<FormGroup> GroupList;
        private IncreaseHeadle myIncrease;
        /// <summary>
        /// Helper bound to selectFieldGridView in the constructors. Cell writes, row count changes,
        /// deletes and moves of the selection grid go through it, while selectOne and InitGrid
        /// write to GridData directly.
        /// </summary>
        private GridViewConFun gridControl;
        /// <summary>
        /// Read only once, in Load: when true the tree-and-list page is filled, otherwise that page
        /// is removed.
        /// </summary>
        private bool ShowFieldTree;
        #endregion

        #region 构造函数
        /// <summary>
        /// 指标选择器构造函数
        /// </summary>
        /// <param name="currentTaskId">当前任务ID</param>
        /// <param name="formDefines">表单定义</param>
        /// <param name="selOne">是否选择单个指标</param>
        public ChooseFieldFrm(int currentTaskId, IList<FormDefine> formDefines, bool selOne)
        {
            // Hides the task picker: the dialog stays on the given task and Load skips building
            // the task combo.
            hideTask = true;
            _selOne = selOne;
            if (formDefines != null)
            {
                _formDefines = new List<FormDefine>();
                _formDefines = formDefines;
            }
            _currentTaskId = currentTaskId;
            InitializeComponent();
            taskgroupBox.Visible = false;


            // Closes the gap left by the hidden task box: with the designer width of 133 for
            // showgroupBox, the expression box moves to 133 + 10 + 10 = 153.
            showgroupBox.Left = 10;
            expressgroupBox.Left = showgroupBox.Width + 10 + 10;
            // Only one field can be chosen in this mode, so add-all, clear-all and reordering are
            // switched off.
            if (selOne)
            {
                button1_addAllFields.Enabled = false;
                button_deleteAllFields.Enabled = false;
                button_moveUpField.Enabled = false;
                button_moveDownField.Enabled = false;
            }
            // Runs before _loadFinished is ever set, so any combo change events raised while
            // binding return early and don't reach the still-null _formsFrm.
            InitComBox();
            // The wrapper must point at selectFieldGridView before any add, delete or move, since
            // those go through it.
            gridControl = new GridViewComm.GridViewConFun();
            gridControl.AXJQGridView = selectFieldGridView;
            // Resets the selection grid to a header row and one blank row.
            InitGrid();
        }

        /// <summary>
        /// 指标选择器构造函数
        /// </summary>
        /// <param name="currentTaskId">当前任务ID</param>
        /// <param name="selOne">是否选择单个指标</param>
        public ChooseFieldFrm(int currentTaskId, bool selOne)
        {
            // Same setup as the constructor above, starting from an empty form list.
            hideTask = true;
            _selOne = selOne;
            _formDefines = new List<FormDefine>();
            _currentTaskId = currentTaskId;
            InitializeComponent();
            taskgroupBox.Visible = false;
            showgroupBox.Left = 10;
            expressgroupBox.Left = showgroupBox.Width + 10 + 10;
            if (selOne)
            {
                button1_addAllFields.Enabled = false;
                button_deleteAllFields.Enabled = false;
                button_moveUpField.Enabled = false;
                button_moveDownField.Enabled = false;
            }
            InitComBox();
            gridControl = new GridViewComm.GridViewConFun();
            gridControl.AXJQGridView = selectFieldGridView;
            InitGrid();
        }

        /// <summary>
        /// 指标选择器构造函数
        /// </summary>
        /// <param name="selOne">是否选择单个指标</param>
        public ChooseFieldFrm(bool selOne)
        {
            // Leaves hideTask false, so Load fills the task combo and selects its "all tasks"
            // entry. Unlike the task-id constructors, the task box stays visible and the other
            // boxes keep their designer positions.
            _selOne = selOne;
            InitializeComponent();
            InitComBox();
            _formDefines = new List<FormDefine>();
            if (selOne)
            {
                button1_addAllFields.Enabled = false;
                button_deleteAllFields.Enabled = false;
                button_moveUpField.Enabled = false;
                button_moveDownField.Enabled = false;
            }
            flag = true;
            gridControl = new GridViewComm.GridViewConFun();
            gridControl.AXJQGridView = selectFieldGridView;
            InitGrid();
        }
        /// <summary>
        /// 指标选择器窗体
        /// </summary>
        /// <param name="currentTaskId">当前任务</param>
        /// <param name="selOne">是否选择单个</param>
        /// <param name="fields">选中的表达式</param>
        public ChooseFieldFrm(int currentTaskId, bool selOne, List<CommonClass.ReturnFieldsInfo> fields)
        {
            // Same setup as the task-id constructors, after which the selection grid is filled
            // with the fields the caller passes in.
            hideTask = true;
            _selOne = selOne;
            _formDefines = new List<FormDefine>();
            _currentTaskId = currentTaskId;
            InitializeComponent();
            taskgroupBox.Visible = false;
            showgroupBox.Left = 10;
            expressgroupBox.Left = showgroupBox.Width + 10 + 10;
            if (selOne)
            {
                button1_addAllFields.Enabled = false;
                button_deleteAllFields.Enabled = false;
                button_moveUpField.Enabled = false;
                button_moveDownField.Enabled = false;
            }
            InitComBox();
            gridControl = new GridViewComm.GridViewConFun();
            gridControl.AXJQGridView = selectFieldGridView;
            InitGrid();

            //加载指定的指标
            if (fields.Count > 0)
            {
                // Runs after InitGrid and gridControl are ready and applies the same duplicate
                // check as user picks, so a FieldId repeated in fields is shown once. fields must
                // not be null, since its Count is read directly.
                ShowFieldInfoToGrid(fields);
            }
        }

        #endregion

        #region 属性
        /// <summary>
        ///  获得某个表的全部指标
        /// </summary>
        public CommonClass.GetAllFieldsInTable GetAllFieldsInTable { get; set; }

        /// <summary>
        /// 获得某个分组的全部指标
        /// </summary>
        public CommonClass.GetAllFieldsInGroup GetAllFieldsInGroup { get; set; }

        /// <summary>
        /// 获得全部分组定义
        /// </summary>
        public CommonClass.QueryAllFieldGroups QueryAllFieldGroups { get; set; }

        /// <summary>
        /// 获得全部表定义
        /// </summary>
        public CommonClass.QueryAllTableDefine QueryAllTableDefine { get; set; }

        /// <summary>
        /// 获得某个表单的全部指标
        /// </summary>
        public CommonClass.GetAllFieldsInForm GetAllFieldsInForm { get; set; }

        /// <summary>
        /// 获得某个表单的全部链接
        /// </summary>
        public CommonClass.GetAllLinksInForm GetAllLinksInForm { get; set; }

        /// <summary>
        /// 获得某个任务的全部表单定义
        /// </summary>
        public CommonClass.QueryAllFormDefinesByTask QueryAllFormDefinesByTask { get; set; }

        /// <summary>
        /// 获得全部表单定义
        /// </summary>
        public CommonClass.QueryAllFormDefines QueryAllFormDefines { get; set; }

        /// <summary>
        /// 获得全部任务定义
        /// </summary>
        public CommonClass.GetAllTaskDefines GetAllTaskDefines { get; set; }

        /// <summary>
        /// 获得根表单分组
        /// </summary>
        public CommonClass.QueryRootGroups QueryRootGroups { get; set; }

        /// <summary>
        /// 获得某个任务的根表单分组
        /// </summary>
        public CommonClass.QueryRootGroupsByTask QueryRootGroupsByTask { get; set; }

        /// <summary>
        /// 获得某个分组之下的所有表单
        /// </summary>
        public CommonClass.GetAllFormsInGroup GetAllFormsInGroup { get; set; }

        /// <summary>
        /// 获得公式表达式
        /// </summary>
        public CommonClass.GetCreateFormmula GetCreateFormmula { get; set; }

        /// <summary>
        /// 获得报表数据
        /// </summary>
        public CommonClass.GetReportDataFromForm GetReportDataFromForm { get; set; }

        /// <summary>
        /// 设置是否显示指标树
        /// </summary>
        /// <param name="value"></param>
        public void SetIsShowFieldTree(bool value)
        {
            // Only Load reads this value, so calling this after the form has loaded does not add
            // or remove the tree page.
            ShowFieldTree = value;
        }

        #endregion

        #region 选择网格
        /// <summary>
        /// 初始化选择器网格

        /// </summary>
        private void InitGrid()
        {
            _formDefines = new List<FormDefine>();
            // Column 0 is hidden, column 1 shows the expression (FieldCode) and column 2 the title
            // (FieldName). Row 0 is the header, and row 1 is the blank slot where the next pick is
            // written.
            selectFieldGridView.ColCount = 3;
            selectFieldGridView.RowCount = 2;
            selectFieldGridView.GridData.set_CellData(1, 0, "表达式");
            selectFieldGridView.GridData.set_CellData(2, 0, "标题");
            selectFieldGridView.set_ColVisible(0, false);
            for (int nCol = 0; nCol < selectFieldGridView.ColCount; nCol++)
            {
                selectFieldGridView.GridData.set_ColAutoSize(nCol, true);
            }
            // Sets one more option bit on the grid while keeping the bits already set.
            selectFieldGridView.ActOptions |= 128;
            // Locks only the cells that exist now (row 1, columns 1 and 2); rows added later are
            // not passed through this method.
            setReadonly(selectFieldGridView);
        }

        /// <summary>
        /// 表格控件只读显示
        /// </summary>
        /// <param name="AXJQGridView"></param>

        public void setReadonly(AxJQGridViewControl.AxJQGridView AXJQGridView)
        {
            // Starts at 1 on both axes, so the header row and the hidden column 0 are left as they
            // are. For a 2-row, 3-column grid this visits the cells (1,1) and (2,1), given as
            // column then row.
            for (int nRow = 1; nRow < AXJQGridView.RowCount; nRow++)
            {
                for (int nCol = 1; nCol < AXJQGridView.ColCount; nCol++)
                {
                    try
                    {
                        JQGridCell cell = AXJQGridView.GridData.GetCell(nCol, nRow);
                        cell.CanModify = false;
                        cell.CanInput = false;
                        cell.CanWrite = false;
                    }
                    catch (Exception ex)
                    {
                        // A failure on one cell is reported, and the loop goes on with the next
                        // cell.
                        CommonMsgDlg.ErrorDlg("出错", ex.Message);
                    }
                }
            }
        }
        #endregion

        #region 总体设计--任务下拉菜单的显示等设置
        /// <summary>
        /// 选择器加载函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChooseFromFormFrm_Load(object sender, EventArgs e)
        {
            // One column fills the list's width less 6 pixels; fieldTree_AfterSelect later resizes
            // it to its content.
            FieldList.Columns.Add("key1", "指标名称", FieldList.Width - 6);
            // Only the bool-only constructor reaches this branch.
            if (!hideTask)
            {
                Dictionary<int, string> taskDic = new Dictionary<int, string>();
                _taskDefines = new List<TaskDefine>();
                try
                {
                    _taskDefines = GetAllTaskDefines();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                // -1 is the "all tasks" key, matching the negative-id branch of LoadAllForms and
                // loadChildGroup. Dictionary.Add throws on a repeated task id or on a task whose
                // id is -1.
                taskDic.Add(-1, "全部任务");
                for (int i = 0; i < _taskDefines.Count; i++)
                {
                    taskDic.Add(_taskDefines[i].ID, _taskDefines[i].Title);
                }

                // Binding a Dictionary makes each item a KeyValuePair, hence DisplayMember "Value"
                // and ValueMember "Key"; the task handler reads SelectedValue back as the int key.
                var bindingSource1 = new BindingSource();
                bindingSource1.DataSource = taskDic;
                comboBox_currentTask.DisplayMember = "Value";
                comboBox_currentTask.ValueMember = "Key";
                comboBox_currentTask.DataSource = bindingSource1;
                if (_taskDefines.Count > 0)
                {
                    // Starts on "all tasks"; any change event this raises is ignored because
                    // _loadFinished is still false.
                    _currentTaskId = -1;
                    comboBox_currentTask.SelectedIndex = 0;
                }
            }
            // The boxes stay disabled until tabControl1_SelectedIndexChanged sees a tab that holds
            // an embedded grid.
            taskgroupBox.Enabled = false;
            showgroupBox.Enabled = false;
            expressgroupBox.Enabled = false;
            _loadFinished = false;
            try
            {
                // Exceptions from the lookup delegates leave this handler and reach the caller,
                // with _loadFinished still false.
                loadChildGroup();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            if (ShowFieldTree)
            {
                try
                {
                    InitFieldTree();
                }
                catch (Exception ex)
                {
                    // The full exception text is shown before the exception is rethrown.
                    CommonMsgDlg.ErrorDlg("出错", ex.ToString());
                    throw ex;
                }
            }
            else
            {
                //去掉指标树Page
                GrouptabCon.TabPages.Remove(fieldPage);
            }
            // Only from here on do the combo, task and resize handlers act.
            _loadFinished = true;
        }
        /// <summary>
        /// 加载指标选择区域内容
        /// </summary>
        /// <param name="tabpage"></param>
        private void LoadAllForms(TabPage tabpage)
        {
            // Rebuilds _formDefines for the combined tab. For a task id of 0 or more, the forms of
            // every root group of that task are appended in group order; for a negative id, the
            // full list from QueryAllFormDefines replaces it.
            _formDefines.Clear();
            if (_formsFrm != null)
            {
                _formsFrm = null;
            }
            if (_currentTaskId >= 0)
            {//选择指定任务
                //加载该任务下的所有分组下的表单
                List<FormGroup> tempGroups = QueryRootGroupsByTask(_currentTaskId);
                IList<FormDefine> temp;
                foreach (FormGroup group in tempGroups)
                {
                    temp = GetAllFormsInGroup(group.ID, true);
                    foreach (FormDefine tempform in temp)
                    {
                        _formDefines.Add(tempform);
                    }
                }

            }
            else//-1选择全部任务
            {
                _formDefines = QueryAllFormDefines();
            }
            // Opens with table titles and link-number expressions, the same modes the two combos
            // start on after InitComBox.
            _formsFrm = new CommonForm.FormsFrm(_currentTaskId, _formDefines, CommonForm.FormShowContent.fsc_Title, CommonForm.FieldShowMode.fsm_LinkNum);
            _formsFrm.QueryAllFormDefines += QueryAllFormDefines;
            _formsFrm.QueryAllFormDefinesByTask += QueryAllFormDefinesByTask;
            _formsFrm.GetAllFieldsInForm += GetAllFieldsInForm;
            _formsFrm.GetAllLinksInForm += GetAllLinksInForm;
            _formsFrm.GetReportDataFromForm += GetReportDataFromForm;
            // A Form must stop being top-level before it can be placed inside another control; the
            // following lines then make it a borderless child that fills the tab page.
            _formsFrm.TopLevel = false;
            _formsFrm.Parent = tabpage;
            tabpage.Controls.Add(_formsFrm);
            // The pick, add-all, cell-select and tab-change handlers find this grid through the
            // Tag. Pages without a Tag are treated as the tree page.
            tabpage.Tag = _formsFrm;
            _formsFrm.Dock = DockStyle.Fill;
            _formsFrm.ControlBox = false;
            _formsFrm.FormBorderStyle = FormBorderStyle.None;
            // Selecting a cell updates the current-field box and double-clicking a cell adds it,
            // both through this dialog's handlers.
            _formsFrm.AfterSelectCell += _formsFrm_AfterSelectCell;
            _formsFrm.CellDoubleClick += _formsFrm_CellDoubleClick;
            _formsFrm.SetColZeroVisible(false);
            _formsFrm.SetRowZeroVisible(false);
            // Registered so the display combos reach it; the page's SizeChanged keeps the form
            // fitted to the page.
            FormsFrms.Add(_formsFrm);
            tabpage.SizeChanged += GropuPage_SizeChanged;
        }

        /// <summary>
        /// 初始化指标树
        /// </summary>
        private void InitFieldTree()
        {
            // The keys added here are the ImageKey and SelectedImageKey values the node builders
            // assign, so renaming one here leaves those nodes without an icon.
            ImageList imglist = new ImageList();
            imglist.Images.Add("VirtualGroupPic", ResourcePicture.VirtualGroupPic);
            imglist.Images.Add("VirtualGroupPicSelect", ResourcePicture.VirtualGroupPicSelect);
            imglist.Images.Add("GroupPic", ResourcePicture.GroupPic);
            imglist.Images.Add("GroupPicSelect", ResourcePicture.GroupPicSelect);
            imglist.Images.Add("TablePic", ResourcePicture.TablePic);
            imglist.Images.Add("TablePicSelect", ResourcePicture.TablePicSelect);
            fieldTree.ImageList = imglist;
            // Both lookups must be set before Load when the tree is on; an exception from them
            // reaches the catch in Load.
            IList<TableDefine> tables = QueryAllTableDefine();
            IList<FieldGroup> groups = QueryAllFieldGroups();
            CreateTreeDic(fieldTree, tables, groups);
            // Node 0 is the virtual root that CreateTreeDic always adds.
            fieldTree.Nodes[0].Expand();
        }
        /// <summary>
        /// 创建指标树
        /// </summary>
        /// <param name="Treeview">要创建的树</param>
        /// <param name="tables">指标表</param>
        /// <param name="groups">分组表</param>
        private void CreateTreeDic(TreeView Treeview, IList<TableDefine> tables, IList<FieldGroup> groups)
        {
            // Maps a group ID to its node so that children can be hung under a parent already
            // placed.
            Dictionary<int, TreeNode> refDic = new Dictionary<int, TreeNode>();
            Treeview.Nodes.Clear();
            TreeNode virtualNode = new TreeNode();
            // Its NodeTag type of nt_VirtualNode makes fieldTree_AfterSelect leave the field list
            // empty when the root is selected.
            virtualNode.Name = "0";
            virtualNode.Text = "指标";
            NodeTag tag = new NodeTag();
            tag.nodeType = NodeType.nt_VirtualNode;
            virtualNode.Tag = tag;
            virtualNode.ImageKey = "VirtualGroupPic";
            virtualNode.SelectedImageKey = "VirtualGroupPicSelect";
            // Suspends redrawing until EndUpdate below, while all nodes are added.
            Treeview.BeginUpdate();
            Treeview.Nodes.Add(virtualNode);

            TreeNode tempTree;
            // One pass in list order: a group is nested only if its parent came earlier in the
            // list, otherwise it goes under the root. With groups [A(id 1, parent 0), B(id 2,
            // parent 1)], B sits under A; in the order [B, A], B lands at the top level beside A.
            foreach (FieldGroup group in groups)
            {
                if (refDic.ContainsKey(group.ParentID))
                {
                    tempTree = CreateGroupTreeNode(group);
                    refDic[group.ParentID].Nodes.Add(tempTree);
                    // A repeated group ID throws here, since Dictionary.Add rejects duplicate
                    // keys.
                    refDic.Add(group.ID, tempTree);
                }
                else
                {
                    tempTree = CreateGroupTreeNode(group);
                    virtualNode.Nodes.Add(tempTree);
                    refDic.Add(group.ID, tempTree);
                }
            }
            TreeNode tempTableTree;
            // Tables are placed after all groups, so a table whose OwnerGroupID matches any listed
            // group is nested under it whatever the list order; all other tables go under the
            // root.
            foreach (TableDefine table in tables)
            {
                if (refDic.ContainsKey(table.OwnerGroupID))
                {
                    tempTableTree = CreateTableTreeNode(table);
                    refDic[table.OwnerGroupID].Nodes.Add(tempTableTree);
                }
                else
                {
                    tempTableTree = CreateTableTreeNode(table);
                    virtualNode.Nodes.Add(tempTableTree);
                }
            }
            Treeview.EndUpdate();
        }
        /// <summary>
        /// 创建分组树节点
        /// </summary>
        /// <param name="group">分组定义</param>
        /// <returns>树节点</returns>
        private TreeNode CreateGroupTreeNode(FieldGroup group)
        {
            TreeNode tempdTreeNode = new TreeNode();
            // The group ID is kept in Name as text; fieldTree_AfterSelect and
            // AddGroupAndTableToNode parse it back with Convert.ToInt32.
            tempdTreeNode.Name = group.ID.ToString();
            tempdTreeNode.Text = group.Title;
            NodeTag tag = new NodeTag();
            tag.nodeType = NodeType.nt_Group;
            tempdTreeNode.Tag = tag;
            tempdTreeNode.ImageKey = "GroupPic";
            tempdTreeNode.SelectedImageKey = "GroupPicSelect";
            return tempdTreeNode;
        }
        /// <summary>
        /// 创建表树节点
        /// </summary>
        /// <param name="table">表定义</param>
        /// <returns>树节点</returns>
        private TreeNode CreateTableTreeNode(TableDefine table)
        {
            TreeNode tempdTreeNode = new TreeNode();
            NodeTag tag = new NodeTag();
            tempdTreeNode.Name = table.ID.ToString();
            tempdTreeNode.Text = table.Title;
            tag.nodeType = NodeType.nt_Table;
            // The table's Code travels in the tag beside the node type.
            tag.tableCade = table.Code;
            tempdTreeNode.Tag = tag;
            tempdTreeNode.ImageKey = "TablePic";
            tempdTreeNode.SelectedImageKey = "TablePicSelect";
            return tempdTreeNode;

        }
        /// <summary>
        /// 创建指标树
        /// </summary>
        /// <param name="Treeview">树控件</param>
        /// <param name="tables">所有表定义</param>
        /// <param name="groups">所有分组定义</param>
        private void CreateTree(TreeView Treeview, IList<TableDefine> tables, IList<FieldGroup> groups)
        {
            // Builds the same kind of tree as CreateTreeDic, but recursively from the root,
            // through AddGroupAndTableToNode.
            Treeview.Nodes.Clear();
            TreeNode virtualNode = new TreeNode();
            virtualNode.Name = "0";
            virtualNode.Text = "指标";
            NodeTag tag = new NodeTag();
            tag.nodeType = NodeType.nt_VirtualNode;
            virtualNode.Tag = tag;
            virtualNode.ImageKey = "VirtualGroupPic";
            virtualNode.SelectedImageKey = "VirtualGroupPicSelect";
            Treeview.Nodes.Add(virtualNode);
            AddGroupAndTableToNode(virtualNode, tables, groups);

        }

        /// <summary>
        /// 向树中添加节点
        /// </summary>
        /// <param name="rootNode">根节点</param>
        /// <param name="tables">所有表定义</param>
        /// <param name="groups">所有分组定义</param>
        private void AddGroupAndTableToNode(TreeNode rootNode, IList<TableDefine> tables, IList<FieldGroup> groups)
        {
            // Expands a node by its NodeTag type. The root takes the groups and tables with parent
            // 0, a group node takes those pointing at its own ID, and table nodes get nothing.
            // Unlike CreateTreeDic, list order doesn't matter, but a group appears only if
            // following ParentID through listed groups leads to 0.
            NodeTag tag = (NodeTag)rootNode.Tag;
            switch (tag.nodeType)//判断节点类型
            {
                case NodeType.nt_VirtualNode://虚拟根节点
                    foreach (FieldGroup tempGroup in groups)
                    {
                        //只把根分组挂到虚拟根节点下
                        if (tempGroup.ParentID == 0)
                        {
                            TreeNode tempGroupNode = CreateGroupTreeNode(tempGroup);
                            rootNode.Nodes.Add(tempGroupNode);
                            AddGroupAndTableToNode(tempGroupNode, tables, groups);
                        }
                    }
                    foreach (TableDefine tempTable in tables)
                    {
                        if (tempTable.OwnerGroupID == 0)
                        {
                            TreeNode tempTableTree = CreateTableTreeNode(tempTable);
                            rootNode.Nodes.Add(tempTableTree);
                        }
                    }
                    break;
                case NodeType.nt_Group://分组节点
                    // Name holds the group ID set by CreateGroupTreeNode.
                    int nodeId = Convert.ToInt32(rootNode.Name);//节点Id
                    foreach (FieldGroup tempGroup in groups)
                    {
                        if (tempGroup.ParentID == nodeId)
                        {
                            TreeNode tempGroupNode = CreateGroupTreeNode(tempGroup);
                            rootNode.Nodes.Add(tempGroupNode);
                            AddGroupAndTableToNode(tempGroupNode, tables, groups);
                        }
                    }
                    foreach (TableDefine tempTable in tables)
                    {
                        if (tempTable.OwnerGroupID == nodeId)
                        {
                            TreeNode tempTableTree = CreateTableTreeNode(tempTable);
                            rootNode.Nodes.Add(tempTableTree);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 加载分组中的子表单
        /// </summary>
        private void loadChildGroup()
        {
            // Takes off the tabs of the previous build; fieldPage is not in this list and stays.
            if (pages.Count > 0)
            {
                foreach (TabPage page in pages)
                {
                    GrouptabCon.TabPages.Remove(page);
                }
            }


            // Among the pages built here the combined tab comes first, then one tab per root
            // group.
            TabPage tabpage = new TabPage("所有表单分组");
            LoadAllForms(tabpage);
            GrouptabCon.TabPages.Add(tabpage);
            pages.Add(tabpage);
            //取出一级分组
            if (_currentTaskId >= 0)
            {
                // The root groups follow the same task rule as LoadAllForms: a task id of 0 or
                // more filters them, a negative id takes them all.
                GroupList = QueryRootGroupsByTask(_currentTaskId);
            }
            else
            {
                GroupList = QueryRootGroups();
            }
            //加载所有一级分组

            foreach (FormGroup group in GroupList)
            {
                TabPage tabpageTemp = new TabPage(group.Title);
                // Each group's form list is fetched here, so after the loop _formDefines holds the
                // last group's list.
                _formDefines = GetAllFormsInGroup(group.ID, true);
                IList<FormDefine> forms = _formDefines;
                // Built and wired like the combined grid in LoadAllForms: embedded, tagged on its
                // page, hooked to the select and double-click handlers, and registered in
                // FormsFrms.
                CommonForm.FormsFrm _formsFrm1 = new CommonForm.FormsFrm(_currentTaskId, forms, CommonForm.FormShowContent.fsc_Title, CommonForm.FieldShowMode.fsm_LinkNum);
                _formsFrm1.QueryAllFormDefines += QueryAllFormDefines;
                _formsFrm1.QueryAllFormDefinesByTask += QueryAllFormDefinesByTask;
                _formsFrm1.GetAllFieldsInForm += GetAllFieldsInForm;
                _formsFrm1.GetAllLinksInForm += GetAllLinksInForm;
                _formsFrm1.GetReportDataFromForm += GetReportDataFromForm;
                _formsFrm1.TopLevel = false;
                _formsFrm1.Parent = tabpageTemp;
                tabpageTemp.Controls.Add(_formsFrm1);
                tabpageTemp.Tag = _formsFrm1;
                _formsFrm1.Dock = DockStyle.Fill;
                _formsFrm1.ControlBox = false;
                _formsFrm1.FormBorderStyle = FormBorderStyle.None;
                _formsFrm1.AfterSelectCell += _formsFrm_AfterSelectCell;
                _formsFrm1.CellDoubleClick += _formsFrm_CellDoubleClick;
                _formsFrm1.SetColZeroVisible(false);
                _formsFrm1.SetRowZeroVisible(false);
                tabpageTemp.SizeChanged += GropuPage_SizeChanged;
                FormsFrms.Add(_formsFrm1);

                GrouptabCon.TabPages.Add(tabpageTemp);
                pages.Add(tabpageTemp);
            }
        }

        /// <summary>
        /// 初始化下拉条目
        /// </summary>
        private void InitComBox()
        {
            //初始化显示内容
            Dictionary<int, string> showSelect = new Dictionary<int, string>();
            // These int keys are what the show-content handler compares SelectedValue against: 0
            // code, 1 title, 2 both.
            showSelect.Add(0, "显示表标识");
            showSelect.Add(1, "显示表标题");
            showSelect.Add(2, "显示表标识和标题");
            var bindingSource1 = new BindingSource();
            bindingSource1.DataSource = showSelect;

            comboBox_showContent.DisplayMember = "Value";
            comboBox_showContent.ValueMember = "Key";
            comboBox_showContent.DataSource = bindingSource1;
            //初始化表达方式
            Dictionary<int, string> expressSelect = new Dictionary<int, string>();
            // Keys for the expression handler: 0 link number, 1 code, 2 Chinese title.
            expressSelect.Add(0, "用编号表示");
            expressSelect.Add(1, "用标识表示");
            expressSelect.Add(2, "用中文表示");
            var bindingSource2 = new BindingSource();
            bindingSource2.DataSource = expressSelect;

            comboBox_expressMode.DisplayMember = "Value";
            comboBox_expressMode.ValueMember = "Key";
            comboBox_expressMode.DataSource = bindingSource2;
            //初始化选择框显示
            comboBox_showContent.SelectedIndex = 1;
            // Starting on title (index 1) and link number (index 0) matches the modes the embedded
            // grids are created with.
            comboBox_expressMode.SelectedIndex = 0;
        }
        #endregion

        #region 指标区域_单双击事件

        /// <summary>
        /// Double-clicking a cell in any embedded grid acts like the add button.
        /// </summary>
        private void _formsFrm_CellDoubleClick(object sender, EventArgs e)
        {
            button_addSomeField_Click(sender, e);
        }

        private void _formsFrm_AfterSelectCell(object sender, EventArgs e)
        {
            // Reads the grid of the visible tab rather than sender; a tab without a Tag, the tree
            // page, is left alone.
            if (GrouptabCon.SelectedTab != null && GrouptabCon.SelectedTab.Tag != null)
            {
                CommonForm.FormsFrm selectedForm = (CommonForm.FormsFrm)(GrouptabCon.SelectedTab.Tag);
                if (selectedForm.IfFieldCell)
                {
                    // Shows FieldName followed directly by FieldCodeStr; for a cell that is not a
                    // field cell the box is cleared.
                    textBox_currentField.Text = selectedForm.CurFieldInfo.FieldName + selectedForm.CurFieldInfo.FieldCodeStr;
                }
                else
                {
                    textBox_currentField.Text = "";
                }
            }
        }

        #endregion

        #region 显示内容下拉列表框

        /// <summary>
        /// 当改变选中项的的时候变更表达式的显示内容
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox_showContent_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Skipped until Load has built _formsFrm and the tab grids.
            if (_loadFinished)
            {
                if ((int)comboBox_showContent.SelectedValue == 0)//表编号
                {
                    // _formsFrm is also in FormsFrms, so it receives the mode twice; the loop
                    // covers every tab's grid.
                    _formsFrm.SetFormShowContent(CommonForm.FormShowContent.fsc_Code);
                    foreach (CommonForm.FormsFrm form in FormsFrms)
                    {
                        form.SetFormShowContent(CommonForm.FormShowContent.fsc_Code);
                    }
                }
                else if ((int)comboBox_showContent.SelectedValue == 1)//表标题
                {
                    _formsFrm.SetFormShowContent(CommonForm.FormShowContent.fsc_Title);
                    foreach (CommonForm.FormsFrm form in FormsFrms)
                    {
                        form.SetFormShowContent(CommonForm.FormShowContent.fsc_Title);
                    }
                }
                else if ((int)comboBox_showContent.SelectedValue == 2)//表编号和标题 
                {
                    _formsFrm.SetFormShowContent(CommonForm.FormShowContent.fsc_CodeAndTitle);
                    foreach (CommonForm.FormsFrm form in FormsFrms)
                    {
                        form.SetFormShowContent(CommonForm.FormShowContent.fsc_CodeAndTitle);
                    }
                }
            }
        }
        #endregion

        #region 表达方式下拉列表框

        private void comboBox_expressMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_loadFinished)
            {
                // Maps the keys from InitComBox to grid modes: 1 code, 0 link number, 2 title. Any
                // other value changes nothing.
                if ((int)comboBox_expressMode.SelectedValue == 1)//用指标标识
                {
                    _formsFrm.SetFieldShowMode(CommonForm.FieldShowMode.fsm_Code);
                    foreach (CommonForm.FormsFrm form in FormsFrms)
                    {
                        form.SetFieldShowMode(CommonForm.FieldShowMode.fsm_Code);
                    }
                }
                else if ((int)comboBox_expressMode.SelectedValue == 0)//用指标编号
                {
                    _formsFrm.SetFieldShowMode(CommonForm.FieldShowMode.fsm_LinkNum);
                    foreach (CommonForm.FormsFrm form in FormsFrms)
                    {
                        form.SetFieldShowMode(CommonForm.FieldShowMode.fsm_LinkNum);
                    }
                }
                else if ((int)comboBox_expressMode.SelectedValue == 2)//用中文名称
                {
                    _formsFrm.SetFieldShowMode(CommonForm.FieldShowMode.fsm_Title);
                    foreach (CommonForm.FormsFrm form in FormsFrms)
                    {
                        form.SetFieldShowMode(CommonForm.FieldShowMode.fsm_Title);
                    }
                }
            }
        }
        #endregion

        #region 加载按钮的各种响应
        /// <summary>
        /// 选择下拉框的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox_fieldChooseMode_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        #region 两种加载按钮的实现
        /// <summary>
        /// 加载按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_addSomeField_Click(object sender, EventArgs e)
        {
            // Reached from the add button, from a double-click in FieldList (wired in the
            // designer) and from a double-click in an embedded grid.
            if (this._selOne)
            {
                this.selectOne();
            }
            else
            {
                this.selectMuil();
            }
        }

        /// <summary>
        /// 选择一个
        /// </summary>
        private void selectOne()
        {
            // Source of the pick: the visible tab's grid if its Tag holds one, otherwise the first
            // selected item of FieldList on the tree page. With no tab or no selection the list
            // stays empty and nothing changes.
            List<CommonClass.ReturnFieldsInfo> tempInfoList = new List<CommonClass.ReturnFieldsInfo>();
            if (GrouptabCon.SelectedTab != null)
            {
                if (GrouptabCon.SelectedTab.Tag != null)
                {
                    // Repoints the shared _formsFrm to the grid just used.
                    _formsFrm = (CommonForm.FormsFrm)(GrouptabCon.SelectedTab.Tag);
                    tempInfoList = _formsFrm.GetCellsSelectedInfo();
                }
                else if (FieldList.SelectedIndices.Count > 0)
                {
                    //直接指标树上选
                    AddFieldToList(tempInfoList, (FieldDefine)FieldList.Items[FieldList.SelectedIndices[0]].Tag);
                }
            }
            if (tempInfoList.Count > 0)
            {
                // Replaces any earlier pick: only the first entry of the source is kept and
                // written to row 1, and the row count becomes 3, so row 2 is the blank slot.
                this.selectFieldList.Clear();
                this.selectFieldId.Clear();
                //功能为一个选择，所以就只拿指标列表的第第一个
                this.selectFieldList.Add(tempInfoList[0]);
                this.selectFieldId.Add(tempInfoList[0].FieldId);
                selectFieldGridView.GridData.set_CellData(1, 1, tempInfoList[0].FieldCode);
                selectFieldGridView.GridData.set_CellData(2, 1, tempInfoList[0].FieldName);
                selectFieldGridView.RowCount = 3;
            }
        }

        /// <summary>
        /// 添加指标到列表
        /// </summary>
        /// <param name="fieldsInfoList">指标列表</param>
        /// <param name="fieldDefine">指标定义</param>
        private void AddFieldToList(List<CommonClass.ReturnFieldsInfo> fieldsInfoList, FieldDefine fieldDefine)
        {
            // Wraps a tree-page FieldDefine in the same return shape the grid pages produce,
            // marked as table-owned with an empty FieldCodeStr.
            CommonClass.ReturnFieldsInfo tempFieldInfo = new CommonClass.ReturnFieldsInfo();
            tempFieldInfo.FieldCode = fieldDefine.Code;
            tempFieldInfo.FieldId = fieldDefine.ID;
            tempFieldInfo.FieldName = fieldDefine.Title;
            tempFieldInfo.Field = fieldDefine;
            tempFieldInfo.FieldCodeStr = "";
            tempFieldInfo.FieldOwner = CommonClass.FieldsOwnerType.fot_Table;
            fieldsInfoList.Add(tempFieldInfo);
        }

        /// <summary>
        /// 选择多个
        /// </summary>
        private void selectMuil()
        {
            // Gathers entries the same way as selectOne, but appends them instead of replacing the
            // selection.
            List<CommonClass.ReturnFieldsInfo> tempInfoList = new List<CommonClass.ReturnFieldsInfo>();
            if (GrouptabCon.SelectedTab != null)
            {
                if (GrouptabCon.SelectedTab.Tag != null)
                {
                    CommonForm.FormsFrm selectedForm = (CommonForm.FormsFrm)(GrouptabCon.SelectedTab.Tag);
                    tempInfoList = selectedForm.GetCellsSelectedInfo();
                }
                else if (FieldList.SelectedIndices.Count > 0)
                {
                    // Only the first selected list item is taken, even when more are selected.
                    AddFieldToList(tempInfoList, (FieldDefine)FieldList.Items[FieldList.SelectedIndices[0]].Tag);
                }
            }
            if (tempInfoList.Count > 0)
            {
                // A single entry gets an explicit duplicate warning; several entries go through
                // ShowFieldInfoToGrid, which skips duplicates without a message.
                if (tempInfoList.Count == 1)
                {
                    //只有一个单元
                    if (IfCanAdd1(tempInfoList[0]))//判断是否能够加入到已选列表里
                    {
                        // Writes into the blank last row and then adds a row, so a blank slot
                        // stays at the end. From RowCount 2, the field lands on row 1 and RowCount
                        // becomes 3.
                        gridControl.setCellData(1, selectFieldGridView.RowCount - 1, tempInfoList[0].FieldCode);
                        gridControl.setCellData(2, selectFieldGridView.RowCount - 1, tempInfoList[0].FieldName);
                        this.selectFieldList.Add(tempInfoList[0]);
                        this.selectFieldId.Add(tempInfoList[0].FieldId);
                        gridControl.setTableRowCount(selectFieldGridView.RowCount + 1);
                    }
                    else
                    {
                        CommonMsgDlg.WarnDlg("警告", "该指标已经存在，添加无效！");
                    }
                }
                else
                {
                    ShowFieldInfoToGrid(tempInfoList);
                }
            }
        }
        /// <summary>
        /// 显示指标到表格
        /// </summary>
        /// <param name="fieldsInfoList">指标列表</param>
        private void ShowFieldInfoToGrid(List<CommonClass.ReturnFieldsInfo> fieldsInfoList)
        {
            // BeginUpdate and EndUpdate hold back repainting while many rows are added.
            selectFieldGridView.BeginUpdate();
            for (int i = 0; i < fieldsInfoList.Count; i++)
            {
                // selectFieldId grows inside the loop, so an id repeated within fieldsInfoList is
                // also added only once.
                if (IfCanAdd1(fieldsInfoList[i]))
                {
                    gridControl.setCellData(1, selectFieldGridView.RowCount - 1, fieldsInfoList[i].FieldCode);
                    gridControl.setCellData(2, selectFieldGridView.RowCount - 1, fieldsInfoList[i].FieldName);
                    selectFieldList.Add(fieldsInfoList[i]);
                    selectFieldId.Add(fieldsInfoList[i].FieldId);
                    gridControl.setTableRowCount(selectFieldGridView.RowCount + 1);
                }
            }
            selectFieldGridView.EndUpdate();
        }
        #endregion

        #endregion

        #region 表达式生成区的按钮响应
        /// <summary>
        /// 删除某些指标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_deleteSomeField_Click(object sender, EventArgs e)
        {
            // Only the first selected block is handled; its Top and Bottom are grid rows.
            if (selectFieldGridView.GetSelectedFieldCount() > 0)
            {
                GridField tempGridField = selectFieldGridView.GetSelectedField(0);
                // RowCount above 2 means at least one field is listed; with only the header and
                // the blank row, nothing is removed.
                if (selectFieldGridView.RowCount > 2)
                {
                    // Skips row 0 and the trailing blank row. Each removal shifts later entries
                    // down, so index Top-1 is removed once per data row in the block: selecting
                    // rows 2 to 4 removes list entries 1, 2 and 3 by removing index 1 three times.
                    for (int i = tempGridField.Top; i <= tempGridField.Bottom; i++)
                    {
                        if (i > 0 && i < selectFieldGridView.RowCount - 1)
                        {
                            // List.Remove drops the first occurrence of that FieldId.
                            this.selectFieldId.Remove(selectFieldList[tempGridField.Top - 1].FieldId);
                            this.selectFieldList.Remove(this.selectFieldList[tempGridField.Top - 1]);
                        }
                    }
                    //删除行
                    if (tempGridField.Bottom == selectFieldGridView.RowCount - 1)
                    {
                        //增加一行
                        gridControl.appendRow();
                    }
                    // The list updates above cover only data rows; the grid rows themselves are
                    // handed to delRows, and appendRow runs first whenever the block reaches the
                    // last grid row.
                    gridControl.delRows();

                }
            }
        }

        /// <summary>
        ///  增加全部的指标按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_addAllFields_Click(object sender, EventArgs e)
        {
            // Takes every cell of the visible tab's grid, or every item in FieldList on the tree
            // page.
            List<CommonClass.ReturnFieldsInfo> tempInfoList = new List<CommonClass.ReturnFieldsInfo>();
            if (GrouptabCon.SelectedTab != null)
            {
                if (GrouptabCon.SelectedTab.Tag != null)
                {
                    CommonForm.FormsFrm selectedForm = (CommonForm.FormsFrm)(GrouptabCon.SelectedTab.Tag);
                    tempInfoList = selectedForm.GetAllCellsInfo();
                }
                else
                {
                    for (int i = 0; i < FieldList.Items.Count; i++)
                    {
                        AddFieldToList(tempInfoList, (FieldDefine)FieldList.Items[i].Tag);
                    }
                }
            }
            if (tempInfoList.Count > 0)
            {
                for (int i = 0; i < tempInfoList.Count; i++)
                {
                    // Entries with no Field object and fields already chosen are skipped.
                    if (tempInfoList[i].Field != null && IfCanAdd1(tempInfoList[i]))//去除分组
                    {
                        gridControl.setCellData(1, selectFieldGridView.RowCount - 1, tempInfoList[i].FieldCode);
                        gridControl.setCellData(2, selectFieldGridView.RowCount - 1, tempInfoList[i].FieldName);
                        this.selectFieldList.Add(tempInfoList[i]);
                        selectFieldId.Add(tempInfoList[i].FieldId);
                        // Same append pattern as selectMuil, one row per accepted entry, without
                        // BeginUpdate batching.
                        gridControl.setTableRowCount(selectFieldGridView.RowCount + 1);
                    }
                }
            }
        }

        /// <summary>
        /// 清空所有指标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_deleteAllFields_Click(object sender, EventArgs e)
        {
            // Returns the grid to the InitGrid shape: the header row plus one blank row whose
            // cells are emptied.
            selectFieldList.Clear();
            selectFieldId.Clear();
            gridControl.setTableRowCount(2);
            gridControl.setCellData(1, 1, "");
            gridControl.setCellData(2, 1, "");
            // No field row is current any more, so both move buttons are turned off.
            button_moveUpField.Enabled = false;
            button_moveDownField.Enabled = false;
            textBox_fieldTitle.Text = "";
        }

        /// <summary>
        /// 指标上移动按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_moveUpField_Click(object sender, EventArgs e)
        {
            // Grid row r shows list entry r-1, so moving row r up swaps entries r-1 and r-2; with
            // CurRow 3, entries 2 and 1 trade places. Row 1 cannot move up.
            if (selectFieldGridView.CurRow > 1)
            {
                CommonClass.ReturnFieldsInfo temp = new CommonClass.ReturnFieldsInfo();
                temp = selectFieldList[selectFieldGridView.CurRow - 1];
                selectFieldList[selectFieldGridView.CurRow - 1] = selectFieldList[selectFieldGridView.CurRow - 2];
                selectFieldList[selectFieldGridView.CurRow - 2] = temp;
                // The helper swaps the grid rows after the list swap, keeping both in step.
                // selectFieldId is left as it is because only membership matters there.
                gridControl.upMove();
                button_moveDownField.Enabled = true;
                button_moveUpField.Focus();//使聚焦在按钮上，避免再次上移。
                //如果该行在第一行，则按钮不可用
                if (selectFieldGridView.CurRow == 1)
                {
                    // Once the field reaches row 1 there is nothing above it.
                    button_moveUpField.Enabled = false;
                    button_moveDownField.Focus();//使聚焦在按钮上，避免再次上移。
                }
            }
        }

        /// <summary>
        /// 指标下移动按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_moveDownField_Click(object sender, EventArgs e)
        {
            // RowCount-2 is the last data row, since the final row is the blank slot. With
            // RowCount 5 (fields on rows 1 to 3), rows 1 and 2 can move down and row 3 cannot.
            if (selectFieldGridView.CurRow < selectFieldGridView.RowCount - 2)
            {
                CommonClass.ReturnFieldsInfo temp = new CommonClass.ReturnFieldsInfo();
                // Swaps entry r-1 with entry r, the list counterpart of grid rows r and r+1.
                temp = selectFieldList[selectFieldGridView.CurRow - 1];
                selectFieldList[selectFieldGridView.CurRow - 1] = selectFieldList[selectFieldGridView.CurRow];
                selectFieldList[selectFieldGridView.CurRow] = temp;
                gridControl.downMove();
                button_moveUpField.Enabled = true;
                button_moveDownField.Focus();//使聚焦在按钮上，避免再次下移。
                // Reaching the last data row ends downward moves.
                if (selectFieldGridView.CurRow == selectFieldGridView.RowCount - 2)
                {
                    button_moveDownField.Enabled = false;
                    button_moveUpField.Focus();//使聚焦在按钮上，避免再次下移。
                }

            }
        }

        /// <summary>
        /// 公示计算的按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_formula_Click(object sender, EventArgs e)
        {
            // The blank last row cannot be turned into a formula.
            if (selectFieldGridView.CurRow < selectFieldGridView.RowCount - 1)
            {
                if (GetCreateFormmula!=null)
                {
                    // A null result leaves the row as it was. Otherwise item 0 is the expression
                    // text and item 1 its title, so at least two items are expected.
                    List<string> formulaValue = GetCreateFormmula();
                    if (formulaValue != null)
                    {
                        // The old id is kept so its slot in selectFieldId can still be found after
                        // Clear resets the entry.
                        int oldFieldId = selectFieldList[selectFieldGridView.CurRow - 1].FieldId;
                        selectFieldList[selectFieldGridView.CurRow - 1].Clear();//初始化属性
                        selectFieldList[selectFieldGridView.CurRow - 1].FieldCode = formulaValue[0];
                        selectFieldList[selectFieldGridView.CurRow - 1].FieldCodeStr = formulaValue[1];
                        selectFieldList[selectFieldGridView.CurRow - 1].FieldOwner = CommonClass.FieldsOwnerType.fot_Formula;
                        // The old id is replaced by whatever FieldId the cleared entry now holds,
                        // so the original field no longer counts as chosen and can be added again.
                        selectFieldId[selectFieldId.IndexOf(oldFieldId)] = selectFieldList[selectFieldGridView.CurRow - 1].FieldId;
                        // Grid row CurRow and list index CurRow-1 hold the same entry.
                        gridControl.setCellData(1, selectFieldGridView.CurRow, formulaValue[0]);
                        gridControl.setCellData(2, selectFieldGridView.CurRow, formulaValue[1]);
                    } 
                }
                else
                {
                    // Reached only when no formula builder delegate has been set.
                    CommonMsgDlg.ErrorDlg("出错", "调用公式生成器失败！");
                }
            }
        }

        #endregion

        #region 其他按钮的响应

        #region 显示所有记录按钮事件
        private void checkBox_allDevide_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Keystroke filter for a digits-only box: '.' is swallowed, while backspace and the four
        /// clipboard and undo control codes pass. Any other character outside '0' to '9' is
        /// blocked: typing 'a' sets Handled, typing '7' does not.
        /// </summary>
        private void textBox_allDevide_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 不允许输入"."
            if (e.KeyChar == '.')
            {
                e.Handled = true;
            }

            // 允许输入backspace
            if (e.KeyChar == (char)8 || e.KeyChar == '.')
            {
                return;
            }

            // 允许输入ctrl+c  ctrl+x  ctrl+v  ctrl+z
            if (e.KeyChar == (char)3 || e.KeyChar == (char)24
                || e.KeyChar == (char)26 || e.KeyChar == (char)22)
            {
                return;
            }

            // 只允许输出0～9
            if (e.KeyChar < '0' || e.KeyChar > '9')
            {
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// 下拉任务框改变任务的改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comboBox_currentTask_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignored during construction and loading, including any change raised when Load
            // selects the first task.
            if (_loadFinished)
            {
                _formsFrm = null;
                // Keeps the resize and combo handlers idle while the tabs are rebuilt; if
                // loadChildGroup throws, the flag stays false and those handlers stay idle.
                _loadFinished = false;
                // The bound key: -1 for all tasks, otherwise a task ID.
                _currentTaskId = (int)comboBox_currentTask.SelectedValue;
                try
                {
                    loadChildGroup();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                _loadFinished = true;
            }
        }

        //确定按钮
        private void button_OK_Click(object sender, EventArgs e)
        {
            // The designer sets DialogResult.OK on this button and Cancel on the other, so a
            // caller using ShowDialog tells them apart that way. GetAllFieldsSelectedInfo returns
            // the same list either way.
            Close();
        }

        //取消按钮
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion

        /// <summary>
        /// 判断是否可是添加
        /// </summary>
        /// <param name="fieldsInfo"></param>
        /// <returns></returns>
        private bool IfCanAdd(CommonClass.ReturnFieldsInfo fieldsInfo)
        {
            // Linear scan of selectFieldList by FieldId; the add paths shown call IfCanAdd1
            // instead.
            foreach (CommonClass.ReturnFieldsInfo tempinfo in selectFieldList)
            {
                if (tempinfo.FieldId == fieldsInfo.FieldId)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 判断是否可是添加
        /// </summary>
        /// <param name="fieldsInfo"></param>
        /// <returns></returns>
        private bool IfCanAdd1(CommonClass.ReturnFieldsInfo fieldsInfo)
        {
            // Checks the FieldId list, so a pick is refused when any chosen entry already carries
            // the same id.
            if (selectFieldId.Contains(fieldsInfo.FieldId))
                return false;
            else
            {
                return true;
            }
        }

        #region 获得操作

        /// <summary>
        /// 获得所选单元格的指标信息返回类
        /// </summary>
        /// <returns>返回数据</returns>
        public List<CommonClass.ReturnFieldsInfo> GetAllFieldsSelectedInfo()
        {
            // Returns the form's own list, not a copy, so changes the caller makes show up in the
            // dialog's state.
            return selectFieldList;
        }
        #endregion

        /// <summary>
        /// tab改变时候事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A tab holding an embedded grid turns the display boxes on and shows that grid under
            // a wait cursor. The tree page turns them off, as the display modes are only applied
            // to the grids.
            if (GrouptabCon.SelectedTab != null)
            {
                if (GrouptabCon.SelectedTab.Tag != null)
                {
                    taskgroupBox.Enabled = true;
                    showgroupBox.Enabled = true;
                    expressgroupBox.Enabled = true;
                    CommonForm.FormsFrm selectedForm = (CommonForm.FormsFrm)(GrouptabCon.SelectedTab.Tag);
                    Cursor.Current = Cursors.WaitCursor;
                    selectedForm.Show();
                    Cursor.Current = Cursors.Default;
                }
                else
                {
                    taskgroupBox.Enabled = false;
                    showgroupBox.Enabled = false;
                    expressgroupBox.Enabled = false;
                }
            }


        }

        private void ChooseFromFormFrm_Shown(object sender, EventArgs e)
        {
        }
        private void selectFieldGridView_OnCellClick(object sender, AxJQGridViewControl.IJQGridViewEvents_OnCellClickEvent e)
        {
            // A click on any cell enables the formula button and puts the current row's title into
            // the title box; leaving the grid disables the formula button again.
            button_formula.Enabled = true;
            textBox_fieldTitle.Text = selectFieldGridView.GridData.get_CellData(2, selectFieldGridView.CurRow);
            // The move buttons follow the current row among the data rows 1 to RowCount-2. With
            // RowCount 5, row 1 gets down only, row 2 both, row 3 up only, and the header or blank
            // row neither. A single field (RowCount 3) gets neither.
            if (selectFieldGridView.RowCount > 2)
            {
                if (selectFieldGridView.CurRow > 1 && selectFieldGridView.CurRow < selectFieldGridView.RowCount - 2)
                {
                    button_moveUpField.Enabled = true;
                    button_moveDownField.Enabled = true;
                }
                else if (selectFieldGridView.CurRow == 1
                    && selectFieldGridView.CurRow != selectFieldGridView.RowCount - 2)
                {
                    button_moveUpField.Enabled = false;
                    button_moveDownField.Enabled = true;
                }
                else if (selectFieldGridView.CurRow != 1
                    && selectFieldGridView.CurRow == selectFieldGridView.RowCount - 2)
                {
                    button_moveUpField.Enabled = true;
                    button_moveDownField.Enabled = false;
                }
                else
                {
                    button_moveUpField.Enabled = false;
                    button_moveDownField.Enabled = false;
                }
            }
            else
            {
                button_moveUpField.Enabled = false;
                button_moveDownField.Enabled = false;
            }

        }

        private void selectFieldGridView_Leave(object sender, EventArgs e)
        {
            button_formula.Enabled = false;
        }

        #region 指标树相关代码
        private void fieldTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Rebuilds the list from the selected node: a group node lists its group's fields, a
            // table node its table's fields, and the virtual root leaves the list empty. The
            // node's Name holds the ID.
            FieldList.Items.Clear();
            if (((NodeTag)fieldTree.SelectedNode.Tag).nodeType == NodeType.nt_Group)
            {
                FieldList.Items.AddRange(ReadFieldsForListView(NodeType.nt_Group, Convert.ToInt32(fieldTree.SelectedNode.Name)));
            }
            if (((NodeTag)fieldTree.SelectedNode.Tag).nodeType == NodeType.nt_Table)
            {
                FieldList.Items.AddRange(ReadFieldsForListView(NodeType.nt_Table, Convert.ToInt32(fieldTree.SelectedNode.Name)));
            }
            FieldList.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }
        /// <summary>
        /// Item text is "[Code]Title", Tag holds the FieldDefine that the add handlers cast back,
        /// and Name holds the ID. A null lookup result gives an empty array.
        /// </summary>
        public ListViewItem[] ReadFieldsForListView(NodeType nodeType, int parentId)
        {
            List<ListViewItem> lvi = new List<ListViewItem>();
            if (nodeType == NodeType.nt_Group)
            {
                List<FieldDefine> list = GetAllFieldsInGroup(parentId);
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        ListViewItem temp = new ListViewItem("[" + list[i].Code + "]" + list[i].Title);
                        temp.Tag = list[i];
                        temp.Name = list[i].ID.ToString();
                        lvi.Add(temp);
                    }
                }
            }
            else if (nodeType == NodeType.nt_Table)
            {
                List<FieldDefine> list = GetAllFieldsInTable(parentId);
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        // Table lists skip fields of type mft_Mixed; group lists show every field.
                        if (list[i].Type == FieldType.mft_Mixed)//不显示混合指标
                        { continue; }
                        ListViewItem temp = new ListViewItem("[" + list[i].Code + "]" + list[i].Title);
                        temp.Tag = list[i];
                        temp.Name = list[i].ID.ToString();
                        lvi.Add(temp);
                    }
                }
            }
            return lvi.ToArray();
        }

        /// <summary>
        /// Copies the first selected item's text into the current-field box, or clears the box when
        /// nothing is selected.
        /// </summary>
        private void FieldList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (FieldList.SelectedIndices.Count > 0)
            {
                textBox_currentField.Text = FieldList.Items[FieldList.SelectedIndices[0]].Text;
            }
            else
            {
                textBox_currentField.Text = "";
            }
        }
        #endregion


        /// <summary>
        ///    大小改变后让tab页中的form随之改变自己的大小。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GropuPage_SizeChanged(object sender, EventArgs e)
        {
            // Skipped while tabs are being built; afterwards each page resize refits its grid.
            if (_loadFinished)
            {
                TabPage tabPage = (TabPage)sender;
                // Relies on the embedded grid being the page's first control, which holds for the
                // pages LoadAllForms and loadChildGroup create.
                CommonForm.FormsFrm tempForm = (CommonForm.FormsFrm)tabPage.Controls[0];
                tempForm.Location = new Point(0, 0);
                tempForm.Size = tabPage.Size;
                tempForm.WindowState = FormWindowState.Normal;
                tempForm.Show();
            }
        }

        #region 析构函数
        /// <summary>
        /// 析构函数
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer's component container, then the form's own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion




    }
}
