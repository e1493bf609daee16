/*
 * Lets the user build a list of selected entities from an entity tree and hands that list to a
 * server model. The add button and a tree double-click add nodes directly. The direct children,
 * all descendants and select-all buttons instead ask the model, which answers through AddedItems;
 * AddItems merges those into the list without duplicates. After each list change SyncSelected
 * copies the list keys into SelectedEntityKeyDatasMember and recomputes IsAllCheckedMember, so the
 * bound members follow the list. Reload runs on Load and Submit on confirmation. Every model
 * action first clears AlertMessage, and an alert set by the action is shown and stops that step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CaltaFen.CommonControl;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 实体选择：左边实体树，右边选中的实体列表，中间按钮把树上选中的实体（或其直接下级、全部下级、全部实体）
    /// 加入列表或从列表移除。数据由服务器的实体选择模型（ModelNEntitySelect，见 EntitySelectConst）给出，
    /// 提交时模型发出实体选择的消息。
    /// </summary>
    public class EntitySelect : ModelBoundControl
    {
        /// <summary>
        /// 实体选择模型（ModelTEntitySelect）的数据项：引擎按本类的属性名收发模型的各项
        /// </summary>
        public class Provider
        {
            /// <summary>
            /// Property names and types mirror the model items; the constructor's bindings pair
            /// each item with the control property named in the third argument, e.g. EntityViewId
            /// with EntityViewIdMember.
            /// </summary>
            public int EntityViewId { get; set; }
            public int TaskId { get; set; }
            public int AllEntityCount { get; set; }
            public string CurrentEntityKeyData { get; set; }
            public List<string> SelectedEntityKeyDatas { get; set; }
            public Dictionary<string, string> AddedItems { get; set; }
            public bool IsAllChecked { get; set; }
            public string AlertMessage { get; set; }
            public string PeriodStr { get; set; }
            public string DataAreaCode { get; set; }
            public string OperateName { get; set; }
        }

        /// <summary>
        /// Left pane; the selected node of its TreeView is the input for the add button and for the
        /// three model-based add buttons.
        /// </summary>
        private readonly EntityTree _entityTree;
        /// <summary>
        /// Right pane; each entry is a ListBoxItem whose Name is the entity key and whose Text is
        /// its caption, and both SyncSelected and SelectedEntities are built from these entries.
        /// </summary>
        private readonly ListBox _lstSelected;

        public EntitySelect()
        {
            _entityTree = new EntityTree { Dock = DockStyle.Fill, Name = "entityTree" };
            _entityTree.BtnRefreshVisible = false;
            // MultiExtended lets the remove button drop several entries at once, using Shift or
            // Ctrl selection.
            _lstSelected = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, SelectionMode = SelectionMode.MultiExtended, Name = "lstSelected" };
            FlowLayoutPanel pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            // Add, remove and clear change the list locally; the three middle buttons go through
            // the model, each with its own action name.
            AddButton(pnlButtons, "添加", (s, e) => AddTreeSelection());
            AddButton(pnlButtons, "直接下级", (s, e) => AddByModel(EntitySelectConst.EntitySelectModelConst.ActionDirectChild));
            AddButton(pnlButtons, "所有下级", (s, e) => AddByModel(EntitySelectConst.EntitySelectModelConst.ActionAllChild));
            AddButton(pnlButtons, "全选", (s, e) => AddByModel(EntitySelectConst.EntitySelectModelConst.ActionAllSelect));
            AddButton(pnlButtons, "移除", (s, e) => RemoveSelection());
            // Clearing must be followed by SyncSelected so the bound key list and the all-checked
            // flag are emptied too.
            AddButton(pnlButtons, "清空", (s, e) => { _lstSelected.Items.Clear(); SyncSelected(); });

            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            // The fixed 90-pixel middle column holds the 80-pixel buttons; the tree and the list
            // share the remaining width equally.
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            layout.Controls.Add(_entityTree, 0, 0);
            layout.Controls.Add(pnlButtons, 1, 0);
            layout.Controls.Add(_lstSelected, 2, 0);
            Controls.Add(layout);
            _entityTree.UserTreeMember.TreeViewNodeMouseDoubleClick += node => AddTreeSelection();
            // Loading waits for Load, so the view, task, period and selected keys set after
            // construction are in place when Reload runs.
            Load += (s, e) => Reload();

            // Each AddBinding pairs a model item key with the name of this control's property;
            // AddModel then names the model and its type, and gives Provider as the item class.
            var provider = new ProviderSource();
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.EntityViewId, "EntityViewIdMember");
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.TaskId, "TaskIdMember");
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.AllEntityCount, "AllEntityCount");
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.CurrentEntityKeyData, "CurrentEntityKeyData");
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.SelectedEntityKeyDatas, "SelectedEntityKeyDatasMember");
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.AddedItems, "AddedItems");
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.IsAllChecked, "IsAllCheckedMember");
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.AlertMessage, "AlertMessage");
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.PeriodStr, "PeriodStrMember");
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.DataAreaCode, "DataAreaCodeMember");
            AddBinding(provider, EntitySelectConst.EntitySelectModelConst.OperateName, "OperateName");
            AddModel(provider, EntitySelectConst.EntitySelectModelConst.ModelName, EntitySelectConst.EntitySelectModelConst.ModelType, typeof(Provider));
        }

        private static void AddButton(Control parent, string text, EventHandler click)
        {
            Button button = new Button { Text = text, Width = 80 };
            button.Click += click;
            parent.Controls.Add(button);
        }

        #region 属性

        /// <summary>
        /// 实体树
        /// </summary>
        [Browsable(false)]
        public EntityTree EntityTree
        {
            get { return _entityTree; }
        }

        /// <summary>
        /// 实体视图ID
        /// </summary>
        public int EntityViewIdMember { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskIdMember { get; set; }

        /// <summary>
        /// 期间
        /// </summary>
        public string PeriodStrMember { get; set; }

        /// <summary>
        /// 组织机构编码
        /// </summary>
        public string DataAreaCodeMember { get; set; }

        /// <summary>
        /// 选择实体的操作名（随选择的消息发出）
        /// </summary>
        public string OperateName { get; set; }

        /// <summary>
        /// 选的是任务之外的实体（如时期）：实体树只按实体视图加载
        /// </summary>
        public bool IsOtherEntitySelect { get; set; }

        /// <summary>
        /// 实体总数
        /// </summary>
        [Browsable(false)]
        public int AllEntityCount { get; set; }

        /// <summary>
        /// 取下级时的当前实体
        /// </summary>
        [Browsable(false)]
        public string CurrentEntityKeyData { get; set; }

        /// <summary>
        /// 选中的实体主键（打开前为已选的实体，确定后为新选的实体）
        /// </summary>
        public List<string> SelectedEntityKeyDatasMember { get; set; }

        /// <summary>
        /// 模型给出的要加入列表的实体：主键 - 名称
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, string> AddedItems { get; set; }

        /// <summary>
        /// 是否选了全部实体
        /// </summary>
        public bool IsAllCheckedMember { get; set; }

        /// <summary>
        /// 模型的提示
        /// </summary>
        [Browsable(false)]
        public string AlertMessage { get; set; }

        /// <summary>
        /// 列表中的实体个数
        /// </summary>
        [Browsable(false)]
        public int CurrentSelectCount
        {
            get { return _lstSelected.Items.Count; }
        }

        /// <summary>
        /// 列表中的实体：主键 - 名称
        /// </summary>
        [Browsable(false)]
        public Dictionary<string, string> SelectedEntities
        {
            get
            {
                Dictionary<string, string> entities = new Dictionary<string, string>();
                // Keyed by entity key; AddItem keeps keys unique, so the dictionary has as many
                // entries as the list.
                foreach (ListBoxItem item in _lstSelected.Items)
                {
                    entities[item.Name] = item.Text;
                }
                return entities;
            }
        }
        #endregion

        /// <summary>
        /// 重新加载实体树，并把已选的实体列入列表
        /// </summary>
        public void Reload()
        {
            // The list is rebuilt from scratch, dropping entries from an earlier opening before
            // the model reports the current selection.
            _lstSelected.Items.Clear();
            // The load action works from the current keys, so null is replaced with an empty list
            // before it runs.
            if (SelectedEntityKeyDatasMember == null)
            {
                SelectedEntityKeyDatasMember = new List<string>();
            }
            // After loading, AddedItems holds the entities to show as already selected; AddItems
            // lists them and syncs.
            RunModelAction(EntitySelectConst.EntitySelectModelConst.ActionLoad);
            AddItems();
            // Only a positive view ID is passed on; with 0 the tree keeps its own view ID.
            if (EntityViewIdMember > 0)
            {
                _entityTree.EntityViewIdMember = EntityViewIdMember.ToString();
            }
            // For entities outside a task the tree loads by view only, with group 0 and the first
            // root expanded; otherwise it loads by task, period and area code.
            if (IsOtherEntitySelect)
            {
                _entityTree.Init(EntityViewIdMember, 0);
            }
            else
            {
                _entityTree.Init(TaskIdMember, PeriodStrMember, DataAreaCodeMember);
            }
        }

        /// <summary>
        /// 提交列表中的实体：由模型发出选择的消息。
        /// 模型有提示时显示提示并返回 false。
        /// </summary>
        public bool Submit()
        {
            // Syncing first means the model submits exactly the keys shown in the list.
            SyncSelected();
            RunModelAction(EntitySelectConst.EntitySelectModelConst.ActionSubmit);
            // Returns false whenever the model set an alert; EntitySelectControl then keeps the
            // dialog open.
            return ShowAlert();
        }

        /// <summary>
        /// 列表改变后：SelectedEntityKeyDatasMember 为列表中的实体，列表含全部实体时为全选
        /// </summary>
        private void SyncSelected()
        {
            List<string> keys = new List<string>();
            foreach (ListBoxItem item in _lstSelected.Items)
            {
                keys.Add(item.Name);
            }
            SelectedEntityKeyDatasMember = keys;
            // Example: AllEntityCount 5 with 5 keys gives true, and with 4 keys gives false;
            // AllEntityCount 0 gives false even when the list is empty.
            IsAllCheckedMember = AllEntityCount > 0 && keys.Count == AllEntityCount;
        }

        private void RunModelAction(string action)
        {
            // Clearing first means that only an alert produced by this action is shown afterwards.
            AlertMessage = null;
            // The full action name is the model name and the action joined by a dot.
            Action(EntitySelectConst.EntitySelectModelConst.ModelName + "." + action);
        }

        private bool ShowAlert()
        {
            // A null or empty alert counts as success.
            if (string.IsNullOrEmpty(AlertMessage))
            {
                return true;
            }
            CommonMsgDlg.WarnDlg(AlertMessage);
            return false;
        }

        private void AddTreeSelection()
        {
            TreeNode node = _entityTree.UserTreeMember.TreeView.SelectedNode;
            // A node without a Name carries no entity key and is ignored; otherwise the list is
            // synced after the add, even when the key was already present.
            if (node != null && !string.IsNullOrEmpty(node.Name))
            {
                AddItem(DataInputEntityTree.GetEntityKeyData(node), DataInputEntityTree.GetEntityTitle(node));
                SyncSelected();
            }
        }

        /// <summary>
        /// 由模型按树上选中的实体取要加入的实体（直接下级、全部下级、全部）
        /// </summary>
        private void AddByModel(string action)
        {
            TreeNode node = _entityTree.UserTreeMember.TreeView.SelectedNode;
            // With no selected node the model gets an empty key rather than null.
            CurrentEntityKeyData = node == null ? string.Empty : DataInputEntityTree.GetEntityKeyData(node);
            // Cleared so that entities from an earlier call are not added again when the model
            // returns none.
            AddedItems = null;
            RunModelAction(action);
            // When the model reports an alert, its result is discarded and the list is left
            // unchanged.
            if (ShowAlert())
            {
                AddItems();
            }
        }

        private void AddItems()
        {
            // With nothing from the model, the list is not changed and not synced.
            if (AddedItems == null)
            {
                return;
            }
            // BeginUpdate holds repainting while many entities are added; the finally block
            // restores it even if an add throws.
            _lstSelected.BeginUpdate();
            try
            {
                foreach (KeyValuePair<string, string> item in AddedItems)
                {
                    AddItem(item.Key, item.Value);
                }
            }
            finally
            {
                _lstSelected.EndUpdate();
            }
            SyncSelected();
        }

        /// <summary>
        /// 加入列表（已在列表中的不重复加入）
        /// </summary>
        private void AddItem(string key, string caption)
        {
            // The duplicate check is a linear scan by key, so adding m entities to a list of n
            // takes about n·m comparisons; a repeated key keeps its first caption.
            foreach (ListBoxItem item in _lstSelected.Items)
            {
                if (item.Name == key)
                {
                    return;
                }
            }
            _lstSelected.Items.Add(new ListBoxItem(key, caption));
        }

        private void RemoveSelection()
        {
            // The selection is copied first because removing items changes SelectedItems, which
            // must not change while it is being enumerated.
            List<object> items = new List<object>();
            foreach (object item in _lstSelected.SelectedItems)
            {
                items.Add(item);
            }
            foreach (object item in items)
            {
                _lstSelected.Items.Remove(item);
            }
            SyncSelected();
        }
    }
}
