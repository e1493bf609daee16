/*
 * A WinForms user control that wraps a data-input entity tree, passes its task and entity
 * selection events on to its own subscribers, and exposes the selected entity through properties
 * bound to a provider source. The constructors hook the tree's events and the provider's OnSetted.
 * OnLoad builds the tree and adds the right-click menu. After each entity selection, the handler
 * sets the keys, title, id and data properties, runs the selector model's EntitySelect action, and
 * then raises DataInputAfterEntitySelectEvent. When the provider sets values with a non-empty
 * EntityKeyString, UpdataEntityState applies State to that node's font colour and to the entity
 * cache.
 */
using CaltaFen.ROL.UI.DataInput.Plugin;
using com.miletra.expression.common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.Client.Cache.UI;

namespace CaltaFen.ROL.CS.DataInput
{
    public class CsEntitySelectBase : CaltaFen.ROL.UI.Window.UIControl, ICsEntitySelector, IEntitySelector, IPluginModel, IPFSMenuScript
    {
        /// <summary>
        /// InitializeComponent must run first because it creates providerEntitySelector and
        /// dataInputEntityTree; subscribing to them any earlier would throw a
        /// NullReferenceException.
        /// </summary>
        public CsEntitySelectBase()
        {
            this.InitializeComponent();
            this.providerEntitySelector.OnSetted += new System.EventHandler<ProviderSourceEvent>(this.ProviderValueSetted);
            this.dataInputEntityTree.EntitySelectAfterEvent += new EventEntitySelect(this.DataInputEntityTreeEntitySelectAfterEvent);
            this.dataInputEntityTree.EntitySelectBeforeEvent += new EventEntitySelect(this.DataInputEntityTreeEntitySelectBeforeEvent);
            this.dataInputEntityTree.TaskSelectEvent += new EventTaskSelect(this.DataInputEntity_TaskSelectEvent);
            this.dataInputEntityTree.TaskSelectBefore += new DelegateTaskSelectBefore(this.DataInputEntityTreeTaskSelectBefore);
            this.dataInputEntityTree.EntitySelectshow += new DelegateEntitySelectshow(this.DataInputEntityTreeEntitySelectshow);
        }

        /// <summary>
        /// Stores the task, period, entity and data area before OnLoad runs; a non-empty Entity
        /// makes OnLoad open the tree at that position instead of using the default initialisation.
        /// </summary>
        public CsEntitySelectBase(int task, string period, string entity, string dataArea)
        {
            this.InitializeComponent();
            this.Task = task;
            this.Period = period;
            this.Entity = entity;
            this.DataArea = dataArea;
            this.providerEntitySelector.OnSetted += new System.EventHandler<ProviderSourceEvent>(this.ProviderValueSetted);
            this.dataInputEntityTree.EntitySelectAfterEvent += new EventEntitySelect(this.DataInputEntityTreeEntitySelectAfterEvent);
            this.dataInputEntityTree.EntitySelectBeforeEvent += new EventEntitySelect(this.DataInputEntityTreeEntitySelectBeforeEvent);
            this.dataInputEntityTree.TaskSelectEvent += new EventTaskSelect(this.DataInputEntity_TaskSelectEvent);
            this.dataInputEntityTree.TaskSelectBefore += new DelegateTaskSelectBefore(this.DataInputEntityTreeTaskSelectBefore);
            this.dataInputEntityTree.EntitySelectshow += new DelegateEntitySelectshow(this.DataInputEntityTreeEntitySelectshow);
        }

        public string EntityTableId { get; set; }

        public object NewEntityId { get; set; }

        public int State { get; set; }

        /// <summary>
        /// Set through the provider binding together with State; ProviderValueSetted uses it to
        /// choose the node whose state is updated.
        /// </summary>
        public string EntityKeyString { get; set; }

        public string OldEntityKeys { get; set; }

        private readonly Dictionary<string, ToolStripItem> _entityMenuDic = new Dictionary<string, ToolStripItem>();
        public ContextMenuStrip EntityMenuStrip;

