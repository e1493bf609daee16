/*
 * Lets the user pick a task, period and organisation and then browse that task's entity tree,
 * talking to two server models through its own bound properties. The constructor binds each model
 * item to a property and registers the entity-tree model and the task-selection model. OnInitTree
 * runs InitItems to fill TaskItems, PeriodItems and DataAreaItems, picks defaults or asks the
 * user, and writes the choice back through SelectTask; SubmitTask then reads TaskInfoMember and
 * the view and path values. The tree is created on the first successful submit, and its selection
 * events run the entity-change action and are passed on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;
using com.miletra.expression.common;
using EntityData = CaltaFen.ROL.UI.EntityTree.New.EntityData;
using ControlTreeNodeDataItem = CaltaFen.Library.UIClient.TreeControlEx.TreeNodeDataItem;

namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 数据录入的实体树：上方为选定的任务（期间、组织机构）与选中的实体，下方为该任务的实体树（EntityTree）。
    /// 任务由服务器的任务选择模型（ModelNTaskSelect）给出并提交，提交后数据录入实体树模型
    /// （ModelNDataInputEntityTree）得到任务信息、当前实体视图与默认实体路径，再据此加载实体树。
    /// </summary>
    public class DataInputEntityTree : ModelBoundControl
    {
        /// <summary>
        /// 数据录入实体树模型（ModelTDataInputEntityTree）的数据项：引擎按本类的属性名收发模型的各项
        /// </summary>
        public class Provider
        {
            /// <summary>
            /// Passed to AddModel as a type only; this control never creates an instance and reads
            /// the values from its own Member properties.
            /// </summary>
            public CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo TaskInfo { get; set; }
            public int AllEntityCount { get; set; }
            public int EntityViewCount { get; set; }
            public string CurrentEntityViewId { get; set; }
            public bool IsAll { get; set; }
            public EntityData CurrentEntity { get; set; }
            public List<string> SelectedEntityKeyDatas { get; set; }
            public string DefaultPathString { get; set; }
        }

        /// <summary>
        /// 任务选择模型（ModelTTaskSelect）的数据项
        /// </summary>
        public class TaskSelectProvider
        {
            /// <summary>
            /// TaskChange is written by this control to name the chosen task; the item lists are
            /// read back after InitItems and TaskChanged run.
            /// </summary>
            public ListItems TaskChange { get; set; }
            public ListItems TaskItems { get; set; }
            public ListItems PeriodItems { get; set; }
            public ListItems DataAreaItems { get; set; }
            public string TaskId { get; set; }
            public string PeriodKeyData { get; set; }
            public string PeriodEntitySelectInfo { get; set; }
            public string PeriodTitle { get; set; }
            public string DataAreaCode { get; set; }
            public string DataAreaTitle { get; set; }
        }

        /// <summary>
        /// Prefix of every task-selection action name, such as ModelNTaskSelect.InitItems; it must
        /// match the name given to AddModel for that model.
        /// </summary>
        private const string TaskSelectModelName = "ModelNTaskSelect";
        private readonly Label _lblTask;
        private readonly Label _lblEntity;
        private readonly Button _btnTaskSelect;
        /// <summary>
        /// Null until the first submit that returns task information; after that the same tree is
        /// reinitialised for each new task.
        /// </summary>
        private EntityTree _entityTree;

        public DataInputEntityTree()
        {
            Panel pnlTask = new Panel { Dock = DockStyle.Top, Height = 46, Name = "pnlTask" };
            _btnTaskSelect = new Button { Text = "任务", Dock = DockStyle.Right, Width = 50, Name = "btnTaskSelect" };
            _lblTask = new Label { Dock = DockStyle.Top, Height = 22, AutoEllipsis = true, Name = "lblTask" };
            _lblEntity = new Label { Dock = DockStyle.Top, Height = 22, AutoEllipsis = true, Name = "lblEntity" };
            pnlTask.Controls.Add(_lblEntity);
            pnlTask.Controls.Add(_lblTask);
            pnlTask.Controls.Add(_btnTaskSelect);
            Controls.Add(pnlTask);
            // The button always offers the dialog and keeps the tree's current upload mode; before
            // any tree exists it loads an ordinary one.
            _btnTaskSelect.Click += (s, e) => OnInitTree(true, _entityTree != null && _entityTree.IsUploadTree);

            var provider = new ProviderSource();
            // Each call pairs a model item name with the name of the property on this control that
            // carries it.
            AddBinding(provider, DataInputEntityTreeModelConst.TaskInfo, "TaskInfoMember");
            AddBinding(provider, DataInputEntityTreeModelConst.AllEntityCount, "AllEntityCountMember");
            AddBinding(provider, DataInputEntityTreeModelConst.EntityViewCount, "EntityViewCountMember");
            AddBinding(provider, DataInputEntityTreeModelConst.CurrentEntityViewId, "CurrentEntityViewIdMember");
            AddBinding(provider, DataInputEntityTreeModelConst.IsAll, "IsAllMember");
            AddBinding(provider, DataInputEntityTreeModelConst.CurrentEntity, "CurrentEntityMember");
            AddBinding(provider, DataInputEntityTreeModelConst.SelectedEntityKeyDatas, "SelectedEntityKeyDatasMember");
            AddBinding(provider, DataInputEntityTreeModelConst.DefaultPathString, "DefaultPathStringMember");
            AddModel(provider, DataInputEntityTreeModelConst.ModelName, DataInputEntityTreeModelConst.ModelType, typeof(Provider));

            var taskProvider = new ProviderSource();
            AddBinding(taskProvider, "TaskChange", "TaskChange");
            AddBinding(taskProvider, "TaskItems", "TaskItems");
            AddBinding(taskProvider, "PeriodItems", "PeriodItems");
            AddBinding(taskProvider, "DataAreaItems", "DataAreaItems");
            // The only pair whose names differ: the model's TaskId item lives in SelectTaskId, not
            // in TaskInfoMember.
            AddBinding(taskProvider, "TaskId", "SelectTaskId");
            AddBinding(taskProvider, "PeriodKeyData", "PeriodKeyData");
            AddBinding(taskProvider, "PeriodEntitySelectInfo", "PeriodEntitySelectInfo");
            AddBinding(taskProvider, "PeriodTitle", "PeriodTitle");
            AddBinding(taskProvider, "DataAreaCode", "DataAreaCode");
            AddBinding(taskProvider, "DataAreaTitle", "DataAreaTitle");
            AddModel(taskProvider, TaskSelectModelName, "ModelTTaskSelect", typeof(TaskSelectProvider));
        }

        #region 事件

        /// <summary>
        /// 选择实体前（参数为当前实体的选择信息）
        /// </summary>
        public event EventEntitySelect EntitySelectBeforeEvent;

        /// <summary>
        /// 选择实体后（参数为新实体的选择信息，e 为 TreeViewEventArgs）
        /// </summary>
        public event EventEntitySelect EntitySelectAfterEvent;

        /// <summary>
        /// 选定任务后
        /// </summary>
        public event EventTaskSelect TaskSelectEvent;

        /// <summary>
        /// 显示任务选择窗体前
        /// </summary>
        public event DelegateTaskSelectBefore TaskSelectBefore;

        /// <summary>
        /// 显示选中的实体前
        /// </summary>
        public event DelegateEntitySelectshow EntitySelectshow;

        #endregion

        #region 数据录入实体树模型的属性

        /// <summary>
        /// 实体树；选定任务前为 null
        /// </summary>
        [Browsable(false)]
        public EntityTree EntityTree
        {
            get { return _entityTree; }
            set { _entityTree = value; }
        }

        /// <summary>
        /// 选定的任务
        /// </summary>
        public CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo TaskInfoMember { get; set; }

        /// <summary>
        /// 实体总数
        /// </summary>
        public int AllEntityCountMember { get; set; }

        /// <summary>
        /// 当前视图的实体数
        /// </summary>
        public int EntityViewCountMember { get; set; }

        /// <summary>
        /// 当前实体视图ID
        /// </summary>
        public string CurrentEntityViewIdMember { get; set; }

        /// <summary>
        /// 是否选了全部实体
        /// </summary>
        public bool IsAllMember { get; set; }

        /// <summary>
        /// 当前实体
        /// </summary>
        public EntityData CurrentEntityMember { get; set; }

        /// <summary>
        /// 选中的实体主键
        /// </summary>
        public List<string> SelectedEntityKeyDatasMember { get; set; }

        /// <summary>
        /// 默认实体的主键路径
        /// </summary>
        public string DefaultPathStringMember { get; set; }

        #endregion

        #region 任务选择模型的属性

        /// <summary>
        /// 选定的任务：SelectedIndex 为任务ID，Value 为任务名称
        /// </summary>
        [Browsable(false)]
        public ListItems TaskChange { get; set; }

        [Browsable(false)]
        public ListItems TaskItems { get; set; }

        [Browsable(false)]
        public ListItems PeriodItems { get; set; }

        [Browsable(false)]
        public ListItems DataAreaItems { get; set; }

        /// <summary>
        /// 默认的任务ID（取任务列表时优先选它）
        /// </summary>
        [Browsable(false)]
        public string SelectTaskId { get; set; }

        [Browsable(false)]
        public string PeriodKeyData { get; set; }

        [Browsable(false)]
        public string PeriodEntitySelectInfo { get; set; }

        [Browsable(false)]
        public string PeriodTitle { get; set; }

        [Browsable(false)]
        public string DataAreaCode { get; set; }

        [Browsable(false)]
        public string DataAreaTitle { get; set; }

        #endregion

        #region 初始化

        /// <summary>
        /// 以用户默认的任务、期间、组织机构加载实体树
        /// </summary>
        public void OnInitTree()
        {
            // No dialog and not an upload tree, so the model's default task, period and
            // organisation are used.
            OnInitTree(false, false);
        }

        /// <summary>
        /// 以给定的任务、期间、组织机构加载实体树，并选中实体 entity
        /// </summary>
        public void OnInitTree(int task, string period, string entity, string dataArea)
        {
            // SelectTaskId is set before InitItems so the requested task is the one the lists
            // prefer, and entity later replaces the default path in SubmitTask.
            SelectTaskId = task.ToString();
            Action(TaskSelectModelName + ".InitItems");
            SelectTask(task, period, dataArea);
            SubmitTask(false, entity);
        }

        /// <summary>
        /// 选定任务并加载实体树。showTaskSelect 为真时先显示任务选择窗体（取消则不改变任务），
        /// 否则用用户默认的任务；isUploadTree 为真时为上报用的树。
        /// </summary>
        public void OnInitTree(bool showTaskSelect, bool isUploadTree)
        {
            Action(TaskSelectModelName + ".InitItems");
            // With no tasks from InitItems there is nothing to load, and the tree, labels and
            // properties are left as they were.
            if (TaskItems == null || TaskItems.Id == null || TaskItems.Id.Count == 0)
            {
                return;
            }
            // No model selection means the first task: SelectedIndex -1 gives index 0 and taskId =
            // TaskItems.Id[0].
            int index = TaskItems.SelectedIndex < 0 ? 0 : TaskItems.SelectedIndex;
            int taskId = TaskItems.Id[index];
            // Period and organisation keys follow the model's selected index into the parallel
            // KeyData and Code lists, or stay null.
            string period = SelectedValue(PeriodItems, PeriodItems == null ? null : PeriodItems.KeyData);
            string dataArea = SelectedValue(DataAreaItems, DataAreaItems == null ? null : DataAreaItems.Code);
            bool show = showTaskSelect;
            // Handlers may turn the dialog off by setting show to false; they are asked only when
            // a dialog was requested.
            if (show && TaskSelectBefore != null)
            {
                TaskSelectBefore(ref show);
            }
            // Cancelling the dialog returns before SelectTask, so nothing is submitted and the
            // tree keeps its current task.
            if (show && !ShowTaskSelect(ref taskId, ref period, ref dataArea))
            {
                return;
            }
            SelectTask(taskId, period, dataArea);
            SubmitTask(isUploadTree, null);
        }

        private static string SelectedValue(ListItems items, List<string> values)
        {
            // Any index outside values yields null: SelectedIndex 2 against two values, or -1 for
            // no selection.
            if (items == null || values == null || items.SelectedIndex < 0 || items.SelectedIndex >= values.Count)
            {
                return null;
            }
            return values[items.SelectedIndex];
        }

        /// <summary>
        /// 把任务、期间、组织机构填入任务选择模型的属性（期间与组织机构取该任务的列表中对应的一项）
        /// </summary>
        private void SelectTask(int taskId, string period, string dataArea)
        {
            SelectTaskId = taskId.ToString();
            // TaskChange carries the task ID in SelectedIndex, not a list position; Value gets the
            // task name only when the ID is found in TaskItems.
            TaskChange = new ListItems { SelectedIndex = taskId };
            if (TaskItems != null && TaskItems.Id != null)
            {
                int i = TaskItems.Id.IndexOf(taskId);
                if (i < 0)
                {
                    Action(TaskSelectModelName + ".TaskChanged");
                }
                else
                {
                    TaskChange.Value = TaskItems.Items[i];
                }
            }
            PeriodKeyData = period;
            PeriodEntitySelectInfo = null;
            PeriodTitle = null;
            if (PeriodItems != null && PeriodItems.KeyData != null)
            {
                // KeyData, EntitySelectInfo and Items are read as parallel lists: for KeyData
                // ["P1", "P2"] and period "P2", i is 1 and both the select info and title come
                // from position 1; a period not in the list leaves both null.
                int i = PeriodItems.KeyData.IndexOf(period);
                if (i >= 0)
                {
                    PeriodEntitySelectInfo = PeriodItems.EntitySelectInfo[i];
                    PeriodTitle = PeriodItems.Items[i];
                }
            }
            // A null organisation is sent as an empty code, and its title stays empty unless the
            // code is found in DataAreaItems.Code.
            DataAreaCode = dataArea ?? string.Empty;
            DataAreaTitle = string.Empty;
            if (DataAreaItems != null && DataAreaItems.Code != null)
            {
                int i = DataAreaItems.Code.IndexOf(dataArea);
                if (i >= 0)
                {
                    DataAreaTitle = DataAreaItems.Items[i];
                }
            }
        }

        /// <summary>
        /// 提交任务：数据录入实体树模型随之得到任务信息，再按其当前视图与默认实体加载实体树
        /// </summary>
        private void SubmitTask(bool isUploadTree, string entity)
        {
            // Cleared first so a TaskInfoMember left from an earlier submit cannot pass for this
            // one; if Submit leaves it null, the label and tree stay unchanged.
            TaskInfoMember = null;
            Action(TaskSelectModelName + ".Submit");
            if (TaskInfoMember == null)
            {
                return;
            }
            CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo info = TaskInfoMember;
            _lblTask.Text = info.TaskTitle + " " + info.PeriodTitle + " " + info.DataAreaTitle;
            if (_entityTree == null)
            {
                // Created and hooked to the selection events only once, so repeated submits do not
                // attach the handlers twice.
                _entityTree = new EntityTree { Dock = DockStyle.Fill, Name = "entityTree" };
                _entityTree.UserTreeMember.TreeViewBeforeSelect += EntityTree_BeforeSelect;
                _entityTree.EntityTreeAfterSelectEvent += EntityTree_AfterSelect;
                Controls.Add(_entityTree);
                // Moving the Fill-docked tree to the front makes it dock last, so it takes the
                // space left under the task panel instead of sitting behind it.
                _entityTree.BringToFront();
            }
            _entityTree.IsUploadTree = isUploadTree;
            // View, selected keys and default path come from the values Submit filled in and are
            // set before Init loads the tree; an explicit entity replaces the model's default
            // path.
            _entityTree.EntityViewIdMember = CurrentEntityViewIdMember;
            _entityTree.SelectedEntityKeyDatasMember = SelectedEntityKeyDatasMember;
            _entityTree.UserTreeMember.TreeControlBase.DefaultPathString = string.IsNullOrEmpty(entity) ? DefaultPathStringMember : entity;
            _entityTree.Init(info.TaskId, info.PeriodKeyData, info.DataAreaCode);
            if (TaskSelectEvent != null)
            {
                // Raised after the tree is loaded, with the task, period and area as the model
                // returned them rather than as requested.
                TaskSelectEvent(info.TaskId, info.PeriodKeyData, info.DataAreaCode, info);
            }
        }

        /// <summary>
        /// 任务选择窗体：任务、期间、组织机构三个下拉框；换任务时重取该任务的期间与组织机构
        /// </summary>
        private bool ShowTaskSelect(ref int taskId, ref string period, ref string dataArea)
        {
            // The using block disposes the dialog on both OK and cancel, after the chosen values
            // are read.
            using (Form form = new Form())
            {
                form.Text = "任务选择";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(320, 130);
                form.MinimizeBox = form.MaximizeBox = false;
                ComboBox cmbTask = AddCombo(form, "任务", 10);
                ComboBox cmbPeriod = AddCombo(form, "期间", 40);
                ComboBox cmbArea = AddCombo(form, "组织机构", 70);
                Button btnOk = new Button { Text = "确定", DialogResult = DialogResult.OK, Location = new Point(150, 100) };
                Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(235, 100) };
                form.Controls.Add(btnOk);
                form.Controls.Add(btnCancel);
                form.AcceptButton = btnOk;
                form.CancelButton = btnCancel;

                cmbTask.Items.AddRange(TaskItems.Items.ToArray());
                // A taskId missing from TaskItems.Id gives -1, which leaves the task box empty
                // until the user picks one.
                cmbTask.SelectedIndex = TaskItems.Id.IndexOf(taskId);
                FillItems(cmbPeriod, PeriodItems, PeriodItems == null ? null : PeriodItems.KeyData, period);
                FillItems(cmbArea, DataAreaItems, DataAreaItems == null ? null : DataAreaItems.Code, dataArea);
                // Choosing another task posts its ID and name in TaskChange and runs TaskChanged;
                // the period and organisation boxes are then refilled from the new lists with no
                // preferred value, so the model's defaults are shown.
                cmbTask.SelectedIndexChanged += (s, e) =>
                {
                    if (cmbTask.SelectedIndex < 0)
                    {
                        return;
                    }
                    TaskChange = new ListItems { SelectedIndex = TaskItems.Id[cmbTask.SelectedIndex], Value = TaskItems.Items[cmbTask.SelectedIndex] };
                    Action(TaskSelectModelName + ".TaskChanged");
                    FillItems(cmbPeriod, PeriodItems, PeriodItems == null ? null : PeriodItems.KeyData, null);
                    FillItems(cmbArea, DataAreaItems, DataAreaItems == null ? null : DataAreaItems.Code, null);
                };
                // OK with no task chosen counts as cancel, and the ref values stay as they came
                // in.
                if (form.ShowDialog(this) != DialogResult.OK || cmbTask.SelectedIndex < 0)
                {
                    return false;
                }
                taskId = TaskItems.Id[cmbTask.SelectedIndex];
                // Combo positions map back to keys because FillItems fills each box from Items in
                // the same order as KeyData and Code.
                period = PeriodItems == null || PeriodItems.KeyData == null || cmbPeriod.SelectedIndex < 0 ? null : PeriodItems.KeyData[cmbPeriod.SelectedIndex];
                dataArea = DataAreaItems == null || DataAreaItems.Code == null || cmbArea.SelectedIndex < 0 ? null : DataAreaItems.Code[cmbArea.SelectedIndex];
                return true;
            }
        }

        private static ComboBox AddCombo(Form form, string caption, int top)
        {
            // The label sits 3 pixels lower than its box so its text lines up with the box's
            // content.
            form.Controls.Add(new Label { Text = caption, Location = new Point(10, top + 3), AutoSize = true });
            ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(80, top), Width = 230 };
            form.Controls.Add(combo);
            return combo;
        }

        /// <summary>
        /// 列出各项，选中值为 value 的一项（没有则选模型给的默认项）
        /// </summary>
        private static void FillItems(ComboBox combo, ListItems items, List<string> values, string value)
        {
            combo.Items.Clear();
            if (items == null || items.Items == null)
            {
                return;
            }
            combo.Items.AddRange(items.Items.ToArray());
            // For values ["A", "B"] and value "B" the box selects 1; a null or unknown value falls
            // back to the model's SelectedIndex when it is within the box, else nothing is
            // selected.
            int index = values == null || value == null ? -1 : values.IndexOf(value);
            combo.SelectedIndex = index >= 0 ? index : (items.SelectedIndex < combo.Items.Count ? items.SelectedIndex : -1);
        }

        #endregion

        #region 选择实体

        private void EntityTree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (EntitySelectBeforeEvent != null)
            {
                // The handler gets the keys of the node being left, not e.Node, and can cancel the
                // move through e.
                TreeNode current = _entityTree.UserTreeMember.TreeView.SelectedNode;
                EntitySelectBeforeEvent(GetEntityKeys(current), e);
            }
        }

        /// <summary>
        /// 选中实体：记为当前实体（模型保存为用户的默认实体），显示其名称，再通知使用者
        /// </summary>
        private void EntityTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ControlTreeNodeDataItem item = e.Node == null ? null : e.Node.Tag as ControlTreeNodeDataItem;
            // Nodes without a TreeNodeDataItem tag are ignored: no model action, label change or
            // event.
            if (item == null)
            {
                return;
            }
            // Set before the action because CurrentEntity is one of the bound model items; a tag
            // that is not EntityData leaves it null.
            CurrentEntityMember = item.Tag as EntityData;
            Action(DataInputEntityTreeModelConst.ModelName + "." + DataInputEntityTreeModelConst.ActionSeletedEntityChange);
            bool show = true;
            if (EntitySelectshow != null)
            {
                // Handlers can clear show to keep the entity name out of the label.
                EntitySelectshow(ref show);
            }
            _lblEntity.Text = show ? GetEntityTitle(e.Node) : string.Empty;
            if (EntitySelectAfterEvent != null)
            {
                EntitySelectAfterEvent(GetEntityKeys(e.Node), e);
            }
        }

        /// <summary>
        /// 节点实体的选择信息（主键名 - 值）
        /// </summary>
        private static NameValueSet GetEntityKeys(TreeNode node)
        {
            NameValueSet keys = new NameValueSet();
            ControlTreeNodeDataItem item = node == null ? null : node.Tag as ControlTreeNodeDataItem;
            EntityData data = item == null ? null : item.Tag as EntityData;
            // A node without entity data or select info yields an empty set rather than null.
            if (data != null && !string.IsNullOrEmpty(data.EntitySelectInfo))
            {
                keys.ParseString(data.EntitySelectInfo);
            }
            return keys;
        }

        /// <summary>
        /// 节点实体的名称
        /// </summary>
        public static string GetEntityTitle(TreeNode node)
        {
            ControlTreeNodeDataItem item = node == null ? null : node.Tag as ControlTreeNodeDataItem;
            // Nodes without a TreeNodeDataItem fall back to their own text, and a null node gives
            // null.
            return item != null ? item.RowCaption : (node == null ? null : node.Text);
        }

        /// <summary>
        /// 节点实体的主键
        /// </summary>
        public static string GetEntityKeyData(TreeNode node)
        {
            ControlTreeNodeDataItem item = node == null ? null : node.Tag as ControlTreeNodeDataItem;
            // Same fallback as GetEntityTitle, but to the node's Name.
            return item != null ? item.EntityKeyData : (node == null ? null : node.Name);
        }

        #endregion
    }
}
