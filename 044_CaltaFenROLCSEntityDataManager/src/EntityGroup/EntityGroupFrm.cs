/*
 * Manages entity groups: a lazily loaded group tree on the left, the selected group's edit fields
 * in the centre, and the group's entities on the right. The designer binds the form's public
 * properties to providerSource1, the provider of the ModelNEntityGroup model. Each operation
 * follows the same pattern: set those properties, call Action with an action name, then read the
 * results back from the same properties. A non-empty AlertMessage after the call is treated as
 * failure and shown to the user. After an add, edit or move, ReloadEntityGroupTree rebuilds the
 * tree and reselects the current path, and the resulting AfterSelect refills the edit fields.
 */
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Window;
using CaltaFen.CommonControl;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static CaltaFen.ROL.UI.EntityTree.CS.EntityGroup.ModelTEntityGroup;
using CaltaFen.ROL.Client.EntityTree;
using System.Drawing;
using CaltaFen.ROL.BM.BusinessInterface;
using CaltaFen.ROL.CS.Formula;

namespace CaltaFen.ROL.CS.EntityDataManager.EntityGroup
{
    public partial class EntityGroupFrm : UIForm
    {
        /// <summary>
        /// ToolStripDropDown
        /// </summary>
        private ToolStripDropDown _dropDown = null;
        /// <summary>
        /// 静态树组件
        /// </summary>
        private TreeView _treeView = null;
        /// <summary>
        /// 分组树当前选中节点
        /// </summary>
        private TreeNode _currentNode = null;

        /// <summary>
        /// InitializeComponent creates the controls, the property bindings and the
        /// ModelNEntityGroup model definition before the base-form DomainName property is set.
        /// </summary>
        public EntityGroupFrm()
        {
            InitializeComponent();

            // 设置域名称
            this.DomainName = "EntityGroup";
        }

        /// <summary>
        /// Subscribed in EntityGroupFrm_Load. A level-0 node is the entity tree's root, so removal
        /// is disabled there and enabled for any deeper node.
        /// </summary>
        private void entityTree_EntityTreeAfterSelectEvent(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Level == 0)
            {
                tsbtnEntityDelete.Enabled = false;
            }
            else
            {
                tsbtnEntityDelete.Enabled = true;
            }
        }

        /// <summary>
        /// 实体视图ID
        /// </summary>
        public int EntityViewId { get; set; }

        /// <summary>
        /// 父节点
        /// </summary>
        public int ParentId { get; set; }