        public bool HasChild { get; set; }

        public bool IsEntityChanged()
        {
            return false;
        }

        /// <summary>
        /// Replaced with a new merged set on every selection rather than changed in place.
        /// </summary>
        private NameValueSet _entityKeys = new NameValueSet();
        public NameValueSet EntityKeys { get { return _entityKeys; } }

        /// <summary>
        /// Holds the keys Server, RowKeyData and RootEntity taken from the tree's current entity.
        /// </summary>
        public Dictionary<string, object> EntityData { get; set; }

        public string EntityTitle { get; set; }

        public void DisableEntitySelect()
        {
        }

        public void EnableEntitySelect()
        {
        }

        /// <summary>
        /// Picks the node to recolour in one of three ways. An empty key uses the selected node. A
        /// key found in EntityTreeNodes uses that node and then clears EntityKeyString, so
        /// ProviderValueSetted does nothing until a new key arrives. Otherwise it falls back to the
        /// selected node, but only if that node's Name equals the key. For example, with key "A01"
        /// missing from EntityTreeNodes, a selected node named "A01" is updated, while one named
        /// "B02" leaves everything unchanged.
        /// </summary>
        public void UpdataEntityState(string entityKeyString, int state)
        {
            if (string.IsNullOrEmpty(entityKeyString))
            {
                dataInputEntityTree.EntityTree.SetTreeNodeFontColor(dataInputEntityTree.EntityTree.UserTreeMember.TreeView.SelectedNode, state);
                CacheMgr.EntityCache.UpdateEntityState(dataInputEntityTree.EntityTree.UserTreeMember.TreeView.SelectedNode.Name, state);
                return;
            }
            TreeNode treeNode;
            dataInputEntityTree.EntityTree.UserTreeMember.TreeControlBase.EntityTreeNodes.TryGetValue(entityKeyString, out treeNode);
            if (treeNode == null)
            {
                treeNode = dataInputEntityTree.EntityTree.UserTreeMember.TreeView.SelectedNode;
                if (!treeNode.Name.Equals(entityKeyString)) return;
                dataInputEntityTree.EntityTree.SetTreeNodeFontColor(treeNode, state);
                CacheMgr.EntityCache.UpdateEntityState(entityKeyString, state);
                return;
            }

            dataInputEntityTree.EntityTree.SetTreeNodeFontColor(treeNode, state);
            CacheMgr.EntityCache.UpdateEntityState(entityKeyString, state);
            EntityKeyString = null;
        }

        private readonly PriorityEvent<EntitySelectNotify> _onEntitySelect = new PriorityEvent<EntitySelectNotify>();
        public PriorityEvent<EntitySelectNotify> OnEntitySelect { get { return _onEntitySelect; } }

        public PriorityEvent<TaskChangeNotify> OnTaskSelect
        {
            get { return null; }
        }

        private readonly PriorityEvent<EntitySelectNotify> _onBeforeSelect = new PriorityEvent<EntitySelectNotify>();
        public PriorityEvent<EntitySelectNotify> OnBeforeEntitySelect { get { return _onBeforeSelect; } }

        /// <summary>
        /// Returns the same object as OnEntitySelect, so handlers added through either property go
        /// into one event.
        /// </summary>
        public PriorityEvent<EntitySelectNotify> OnAfterEntitySelect { get { return _onEntitySelect; } }

        private MenuScriptServer _server = new MenuScriptServer();

        public void InitMenuItems(CaltaFen.ROL.UI.Controls.ToolItem[] toolItems, EventHandler onToolItemClick)
        {
        }

        /// <summary>
        /// Codes without an entry in _entityMenuDic are ignored; for a listed code, the item's
        /// Enabled follows enable.
        /// </summary>
        public void UpdataMenuItems(CaltaFen.ROL.UI.Controls.ToolItem toolItem, bool isVisualble, bool enable)
        {
            if (!_entityMenuDic.ContainsKey(toolItem.Code))
                return;
            _entityMenuDic[toolItem.Code].Visible = true;
            _entityMenuDic[toolItem.Code].Enabled = enable;
        }

