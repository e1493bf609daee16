/*
 * Acts as the global model of the data-input page: it keeps the working task, period, data area
 * and current workflow work in an IGlobalProvider, and gives plugins access to the toolbar, form
 * selector and information viewer. Init must run first. It stores the task location in the
 * provider, decides whether the unit takes part in a workflow, plugs in the plugins and runs the
 * task script's OnAfterPlugIn hook. On each load, OnLoad subscribes to entity selection, so
 * choosing a unit calls RefreshCurrentWork, which queries active work items and stores the
 * matching work as CurrentWork. Several properties keep local copies of provider values, which
 * PushTask and PopTask swap without touching the provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.MSG;
using System.Web;
using CaltaFen.ROL.DataAccess;
using System.Reflection;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.ModelDefine.CheckCal;
using com.miletra.expression.common;
using DnaProcessInstance = com.miletra.dna.workflow.engine.ProcessInstance;
using DnaWorkItem = com.miletra.dna.workflow.engine.WorkItem;

namespace CaltaFen.ROL.UI.DataInput.Global
{
    public class GlobalBase : StudioBase<IGlobalProvider>, IGlobal, IPFSServices, IPluggableFormStudio
    {
        #region 私有属性
        /// <summary>
        /// Resolves a TaskDefine from a task id for WorkingTask and for the task stack.
        /// </summary>
        private readonly IRunTimeViewController _runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// Holds one object per generic type argument. PutCache overwrites an existing entry for
        /// the same type.
        /// </summary>
        private readonly Dictionary<Type, object> _caches = new Dictionary<Type, object>(10);
        /// <summary>
        /// Keys already handled by RegisterClientScript, so each key adds its script to
        /// BeforeScript at most once per instance.
        /// </summary>
        private readonly HashSet<string> _scriptKeys = new HashSet<string>();

        /// <summary>
        /// Local copies of provider values. A null value means "reload from the provider on the
        /// next read", which is why Init resets them.
        /// </summary>
        private TaskDefine _workingTask = null;
        private string _moduleTabRef;
        private string _moduleRef;
        private string _workPeriod;
        private string _dataAreaCode;
        #endregion

        public GlobalBase()
            : base(typeof(IPluggableFormStudio))
        {
        }

        #region 接口方法实现
        /// <summary>
        /// Registered in OnLoad as the entity-selection handler. Only newentitykey is read, and the
        /// bool returned by RefreshCurrentWork is discarded.
        /// </summary>
        private void OnEntitySelectNotify(NameValueSet allentitykeys, int entitytableid, object newentitykey, string title)
        {
            if (newentitykey == null || string.IsNullOrEmpty(newentitykey.ToString()))
            {
                return;
            }

            // The cast requires the key to be a string; a key of any other type throws
            // InvalidCastException.
            RefreshCurrentWork((string)newentitykey);

        }

        /// <summary>
        /// Saved task contexts for PushTask and PopTask, restored last in, first out.
        /// </summary>
        private readonly Stack<GlobalTask> _tasks = new Stack<GlobalTask>();

        #endregion

        #region 接口方法实现
        /// <summary>
        /// 更新当前工作的状态信息
        /// </summary>
        /// <param name="unit">单位/状态项ID</param>
        /// <returns>是否能正常更新，即是否有待办任务</returns>
        public bool RefreshCurrentWork(string unit)
        {
            // Without workflow support the method skips straight to clearing CurrentWork and
            // returning false.
            if (Provider.IsSupportWorkflow)
            {
                WorkflowController workController = new WorkflowController();
                // A unit with no config for this task and period has no pending work, so
                // CurrentWork is cleared and false is returned.
                TaskConfig taskConfig = workController.QueryConfigByTaskIdAndUnit(Provider.WorkingTaskId, unit, Provider.WorkPeriod);
                if (taskConfig == null)
                {
                    CurrentWork = null;
                    return false;
                }
                IList<KeyValuePair<DnaProcessInstance, IDictionary<string, string>>> exProperties;
                // Queries the active work items for the current task, period, data area, the given
                // unit and the logged-in user, within the workflow named by the config. Extra
                // properties per process instance are returned through exProperties.
                List<DnaWorkItem> workItems = workController.QueryActiveWorkItems(Provider.WorkingTaskId, Provider.WorkPeriod, Provider.DataAreaCode, unit, Context.GetRolContext(Context).UserName, taskConfig.WORKFLOWID, out exProperties);
                // The grouper merges the work items and their process properties into
                // WorkItemGroup lists.
                var workItemGrouper = new WorkItemGrouper(Context);
                workItemGrouper.Add(workItems, exProperties);
                List<WorkItemGroup> groups = workItemGrouper.GetAllGroups();

                //老版本调用//DataInput\PostProcessingToDoWork.cs

                DataInputCommon.InvokeScriptMethod(Context, Provider.WorkingTaskId,
                  "PostProcessingToDoWork", new object[] { groups, null });

                // The count is checked only after the task's PostProcessingToDoWork script hook
                // has been given the list.
                if (groups.Count <= 0)
                {
                    CurrentWork = null;
                    return false;
                }
                else
                {
                    // With no OriginalWork, the first group becomes the current work. Otherwise
                    // OriginalWork is decoded into task, period, data area, unit and node name,
                    // and BlurryFindWork looks for that work across all groups.
                    if (string.IsNullOrEmpty(OriginalWork))
                    {
                        CurrentWork = new WorkItemsInfo(groups[0]);
                    }
                    else
                    {
                        WorkItemsInfoCollection wics = new WorkItemsInfoCollection();
                        wics.Add(groups);
                        WaitingWorksInfoDecoder decoder = new WaitingWorksInfoDecoder(OriginalWork);
                        CurrentWork = wics.BlurryFindWork(decoder.TaskId, decoder.Period, decoder.DataAreaCode, decoder.Unit, decoder.NodeName);
                    }
                    //新版本调用
                    DataInputCommon.InvokeScriptMethod(Context, Provider.WorkingTaskId, "PostProcessingWorkItemsInfo", new object[] { CurrentWork });

                    // CurrentWork can be null here after the OriginalWork branch, and true is
                    // still returned whenever groups is not empty. Sorting happens only when the
                    // config's UintAsWhole is nonzero.
                    if (CurrentWork != null&&taskConfig.UintAsWhole!=0)
                    {
                        CurrentWork.Sort();
                    }
                    return true;
                }
            }
            // Reached only when the provider does not support workflow.
            CurrentWork = null;
            return false;

        }

        /// <summary>
        /// 初始化参数信息
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="dataAreaCode">数据范围</param>
        /// <param name="entityId">单位Id</param>
        public void Init(int taskId, string period, string dataAreaCode, string entityId)
        {
            // The provider values are set first because the later config query, WorkingTask and
            // RefreshCurrentWork all read them.
            Provider.WorkingTaskId = taskId;
            Provider.WorkPeriod = period;
            Provider.DataAreaCode = dataAreaCode;

            WorkflowController _controller = new WorkflowController();

            // Workflow counts as supported only when a config exists for this task, entity and
            // period and its DW list holds an item whose DWZDM equals entityId exactly. The loop
            // does not stop at the first match.
            TaskConfig config = _controller.QueryConfigByTaskIdAndUnit(taskId, entityId, period);
            
            Boolean CheckResult = false;
            if (config!=null)
            {
                List<SYS_TASKIDCONFIG_DWinfo> listDWinfo = config.getDW();
                foreach (SYS_TASKIDCONFIG_DWinfo item in listDWinfo)
                {
                    if (item.DWZDM == entityId)
                    {
                        CheckResult = true;
                    }
                }
            }



            #region 计算是否支持流程
            Provider.IsUnitWorkFlow = CheckResult;
            if (CheckResult)
            {
                Provider.IsSupportWorkflow = true;
                // config is non-null here, because CheckResult can only become true inside the
                // config check. Data-admin status is role membership of the current user ID in
                // config.RoleKey.
                Provider.IsDataAdmin = _controller.IsInRole(Context.GetRolContext(Context).UserID, config.RoleKey);
            }
            else
            {
                Provider.IsSupportWorkflow = false;
                Provider.IsDataAdmin = false;
            }
            #endregion

            // Clearing these forces the next read to reload them from the provider values just
            // set.
            _workingTask = null;
            _workPeriod = null;
            _dataAreaCode = null;

            // Captured before PluginIn, so the toolbar update below runs only on a call made while
            // the provider was not yet marked PluginInited.
            var initing = !Inited;

            base.PluginIn();
            OnAfterPlugIn();

            if (initing)
            {
                // The toolbar model found in the domain is used directly, without the
                // DefaultToolbar fallback of the ToolBar property.
                var toolbar = Domain.FindModel<IPFSToolBar>();
                toolbar.Update();
            }
        }
        #endregion

        #region 模型生命周期事件
        /// <summary>
        /// Registers OnEntitySelectNotify with priority 255 on every load. OpenCheckFloatFilterData
        /// is copied into UserData only on the first, non-postback request.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            IEntitySelector selector = Domain.FindModel<IEntitySelector>();
            selector.OnEntitySelect.Add(OnEntitySelectNotify, 255);

            if (!IsPostBack)
            {
                UserData.Add("OpenCheckFloatFilterData", DataOptions.OpenCheckFloatFilterData);
            }

            /**
            * 场景前提：工作台页面出现只有“日志查询”模块，当前页面是不可操作状态，但在【数据输入】窗口打开引起初始化问题，
            * 从而出现前一个问题：数据输入窗口关闭但模块列表还在（工作台模块列表不可操作），重启系统后恢复正常。
            **/
            if (Domain.Id == "DataInput" && Provider.PluginInited)
            {
                // On every load of an already initialised DataInput domain, the plugins and the
                // OnAfterPlugIn script hook run again.
                base.PluginIn();
                OnAfterPlugIn();
            }
        }

        /// <summary>
        /// Calls the working task script's OnAfterPlugIn method, passing this global model so the
        /// script can reach its services.
        /// </summary>
        private void OnAfterPlugIn()
        {
            DataInputCommon.InvokeScriptMethod(Context, Provider.WorkingTaskId, "OnAfterPlugIn", new object[] { this });
        }
        #endregion

        #region 工具条方法

        /// <summary>
        /// The item's click is routed to ScriptCallBack. When no toolbar plugin exists,
        /// DefaultToolbar ignores both calls.
        /// </summary>
        public void BindEvent(ToolItem toolItem)
        {
            ToolBar.AddItem(toolItem, ScriptCallBack);
            ToolBar.Update();
        }

        /// <summary>
        /// 脚本方法调用
        /// </summary>
        /// <param name="name"></param>
        private void ScriptCallBack(string name)
        {
            // Example: a click on an item named "Save" looks up a script instance for "Save_Click"
            // with id 0 and invokes its public Save_Click method, passing this model. A missing
            // script or method is silently ignored.
            var methodName = name + "_Click";
            var scriptCache = (IScriptManager)(Context.GetRolContext(Context).Instance.ScriptCache);
            var script = scriptCache.GetScriptInstance(Context, 0, methodName);
            if (script != null)
            {
                MethodInfo dynMethod = script.GetType().GetMethod(methodName);
                if (dynMethod != null)
                {
                    dynMethod.Invoke(script, new object[] { this });
                }
            }
        }



        #endregion

        #region 界面响应处理

        public override void OnDestroy()
        {
            // Base teardown runs only for the DataInput domain and only once a working task can be
            // resolved.
            if (Domain.Id == "DataInput" && WorkingTask != null)
                base.OnDestroy();
        }

        #region 导出校验公式TXT
        public void ExportToTxt()
        {
            // A GUID makes each file name unique under Data/TmpFile in the application base
            // directory. The provider's ExportHtml is written there, and AfterScript receives a
            // download URL that presents the file as CheckResult.txt.
            string fileName = "CheckResult" + Guid.NewGuid().ToString() + ".txt";
            string tmpPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            tmpPath = System.IO.Path.Combine(tmpPath, "TmpFile");
            tmpPath = System.IO.Path.Combine(tmpPath, fileName);
            System.IO.File.WriteAllText(tmpPath, Provider.ExportHtml);
            Domain.AfterScript = CheckCalInfo.GetCheckResultDownloadUrl(HttpContext.Current.Request, fileName, "CheckResult.txt");
        }
        #endregion

        #region 表单数据修改后加载
        /// <summary>
        /// 数据导入后重新加载
        /// </summary>
        public void FormReload()
        {
            SendMessage(new DataReloadMsg());
        }
        #endregion

        #endregion

        #region 已实现接口成员/属性
        /// <summary>
        /// The key is the static type argument, not the runtime type. PutCache&lt;object&gt;(text)
        /// is therefore not found by GetCache&lt;string&gt;().
        /// </summary>
        public T PutCache<T>(T obj)
        {
            _caches[typeof(T)] = obj;
            return obj;
        }

        /// <summary>
        /// Returns default(T) when nothing is stored for T: null for reference types, 0 for int.
        /// </summary>
        public T GetCache<T>()
        {
            Type type = typeof(T);
            if (_caches.ContainsKey(type))
            {
                return (T)(_caches[type]);
            }

            return default(T);
        }

        public TaskDefine WorkingTask
        {
            get
            {
                // Loaded lazily and cached. The property stays null while WorkingTaskId is 0.
                if (_workingTask == null && Provider.WorkingTaskId != 0)
                {
                    _workingTask = _runtimeController.QueryTaskDefine(Provider.WorkingTaskId);
                }
                return _workingTask;
            }
        }

        public string ModuleTabRef
        {
            get
            {
                // Copied from the provider only while the local value is empty. Once set, later
                // provider changes are not seen.
                if (string.IsNullOrEmpty(_moduleTabRef) && !string.IsNullOrEmpty(Provider.ModuleTabRef))
                {
                    _moduleTabRef = Provider.ModuleTabRef;
                }
                return _moduleTabRef;
            }
        }

        public string ModuleRef
        {
            get
            {
                if (string.IsNullOrEmpty(_moduleRef) && !string.IsNullOrEmpty(Provider.ModuleRef))
                {
                    _moduleRef = Provider.ModuleRef;
                }
                return _moduleRef;
            }
        }

        public string WorkPeriod
        {
            get
            {
                // Only null triggers a reload, so an empty string is cached. The setter updates
                // the provider and the local copy together.
                if (_workPeriod == null)
                {
                    _workPeriod = Provider.WorkPeriod;
                }
                return _workPeriod;
            }
            set
            {
                Provider.WorkPeriod = value;
                _workPeriod = value;
            }
        }

        public string DataAreaCode
        {
            get
            {
                if (_dataAreaCode == null)
                {
                    _dataAreaCode = Provider.DataAreaCode;
                }
                return _dataAreaCode;
            }
            set
            {
                Provider.DataAreaCode = value;
                _dataAreaCode = value;
            }
        }

        public bool AllowPeriodSwitch
        {
            get
            {
                return Provider.AllowPeriodSwitch;
            }
            set
            {
                Provider.AllowPeriodSwitch = value;
            }
        }

        public bool AllowEntityManage
        {
            get
            {
                return Provider.AllowEntityManage;
            }
            set
            {
                Provider.AllowEntityManage = value;
            }
        }

        public bool IsReadOnlyMode
        {
            get
            {
                return Provider.IsReadOnlyMode;
            }
        }

        public void RegisterClientScript(string key, string scriptFile)
        {
            if (!_scriptKeys.Contains(key))
            {
                // Each new key appends a $.loadScript call to BeforeScript. A repeated key is
                // ignored even when its script file differs.
                if (Domain.BeforeScript == null)
                {
                    Domain.BeforeScript = "$.loadScript('" + ResolveUrl(scriptFile) + "');";
                }
                else
                {
                    Domain.BeforeScript += "$.loadScript('" + ResolveUrl(scriptFile) + "');";
                }
                _scriptKeys.Add(key);
            }
        }

        public bool Inited
        {
            get
            {
                return Provider.PluginInited;
            }
        }

        public string OriginalWork
        {
            get
            {
                return Provider.OriginalWork;
            }
        }

        public WorkItemsInfo CurrentWork
        {
            get
            {
                return Provider.CurrentWork;
            }
            set
            {
                Provider.CurrentWork = value;
            }
        }

        public WorkItemData CurrentWorkItem
        {
            get
            {
                WorkItemsInfo work = CurrentWork;
                // In unit workflow the item for form id 0 is used, otherwise the item for the
                // active form. Without a form selector plugin, the active form id is also 0.
                if (work != null)
                {
                    if (IsUnitWorkFlow)
                    {
                        return work.FindWorkItemDataByFormId(0);
                    }
                    return work.FindWorkItemDataByFormId(this.FormSelector.ActiveFormId);
                }
                return null;
            }
        }

        public bool IsSupportWorkflow
        {
            get
            {
                return Provider.IsSupportWorkflow;
            }
            set
            {
                Provider.IsSupportWorkflow = value;
            }
        }

        public bool IsDataAdmin
        {
            get
            {
                return Provider.IsDataAdmin;
            }
            set
            {
                Provider.IsDataAdmin = value;
            }
        }

        public bool IsUnitWorkFlow
        {
            get
            {
                return Provider.IsUnitWorkFlow;
            }
            set
            {
                Provider.IsUnitWorkFlow = value;
            }
        }

        public int CurrentDataVerNo
        {
            get
            {
                return Provider.CurrentDataVerNo;
            }
            set
            {
                Provider.CurrentDataVerNo = value;
            }
        }

        public void RefreshStatus(string statusTxt)
        {
            base.RefreshStatus(statusTxt, new string[0]);
        }

        /// <summary>
        /// Stored on this instance only, not in the provider, and null until assigned.
        /// </summary>
        public List<int> IgnoreFormReadOnly { get; set; }

        #endregion

        #region 派生接口属性
        public IPFSServices Services
        {
            get { return this; }
        }

        public IEntitySelector EntitySelector
        {
            get { return FindPluginModel<IEntitySelector>(); }
        }

        public IPFSToolBar ToolBar
        {
            get
            {
                // Returns a do-nothing toolbar when no toolbar plugin is present, so callers need
                // no null check.
                var toolbar = FindPluginModel<IPFSToolBar>();
                if (toolbar == null)
                {
                    toolbar = new DefaultToolbar();
                }
                return toolbar;
            }
        }

        /// <summary>
        /// 使用未初始化前访问的公共空实现对象
        /// </summary>
        private class DefaultToolbar : IPFSToolBar
        {
            /// <summary>
            /// Every method here does nothing, and GetItemData returns null. The events are real
            /// PriorityEvent objects, so handlers can be added, but nothing in this class raises
            /// them.
            /// </summary>
            public void AddItem(ToolItem item, ToolBarItemClick onClick) { }

            public void UpdateItemState(string name, bool enable, bool visible) { }

            public void UpdateItemData(string name, object data) { }

            public void UpdateItemTitle(string name, string title) { }

            public void UpdateItemIcon(string name, string icon) { }

            public object GetItemData(string name) { return null; }

            public void Update() { }

            public void Clear() { }

            public void SetMessage(string msg) { }

            private readonly PriorityEvent<ToolBarRefresh> _onToolBarRefresh = new PriorityEvent<ToolBarRefresh>();
            public PriorityEvent<ToolBarRefresh> OnToolBarRefresh
            {
                get { return _onToolBarRefresh; }
            }

            private readonly PriorityEvent<DataUploadNotify> _onBeforeDataUpload = new PriorityEvent<DataUploadNotify>();
            public PriorityEvent<DataUploadNotify> BeforeDataUpload
            {
                get { return _onBeforeDataUpload; }
            }

            private readonly PriorityEvent<AfterDataUploadHanlder> _onAfterDataUpload = new PriorityEvent<AfterDataUploadHanlder>();
            public PriorityEvent<AfterDataUploadHanlder> AfterDataUpload
            {
                get { return _onAfterDataUpload; }
            }

            private readonly PriorityEvent<AfterDataRejectHanlder> _onAfterDataReject = new PriorityEvent<AfterDataRejectHanlder>();
            public PriorityEvent<AfterDataRejectHanlder> AfterDataReject
            {
                get { return _onAfterDataReject; }
            }
        }

        public IFormSelector FormSelector
        {
            get
            {
                // Each read creates a new DefaultFormSelector when no plugin exists, so nothing
                // set on one instance survives to the next read.
                var selector = FindPluginModel<IFormSelector>();
                if (selector == null)
                {
                    selector = new DefaultFormSelector();
                }
                return selector;
            }
        }

        private class DefaultFormSelector : IFormSelector
        {
            private readonly PriorityEvent<ActiveFormChange> _onActiveFormChange = new PriorityEvent<ActiveFormChange>();
            private readonly PriorityEvent<ActiveFormChange> _onAfterFormChange = new PriorityEvent<ActiveFormChange>();
            public int ActiveFormId
            {
                get
                {
                    return 0;
                }
                set
                {
                    
                }
            }
            public WorkItemsInfo WorkItems
            {
                get
                {
                    return null;
                }
                set
                {
                    
                }
            }

            /// <summary>
            /// The only member that stores a value, and only for this instance. ActiveFormId always
            /// reads 0, and WorkItems and ExternalFormFilter always read null.
            /// </summary>
            public FormType ActiveFormType { get; set; }

            public bool GetActiveConditionValue(FormDefine formDefine)
            {
                return false;
            }

            public void UpdateFormTitlePrefix(int formId, string titlePrefix)
            {

            }

            public void UpdateFormTitleSuffix(int formId, string titleSuffix)
            {

            }
            public void UpdateFormFontColor(int formId, string fontColor)
            {

            }

            public void UpdateIsEmptyFormList(Dictionary<string, bool> dictionary)
            {

            }

            public void UpdateFormBackgroundColor(int formId, string backgroundColor)
            {

            }

            public FormShowFilter ExternalFormFilter
            {
                get
                {
                    return null;
                }
                set
                {
                    
                }
            }

            public PriorityEvent<ActiveFormChange> BeforeFormChange
            {
                get { return _onActiveFormChange; }
            }

            public PriorityEvent<ActiveFormChange> AfterFormChange
            {
                get { return _onAfterFormChange; }
            }

            public bool IsFormReadOnly(int formId)
            {
                return false;
            }

            public void IntiGroupHidden()
            {
                
            }
            public void InitFormHidden()
            {

            }

            /// <summary>
            /// Never assigned inside this class, so it stays null.
            /// </summary>
            public FormDefine ActiveFormDefine { get; private set; }

            public void RefreshGroupAndForm()
            {
            }
        }

        public IPFSFormEditor CurFormEditor
        {
            get { return FindPluginModel<IPFSFormEditor>(); }
        }

        public IInformationViewer InfoViewer
        {
            get
            {
                // Falls back to a viewer whose methods do nothing and whose GetRequestTimes
                // returns 0.
                var infoViewer = FindPluginModel<IInformationViewer>();
                if (infoViewer == null)
                {
                    infoViewer = new DefaultInformationViewer();
                }
                return infoViewer;
            }
        }

        private class DefaultInformationViewer : IInformationViewer
        {
            public void SendInformation(Information information)
            {
            }

            public void CloseView(string viewType)
            {
            }

            public void OpenView(string viewType)
            {
            }

            public void SetHasMoreInfo(bool hasMoreInfo)
            {
            }

            public int GetRequestTimes()
            {
                return 0;
            }
        }
        #endregion

        #region 已实现接口方法
        #region 任务栈
        /// <summary>
        /// Requires a resolvable working task, because WorkingTask.ID is read. Only the local
        /// copies switch, so code that reads the provider directly, such as RefreshCurrentWork,
        /// keeps the earlier task.
        /// </summary>
        public void PushTask(GlobalTask task)
        {
            // 保存先前的任务
            _tasks.Push(new GlobalTask
            {
                WorkingTaskId = this.WorkingTask.ID,
                WorkPeriod = this.WorkPeriod,
                DataAreaCode = this.DataAreaCode
            });

            // 切换到新任务
            _workingTask = _runtimeController.QueryTaskDefine(task.WorkingTaskId);
            _workPeriod = task.WorkPeriod;
            _dataAreaCode = task.DataAreaCode;
        }

        public GlobalTask PopTask()
        {
            // Each PopTask must follow a PushTask; Stack.Pop throws InvalidOperationException on
            // an empty stack. Returns the restored context.
            GlobalTask task = _tasks.Pop();
            _workingTask = _runtimeController.QueryTaskDefine(task.WorkingTaskId);
            _workPeriod = task.WorkPeriod;
            _dataAreaCode = task.DataAreaCode;
            return task;
        }
        #endregion

        public void OpenWindow(WebWindowDefine window)
        {
            // The window URL is made relative to the control before MSGWindowOpen is sent.
            window.Url = ResolveControlUrl(window.Url);
            SendMessage(new MSGWindowOpen(window));
        }
        #endregion

        #region 接口方法进一步封装
        public Dictionary<string, object> UserData
        {
            get
            {
                // Created lazily inside the provider, so every reader shares the same dictionary.
                if (Provider.UserData == null)
                {
                    Provider.UserData = new Dictionary<string, object>();
                }

                return Provider.UserData;
            }
        }

        public void RegMessageListener(string type, MessageListener listener)
        {
        }

        public void EvalScript(string script)
        {
            // Appending to a null AfterScript gives just the script, since string concatenation
            // treats null as empty.
            Domain.AfterScript += script;
        }

        public void SendMessage(string type, object msg)
        {
        }

        public void SendMessage(string type, object msg, bool inherit)
        {
        }

        public void ClientMessageBox(string message)
        {
            // JsonString turns the message into a JavaScript string literal before it is placed
            // inside jAlert(...).
            EvalScript("jAlert(" + (string)new JsonString(message) + ");");
        }
        #endregion

        public object ModelDomain
        {
            get { return this.Domain; }
        }

        /// <summary>
        /// Each explicit IPFSServices member forwards to the StudioBase member of the same name.
        /// </summary>
        string IPFSServices.ResolveUrl(string s)
        {
            return base.ResolveUrl(s);
        }

        string IPFSServices.ResolveControlUrl(string s)
        {
            return base.ResolveControlUrl(s);
        }

        void IPFSServices.PluginIn()
        {
            base.PluginIn();
        }
        IMessageHandler<T> IPFSServices.Register<T>(MessageListener<T> h)
        {
            return base.Register(h);
        }

        void IPFSServices.SendMessage(object m)
        {
            base.SendMessage(m);
        }

        void IPFSServices.SendMessage(object m, bool i)
        {
            base.SendMessage(m, i);
        }
    }
}