        /// <summary>
        /// 树数据
        /// </summary>
        public List<GroupTreeItem> GroupTreeItems { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string AlertMessage { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 上级分组
        /// </summary>
        public string ParentGroup { get; set; }

        /// <summary>
        /// 树当前选中节点
        /// </summary>
        public GroupTreeItem SelectedItem { get; set; }

        /// <summary>
        /// 是否自动
        /// </summary>
        public bool IsAuto { get; set; }

        /// <summary>
        /// 匹配公式
        /// </summary>
        public string MatchedFormula { get; set; }

        /// <summary>
        /// 实体数目
        /// </summary>
        public int EntitiesCount { get; set; }

        /// <summary>
        /// 新节点key
        /// </summary>
        public int NewItemKey { get; set; }

        /// <summary>
        /// 当前选中节点的路径
        /// </summary>
        public string[] CurrentItemPath { get; set; }

        /// <summary>
        /// 选中的实体
        /// </summary>
        public List<String> SelectedEntities { get; set; }

        /// <summary>
        /// 选中的分组节点
        /// </summary>
        public string SelectedGroupItem { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // ParentId is bound and read by GetAllGroups. It is reset to 0 because BeforeExpand
            // and the parent picker change it, and 0 is the parent id this form uses for the
            // "AllGroups" root.
            ParentId = 0;
            Action("ModelNEntityGroup.GetAllGroups");
            // A null or empty result adds no nodes; AlertMessage is shown only if the model filled
            // it. Init never clears the root, so callers clear it first or the top-level nodes
            // would be duplicated.
            if (GroupTreeItems != null && GroupTreeItems.Count > 0)
            {
                foreach (GroupTreeItem item in GroupTreeItems)
                {
                    // Nodes["AllGroups"] looks the root up by the Name set in the designer. Each
                    // new node's Tag holds its GroupTreeItem, which the selection, expansion and
                    // path-search code all cast back.
                    TreeNode node = gropTree.Nodes["AllGroups"].Nodes.Add(item.Name);
                    node.Tag = item;
                    if (item.HasChildren)
                    {
                        // The placeholder child has no Tag. It makes the expand glyph appear, and
                        // gropTree_BeforeExpand treats the Tag-less first child as the signal to
                        // load the real children.
                        node.Nodes.Add("假节点");
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(AlertMessage))
                {
                    CommonMsgDlg.WarnDlg(AlertMessage);
                }
            }

            // The root is expanded only when at least one group was added, so an empty result
            // leaves it collapsed.
            if (gropTree.Nodes["AllGroups"].Nodes.Count > 0)
            {
                gropTree.Nodes["AllGroups"].Expand();
            }
        }

        /// <summary>
        /// 加载窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EntityGroupFrm_Load(object sender, EventArgs e)
        {
            // The entity tree's selection handler is hooked here rather than in the designer,
            // before the first load of groups.
            entityTree.EntityTreeAfterSelectEvent += entityTree_EntityTreeAfterSelectEvent;
            Init();
        }

        /// <summary>
        /// 分组树展开前
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gropTree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // 点击"+"符号时的操作
            // Children are loaded only while the placeholder, which has no Tag, is still present.
            if (e.Node.Nodes.Count == 0 || e.Node.Nodes[0].Tag != null)
            {
                return;
            }
            // The placeholder is removed before loading. A later expansion then finds either real
            // children with Tags or no children, and returns early either way.
            e.Node.Nodes.RemoveAt(0);
            // The root carries the string "AllGroups" as its Tag and gets its children from Init,
            // so only group nodes fetch children here.
            if (e.Node.Tag.ToString() != "AllGroups")
            {
                // ParentId is borrowed only for this query because it also holds the parent chosen
                // for a pending add or save. For example, with ParentId 5 picked, expanding group
                // 12 queries with 12 and then puts 5 back.
                int savedParentId = this.ParentId;
                this.ParentId = Convert.ToInt32(((GroupTreeItem)e.Node.Tag).ID);
                Action("ModelNEntityGroup.GetAllGroups");
                this.ParentId = savedParentId;
                if (GroupTreeItems != null && GroupTreeItems.Count > 0)
                {
                    foreach (GroupTreeItem item in GroupTreeItems)
                    {
                        // Child nodes are built exactly as in Init, so grandchildren with
                        // HasChildren get their own placeholder and load on demand.
                        TreeNode node = e.Node.Nodes.Add(item.Name);
                        node.Tag = item;
                        if (item.HasChildren)
                        {
                            node.Nodes.Add("假节点");
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(AlertMessage))
                    {
                        CommonMsgDlg.WarnDlg(AlertMessage);
                    }
                    // On failure the node is left with no children. Because the placeholder is
                    // already gone, expanding it again does nothing until the tree is rebuilt.
                    return;
                }
            }
        }

        /// <summary>
        /// ToolStripDropDown TreeView AfterSelect
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The picked parent is compared with the group being edited only by display text, so
            // any node whose text equals txtGroupName is refused as a parent.
            if (this.txtGroupName.Text != this._treeView.SelectedNode.Text)
            {
                this.txtParentGroup.Text = this._treeView.SelectedNode.Text;
                // The root's Tag is a string, not a GroupTreeItem, so picking it yields parent id
                // 0. A group node yields its numeric ID.
                ParentId = _treeView.SelectedNode.Tag is GroupTreeItem ? Convert.ToInt32(((GroupTreeItem)_treeView.SelectedNode.Tag).ID) : 0;
                this.txtParentGroup.Tag = ParentId;
            }
            else
            {
                CommonMsgDlg.WarnDlg("不能以自身为父节点！");
            }
        }

        /// <summary>
        ///上级分组 按钮 点击操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnStaticTree_Click(object sender, EventArgs e)
        {
            // A fresh picker tree is built on every click, so it reflects whatever gropTree has
            // loaded at that moment.
            this._treeView = new TreeView();
            // Only gropTree's top-level nodes are looped and name-checked. Clone carries each
            // one's descendants, including any unexpanded placeholders, into the picker.
            foreach (TreeNode node in this.gropTree.Nodes)
            {
                if (txtGroupName.Text != node.Text)
                {
                    var newNode = node.Clone() as TreeNode;
                    this._treeView.Nodes.Add(newNode);
                }
            }
            _treeView.AfterSelect += new TreeViewEventHandler(_treeView_AfterSelect);
            // The picker reuses gropTree_BeforeExpand, which works on e.Node. Expanding a
            // placeholder in the picker therefore loads children into the picker's own nodes, not
            // into gropTree.
            _treeView.BeforeExpand += new TreeViewCancelEventHandler(gropTree_BeforeExpand);
            // The picker tree is hosted in a borderless ToolStripDropDown with no margin or
            // padding. It is shown at the clicked button's location relative to P_Center.
            _treeView.AutoSize = true;

            // 创建DropDown容器
            _dropDown = new ToolStripDropDown()
            {
                Margin = Padding.Empty,
                Padding = Padding.Empty,
                AutoSize = true
            };
            // 创建容器承载控件
            var treeHost = new ToolStripControlHost(_treeView)
            {
                Margin = Padding.Empty,
                Padding = Padding.Empty,
                AutoSize = true
            };

            // 添加承载控件
            _dropDown.Items.Add(treeHost);
            // 显示容器
            _dropDown.Show(this.P_Center, new Point(((Button)sender).Location.X, ((Button)sender).Location.Y));
        }

        /// <summary>
        /// 转换命令执行类型
        /// </summary>
        /// <param name="operateType"></param>
        private void SwitchOperateType(string operateType)
        {
            // Each mode sets toolbar and panel state. _operateType is changed only by GroupSelect
            // and AddGroup, and tsbtnSave_Click uses it to choose between adding and editing.
            switch (operateType)
            {
                case "GroupSelect":
                    // Selecting a group puts the form in edit mode, so a later save without
                    // pressing Add runs EditGroup.
                    _operateType = "EditGroup";
                    tsbtnDelete.Enabled = true;
                    tsbtnSave.Enabled = true;
                    // SelectedItem.Tag is read as a JsonObject. An empty PrevID or NextID disables
                    // Up or Down; for example, the first sibling has an empty PrevID, so Up is
                    // disabled.
                    var item = (JsonObject)(object)SelectedItem.Tag;
                    tsbtnUp.Enabled = !string.IsNullOrEmpty(item["PrevID"].ToString()) ? true : false;
                    tsbtnDown.Enabled = !string.IsNullOrEmpty(item["NextID"].ToString()) ? true : false;
                    P_Center.Visible = true;
                    P_Right.Visible = true;
                    break;
                case "AddGroup":
                    _operateType = "AddGroup";
                    tsbtnDelete.Enabled = false;
                    tsbtnSave.Enabled = true;
                    tsbtnUp.Enabled = false;
                    tsbtnDown.Enabled = false;
                    break;
                // The "Init" mode hides both detail panels and disables Delete, Save, Up and Down,
                // but leaves _operateType unchanged.
                case "Init":
                    tsbtnDelete.Enabled = false;
                    tsbtnSave.Enabled = false;
                    tsbtnUp.Enabled = false;
                    tsbtnDown.Enabled = false;
                    P_Center.Visible = false;
                    P_Right.Visible = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 新增分组
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsBtnAdd_Click(object sender, EventArgs e)
        {
            // Only the name and description are cleared. The auto-group checkbox and formula keep
            // their previous values.
            txtGroupName.Text = string.Empty;
            txtDescription.Text = string.Empty;
            // With no selection yet, the parent box keeps its current text; Save refuses an empty
            // parent.
            if (SelectedItem != null)
            {
                if (SelectedItem.ID != "AllGroups")
                {
                    txtParentGroup.Text = SelectedItem.Name;
                    // The selected group becomes the parent of the new group through the bound
                    // ParentId, and the Tag mirrors the same id.
                    ParentId = Convert.ToInt32(SelectedItem.ID);
                    txtParentGroup.Tag = ParentId;
                }
                else
                {
                    // Choosing the root left the panels hidden in "Init" mode, so they are shown
                    // here; otherwise a new top-level group could not be entered.
                    txtParentGroup.Text = "所有实体分组";
                    ParentId = 0;
                    txtParentGroup.Tag = 0;
                    P_Center.Visible = true;
                    P_Right.Visible = true;
                }
            }
            SwitchOperateType("AddGroup");
        }

         /// <summary>
        /// 在子节点中查找并选中指定节点
        /// </summary>
        /// <param name="node"></param>
        /// <param name="newItemKey"></param>
        private void LoopFindAndSelectNode(TreeNode node, int newItemKey)
        {
            // Only the direct children of the given node are searched. The first child whose ID
            // matches is selected, which raises gropTree_AfterSelect. It is also expanded, which
            // lazily loads its children for the next step of a path.
            if(node.Nodes.Count > 0)
            {
                foreach(TreeNode tmp in node.Nodes)
                {
                    if(((GroupTreeItem)tmp.Tag).ID == newItemKey.ToString())
                    {
                        gropTree.SelectedNode = tmp;
                        tmp.Expand();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// "匹配公式" 按钮 点击操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFormula_Click(object sender, EventArgs e)
        {
            // The formula builder opens in Query mode, seeded with the current formula. When it
            // returns true, the first returned string replaces the formula.
            var frm = new FormulaBuilder();
            var result = frm.getFormulaForm(CheckExprType.Query, txtMatchedFormula.Text);
            if (result)
            {
                txtMatchedFormula.Text = frm.GetReturn()[0];
            }
        }

        /// <summary>
        /// 是否自动分组 复选框 操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chbAutoGroup_CheckedChanged(object sender, EventArgs e)
        {
            // IsAuto is bound, so the checkbox state reaches the model on the next action. Setting
            // Checked in code, as gropTree_AfterSelect does, also runs this handler.
            IsAuto = chbAutoGroup.Checked;
            if (IsAuto)
            {
                labMatchedFormula.Visible = true;
                txtMatchedFormula.Visible = true;
                btnFormula.Visible = true;
            }
            else
            {
                labMatchedFormula.Visible = false;
                txtMatchedFormula.Visible = false;
                btnFormula.Visible = false;
            }
        }

        /// <summary>
        /// 保存新增或编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation stops at the first failing check and focuses the related field. The
                // order is name, parent, formula (only when IsAuto is set), then the
                // model-supplied EntityViewId.
                if (string.IsNullOrEmpty(txtGroupName.Text))
                {
                    CommonMsgDlg.WarnDlg("分组名称为必填项，请确认是否已填写！");
                    this.txtGroupName.Focus();
                    return;
                }

                if (string.IsNullOrEmpty(txtParentGroup.Text))
                {
                    CommonMsgDlg.WarnDlg("上级分组为必填项，请确认是否已填写！");
                    this.txtParentGroup.Focus();
                    return;
                }

                if (IsAuto && string.IsNullOrEmpty(txtMatchedFormula.Text))
                {
                    CommonMsgDlg.WarnDlg("请确认匹配公式是否为空！");
                    this.txtMatchedFormula.Focus();
                    return;
                }

                // EntityViewId is filled only through the binding. A value of 0 means no view id
                // is available, so nothing is sent.
                if (EntityViewId == 0)
                {
                    CommonMsgDlg.WarnDlg("无法获取实体视图ID！");
                    return;
                }

                // Only "AddGroup" creates a group. Any other value, including the initial empty
                // string, runs EditGroup.
                if (this._operateType.Equals("AddGroup"))
                {
                    // The text fields are copied into the bound properties before the action.
                    // ParentId and IsAuto were set earlier by the picker, the Add button or the
                    // checkbox.
                    GroupName = txtGroupName.Text;
                    Description = txtDescription.Text;
                    MatchedFormula = txtMatchedFormula.Text;
                    Action("ModelNEntityGroup.AddGroup");
                    // On failure the tree is not rebuilt and the entered values stay in the fields
                    // for correction.
                    if (!string.IsNullOrEmpty(AlertMessage))
                    {
                        CommonMsgDlg.WarnDlg(AlertMessage);
                        return;
                    }
                    // The rebuild reselects the current path and then the node whose ID equals
                    // NewItemKey, if one is among the selected node's children.
                    ReloadEntityGroupTree();
                }
                else
                {
                    GroupName = txtGroupName.Text;
                    Description = txtDescription.Text;
                    MatchedFormula = txtMatchedFormula.Text;
                    Action("ModelNEntityGroup.EditGroup");
                    if (!string.IsNullOrEmpty(AlertMessage))
                    {
                        CommonMsgDlg.WarnDlg(AlertMessage);
                        return;
                    }
                    ReloadEntityGroupTree();
                }
            }
            catch (Exception ex)
            {
                // Any exception from validation, the action or the rebuild ends in this error
                // dialog.
                CommonMsgDlg.ErrorDlg("出错了", ex.Message);
            }
        }

        /// <summary>
        /// 分组树 AfterSelect
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gropTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // The root's Tag is the string "AllGroups". Every other node's Tag is a
                // GroupTreeItem.
                if (e.Node.Tag.ToString() != "AllGroups")
                {
                    _currentNode = e.Node;
                    var item = (GroupTreeItem)e.Node.Tag;
                    SelectedItem = item;
                    // GroupTreeSelect reads the bound SelectedItem and fills GroupName,
                    // Description, ParentGroup, IsAuto, MatchedFormula, EntitiesCount and
                    // EntityViewId. An empty GroupName is treated as failure.
                    Action("ModelNEntityGroup.GroupTreeSelect");
                    if (!string.IsNullOrEmpty(GroupName))
                    {
                        txtGroupName.Text = GroupName;
                        txtDescription.Text = Description;
                        txtParentGroup.Text = ParentGroup;
                        if (IsAuto)
                        {
                            // Setting Checked raises chbAutoGroup_CheckedChanged, which also sets
                            // IsAuto and the formula controls' visibility. These lines then set
                            // the same state explicitly and fill the formula text.
                            chbAutoGroup.Checked = true;
                            labMatchedFormula.Visible = true;
                            txtMatchedFormula.Visible = true;
                            btnFormula.Visible = true;
                            txtMatchedFormula.Text = MatchedFormula;
                        }
                        else
                        {
                            chbAutoGroup.Checked = false;
                            labMatchedFormula.Visible = false;
                            txtMatchedFormula.Visible = false;
                            txtMatchedFormula.Text = string.Empty;
                            btnFormula.Visible = false;
                        }

                        // The count shown is the EntitiesCount just returned by GroupTreeSelect.
                        txtEntityCount.Text = "当前分组共包含 " + EntitiesCount.ToString() + " 家单位 ";

                        SwitchOperateType("GroupSelect");

                        // Int32.Parse throws on a non-numeric ID; that exception is caught below
                        // and shown as a warning.
                        entityTree.Init(EntityViewId, Int32.Parse(SelectedItem.ID));
                    }
                    else if (!string.IsNullOrEmpty(AlertMessage))
                    {
                        CommonMsgDlg.WarnDlg(AlertMessage);
                    }
                }
                else
                {
                    // Selecting the root stores a placeholder item with ID "AllGroups".
                    // tsBtnAdd_Click and tsbtnSet_Click check for that ID.
                    SelectedItem = new GroupTreeItem();
                    SelectedItem.ID = "AllGroups";
                    SwitchOperateType("Init");
                }
            }
            catch (Exception ex)
            {
                CommonMsgDlg.WarnDlg(ex.Message);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbtnDelete_Click(object sender, EventArgs e)
        {
            // Only a null SelectedItem is refused, which happens before any node has been
            // selected.
            if (SelectedItem == null)
            {
                CommonMsgDlg.MsgDlg("请选择要删除的分组！");
                return;
            }
            if (CommonMsgDlg.YesNoDlg("确定要删除此分组吗？") == DialogResult.Yes)
            {
                Action("ModelNEntityGroup.DeleteGroup");
                // The form returns to "Init" mode and rebuilds the tree between BeginUpdate and
                // EndUpdate, so the view is not repainted once per added node.
                SwitchOperateType("Init");
                gropTree.BeginUpdate();
                gropTree.Nodes["AllGroups"].Nodes.Clear();
                Init();
                gropTree.EndUpdate();

                // The placeholder item replaces the deleted group so later toolbar actions see the
                // root as current.
                SelectedItem = new GroupTreeItem();
                SelectedItem.ID = "AllGroups";
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbtnClose_Click(object sender, EventArgs e)
        {
            // When the form is shown as a dialog, setting DialogResult closes it.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 上移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbtnUp_Click(object sender, EventArgs e)
        {
            if (SelectedItem == null)
            {
                CommonMsgDlg.MsgDlg("请选择分组！");
                return;
            }
            // MoveUpGroup works on the bound SelectedItem. On success the tree is rebuilt so the
            // new sibling order is displayed.
            Action("ModelNEntityGroup.MoveUpGroup");
            if (!string.IsNullOrEmpty(AlertMessage))
            {
                CommonMsgDlg.MsgDlg(AlertMessage);
                return;
            }

            ReloadEntityGroupTree();
        }

        /// <summary>
        /// 重载实体分组树
        /// </summary>
        private void ReloadEntityGroupTree()
        {
            // ReloadEntityGroupTree is called only after a successful action, relying on the model
            // to have filled CurrentItemPath and, for an add, NewItemKey.
            gropTree.BeginUpdate();
            gropTree.Nodes["AllGroups"].Nodes.Clear();
            Init();
            // Each id on the path is looked for among the direct children of the node found for the
            // previous id. Selecting a node raises gropTree_AfterSelect, which reloads the form fields.
            TreeNode pathNode = gropTree.Nodes["AllGroups"];
            // CurrentItemPath is walked root first. For example, ["AllGroups","3","7"] skips
            // "AllGroups", selects and expands group 3 among the root's children, then searches
            // group 3's freshly loaded children for 7.
            for (int i = 0; i < CurrentItemPath.Length; i++)
            {
                if (CurrentItemPath[i] != "AllGroups")
                {
                    LoopFindAndSelectNode(pathNode, Convert.ToInt32(CurrentItemPath[i]));
                    pathNode = gropTree.SelectedNode ?? pathNode;
                }
            }

            // After the path walk, a child of the selected node whose ID equals NewItemKey is
            // selected instead, so a newly added group becomes current.
            foreach (var childTreeNode in gropTree.SelectedNode.Nodes)
            {
                if (((GroupTreeItem)((TreeNode)childTreeNode).Tag).ID == NewItemKey.ToString())
                {
                    gropTree.SelectedNode = (TreeNode)childTreeNode;
                }
            }
            gropTree.EndUpdate();
        }

        /// <summary>
        /// 下移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbtnDown_Click(object sender, EventArgs e)
        {
            // Same flow as moving up: refuse when nothing is selected, run MoveDownGroup, and
            // rebuild only on success.
            if (SelectedItem == null)
            {
                CommonMsgDlg.MsgDlg("请选择分组！");
                return;
            }
            Action("ModelNEntityGroup.MoveDownGroup");
            if (!string.IsNullOrEmpty(AlertMessage))
            {
                CommonMsgDlg.MsgDlg(AlertMessage);
                return;
            }
            ReloadEntityGroupTree();
        }

        /// <summary>
        /// 添加实体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbtnEntityAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // Entities cannot be added by hand to an auto group, whose members come from its
                // matching formula.
                if (IsAuto)
                {
                    CommonMsgDlg.MsgDlg("当前选中分组为自动分组，不能手动添加实体！");
                    return;
                }

                if (EntityViewId == 0)
                {
                    CommonMsgDlg.WarnDlg("无法获取实体实图ID！");
                    return;
                }

                // GetEntities fills SelectedEntities with the group's current entity keys. These
                // are handed to the picker as its preselected keys.
                Action("ModelNEntityGroup.GetEntities");
                if (!string.IsNullOrEmpty(AlertMessage))
                {
                    CommonMsgDlg.WarnDlg(AlertMessage);
                    return;
                }
                EntitySelectControl entitySelectControl = new EntitySelectControl();
                entitySelectControl.EntitySelect.EntityViewIdMember = EntityViewId;
                entitySelectControl.EntitySelect.EntityTree.EntityViewIdMember = EntityViewId.ToString();
                entitySelectControl.EntitySelect.SelectedEntityKeyDatasMember = this.SelectedEntities;
                // Only an OK result sends the picker's full selection to AddEntityToGroup.
                // Cancelling changes nothing.
                if (this.OpenModalForm(entitySelectControl, "添加实体到分组", FormBorderStyle.FixedSingle) == DialogResult.OK)
                {
                    SelectedEntities = entitySelectControl.EntitySelect.SelectedEntityKeyDatasMember;
                    Action("ModelNEntityGroup.AddEntityToGroup");
                    if (!string.IsNullOrEmpty(AlertMessage))
                    {
                        CommonMsgDlg.WarnDlg(AlertMessage);
                        return;
                    }

                    // The entity tree is reloaded for the current group, and the count label uses
                    // the EntitiesCount returned by the action.
                    entityTree.Init(EntityViewId, Convert.ToInt32(SelectedItem.ID));
                    txtEntityCount.Text = "当前分组共包含 " + EntitiesCount.ToString() + " 家单位 ";
                }
            }
            catch(Exception ex)
            {
                CommonMsgDlg.ErrorDlg("出错啦",ex.Message);
            }
        }

        /// <summary>
        /// 删除实体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbtnEntityDelete_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsAuto)
                {
                    CommonMsgDlg.MsgDlg("当前选中分组为自动分组，不能手动移除实体！");
                    return;
                }

                if (EntityViewId == 0)
                {
                    CommonMsgDlg.WarnDlg("无法获取实体实图ID！");
                    return;
                }

                // The selected node's Name holds the entity key. An empty Name is treated as no
                // entity selected.
                if (string.IsNullOrEmpty(entityTree.UserTreeMember.TreeView.SelectedNode.Name))
                {
                    CommonMsgDlg.MsgDlg("请选择要删除的实体！");
                    return;
                }

                // Exactly one key, the selected node's Name, is sent for removal.
                List<String> selectEntities = new List<string>();
                selectEntities.Add(entityTree.UserTreeMember.TreeView.SelectedNode.Name);
                SelectedEntities = selectEntities;
                Action("ModelNEntityGroup.RemoveEntityFromGroup");
                if (!string.IsNullOrEmpty(AlertMessage))
                {
                    CommonMsgDlg.WarnDlg(AlertMessage);
                    return;
                }

                entityTree.Init(EntityViewId, Convert.ToInt32(SelectedItem.ID));
                txtEntityCount.Text = "当前分组共包含 " + EntitiesCount.ToString() + " 家单位 ";
            }
            catch(Exception ex)
            {
                CommonMsgDlg.ErrorDlg("出错啦", ex.Message);
            }
        }

        /// <summary>
        /// 重置缓存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbtnSet_Click(object sender, EventArgs e)
        {
            // CurrentGroupIsNull is set when no real group is current, either before any selection
            // or with the root placeholder.
            ReloadGroupCache frm = new ReloadGroupCache();
            if ((SelectedItem == null) || (SelectedItem.ID.Equals("AllGroups")))
            {
                frm.CurrentGroupIsNull = true;
            }

            if (frm.ShowDialog() == DialogResult.OK)
            {
                // The group choice made in the dialog is copied to the bound SelectedGroupItem
                // before ResetGroupCache runs, and success is confirmed only when AlertMessage
                // stays empty.
                SelectedGroupItem = frm.SelectedGroupItem;
                Action("ModelNEntityGroup.ResetGroupCache");
                if (!string.IsNullOrEmpty(AlertMessage))
                {
                    CommonMsgDlg.MsgDlg(AlertMessage);
                    return;
                }
                CommonMsgDlg.MsgDlg("重置成功！");

            }
        }

    }
}