        public void PluginIn()
        {

        }

        public bool IsTaskChanged()
        {
            return false;
        }

        public void Init(int taskId, string period, string dataAreaCode, string entityId)
        {
        }

        #region ICsEntitySelector 的实现

        public event EventEntitySelect DataInputBeforeEntitySelectEvent;
        public event EventEntitySelect DataInputAfterEntitySelectEvent;
        public event EventTaskSelect DataInputTaskSelectEvent;
        public event DelegateTaskSelectBefore TaskSelectBefore;
        public event DelegateEntitySelectshow EntitySelectshow;

        public int Task { get; set; }
        public string Period { get; set; }

        public string Entity { get; set; }
        public string DataArea { get; set; }
        public int ViewId { get; set; }
        #endregion

        /// <summary>
        /// Passes the tree's task selection on unchanged to DataInputTaskSelectEvent subscribers.
        /// </summary>
        private void DataInputEntity_TaskSelectEvent(int taskid, string period, string dataareacode, CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo taskInfo)
        {
            if (this.DataInputTaskSelectEvent != null)
            {
                this.DataInputTaskSelectEvent(taskid, period, dataareacode, taskInfo);
            }
        }

        private void DataInputEntityTreeEntitySelectBeforeEvent(NameValueSet currententitykeys, EventArgs e)
        {
            if (this.DataInputBeforeEntitySelectEvent != null)
            {
                this.DataInputBeforeEntitySelectEvent(currententitykeys, e);
            }
        }

        private void DataInputEntityTreeEntitySelectAfterEvent(NameValueSet allentitykeys, EventArgs e)
        {
            // e must be a TreeViewEventArgs; any other type throws InvalidCastException here.
            TreeViewEventArgs engs = (TreeViewEventArgs)e;
            TreeNode node = engs.Node;
            if (node.Nodes.Count > 0)
            {
                HasChild = true;
            }
            else
            {
                HasChild = false;
            }

            // Parses the tree's PeriodEntitySelectInfo and copies it into a new set built from
            // allentitykeys. This merged set becomes EntityKeys, while
            // DataInputAfterEntitySelectEvent subscribers still get the unmerged allentitykeys.
            NameValueSet newallentitykeys = new NameValueSet(allentitykeys);
            NameValueSet newvalue = new NameValueSet();
            newvalue.ParseString(this.dataInputEntityTree.TaskInfoMember.PeriodEntitySelectInfo);

            newallentitykeys.CopyValues(newvalue, false, true);

            EntityTableId = this.dataInputEntityTree.CurrentEntityViewIdMember;
            // When the tree has no current entity, EntityData keeps whatever the previous
            // selection stored.
            if (this.dataInputEntityTree.CurrentEntityMember != null)
            {
                if (EntityData == null)
                {
                    EntityData = new Dictionary<string, object>();
                }
                // The dictionary is cleared first because Dictionary.Add throws on a duplicate
                // key, and these three keys come back on every selection.
                EntityData.Clear();
                EntityData.Add("Server", this.dataInputEntityTree.CurrentEntityMember.Server);
                EntityData.Add("RowKeyData", this.dataInputEntityTree.CurrentEntityMember.RowKeyData);
                EntityData.Add("RootEntity", this.dataInputEntityTree.CurrentEntityMember.RootEntity);
            }

            // Every bound property is set before Action and before the forwarded event, so both
            // see the new selection.
            _entityKeys = newallentitykeys;
            EntityTitle = DataInputEntityTree.GetEntityTitle(node);
            NewEntityId = DataInputEntityTree.GetEntityKeyData(node);

            // The name matches the ModelNEntitySelectorBase model registered in
            // InitializeComponent.
            Action("ModelNEntitySelectorBase.EntitySelect");

            if (this.DataInputAfterEntitySelectEvent != null)
            {
                this.DataInputAfterEntitySelectEvent(allentitykeys, e);
            }
        }

