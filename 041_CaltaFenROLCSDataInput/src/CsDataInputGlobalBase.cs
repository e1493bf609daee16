/*
 * Data-entry studio control that shows the entry screen and also serves as the services object its
 * plug-ins talk to. Its parts are built on first load, its bound properties are mirrored to the
 * ModelNGlobalBase model through a provider source, and the plug-ins are then plugged in. Task
 * choices in the entity selector flow into Init. A form change picks or creates the editor for the
 * form type, hands it the form and entity, and loads its data. Plug-ins bind editor handlers to a
 * placeholder editor, which each real editor copies once when created, and they exchange messages
 * through two listener lists kept here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CaltaFen.ROL.Client.EntityTree;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using MessageListener = CaltaFen.ROL.UI.Core.MessageListener;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;
using CaltaFen.ROL.UI.Window.Registory;
using CaltaFen.ROL.Workflow.Report.ToDo;
using com.miletra.expression.common;

[assembly: Window("CsDataInputPlugin", typeof(CaltaFen.ROL.CS.DataInput.CsDataInputGlobalBase), EnumWindowStyle.InnerChild)]

namespace CaltaFen.ROL.CS.DataInput
{
    using ModelDefine = CaltaFen.ROL.UI.Window.Core.ModelDefine;

    /// <summary>
    /// 数据录入的全局基础部分（模型 ModelNGlobalBase / ModelTGlobalBase，窗口 CsDataInputPlugin）：
    /// the data-entry studio that the menu code DataInput opens, and its services, as the server's
    /// New.Global.GlobalBase is both studio and services. It holds the tool bar, the entity
    /// selector (task, period, data area and unit), the form selector and the current form's
    /// editor; the plug-ins registered for ICsPluggableFormStudio (PluginDefine) are plugged in,
    /// in PluginService's load order, once the parts stand. Its child windows share its domain,
    /// so the server models of the parts find ModelNGlobalBase beside them.
    /// CsFormSelector.Globe holds it; CsDataInputPlugin calls ChangeSize/UpdateTitleAndImage for
    /// the "FullScreen" tool item.
    /// </summary>
    public class CsDataInputGlobalBase : UIControl, ICsPluggableFormStudio, ICsPFSServices
    {
        /// <summary>
        /// Flipped by ChangeSize only when a parent form exists; UpdateTitleAndImage reads it for
        /// the tool item's text and icon.
        /// </summary>
        private bool _isFullScreen;
        /// <summary>
        /// The border style and window state saved on entering full screen and put back on leaving
        /// it.
        /// </summary>
        private FormBorderStyle _oldBorderStyle;
        private FormWindowState _oldWindowState;

        /// <summary>
        /// Null until BuildStudio runs. OnLoad treats a non-null tool bar as already built, and
        /// BindEvent uses it without a check.
        /// </summary>
        private CsPFSToolBarBase _toolBar;
        private CsEntitySelectBase _entitySelector;
        private CsFormSelector _formSelector;
        private CsMenuStripBase _contextMenu;
        private Panel _editorPanel;
        /// <summary>
        /// The editor the plug-ins bind their editor events to when they are plugged in; each real
        /// editor takes those handlers over when it is first made.
        /// </summary>
        private FormEditorCtrlBase _pluginEditor;
        private FormEditorCtrlBase _curFormEditor;
        /// <summary>
        /// One editor per kind key ("attach", "analysis" or "grid"), made by GetEditor and reused
        /// for every later form of that kind.
        /// </summary>
        private readonly Dictionary<string, FormEditorCtrlBase> _editors = new Dictionary<string, FormEditorCtrlBase>();
        /// <summary>
        /// Null whenever nothing is plugged in; PluginOut uses that to do nothing.
        /// </summary>
        private List<IPlugin> _plugins;
        private ProviderSource _globalProvider;
        /// <summary>
        /// Cache for WorkingTask, dropped by Init and refreshed when its ID no longer matches
        /// WorkingTaskId.
        /// </summary>
        private TaskDefine _workingTask;
        /// <summary>
        /// Never null, since the UserData setter ignores null.
        /// </summary>
        private Dictionary<string, object> _userData = new Dictionary<string, object>();
        /// <summary>
        /// String-keyed listeners, delivered in registration order; none can be removed, and a
        /// listener registered twice is called twice.
        /// </summary>
        private readonly List<KeyValuePair<string, MessageListener>> _listeners = new List<KeyValuePair<string, MessageListener>>();
        /// <summary>
        /// Listeners keyed by message type; MessageHandler.Dispose removes them.
        /// </summary>
        private readonly List<KeyValuePair<Type, Delegate>> _typedListeners = new List<KeyValuePair<Type, Delegate>>();

        #region 绑定到 ModelNGlobalBase 的属性

        /// <summary>
        /// Hidden from designer serialization; at run time these values come through the bindings
        /// set up in BuildStudio.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int WorkingTaskId { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string WorkPeriod { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DataAreaCode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ModuleTabRef { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ModuleRef { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string OriginalWork { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkItemsInfo CurrentWork { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsSupportWorkflow { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsDataAdmin { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentDataVerNo { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowPeriodSwitch { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowEntityManage { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsReadOnlyMode { get; set; }

        /// <summary>
        /// Compared with the task in Init to decide whether the global model handles a task switch.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int OldTaskId { get; set; }

        /// <summary>
        /// Set true by PluginIn and read back through Inited.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PluginInited { get; set; }

        /// <summary>状态文字，服务器设置时显示在工具栏的提示中。</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string StatusText { get; set; }

        /// <summary>插件之间与服务器模型共用的数据；服务器给 null 时保留原字典。</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Dictionary<string, object> UserData
        {
            get { return _userData; }
            set
            {
                if (value != null)
                {
                    _userData = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// 全屏/还原切换：全屏时录入窗口去掉边框并最大化，再次调用恢复原来的边框和状态。
        /// </summary>
        public void ChangeSize()
        {
            Form form = ParentForm;
            // Without a host form nothing changes, not even the full-screen flag.
            if (form == null)
            {
                return;
            }
            if (!_isFullScreen)
            {
                _oldBorderStyle = form.FormBorderStyle;
                _oldWindowState = form.WindowState;
                form.FormBorderStyle = FormBorderStyle.None;
                // Maximize after the border change, else the maximized bounds keep the old border.
                form.WindowState = FormWindowState.Normal;
                form.WindowState = FormWindowState.Maximized;
            }
            else
            {
                form.FormBorderStyle = _oldBorderStyle;
                form.WindowState = _oldWindowState;
            }
            // Flipped last, so calling UpdateTitleAndImage right after shows the state just
            // entered.
            _isFullScreen = !_isFullScreen;
        }

        /// <summary>
        /// 按当前全屏状态更新"FullScreen"工具栏项的标题和图标。
        /// </summary>
        public void UpdateTitleAndImage()
        {
            IPFSToolBar toolBar = FindToolBar(this);
            if (toolBar == null)
            {
                return;
            }
            toolBar.UpdateItemTitle("FullScreen", _isFullScreen ? "退出全屏(F11)" : "全屏显示(F11)");
            // value chosen here: the exit icon class beside the 073 twin's "datainput datainput-fullscreen".
            toolBar.UpdateItemIcon("FullScreen", _isFullScreen ? "datainput datainput-exitfullscreen" : "datainput datainput-fullscreen");
        }

        /// <summary>
        /// Depth-first search of the control tree: each child is tested before its own descendants,
        /// and the first IPFSToolBar found in Controls order wins; the result is null when there is
        /// none.
        /// </summary>
        private static IPFSToolBar FindToolBar(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                IPFSToolBar toolBar = child as IPFSToolBar ?? FindToolBar(child);
                if (toolBar != null)
                {
                    return toolBar;
                }
            }
            return null;
        }

        #region 录入界面的组成

        /// <summary>
        /// The parts are made when the window first loads (the menu item opens it into the main
        /// form), not when it is constructed: a services window made only to host other windows'
        /// models stays bare.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Designer hosts get no parts, and a non-null tool bar means the studio already
            // stands, so parts and plug-ins are never added twice.
            if (DesignMode || _toolBar != null)
            {
                return;
            }
            BuildStudio();
            PluginIn();
        }

        /// <summary>
        /// 工具栏（标题、默认、表单、数据四块面板）在上，左边是实体选择器，右边依次是表单选择器和当前表单的编辑器。
        /// </summary>
        private void BuildStudio()
        {
            SuspendLayout();
            // Each listed name binds this control's property of that name to a provider field of
            // the same name, so a renamed property must be renamed in this list too.
            _globalProvider = new ProviderSource();
            foreach (string member in new[]
            {
                "WorkingTaskId", "WorkPeriod", "DataAreaCode", "ModuleTabRef", "ModuleRef", "OriginalWork", "CurrentWork",
                "IsSupportWorkflow", "IsDataAdmin", "CurrentDataVerNo", "AllowPeriodSwitch", "AllowEntityManage",
                "IsReadOnlyMode", "OldTaskId", "PluginInited", "StatusText", "UserData"
            })
            {
                _globalProvider.Bindings.Add(new PropertyBinding { Control = this, Member = member, Name = member });
            }
            _globalProvider.CanSetNull = false;
            Models.Add(new ModelDefine
            {
                Name = "ModelNGlobalBase",
                ModelType = "ModelTGlobalBase",
                ProviderType = "UI.CS.DataInput.GlobalBase.Provider",
                Provider = _globalProvider,
                IsPostBack = false
            });

            // Inside center the selector is added last, so docking puts it topmost, the form panel
            // under it, the hidden data panel under that, and the editor panel fills the rest.
            Panel center = new Panel { Name = "panelCenter", Dock = DockStyle.Fill };
            _editorPanel = new Panel { Name = "panelFormEditor", Dock = DockStyle.Fill };
            Panel formPanel = NewToolBarPanel(CsPFSToolBarBase.ToolBarPanelForm);
            Panel dataPanel = NewToolBarPanel(CsPFSToolBarBase.ToolBarPanelData);
            dataPanel.Visible = false;
            _formSelector = new CsFormSelector { Name = "formSelector", Dock = DockStyle.Top, Studio = this, Globe = this };
            center.Controls.Add(_editorPanel);
            center.Controls.Add(dataPanel);
            center.Controls.Add(formPanel);
            center.Controls.Add(_formSelector);

            _entitySelector = new CsEntitySelectBase { Name = "entitySelector", Dock = DockStyle.Left, Width = 220 };
            Splitter splitter = new Splitter { Dock = DockStyle.Left };

            Panel titlePanel = NewToolBarPanel(CsPFSToolBarBase.ToolBarPanelTitle);
            Panel defaultPanel = NewToolBarPanel(CsPFSToolBarBase.ToolBarPanelDefault);
            // The bar itself takes no height; the four panels given to SetPanel sit separately in
            // this control and in center.
            _toolBar = new CsPFSToolBarBase { Name = "toolBar", Dock = DockStyle.Top, Height = 0 };
            _toolBar.SetPanel(new Control[] { titlePanel, defaultPanel, formPanel, dataPanel });
            // The tool bar's provider source has no model of its own: its items, states and
            // commands go through the tool bar model that the tool bar's Command names.
            _toolBar.Models.Add(new ModelDefine
            {
                Name = "ModelNCsToolBarBase",
                ModelType = "ModelTCsToolBarBase",
                ProviderType = "UI.CS.DataInput.ToolBar.Provider",
                Provider = _toolBar.ToolBarProviderSour,
                IsPostBack = false
            });
            _contextMenu = new CsMenuStripBase { Name = "contextMenu", Visible = false };

            // The same docking rule applies at this level. The tool bar, title panel and default
            // panel stack at the top in that order, the entity selector and splitter take the
            // left, and center fills the remainder.
            Controls.Add(center);
            Controls.Add(splitter);
            Controls.Add(_entitySelector);
            Controls.Add(defaultPanel);
            Controls.Add(titlePanel);
            Controls.Add(_toolBar);
            Controls.Add(_contextMenu);

            // The plug-ins bind to this editor; the editor of the first chosen form takes its handlers.
            _pluginEditor = new DefaultCsPfsFormEditor { Name = "formEditor", Dock = DockStyle.Fill };
            // Until a form is chosen this placeholder is also CurFormEditor.
            _curFormEditor = _pluginEditor;
            _editorPanel.Controls.Add(_pluginEditor);

            _entitySelector.DataInputTaskSelectEvent += OnTaskSelect;
            _entitySelector.DataInputAfterEntitySelectEvent += OnAfterEntitySelect;
            // Before the plug-ins' handlers: the new form's editor and data stand before they read them.
            _formSelector.AfterFormChange.Add(OnAfterFormChange, PriorityEvent<ActiveCsFormChange>.PriorityHighest);
            // After the server sets the bound properties, a non-empty StatusText is pushed into
            // the window title.
            _globalProvider.OnSetted += (sender, args) =>
            {
                if (!string.IsNullOrEmpty(StatusText))
                {
                    RefreshStatus(StatusText);
                }
            };
            ResumeLayout(false);
        }

        private static Panel NewToolBarPanel(string name)
        {
            return new Panel { Name = name, Dock = DockStyle.Top, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
        }

        /// <summary>
        /// 插入插件：先对全部插件调用 PlugIn，再对全部调用 Initialize（093 StudioBase2 的顺序）。
        /// </summary>
        public void PluginIn()
        {
            // Unplugs any earlier set first, so calling PluginIn again does not leave the previous
            // plug-ins attached.
            PluginOut();
            _plugins = PluginService.GetPlugins(typeof(ICsPluggableFormStudio));
            foreach (IPlugin plugin in _plugins)
            {
                plugin.PlugIn(null, this);
            }
            // Initialize starts only after the loop above, so during Initialize every plug-in has
            // already been plugged in.
            foreach (IPlugin plugin in _plugins)
            {
                plugin.Initialize(null, this);
            }
            PluginInited = true;
        }

        private void PluginOut()
        {
            if (_plugins == null)
            {
                return;
            }
            foreach (IPlugin plugin in _plugins)
            {
                plugin.PlugOut(null, this);
            }
            // Cleared so a later PluginOut or Dispose does not unplug the same set again.
            _plugins = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Plug-ins are unplugged while the parts they hooked still exist, before the base
                // disposes the child controls.
                PluginOut();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 任务选择：实体树选定任务、期间、组织机构后，服务记下它们，全局模型处理任务切换。
        /// </summary>
        private void OnTaskSelect(int taskId, string period, string dataAreaCode, CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel.TaskInfo taskInfo)
        {
            // No entity is passed, so the current work is not refreshed here.
            Init(taskId, period, dataAreaCode, null);
        }

        private void OnAfterEntitySelect(NameValueSet allEntityKeys, EventArgs e)
        {
            int tableId;
            // A non-numeric table id leaves tableId at 0.
            int.TryParse(_entitySelector.EntityTableId, out tableId);
            // The selector's own keys carry the period besides the unit.
            _entitySelector.OnAfterEntitySelect.Invoke(_entitySelector.EntityKeys, tableId, _entitySelector.NewEntityId, _entitySelector.EntityTitle);
        }

        /// <summary>
        /// 表单切换后：按表单类型换上编辑器，交给它表单、实体与表单参数，装入服务器随选择送回的数据。
        /// </summary>
        private void OnAfterFormChange(int oldFormId, int newFormId, EventArgs e)
        {
            FormDefine form = _formSelector.ActiveFormDefine;
            // No active form or a non-positive id leaves the current editor and its data as they
            // are.
            if (form == null || newFormId <= 0)
            {
                return;
            }
            FormEditorCtrlBase editor = GetEditor(form.FormType);
            // Only a form of another kind swaps editors; a same-kind form reuses the editor shown.
            if (editor != _curFormEditor)
            {
                // One editor model in the studio's domain: the one of the editor shown.
                _editorPanel.Controls.Remove(_curFormEditor);
                _curFormEditor.SetParentWindow(null);
                _editorPanel.Controls.Add(editor);
                editor.SetParentWindow(this);
                _curFormEditor = editor;
            }
            editor.FormId = newFormId;
            editor.EntityKeys = _entitySelector.EntityKeys;
            // Read-only mode applies unless the form is listed in IgnoreFormReadOnly, and the form
            // selector can still make a form read-only. With IsReadOnlyMode true and
            // IgnoreFormReadOnly {12}, form 12 is writable unless IsFormReadOnly(12) is true,
            // while form 13 is read-only.
            bool readOnly = IsReadOnlyMode && (IgnoreFormReadOnly == null || !IgnoreFormReadOnly.Contains(newFormId));
            editor.ReadOnly = readOnly || _formSelector.IsFormReadOnly(newFormId);
            try
            {
                editor.ParaHelper = DataCache.DataController.CsDataInputCacheManager.NewFormParaCache().GetFormParas(newFormId);
                // The editor asks its model for the data of the form the form selector model
                // holds and shows it.
                editor.LoadData();
            }
            catch (Exception ex)
            {
                // The editor stays empty (and read-only as the form is) with the reason shown.
                editor.FormData = null;
                CaltaFen.CommonControl.CommonMsgDlg.WarnDlg("表单加载失败：" + ex.Message);
                editor.ReLoadData(false);
            }
            // Runs after a successful load and after a failed load alike, so this method never
            // leaves a read-only form's data writable.
            if (editor.ReadOnly)
            {
                editor.SetDataWritable(false);
            }
        }

        /// <summary>
        /// 每类编辑器只做一个：附件表、分析表各有其编辑器，其余表单用表格编辑器。
        /// </summary>
        private FormEditorCtrlBase GetEditor(FormType formType)
        {
            // Attachment forms map to "attach", analysis forms to "analysis", and every other type
            // to "grid".
            string kind = formType == FormType.FORM_TYPE_ATTACHMENT ? "attach" : formType == FormType.Analysis ? "analysis" : "grid";
            FormEditorCtrlBase editor;
            if (_editors.TryGetValue(kind, out editor))
            {
                return editor;
            }
            if (kind == "attach")
            {
                editor = new FormAttachEditorCtrl();
            }
            else if (kind == "analysis")
            {
                editor = new CaltaFen.ROL.CS.DataInput.FormEditor.FormAnalysisEditorCtrl();
            }
            else
            {
                FormGridEditorCtrl grid = new FormGridEditorCtrl();
                // The grid editor is initialized once, here, before it is first shown.
                grid.InitGrid();
                editor = grid;
            }
            editor.Name = "formEditor";
            editor.Dock = DockStyle.Fill;
            // Handlers are copied only at creation, so ones added to the placeholder later never
            // reach an editor already made.
            TakeHandlers(editor, _pluginEditor);
            _editors[kind] = editor;
            return editor;
        }

        private static void TakeHandlers(FormEditorCtrlBase editor, FormEditorCtrlBase from)
        {
            // AddRange appends the placeholder's handlers. An event list left out of this set
            // keeps plug-in handlers for that event off the real editors.
            editor.BeforeCellEdit.AddRange(from.BeforeCellEdit);
            editor.AfterCellEdit.AddRange(from.AfterCellEdit);
            editor.AfterFormLoad.AddRange(from.AfterFormLoad);
            editor.OnCellDropDown.AddRange(from.OnCellDropDown);
            editor.OnCellFocus.AddRange(from.OnCellFocus);
            editor.OnCellPopup.AddRange(from.OnCellPopup);
            editor.OnDataChange.AddRange(from.OnDataChange);
            editor.AfterDataLoad.AddRange(from.AfterDataLoad);
            editor.AfterDataSave.AddRange(from.AfterDataSave);
            editor.AfterDataDelete.AddRange(from.AfterDataDelete);
            editor.BeforeDataLoad.AddRange(from.BeforeDataLoad);
            editor.BeforeDataSave.AddRange(from.BeforeDataSave);
            editor.BeforeDataWritable.AddRange(from.BeforeDataWritable);
            editor.OnDownLoadAttachedFile.AddRange(from.OnDownLoadAttachedFile);
            editor.OnPreviewAttachedFile.AddRange(from.OnPreviewAttachedFile);
            editor.FormLoaded.AddRange(from.FormLoaded);
        }

        #endregion

        #region ICsPluggableFormStudio

        public ICsPFSServices Services
        {
            // The studio is its own services object.
            get { return this; }
        }

        /// <summary>
        /// These parts are null until the studio is built on first load.
        /// </summary>
        public ICsEntitySelector EntitySelector
        {
            get { return _entitySelector; }
        }

        public IPFSToolBar ToolBar
        {
            get { return _toolBar; }
        }

        public ICsFormSelector FormSelector
        {
            get { return _formSelector; }
        }

        public ICsPFSFormEditor CurFormEditor
        {
            get { return _curFormEditor; }
        }

        public IInformationViewer InfoViewer
        {
            // Searched anew on every read.
            get { return FindPluginModel<IInformationViewer>(); }
        }

        public ICsMenuScriptBase ContextMenuBase
        {
            get { return _contextMenu; }
        }

        /// <summary>
        /// 在录入界面及其子窗口中找插件模型（服务器 Domain.FindModel 的客户端对应），找不到时为默认值。
        /// </summary>
        public TPluginModel FindPluginModel<TPluginModel>() where TPluginModel : IPluginModel
        {
            object found = FindWindow(this, typeof(TPluginModel));
            // Returns default(TPluginModel) when no window in the tree implements the type.
            return found == null ? default(TPluginModel) : (TPluginModel)found;
        }

        private static object FindWindow(IWindow window, Type type)
        {
            // Tests this window before its children, then each child subtree in WindowChilds
            // order; the first match is returned.
            if (type.IsInstanceOfType(window))
            {
                return window;
            }
            foreach (IWindow child in window.WindowChilds)
            {
                object found = FindWindow(child, type);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        #endregion

        #region ICsPFSServices

        public TaskDefine WorkingTask
        {
            get
            {
                // 0 means no task, and no query is made.
                if (WorkingTaskId == 0)
                {
                    return null;
                }
                // Queries only when the cache is empty or holds another task; if the bound
                // WorkingTaskId moves from 5 to 7, the next read fetches task 7.
                if (_workingTask == null || _workingTask.ID != WorkingTaskId)
                {
                    _workingTask = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(WorkingTaskId);
                }
                return _workingTask;
            }
        }

        public IPFSToolBarEx ToolBarEx
        {
            get { return _toolBar; }
        }

        public bool Inited
        {
            get { return PluginInited; }
        }

        public WorkItemData CurrentWorkItem
        {
            get
            {
                WorkItemsInfo work = CurrentWork;
                // Null without current work or before the form selector exists; otherwise the work
                // item for the active form.
                return work == null || _formSelector == null ? null : work.FindWorkItemDataByFormId(_formSelector.ActiveFormId);
            }
        }

        public List<int> IgnoreFormReadOnly { get; set; }

        public object ModelDomain
        {
            get { return DomainName; }
        }

        /// <summary>
        /// 按单位重取当前工作：实体选择模型的 EntitySelect 让全局模型为该单位查待办（它在服务器上监听实体选择）。
        /// </summary>
        public bool RefreshCurrentWork(string unit)
        {
            _entitySelector.NewEntityId = unit;
            _entitySelector.Action("ModelNEntitySelectorBase.EntitySelect");
            // The answer reflects CurrentWork as it stands once the selector's EntitySelect action
            // returns.
            return CurrentWork != null;
        }

        /// <summary>
        /// 以给定的任务、期间、组织机构与单位开始录入：记下它们（实体选择器随单位选择把它们交给服务器），
        /// 任务变了时由全局模型处理任务切换。插件在录入界面载入时已插入，换任务不再重插
        /// （界面的各部分留着，重插会让它们的事件再挂一遍处理方法）。
        /// </summary>
        public void Init(int taskId, string period, string dataAreaCode, string entityId)
        {
            WorkingTaskId = taskId;
            WorkPeriod = period;
            DataAreaCode = dataAreaCode;
            // Dropping the cache makes WorkingTask query the new id on its next read.
            _workingTask = null;
            // Before the studio is built there is no selector; the values are still recorded on
            // this control.
            if (_entitySelector != null)
            {
                _entitySelector.Task = taskId;
                _entitySelector.Period = period;
                _entitySelector.DataArea = dataAreaCode;
            }
            // A new period or data area under the same task does not trigger TaskSelect.
            if (OldTaskId != taskId)
            {
                // The global model records the task as its OldTaskId once it has handled the change.
                Action("ModelNGlobalBase.TaskSelect");
            }
            // A null or empty unit skips the current-work refresh.
            if (!string.IsNullOrEmpty(entityId))
            {
                RefreshCurrentWork(entityId);
            }
        }

        void IPFSServices.PluginIn()
        {
            PluginIn();
        }

        /// <summary>
        /// 打开弹出窗口：窗口与录入界面同域（其模型找得到录入界面的模型），以模式对话框打开。
        /// </summary>
        public DialogResult OpenWindow(IWindow window, string caption, FormBorderStyle borderStyle)
        {
            UIControl control = window as UIControl;
            if (control != null)
            {
                // Windows that are not UIControls open without being joined to the studio's
                // domain.
                control.SetParentWindow(this);
            }
            return OpenModalForm(window, caption, borderStyle);
        }

        /// <summary>网页窗口在客户端以内嵌浏览器打开其地址。</summary>
        public void OpenWindow(WebWindowDefine window)
        {
            string user, password, url;
            // The login's user name and password are handed to the browser along with the resolved
            // address.
            CaltaFen.ROL.Client.WinMain.Common.LoginInfoMgr.GetCurInfo(out user, out password, out url);
            CaltaFen.ROL.Client.WebBrowserEx.WebBrowserExCtrl browser = new CaltaFen.ROL.Client.WebBrowserEx.WebBrowserExCtrl();
            browser.Text = window.Title;
            // Width and height are applied only when both are positive; otherwise the browser
            // keeps its own size.
            if (window.Width > 0 && window.Height > 0)
            {
                browser.Size = new Size(window.Width, window.Height);
            }
            browser.Init(user, password, ResolveUrl(window.Url));
            OpenModalForm(browser, window.Title, window.Resizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle);
        }

        /// <summary>"~/" 开头的地址按登录的服务器地址解析。</summary>
        public string ResolveUrl(string url)
        {
            // Null, empty and addresses not starting with "~/" come back unchanged.
            if (string.IsNullOrEmpty(url) || !url.StartsWith("~/"))
            {
                return url;
            }
            string user, password, server;
            CaltaFen.ROL.Client.WinMain.Common.LoginInfoMgr.GetCurInfo(out user, out password, out server);
            // Only the "~" is cut, and trailing slashes on the server address are trimmed. A
            // server of "S/" with "~/a/b" gives "S/a/b", and a null server gives "/a/b".
            return (server ?? string.Empty).TrimEnd('/') + url.Substring(1);
        }

        public string ResolveControlUrl(string url)
        {
            return ResolveUrl(url);
        }

        /// <summary>客户端没有脚本引擎：脚本作为消息发给登记了 "EvalScript" 的监听者。</summary>
        public void EvalScript(string script)
        {
            // With no "EvalScript" listener registered, the script is dropped.
            SendMessage("EvalScript", script);
        }

        public IMessageHandler<T> Register<T>(MessageListener<T> listener)
        {
            // The returned handle removes this listener from the typed list when disposed.
            var pair = new KeyValuePair<Type, Delegate>(typeof(T), listener);
            _typedListeners.Add(pair);
            return new MessageHandler<T>(this, listener);
        }

        public void RegMessageListener(string type, MessageListener listener)
        {
            _listeners.Add(new KeyValuePair<string, MessageListener>(type, listener));
        }

        public void SendMessage(object msg)
        {
            SendMessage(msg, true);
        }

        /// <summary>
        /// 按消息的类型发送；inherit 为 true 时接收其基类、接口的监听者也收到（同服务器的 ModelDomain）。
        /// </summary>
        public void SendMessage(object msg, bool inherit)
        {
            if (msg == null)
            {
                // A null message throws before any listener runs.
                throw new ArgumentNullException("msg");
            }
            // A snapshot, so listeners may register or dispose handles while a message is
            // delivered.
            foreach (var pair in _typedListeners.ToArray())
            {
                // With inherit true, a listener registered for a base type or interface of the
                // message also receives it, so one registered for object receives every message.
                // With inherit false, the type must match exactly.
                if (inherit ? pair.Key.IsInstanceOfType(msg) : pair.Key == msg.GetType())
                {
                    // Listeners are called with this studio and the message; DynamicInvoke wraps
                    // any exception a listener throws in a TargetInvocationException.
                    pair.Value.DynamicInvoke(this, msg);
                }
            }
            // Typed delivery is followed by delivery to string listeners keyed by the message
            // type's full name, so a string message also reaches listeners registered as
            // "System.String".
            SendMessage(msg.GetType().FullName, msg, inherit);
        }

        public void SendMessage(string type, object msg)
        {
            SendMessage(type, msg, true);
        }

        public void SendMessage(string type, object msg, bool inherit)
        {
            foreach (var pair in _listeners.ToArray())
            {
                if (pair.Key == type)
                {
                    // String listeners get this control's Name as the sender and are matched by
                    // exact key.
                    pair.Value(Name, msg);
                }
            }
        }

        public void ClientMessageBox(string message)
        {
            // Before the studio is built, the message is dropped.
            if (_toolBar != null)
            {
                _toolBar.SetMessage(message);
            }
        }

        /// <summary>状态文字显示为录入窗口的标题后缀。</summary>
        public void RefreshStatus(string statusTxt)
        {
            StatusText = statusTxt;
            Form form = ParentForm;
            // A null status updates StatusText but leaves the title alone.
            if (form != null && statusTxt != null)
            {
                // Everything from the first " - " on is replaced: "Entry - Saved" with "Checked"
                // becomes "Entry - Checked", and a title without the separator simply gains the
                // suffix.
                int at = form.Text.IndexOf(" - ", StringComparison.Ordinal);
                form.Text = (at < 0 ? form.Text : form.Text.Substring(0, at)) + " - " + statusTxt;
            }
        }

        /// <summary>工具项加到工具栏，点击时作为消息（类型为工具项的名字）发给其监听者。</summary>
        public void BindEvent(ToolItem toolItem)
        {
            // Needs the studio built, since the tool bar is used without a null check. The item's
            // name doubles as the message type, and the item itself is the message.
            _toolBar.AddItem(toolItem, name => SendMessage(name, toolItem));
            _toolBar.OnToolItemClick.Add((name, code, args) =>
            {
                // The click hook filters by name, so only this item's clicks send its message; it
                // always returns false.
                if (name == toolItem.Name)
                {
                    SendMessage(name, toolItem);
                }
                return false;
            });
        }

        /// <summary>
        /// Handle returned by Register; holding the studio lets Dispose reach its typed list.
        /// </summary>
        private class MessageHandler<T> : IMessageHandler<T>
        {
            private readonly CsDataInputGlobalBase _studio;

            public MessageHandler(CsDataInputGlobalBase studio, MessageListener<T> listener)
            {
                _studio = studio;
                Listener = listener;
            }

            public MessageListener<T> Listener { get; private set; }

            public void Dispose()
            {
                // Removes every entry holding this same delegate, so disposing one handle also
                // drops other registrations of that delegate.
                _studio._typedListeners.RemoveAll(pair => ReferenceEquals(pair.Value, Listener));
            }
        }

        #endregion
    }
}
