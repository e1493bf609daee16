/*
 * A Windows Forms user control that lets the user pick a form from a tree of nested form groups,
 * filter that tree by whether forms hold data, choose how form titles are shown, and search forms
 * by text. When a form is confirmed it reports the group and form to subscribers through
 * GoTheFormEvent and closes its host window. InitFormSelector receives the task, period, data area
 * and entity context, rebuilds the tree through ReInitTreeView, InitGroup and MultiTree when that
 * context changes, and then applies the combo-box filter, which rebuilds the tree again and prunes
 * or stars nodes using the ModelControl's NullFormsDic. Tree selection, tree double-click and the
 * search list all write the shared _groupid and _formid fields, which the confirm handlers read.
 * Search runs on a worker thread, and its results come back to the list box through AddItem2List.
 */
using com.miletra.business.basedao.common.classes;
using CaltaFen.CommonControl;
using CaltaFen.Library;
using CaltaFen.Library.UIClient.TreeControlEx;
using CaltaFen.ROL.Client.Util;
using CaltaFen.ROL.CS.Formula.common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.DataInput.FormSelector;
using CaltaFen.ROL.UI.Portal.Provider;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI2;
using System;
using System.Threading;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CaltaFen.ROL.CS.DataInput
{
    public partial class FormSelector : UIControl
    {
        /// <summary>
        /// Double-click handler attached to the tree in the constructor. Top-level group nodes are
        /// ignored, so below this point the parent always exists: _groupid comes from the parent's
        /// key and _formid from the node's own key, e.g. form node "12" under group node "3" gives
        /// 3 and 12. Nodes that still have children are ignored. Unlike the OK button, the group
        /// passed on is the node's actual parent, not the group found in _formToGroupMapping.
        /// </summary>
        private void TreeView_NodeMouseDoubleClick(TreeNode e)
        {
            if (e.Parent == null)
            {
                return;
            }

            if (e.Nodes == null || e.Nodes.Count == 0)
            {
                this._groupid = e.Parent == null ? Convert.ToInt32(e.Name) : Convert.ToInt32(e.Parent.Name);
                this._formid = e.Parent == null ? 0 : Convert.ToInt32(e.Name);

                FormShowStyle formShowStyle = new FormShowStyle();
                formShowStyle.ShowCode = this._codecheck;
                formShowStyle.ShowTitle = this._titlecheck;
                formShowStyle.ShowNumber = this._serialnumbercheck;
                formShowStyle.ShowSubTitle = this._subtitlecheck;

                if (GoTheFormEvent != null)
                {
                    // Navigation needs at least one non-zero id. The host window is closed only
                    // after the subscribers have handled the event, and nothing happens at all
                    // when there is no subscriber.
                    if (this._groupid != 0 || this._formid != 0)
                    {
                        GoTheFormEvent(_groupid, _formid, formShowStyle);
                        if (this.ParentForm != null)
                        {
                            this.ParentForm.Close();
                        }
                    }
                    else
                    {
                        CommonMsgDlg.MsgDlg("请选择一个表单");
                    }
                }
            }
        }

        /// <summary>
        /// Restores an earlier selection and title style. this() runs first so that the controls
        /// exist. Only CodeCheckBox is set here; the other three boxes take these flags when
        /// InitGroup calls SetCheckBoxState. InitGroup also uses the ids to reselect the form node.
        /// </summary>
        public FormSelector(FormShowStyle formstyle, int formid, int groupid):this()
        {
            this._titlecheck = formstyle.ShowTitle;
            this._codecheck = formstyle.ShowCode;
            this._subtitlecheck = formstyle.ShowSubTitle;
            this._serialnumbercheck = formstyle.ShowNumber;
            CodeCheckBox.Checked = _codecheck;
            this._formid = formid;
            this._groupid = groupid;
        }

        /// <summary>
        /// Text of the filter option last applied by cmbFormType_SelectedIndexChanged. Resetting it
        /// to empty makes the next call of that handler rebuild the tree even when the option has
        /// not changed.
        /// </summary>
        private string _selectedKey = string.Empty;

        /// <summary>
        /// GoTheFormEvent carries the group id, form id and title style on confirmation.
        /// ChangeStyleEvent carries the style after a check box changes. HidenFormEvent and
        /// StarTheFormEvent carry the result of the combo-box filter. Each is raised only when it
        /// has subscribers.
        /// </summary>
        public event GoTheForm GoTheFormEvent;
        public event ChangeStyle ChangeStyleEvent;
        public event HidenForm HidenFormEvent;
        public event StarTheForm StarTheFormEvent;
        /// <summary>
        /// 初始化表单选择器
        /// </summary>
        private bool _cmbfirsttime;
        /// <summary>
        /// Setting SelectedItem here raises cmbFormType_SelectedIndexChanged. While _cmbfirsttime
        /// is set, that handler only records the option in _selectedKey, because no tree data or
        /// ModelControl exists yet. The check-box handlers are not attached here; SetEvents
        /// attaches them after the first tree build.
        /// </summary>
        public FormSelector()
        {
            InitializeComponent();

            treeControlEx1.TreeViewAfterSelect += treeControlEx1_TreeViewAfterSelect;
            treeControlEx1.TreeViewNodeMouseDoubleClick += TreeView_NodeMouseDoubleClick;
            treeControlEx1.HighLightSelection = true;
            treeControlEx1.UseCustomForeColor = true;

            ToolTip tool = new ToolTip();
            tool.SetToolTip(textBox1, "可按拼音和汉字检索");
            _cmbfirsttime = true; cmbFormType.SelectedItem = "默认（全部表单）"; _cmbfirsttime = false;
        }

        /// <summary>
        /// Keeps _groupid and _formid in step with the tree selection. A node with children clears
        /// _formid and leaves _groupid unchanged. A top-level leaf is a group with no visible
        /// forms, so its key becomes _groupid and _formid becomes 0. Any other leaf takes its
        /// parent's key as the group and its own key as the form. The keys are the id strings
        /// written by MultiTree.
        /// </summary>
        private void treeControlEx1_TreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Nodes.Count != 0)
            {
                this._formid = 0;
                return;
            }
            this._groupid = e.Node.Parent == null ? Convert.ToInt32(e.Node.Name) : Convert.ToInt32(e.Node.Parent.Name);
            this._formid = e.Node.Parent == null ? 0 : Convert.ToInt32(e.Node.Name);
        }

        /// <summary>
        /// This property and several that follow are bound to the control through
        /// FormSelectorProviderSource in InitializeComponent, so the provider fills them.
        /// GroupFormItems feeds MultiTree, and EntityKeys is compared in InitFormSelector.
        /// </summary>
        public int OldCode { get; set; }
        /// <summary>
        /// 实体键
        /// </summary>
        public string EntityKeys { get; set; }
        /// <summary>
        /// 标题前缀
        /// </summary>
        public Dictionary<string, object> TitlePrefix { get; set; }
        /// <summary>
        /// 标题后缀
        /// </summary>
        public Dictionary<string, object> TitleSuffix { get; set; }
        /// <summary>
        /// 字体颜色
        /// </summary>
        public Dictionary<string, object> FontColor { get; set; }
        /// <summary>
        /// 背景颜色
        /// </summary>
        public Dictionary<string, object> BackgroundColor { get; set; }
        /// <summary>
        /// 表单列表
        /// </summary>
        public List<FormItem> FormItems { get; set; }
        /// <summary>
        /// 表单分组列表
        /// </summary>
        public List<FormItem> GroupItems { get; set; }
        /// <summary>
        /// 旧的表单或表单组id
        /// </summary>
        public int OldFormGroupSelectId { get; set; }
        /// <summary>
        /// 新的表单或表单组id
        /// </summary>
        public int NewFormGroupSelectId { get; set; }
        /// <summary>
        /// 激活的表单定义对象
        /// </summary>
        public FormDefine ActiveFormDefine { get; set; }
        /// <summary>
        /// 表单分组
        /// </summary>
        public FormGroupItem[] GroupFormItems { get; set; }
        /// <summary>
        /// 表单隐藏字典
        /// </summary>
        public Dictionary<string, object> FormHidden { get; set; }
        /// <summary>
        /// 分组隐藏字典
        /// </summary>
        public Dictionary<string, object> GroupHidden { get; set; }

        /// <summary>
        /// _oldTaskId, _oldPeriod and _oldDataAreaCode hold the last context passed to
        /// InitFormSelector; a change in any of them forces a full rebuild. _entityKeys is the
        /// entity key string that was last accepted. _myControl is null until the first
        /// InitFormSelector call and is replaced on every call.
        /// </summary>
        private int _oldTaskId;
        private string _oldPeriod;
        private string _oldDataAreaCode;
        private string _entityKeys;
        private ModelControl _myControl;

        public void InitFormSelector(string entityKey, int taskId, string period, string dataAreaCode, CsFormSelector.FormState state)
        {
            try
            {
                // On the first call these fields hold 0 and null, so any non-zero task id, or any
                // non-null period or area, forces the rebuild. Clearing _selectedKey makes the
                // filter below run again on the new tree.
                if (this._oldTaskId != taskId || period != this._oldPeriod || this._oldDataAreaCode != dataAreaCode)
                {
                    this._entityKeys = entityKey;
                    this._oldTaskId = taskId;
                    this._oldPeriod = period;
                    this._oldDataAreaCode = dataAreaCode;
                    this._selectedKey = string.Empty;
                    ReInitTreeView();
                }
                else
                {

                    //重算表单分组状态
                    if (this.EntityKeys != entityKey)
                    {
                        // Same task, period and area but a different entity: the tree is kept, and
                        // only the model action that recalculates group status runs. The test
                        // compares against the bound EntityKeys property, not against _entityKeys.
                        this._entityKeys = entityKey;
                        this._selectedKey = string.Empty;
                        this.Action(ActionServer.NewInstance().ReturnActionStr("ModelNFormSelectorBase", "ChangeGroupStatus"));
                    }
                }
              
                // A fresh ModelControl is built on every call, before the filter is applied.
                // GetNullForms in the combo handler therefore works on the current task, period,
                // area and entity.
                this._myControl = new ModelControl();
                this._myControl.TaskId = taskId;
                this._myControl.Period = period;
                this._myControl.DataAreaCode = dataAreaCode;
                var entityKeys = new com.miletra.expression.common.NameValueSet();
                entityKeys.ParseString(this._entityKeys);
                this._myControl.EntityKeys = entityKeys;
                // Maps the requested state onto a filter option. Setting SelectedItem to a
                // different option raises the combo handler, which then records _selectedKey. If
                // that option is already selected, no event fires.
                switch (state)
                {
                    case CsFormSelector.FormState.Cancel:
                        cmbFormType.SelectedItem = "默认（全部表单）";
                        break;
                    case CsFormSelector.FormState.StartNotNull:
                        cmbFormType.SelectedItem = "标记已填报表单";
                        break;
                    case CsFormSelector.FormState.HideNull:
                        cmbFormType.SelectedItem = "已填报表单";
                        break;
                    case CsFormSelector.FormState.HideNotNull:
                        cmbFormType.SelectedItem = "未填报表单";
                        break;
                    default:
                        break;
                }
                // Covers the case where no event fired but the filter must still be applied.
                // Example: after a context change with state Cancel while the default option is
                // already selected, _selectedKey is empty, so the handler is called directly and
                // rebuilds the tree.
                if (this._selectedKey == string.Empty && cmbFormType.SelectedItem != null)
                {
                    cmbFormType_SelectedIndexChanged(cmbFormType, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 加载表单组和表单
        /// </summary>
        private void FormSelector_Load(object sender, EventArgs e)
        {
            // Passes false to the tree control's SetSearchPanel when the control loads. Searching
            // in this control goes through textBox1 and listBox1.
            treeControlEx1.SetSearchPanel(false);
        }


        /// <summary>
        /// Adds one node per visible group to the given collection, with a child node for each
        /// visible form, and recurses into subgroups under the group's node. Each pass also appends
        /// to _formItem and to _formToGroupMapping, so callers start from a cleared tree and a new
        /// _formItem list.
        /// </summary>
        private void MultiTree(FormGroupItem[] groupItems, TreeNodeCollection nodes)
        {
            if (groupItems == null || groupItems.Length == 0)
            {
                return;
            }

            for (int i = 0; i < groupItems.Count(); i++)
            {
                // A hidden group is skipped together with all of its forms and subgroups.
                // GroupHidden and FormHidden must not be null whenever items exist, because they
                // are read without a null check.
                if (!GroupHidden.ContainsKey(groupItems[i].GroupId.ToString()))
                {
                    // Nodes are keyed by the id string. The nodes[key] lookups below return the
                    // first node in this collection that has that key.
                    nodes.Add(groupItems[i].GroupId.ToString(), groupItems[i].Title);
                    for (int j = 0; j < groupItems[i].Forms.Count(); j++)
                    {
                        if (!FormHidden.ContainsKey(groupItems[i].Forms[j].FormId.ToString()))
                        {
                            var node = nodes[groupItems[i].GroupId.ToString()].Nodes.Add(groupItems[i].Forms[j].FormId.ToString(),
                                GetFormTitle(groupItems[i].Forms[j], this._codecheck, this._titlecheck, this._serialnumbercheck, this._subtitlecheck));
                            // The Tag marks a node as a form. InitGroup, Recursion, LoopRemoveNode
                            // and LoopStarForm all use it to tell form nodes from group nodes.
                            node.Tag = groupItems[i].Forms[j];
                            _formItem.Add(groupItems[i].Forms[j]);
                            // Only the first group in which a form appears is recorded, and group
                            // id -1 is never recorded. btnOK_Click and listBox1_DoubleClick read
                            // this map.
                            if (!_formToGroupMapping.ContainsKey(groupItems[i].Forms[j].FormId)
                                && groupItems[i].GroupId != -1)
                            {
                                _formToGroupMapping.Add(groupItems[i].Forms[j].FormId, groupItems[i].GroupId);
                            }
                        }
                    }
                    if (groupItems[i].Groups != null && groupItems[i].Groups.Count() > 0)
                    {
                        MultiTree(groupItems[i].Groups, nodes[groupItems[i].GroupId.ToString()].Nodes);
                    }
                }



            }
        }

        /// <summary>
        /// 初始化表单组信息
        /// </summary>

        private List<FormItem> _formItem;
        /// <summary>
        /// Rebuilds the search list and the tree from GroupFormItems, then reselects the form given
        /// by _formid under _groupid when both are non-zero. SetEvents runs last, so the check-box
        /// handlers are attached only once the tree exists.
        /// </summary>
        private void InitGroup()
        {
            _formItem = new List<FormItem>();
            MultiTree(GroupFormItems, treeControlEx1.TreeView.Nodes);
            if (_formid != 0 && _groupid != 0)
            {
                // The form node is searched at every level. A hidden form is not selected.
                var selNode = treeControlEx1.TreeView.Nodes.Find(_formid.ToString(), true)
                    .FirstOrDefault(n => n.Tag != null && n.Parent != null && n.Parent.Name == _groupid.ToString());
                if (selNode != null)
                {
                    treeControlEx1.TreeView.SelectedNode = selNode;
                }
            }
            SetEvents();
        }

        /// <summary>
        /// The handlers are removed before SetCheckBoxState, so restoring the saved flags does not
        /// run CheckBoxStateChanged or raise ChangeStyleEvent. Removing before adding also keeps
        /// one handler per box across rebuilds. Removing a new delegate instance works because
        /// delegates compare by target and method.
        /// </summary>
        private void SetEvents()
        {
            RemoveEventFormCheckBoxes();
            SetCheckBoxState();
            _pinYinSearchClass.FormList = _formItem;
            _pinYinSearchClass.AddItem += new PinYinSearchClass.DelegateAddItem(AddItem2List);
            AddEventToCheckBoxes();
        }

        private void RemoveEventFormCheckBoxes()
        {
            this.CodeCheckBox.CheckedChanged -= new EventHandler(CodeCheckBox_CheckedChanged);
            this.TitleCheckBox.CheckedChanged -= new EventHandler(TitleCheckBox_CheckedChanged);
            this.SerialNumberCheckBox.CheckedChanged -= new EventHandler(SerialNumberCheckBox_CheckedChanged);
            this.SubTitleCheckBox.CheckedChanged -= new EventHandler(SubTitleCheckBox_CheckedChanged);
        }
        private void AddEventToCheckBoxes()
        {
            this.CodeCheckBox.CheckedChanged += new EventHandler(CodeCheckBox_CheckedChanged);
            this.TitleCheckBox.CheckedChanged += new EventHandler(TitleCheckBox_CheckedChanged);
            this.SerialNumberCheckBox.CheckedChanged += new EventHandler(SerialNumberCheckBox_CheckedChanged);
            this.SubTitleCheckBox.CheckedChanged += new EventHandler(SubTitleCheckBox_CheckedChanged);
        }

        /// <summary>
        /// 设置初始状态
        /// </summary>
        private void SetCheckBoxState()
        {
            this.CodeCheckBox.Checked = this._codecheck;
            this.TitleCheckBox.Checked = this._titlecheck;
            this.SubTitleCheckBox.Checked = this._subtitlecheck;
            this.SerialNumberCheckBox.Checked = this._serialnumbercheck;
        }

        /// <summary>
        /// Each box handler copies its state into the matching flag, then retitles the tree and
        /// reports the new style.
        /// </summary>
        private void CodeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this._codecheck = this.CodeCheckBox.Checked;
            CheckBoxStateChanged();
        }

        private void TitleCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this._titlecheck = this.TitleCheckBox.Checked;
            CheckBoxStateChanged();
        }

        private void SerialNumberCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this._serialnumbercheck = this.SerialNumberCheckBox.Checked;
            CheckBoxStateChanged();
        }

        private void SubTitleCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this._subtitlecheck = this.SubTitleCheckBox.Checked;
            CheckBoxStateChanged();
        }
        /// <summary>
        /// 递归
        /// </summary>
        /// <param name="node"></param>
        private void Recursion(TreeNode node)
        {

            // Leaf nodes return at once. For a node with children, the node is retitled if it is a
            // form, and then each direct child that is a form is retitled. Grandchildren are not
            // visited.
            if (node.Nodes == null || node.Nodes.Count == 0)
            {
                return;
            }
            if (node.Tag != null && node.Tag is FormItem)
            {
                node.Text = GetFormTitle((FormItem)node.Tag,
                       this._codecheck, this._titlecheck, this._serialnumbercheck, this._subtitlecheck);
            }
            foreach (TreeNode n in node.Nodes)
            {
                if (n.Tag != null && n.Tag is FormItem)
                {
                    n.Text = GetFormTitle((FormItem)n.Tag,
                        this._codecheck, this._titlecheck, this._serialnumbercheck, this._subtitlecheck);
                }
            }
        }
        /// <summary>
        /// checkBox状态改变
        /// </summary>
        private void CheckBoxStateChanged()
        {
            // BeginUpdate and EndUpdate suspend repainting while titles change. The finally block
            // ends the update even on the early return for an empty tree. In that case
            // ChangeStyleEvent is not raised.
            treeControlEx1.TreeView.BeginUpdate();
            try
            {
                if (treeControlEx1.TreeView.Nodes.Count == 0)
                {
                    return;
                }

                // Walks the top-level nodes through NextNode and hands each one to Recursion.
                for (TreeNode node = treeControlEx1.TreeView.Nodes[0]; node != null; node = node.NextNode)
                {
                    Recursion(node);
                }
            }
            finally
            {
                treeControlEx1.TreeView.EndUpdate();
            }
            
            if (ChangeStyleEvent != null)
            {
                FormShowStyle formShowStyle = new FormShowStyle();
                formShowStyle.ShowCode = this._codecheck;
                formShowStyle.ShowTitle = this._titlecheck;
                formShowStyle.ShowNumber = this._serialnumbercheck;
                formShowStyle.ShowSubTitle = this._subtitlecheck;
                ChangeStyleEvent(formShowStyle);
            }
        }
        /// <summary>
        /// 取得表单标题
        /// </summary>
        /// <param name="form"></param>
        /// <param name="code"></param>
        /// <param name="title"></param>
        /// <param name="serialNo"></param>
        /// <param name="subTitle"></param>
        /// <returns></returns>
        private string GetFormTitle(FormItem form, bool code, bool title, bool serialNo, bool subTitle)
        {
            

            // Tree nodes and search results both take their text from this helper, so the four
            // flags shape both.
            return CommonMethod.CreateInstance.GetTabPageTitle(form, code, title, serialNo, subTitle).ToString();
        }

        /// <summary>
        /// Maps form id to group id and is filled by MultiTree; e.g. form 12 first seen under group
        /// 3 maps 12 to 3.
        /// </summary>
        private Dictionary<int, int> _formToGroupMapping = new Dictionary<int, int>();
        /// <summary>
        /// 确定按钮
        /// </summary>

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With no form chosen, the host window closes without raising GoTheFormEvent. If there
            // is no host window, execution continues below.
            if (_formid == 0 && this.ParentForm != null)
            {
                this.ParentForm.Close();
                return;
            }
            FormShowStyle formShowStyle = new FormShowStyle();
            formShowStyle.ShowCode = this._codecheck;
            formShowStyle.ShowTitle = this._titlecheck;
            formShowStyle.ShowNumber = this._serialnumbercheck;
            formShowStyle.ShowSubTitle = this._subtitlecheck;

            int groupId = 0;
            // TryGetValue leaves groupId at 0 when the form is not in the map, so a form seen only
            // under group -1 is sent with group 0. The test below checks _groupid, but the mapped
            // id is the one passed on.
            _formToGroupMapping.TryGetValue(this._formid, out groupId);
            if (GoTheFormEvent != null)
            {
                if (this._groupid != 0 || this._formid != 0)
                {
                    GoTheFormEvent(groupId, this._formid, formShowStyle);
                    if (this.ParentForm != null)
                    {
                        this.ParentForm.Close();
                    }
                }
                else
                {
                    CommonMsgDlg.MsgDlg("请选择一个表单");
                }
            }
        }
        /// <summary>
        /// 取消按钮
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (this.ParentForm != null)
            {
                this.ParentForm.Close();
            }
        }

        /// <summary>
        /// 检索文本改变事件
        /// </summary>
        /// 

        private PinYinSearchClass _pinYinSearchClass = new PinYinSearchClass();
        /// <summary>
        /// Each text change clears the list, shows it, and starts a new worker thread that runs
        /// PinYinSearch on the trimmed, upper-cased text. That text reaches the search through the
        /// shared str field. Results come back through the AddItem event hooked up in SetEvents.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            this.listBox1.Items.Clear();
            this.listBox1.Visible = true;
            _pinYinSearchClass.str = this.textBox1.Text.Trim().ToUpper();
            Thread thread = new Thread(_pinYinSearchClass.PinYinSearch);
            thread.Start();
        }

        delegate void DelegateAddItem(object obj);
        /// <summary>
        /// Called from the search thread. BeginInvoke queues the same call onto the UI thread and
        /// returns without waiting. A null result hides the list. Otherwise the list is refilled
        /// with ListItem entries: the title built from the current flags as Text and the form id as
        /// Value, skipping entries the list already contains.
        /// </summary>
        private void AddItem2List(object obj)
        {
            if (this.InvokeRequired)
            {
                DelegateAddItem add = new DelegateAddItem(AddItem2List);
                this.BeginInvoke(add, new object[] { obj });
                return;
            }
            if (obj != null)
            {
                this.listBox1.Items.Clear();
                List<FormItem> list = (List<FormItem>)obj;
                foreach (FormItem item in list)
                {
                    System.Web.UI.WebControls.ListItem listitem = new System.Web.UI.WebControls.ListItem();
                    listitem.Text = GetFormTitle(item, _codecheck, _titlecheck, _serialnumbercheck, _subtitlecheck);
                    listitem.Value = item.FormId.ToString();
                    if (!this.listBox1.Items.Contains(listitem))
                    {
                        this.listBox1.Items.Add(listitem);
                    }
                }
            }
            else
            {
                this.listBox1.Visible = false;
            }
        }

        /// <summary>
        /// A single click records only the form id. _groupid is left as it is, and the group is
        /// looked up in _formToGroupMapping when the form is opened.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.Web.UI.WebControls.ListItem item = (System.Web.UI.WebControls.ListItem)this.listBox1.SelectedItem;
            if (item != null)
            {
                this._formid = Convert.ToInt32(item.Value);
            }
        }

        /// <summary>
        /// Opens the selected search result the same way the OK button does: the group comes from
        /// _formToGroupMapping, 0 when the form is not in it, and the host window closes after the
        /// event.
        /// </summary>
        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            System.Web.UI.WebControls.ListItem item = (System.Web.UI.WebControls.ListItem)this.listBox1.SelectedItem;
            if (item == null)
            {
                return;
            }
            this._formid = Convert.ToInt32(item.Value);

            FormShowStyle formShowStyle = new FormShowStyle();
            formShowStyle.ShowCode = this._codecheck;
            formShowStyle.ShowTitle = this._titlecheck;
            formShowStyle.ShowNumber = this._serialnumbercheck;
            formShowStyle.ShowSubTitle = this._subtitlecheck;
            int groupId = 0;
             _formToGroupMapping.TryGetValue(this._formid, out groupId);
            if (GoTheFormEvent != null)
            {
                if (this._groupid != 0 || this._formid != 0)
                {
                    GoTheFormEvent(groupId, this._formid, formShowStyle);
                    if (this.ParentForm != null)
                    {
                        this.ParentForm.Close();
                    }
                }
                else
                {
                    CommonMsgDlg.MsgDlg("请选择一个表单");
                }
            }
        }

        /// <summary>
        /// Current selection, where 0 means none. These are written by the constructor, tree
        /// selection, tree double-click and the search list, and read by InitGroup and the confirm
        /// handlers.
        /// </summary>
        private int _groupid;
        private int _formid;
        /// <summary>
        /// Removes every form node at any depth below this node whose NullFormsDic entry equals
        /// IsNull, and recurses into group nodes. After a Remove, i-- makes the loop look at the
        /// same index again, which now holds the next sibling: with children A, B, C and A removed
        /// at i=0, i becomes -1, the loop moves it back to 0, and B is checked.
        /// </summary>
        private void LoopRemoveNode(bool IsNull, TreeNode node)
        {
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                if (node.Nodes[i].Tag != null && _myControl.NullFormsDic[((FormItem)node.Nodes[i].Tag).FormId] == IsNull)
                {
                    node.Nodes[i].Remove(); i--;
                }
                else if (node.Nodes[i].Nodes.Count > 0)
                {
                    LoopRemoveNode(IsNull, node.Nodes[i]);
                }
            }
        }
        /// <summary>
        /// Appends a star to the direct children that are forms whose NullFormsDic entry is false.
        /// The Contains check stops a second star from being added. Only one level below the node
        /// is visited, and the caller passes only top-level nodes.
        /// </summary>
        private void LoopStarForm(TreeNode node)
        {
            foreach (TreeNode child in node.Nodes)
            {
                if (child.Tag != null && !_myControl.NullFormsDic[((FormItem)child.Tag).FormId] && !child.Text.Contains("★"))
                {
                    child.Text = child.Text + "★";
                }
            }
        }
        /// <summary>
        /// Title flags that mirror the four check boxes. They are read by GetFormTitle calls, by
        /// every FormShowStyle built here, and by SetCheckBoxState.
        /// </summary>
        private bool _codecheck;
        private bool _titlecheck;
        private bool _serialnumbercheck;
        private bool _subtitlecheck;
        /// <summary>
        /// Reapplies the filter only when the option differs from _selectedKey. While _cmbfirsttime
        /// is set, it only records the option. Each real change first rebuilds the whole tree
        /// through ReInitTreeView, so nodes removed and stars added by the previous filter are
        /// undone before the new one is applied.
        /// </summary>
        private void cmbFormType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._selectedKey == this.cmbFormType.SelectedItem.ToString()) return;
            if (!_cmbfirsttime)
            {
                ReInitTreeView();
                switch (cmbFormType.SelectedItem.ToString())
                {
                    case "默认（全部表单）":
                        if (HidenFormEvent != null)
                        {
                            // The default option only rebuilds, then raises HidenFormEvent with
                            // true, an empty dictionary and true as the last argument; the
                            // filtered options pass false there.
                            HidenFormEvent(true, new Dictionary<int, bool>(), true);
                        }
                        break;
                    case "已填报表单":
                        if (_myControl != null)
                        {
                            // GetNullForms refreshes NullFormsDic for the current context. If it
                            // comes back null or empty, the tree stays unfiltered and no event is
                            // raised. Passing true removes the forms whose entry is true.
                            _myControl.GetNullForms();
                            if (_myControl.NullFormsDic != null && _myControl.NullFormsDic.Count > 0)
                            {
                                foreach (TreeNode node in treeControlEx1.TreeView.Nodes)
                                {
                                    if (node.Nodes.Count > 0)
                                    {
                                        LoopRemoveNode(true, node);
                                    }
                                }
                                if (HidenFormEvent != null)
                                {
                                    HidenFormEvent(true, _myControl.NullFormsDic, false);
                                }
                            }
                        }
                        else
                        {
                            CommonMsgDlg.MsgDlg("相关程序初始化失败，请联系管理员！");
                        }
                        break;
                    case "未填报表单":
                        if (_myControl != null)
                        {
                            _myControl.GetNullForms();
                            if (_myControl.NullFormsDic != null && _myControl.NullFormsDic.Count > 0)
                            {
                                foreach (TreeNode node in treeControlEx1.TreeView.Nodes)
                                {
                                    if (node.Nodes.Count > 0)
                                    {
                                        // Passing false removes the forms whose entry is false,
                                        // the reverse of the option above. The same value is then
                                        // passed as the first argument of HidenFormEvent.
                                        LoopRemoveNode(false, node);
                                    }
                                }
                                if (HidenFormEvent != null)
                                {
                                    HidenFormEvent(false, _myControl.NullFormsDic, false);
                                }
                            }
                        }
                        break;
                    case "标记已填报表单":
                        if (_myControl != null)
                        {
                            _myControl.GetNullForms();
                            if (_myControl.NullFormsDic != null && _myControl.NullFormsDic.Count > 0)
                            {
                                foreach (TreeNode node in treeControlEx1.TreeView.Nodes)
                                {
                                    if (node.Nodes.Count > 0)
                                    {
                                        // Stars matching forms instead of removing them, then
                                        // passes the whole dictionary to StarTheFormEvent.
                                        LoopStarForm(node);
                                    }
                                }
                                if (StarTheFormEvent != null)
                                {
                                    StarTheFormEvent(_myControl.NullFormsDic);
                                }
                            }
                        }
                        break;
                }
            }
            // Also recorded on the first-time path, so after the constructor the default option is
            // the current key.
            this._selectedKey = this.cmbFormType.SelectedItem.ToString();
        }
        /// <summary>
        /// The tree is cleared first because MultiTree only adds nodes and never replaces existing
        /// ones.
        /// </summary>
        private void ReInitTreeView()
        {
            this.treeControlEx1.TreeView.Nodes.Clear();
            InitGroup();
        }
        private void textBox1_Leave(object sender, EventArgs e)
        {
        }
    }
}