        /// <summary>
        /// Subscribers may change show through the ref parameter; with no subscriber the tree's
        /// value is left as it was.
        /// </summary>
        private void DataInputEntityTreeEntitySelectshow(ref bool show)
        {
            if (this.EntitySelectshow != null)
            {
                this.EntitySelectshow(ref show);
            }
        }

        /// <summary>
        /// Works like DataInputEntityTreeEntitySelectshow: subscribers of TaskSelectBefore may
        /// change show, and it stays as it was when there are none.
        /// </summary>
        private void DataInputEntityTreeTaskSelectBefore(ref bool show)
        {
            if (this.TaskSelectBefore != null)
            {
                this.TaskSelectBefore(ref show);
            }
        }

        /// <summary>
        /// 鼠标右击节点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UserTreeMember_OnTreeViewNodeRightMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // With no EntityMenuStrip assigned, a right-click shows no menu.
            if (this.EntityMenuStrip != null)
            {
                e.Node.ContextMenuStrip = this.EntityMenuStrip;
                this.EntityMenuStrip.Show();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The view id has to be set before OnInitTree, so the tree is built for that view; a
            // value of 0 or less keeps the tree's own view id.
            if (this.ViewId > 0)
            {
                this.dataInputEntityTree.CurrentEntityViewIdMember = this.ViewId.ToString();
            }
            if (string.IsNullOrEmpty(Entity))
            {
                this.dataInputEntityTree.OnInitTree();
            }
            else
            {
                this.dataInputEntityTree.OnInitTree(Task, Period, Entity, DataArea);
            }

            // InitializeComponent leaves EntityTree null, so this handler is attached only after
            // OnInitTree.
            this.dataInputEntityTree.EntityTree.UserTreeMember.OnTreeViewNodeRightMouseClick += UserTreeMember_OnTreeViewNodeRightMouseClick;
        }

        /// <summary>
        /// Runs after the provider has pushed bound values in; with an empty EntityKeyString the
        /// state is not applied.
        /// </summary>
        private void ProviderValueSetted(object sender, ProviderSourceEvent e)
        {
            if (!string.IsNullOrEmpty(this.EntityKeyString))
            {
                UpdataEntityState(this.EntityKeyString, State);
            }
        }

        private System.ComponentModel.IContainer components;
        private CaltaFen.ROL.UI.Window.DataBind.ProviderSource providerEntitySelector;
        private CaltaFen.ROL.Client.EntityTree.DataInputEntityTree dataInputEntityTree;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Ten bindings expose properties of this control to providerEntitySelector by name, so
        /// each Member string must match a property name exactly. The ModelNEntitySelectorBase
        /// model is linked to that provider, and the tree registers its own
        /// ModelNDataInputEntityTree model.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine1 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.providerEntitySelector = new CaltaFen.ROL.UI.Window.DataBind.ProviderSource(this.components);
            this.dataInputEntityTree = new CaltaFen.ROL.Client.EntityTree.DataInputEntityTree();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding Binding1 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding Binding2 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding Binding3 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding Binding4 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding Binding5 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding Binding6 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding Binding7 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding Binding8 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding Binding9 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.DataBind.PropertyBinding Binding10 = new CaltaFen.ROL.UI.Window.DataBind.PropertyBinding();
            CaltaFen.ROL.UI.Window.Core.ModelDefine modelDefine2 = new CaltaFen.ROL.UI.Window.Core.ModelDefine();
            this.SuspendLayout();
            // 
            // providerEntitySelector
            // 
            this.providerEntitySelector.CanSetNull = false;

            Binding1.Control = this;
            Binding1.Member = "EntityKeys";
            Binding1.Name = "EntityKeys";

            Binding2.Control = this;
            Binding2.Member = "EntityTableId";
            Binding2.Name = "EntityTableId";

            Binding3.Control = this;
            Binding3.Member = "NewEntityId";
            Binding3.Name = "NewEntityId";

            Binding4.Control = this;
            Binding4.Member = "EntityTitle";
            Binding4.Name = "EntityTitle";

            Binding5.Control = this;
            Binding5.Member = "EntityKeyString";
            Binding5.Name = "EntityKeyString";

            Binding6.Control = this;
            Binding6.Member = "State";
            Binding6.Name = "State";

            Binding7.Control = this;
            Binding7.Member = "EntityData";
            Binding7.Name = "EntityData";

            Binding8.Control = this;
            Binding8.Member = "Task";
            Binding8.Name = "Task";

            Binding9.Control = this;
            Binding9.Member = "Period";
            Binding9.Name = "Period";

            Binding10.Control = this;
            Binding10.Member = "DataArea";
            Binding10.Name = "DataArea";

            this.providerEntitySelector.Bindings.Add(Binding1);
            this.providerEntitySelector.Bindings.Add(Binding2);
            this.providerEntitySelector.Bindings.Add(Binding3);
            this.providerEntitySelector.Bindings.Add(Binding4);
            this.providerEntitySelector.Bindings.Add(Binding5);
            this.providerEntitySelector.Bindings.Add(Binding6);
            this.providerEntitySelector.Bindings.Add(Binding7);
            this.providerEntitySelector.Bindings.Add(Binding8);
            this.providerEntitySelector.Bindings.Add(Binding9);
            this.providerEntitySelector.Bindings.Add(Binding10);
            // 
            // dataInputEntityTree
            // 
            this.dataInputEntityTree.AllEntityCountMember = 0;
            this.dataInputEntityTree.CurrentEntityMember = null;
            this.dataInputEntityTree.CurrentEntityViewIdMember = null;
            this.dataInputEntityTree.DefaultPathStringMember = null;
            this.dataInputEntityTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataInputEntityTree.DomainName = null;
            this.dataInputEntityTree.EntityTree = null;
            this.dataInputEntityTree.EntityViewCountMember = 0;
            this.dataInputEntityTree.IsAllMember = false;
            this.dataInputEntityTree.Location = new System.Drawing.Point(0, 0);
            this.dataInputEntityTree.Name = "dataInputEntityTree";
            this.dataInputEntityTree.SelectedEntityKeyDatasMember = null;
            modelDefine1.IsPostBack = false;
            modelDefine1.ModelType = "ModelTDataInputEntityTree";
            modelDefine1.Name = "ModelNDataInputEntityTree";
            modelDefine1.ProviderType = "DataInputEntityTreeControlLibrary.DataInputEntityTree.Provider";
            modelDefine1.References = null;
            modelDefine1.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Uninited;
            this.dataInputEntityTree.Models.Add(modelDefine1);
            this.dataInputEntityTree.Size = new System.Drawing.Size(263, 222);
            this.dataInputEntityTree.TabIndex = 0;
            this.dataInputEntityTree.TaskInfoMember = null;
            this.dataInputEntityTree.WindowStyle = CaltaFen.ROL.UI.Window.Registory.EnumWindowStyle.Editer;
            // 
            // CsEntitySelectBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.Controls.Add(this.dataInputEntityTree);
            this.Name = "CsEntitySelectBase";
            this.Size = new System.Drawing.Size(263, 222);
            modelDefine2.IsPostBack = false;
            modelDefine2.ModelType = "ModelTEntitySelectorBase";
            modelDefine2.Name = "ModelNEntitySelectorBase";
            modelDefine2.Provider = this.providerEntitySelector;
            modelDefine2.ProviderType = "UI.CS.DataInput.EntitySelector.Provider";
            modelDefine2.References = null;
            modelDefine2.State = CaltaFen.ROL.UI.Window.Core.ModelStateCode.Uninited;
            this.Models.Add(modelDefine2);
            this.ResumeLayout(false);

        }

        #endregion

        void IEntitySelector.Select()
        {
            // Inside an explicit interface implementation, this.Select() binds to
            // Control.Select(), so the call does not recurse and just gives the control focus.
            this.Select();
        }
    }
}
