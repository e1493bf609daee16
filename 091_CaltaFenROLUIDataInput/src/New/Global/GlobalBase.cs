/*
 * Acts as the shared context for a data-entry page built on StudioBase2, exposed both as IGlobal
 * and, through Services, as IPFSServices. Most state lives in the base Provider key-value store,
 * and private fields cache the task definition, work period, data area code and module references
 * read from it; Init, PushTask and PopTask reset or swap those caches. Load subscribes to entity
 * selection, so each selected unit runs RefreshCurrentWork, which asks the workflow controller for
 * active work items and stores the chosen group as CurrentWork. Page components such as the form
 * selector, entity selector, toolbar, form editor and information viewer are resolved lazily from
 * the model domain, with nested default classes used when the domain has no matching model.
 * TaskSelect must run on a task change so plugins are reinitialised and OldTaskId is updated, and
 * DoDispose clears the caches before the base is disposed.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.Impl;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.UI.Core;
using com.miletra.expression.common;
using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.UI.Core.Entitys;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.UI.DataInput.New.Global
{
    public class GlobalBase:StudioBase2,IGlobal,IPFSServices
    {
        public GlobalBase() : base(typeof (IPluggableFormStudioNew))
        {
        }

        /// <summary>
        /// Looks up the entity selector by model name, not through the EntitySelector property, and
        /// subscribes before any task check. base.Load runs only when OldTaskId already equals the
        /// working task ID, that is once TaskSelect has recorded it; for example with OldTaskId 0
        /// from an empty Provider and task 12, base.Load is skipped until TaskSelect stores 12.
        /// </summary>
        public override void Load()
        {
            IModel model = this.Domain.FindModel("ModelNEntitySelectorBase");
            IEntitySelector entitySelector = model.Origin<IEntitySelector>();
            // The handler is added with 255 as the second argument of the priority event's Add,
            // and it forwards the new key to RefreshCurrentWork.
            entitySelector.OnEntitySelect.Add(OnEntitySelectNotify, 255);//监听单位代码的变化
            if (this.WorkingTask != null)//任务不为空
            {
                if (this.OldTaskId == this.WorkingTask.ID)
                {
                    base.Load();
                }
                // The entry log is written only on the first request of the page, not on
                // postbacks, outside the current transaction, with the user name, user ID, task ID
                // and data area code.
                if (this.IsPostBack == false)
                {
                    this.Context.LogOutsideTransaction(CaltaFen.ROL.Definitions.LogUtils.NewLogInfo(LogKind.FormOperation, "进入数据录入",
                        "用户（" + CaltaFen.Nep.Context.GetRolContext(this.Context).UserName + "）进入数据录入",
                        CaltaFen.Nep.Context.GetRolContext(this.Context).UserID,"数据录入",this.WorkingTask.ID,this.DataAreaCode));
                }
            }
        }

        /// <summary>
        /// Casts the newly selected entity key to string and uses it as the unit for
        /// RefreshCurrentWork; the other arguments and the refresh result are ignored, and a key
        /// that is not a string throws InvalidCastException.
        /// </summary>
        private void OnEntitySelectNotify(com.miletra.expression.common.NameValueSet allentitykeys, int entitytableid, object newentitykey, string title)
        {
            this.RefreshCurrentWork((string)newentitykey);
        }

        /// <summary>
        /// Mirrors Load by calling base.UnLoad only while a working task resolves.
        /// </summary>
        public override void UnLoad()
        {
            if (this.WorkingTask != null)
            {
                base.UnLoad();
            }
        }
        /// <summary>
        /// Created once per instance from the view definitions factory and used to turn stored task
        /// IDs into TaskDefine objects for WorkingTask, PushTask and PopTask.
        /// </summary>
        readonly IRunTimeViewController _runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// Only "TaskSelect" is handled; any other name returns without effect and is not passed to
        /// the base class.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "TaskSelect":
                    this.TaskSelect();
                    break;
            }
        }

        /// <summary>
        /// 任务切换事件响应
        /// </summary>
        public void TaskSelect()
        {
            // Runs only when a task is set and its ID differs from the recorded OldTaskId, so a
            // second call for the same task does nothing.
            if (this.WorkingTask != null && this.OldTaskId != this.WorkingTask.ID)
            {
                // Clearing the flag makes Inited read false until it is set again, which is the
                // condition Init checks before calling base.PluginIn.
                this.Provider["PluginInited"] = false;
                TaskChangeMsg msg = new TaskChangeMsg();
                msg.OldTaskId = this.OldTaskId;
                msg.TaskId = this.WorkingTask.ID;
                // Listeners receive both the old and the new ID before plugins are reloaded.
                this.SendMessage(TaskChangeMsg.MsgTypeStr, msg);
                this.PluginIn();
                // Recorded last, so OldTaskId still holds the previous ID while the message and
                // plugin reload run; this value is also what lets Load call base.Load on later
                // requests for the same task.
                this.OldTaskId = this.WorkingTask.ID;
            }
        }

        /// <summary>
        /// Holds at most one object per type, keyed by the generic type argument rather than the
        /// object's runtime type.
        /// </summary>
        readonly Dictionary<Type, object> _caches = new Dictionary<Type, object>(10);

        /// <summary>
        /// Stores obj under typeof(T), replacing any earlier entry for the same T, and returns it
        /// so the call can be used inline. For example PutCache&lt;IList&lt;int&gt;&gt;(list) is
        /// found by GetCache&lt;IList&lt;int&gt;&gt;() but not by
        /// GetCache&lt;List&lt;int&gt;&gt;().
        /// </summary>
        public T PutCache<T>(T obj)
        {
            _caches[typeof(T)] = obj;
            return obj;
        }

        /// <summary>
        /// Returns the entry stored under exactly typeof(T), or default(T) when there is none,
        /// which is null for reference types and zero or false for value types.
        /// </summary>
        public T GetCache<T>()
        {
            var type = typeof (T);
            if(_caches.ContainsKey(type))
            {
                return (T)_caches[type];
            }
            return default(T);
        }

        /// <summary>
        /// Caches over Provider values. PushTask and PopTask overwrite the task, period and area
        /// fields directly without writing to Provider, and Init clears the task and period fields
        /// so they reload.
        /// </summary>
        TaskDefine _workingTask;

        string _workPeriod;
        string _dataAreaCode;
        string _moduleTabRef;
        string _moduleRef;

        /// <summary>
        /// Saved task contexts, last in first out, so nested PushTask calls unwind in reverse order
        /// through PopTask.
        /// </summary>
        readonly Stack<GlobalTask> _tasks = new Stack<GlobalTask>();

        /// <summary>
        /// Saves the current task ID, period and data area code on the stack, then switches the
        /// cached task, period and area to the values carried by task. A working task must already
        /// resolve, since its ID is read first. PopTask later restores the saved context, not the
        /// argument.
        /// </summary>
        public void PushTask(GlobalTask task)
        {
            _tasks.Push(new GlobalTask
            {
                WorkingTaskId = this.WorkingTask.ID, 
                WorkPeriod = this.WorkPeriod, 
                DataAreaCode = this.DataAreaCode
            });
            // Only the private fields change; Provider keeps the earlier values, so code that
            // reads Provider directly, such as RefreshCurrentWork, still sees the outer task.
            _workingTask = _runtimeController.QueryTaskDefine(task.WorkingTaskId);
            _workPeriod = task.WorkPeriod;
            _dataAreaCode = task.DataAreaCode;
        }

        /// <summary>
        /// Restores the most recently saved context into the cached fields and returns it;
        /// Stack.Pop throws InvalidOperationException when nothing was pushed, so calls must pair
        /// with PushTask.
        /// </summary>
        public GlobalTask PopTask()
        {
            var task = _tasks.Pop();
            _workingTask = _runtimeController.QueryTaskDefine(task.WorkingTaskId);
            _workPeriod = task.WorkPeriod;
            _dataAreaCode = task.DataAreaCode;
            return task;
        }

        public void FormReload()
        {
            this.SendMessage(new DataReloadMsg());
        }

        public void ExportToTxt()
        {
            
        }
        /// <summary>
        /// Resolves the task lazily from Provider["WorkingTaskId"]; a missing or zero ID leaves it
        /// null. Once resolved, the definition is kept until Init clears the field or PushTask or
        /// PopTask replaces it.
        /// </summary>
        public TaskDefine WorkingTask
        {
            get
            {
                if (_workingTask == null && this.Provider["WorkingTaskId"] != null && Convert.ToInt32(this.Provider["WorkingTaskId"]) != 0)
                {
                    _workingTask = _runtimeController.QueryTaskDefine(Convert.ToInt32(this.Provider["WorkingTaskId"]));
                }
                return _workingTask;
            }
        }



        #region Provider 快捷属性

        /// <summary>
        /// 上一个任务的Id,这个主要用于新建对象时需要
        /// </summary>
        public int OldTaskId
        {
            // A missing key converts to 0, so before the first recorded task switch this reads 0.
            get { return Convert.ToInt32(this.Provider["OldTaskId"]); }
            set { this.Provider["OldTaskId"] = value; }
        }

        /// <summary>
        /// Reads Provider once and then serves the cached field; the setter writes both so they
        /// agree. The first read calls ToString on the stored value, so the key must hold a value
        /// before WorkPeriod is read.
        /// </summary>
        public string WorkPeriod
        {
            get	
            {
                if (_workPeriod == null)
                {
                    _workPeriod = this.Provider["WorkPeriod"].ToString();
                }
                return _workPeriod; 
            }
            set
            {
                this.Provider["WorkPeriod"] = value;
                _workPeriod = value;
            }
        }

        /// <summary>
        /// Same caching as WorkPeriod. Init does not clear this field, but it assigns it through
        /// this setter, so cache and Provider both hold the new code.
        /// </summary>
        public string DataAreaCode
        {
            get	
            {
                if (_dataAreaCode == null)
                {
                    _dataAreaCode = this.Provider["DataAreaCode"].ToString();
                }
                return _dataAreaCode; 
            }
            set
            {
                this.Provider["DataAreaCode"] = value;
                _dataAreaCode = value;
            }
        }

        /// <summary>
        /// Cached only once Provider holds a non-empty value; while the stored value is empty the
        /// getter returns the field's null or empty value and checks Provider again on the next
        /// read. With no setter, the value stays fixed once cached.
        /// </summary>
        public string ModuleTabRef
        {
            get
            {
                if (string.IsNullOrEmpty(_moduleTabRef) && !string.IsNullOrEmpty(this.Provider["ModuleTabRef"].ToString()))
                {
                    _moduleTabRef = this.Provider["ModuleTabRef"].ToString();
                }
                return _moduleTabRef;
            }
        }

        /// <summary>
        /// Same rule as ModuleTabRef, applied to the ModuleRef key.
        /// </summary>
        public string ModuleRef
        {
            get
            {
                if (string.IsNullOrEmpty(_moduleRef) && !string.IsNullOrEmpty(this.Provider["ModuleRef"].ToString()))
                {
                    _moduleRef = this.Provider["ModuleRef"].ToString();
                }
                return _moduleRef;
            }
        }

        /// <summary>
        /// Convert.ToBoolean reads a missing key as false, so this flag and the two below default
        /// to off when Provider lacks them.
        /// </summary>
        public bool AllowPeriodSwitch {
	        get { return Convert.ToBoolean(this.Provider["AllowPeriodSwitch"]);}
	        set { this.Provider["AllowPeriodSwitch"] = value;}
        }

        public bool AllowEntityManage {
	        get { return Convert.ToBoolean(this.Provider["AllowEntityManage"]); }
            set { this.Provider["AllowEntityManage"] = value; }
        }
        public bool IsReadOnlyMode
        {
            get { return Convert.ToBoolean(this.Provider["IsReadOnlyMode"]); }
        }
        #endregion //Provider 快捷属性
        /// <summary>
        /// Records each key once in _scriptKeys; registering the same key again leaves the set
        /// unchanged.
        /// </summary>
        public void RegisterClientScript(string key, string scriptFile)
        {
            if (!_scriptKeys.Contains(key))
            {
                _scriptKeys.Add(key);
            }
        }
        readonly HashSet<string> _scriptKeys = new HashSet<string>();
        public string ResolveControlUrl(string url)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Reads the PluginInited flag; TaskSelect sets it to false on a task change, and Init
        /// calls base.PluginIn while it reads false.
        /// </summary>
        public bool Inited
        {
            get { return Convert.ToBoolean(this.Provider["PluginInited"]); }
        }
        public WorkItemsInfoCollection Works { get; set; }
        /// <summary>
        /// Returns an empty string when nothing is stored, which RefreshCurrentWork treats as no
        /// original work and so takes the first work group.
        /// </summary>
        public string OriginalWork
        {
            get
            {
                object originalObject = this.Provider["OriginalWork"];
                if (originalObject == null)
                {
                    return "";
                }
                return this.Provider["OriginalWork"].ToString();
            }
            set
            {
                this.Provider["OriginalWork"] = value;
            }
        }

        /// <summary>
        /// Loads the active work items for unit under the task, period and data area held in
        /// Provider and stores the selected group as CurrentWork. It returns true only when
        /// workflow is enabled, a task configuration exists for the unit and at least one group is
        /// found. WorkingTaskId is unboxed with an int cast, so it must be stored as an int, as
        /// Init does.
        /// </summary>
        public bool RefreshCurrentWork(string unit)
        {
            try
            {
                // A missing flag converts to false, so without Init this whole branch is skipped.
                if (Convert.ToBoolean(this.Provider["IsSupportWorkflow"]) == true)
                {
                    WorkflowController wc = new WorkflowController();
                    TaskConfig tc = wc.QueryConfigByTaskIdAndUnit((int)this.Provider["WorkingTaskId"], unit,
                    this.Provider["WorkPeriod"].ToString());
                    if (tc != null)
                    {
                        IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> mapping;
                        List<WorkItem> workItems = wc.QueryActiveWorkItems((int)this.Provider["WorkingTaskId"], this.Provider["WorkPeriod"].ToString(),
                                                                           this.Provider["DataAreaCode"].ToString(), unit,
                                                                           CaltaFen.Nep.Context.GetRolContext(this.Context).UserName, tc.WORKFLOWID, out mapping);
                        // Grouping combines the work items with the process-instance mapping
                        // returned through the out parameter of QueryActiveWorkItems.
                        WorkItemGrouper workItemGrouper = new WorkItemGrouper(this.Context);
                        workItemGrouper.Add(workItems, mapping);
                        List<WorkItemGroup> gs = workItemGrouper.GetAllGroups();
                        if (gs.Count > 0)
                        {
                            // With no original work recorded the first group is used; otherwise
                            // every group goes into a collection and the task, period, data area,
                            // unit and node name decoded from OriginalWork pick the matching work.
                            if (string.IsNullOrEmpty(this.OriginalWork) == true)
                            {
                                CurrentWork = new WorkItemsInfo(gs[0]);
                            }
                            else
                            {
                                WorkItemsInfoCollection w = new WorkItemsInfoCollection();
                                w.Add(gs);
                                WaitingWorksInfoDecoder ww = new WaitingWorksInfoDecoder(this.OriginalWork);
                                CurrentWork = w.BlurryFindWork(ww.TaskId, ww.Period, ww.DataAreaCode, ww.Unit, ww.NodeName);
                            }
                            // Sorting and setting the existence flag happen only on this success
                            // path.
                            CurrentWork.Sort();
                            this.Provider["BCurrentWorkExist"] = true;
                            return true;
                        }
                    }
                    else
                    {
                        // A missing configuration returns false without touching
                        // BCurrentWorkExist, unlike the fall-through below, which sets it to
                        // false.
                        CurrentWork = null;
                        return false;
                    }
                }
                // Reached when workflow is off, or when a configuration exists but no groups were
                // found.
                this.Provider["BCurrentWorkExist"] = false;
                CurrentWork = null;
                return false;
            }
            finally
            {
                // Marks the current work as initialised after every attempt, including one that
                // throws.
                _curWorkInited = true;
            }
        }

        /// <summary>
        /// Set only in the finally block of RefreshCurrentWork.
        /// </summary>
        bool _curWorkInited = false;

        /// <summary>
        /// Kept in Provider rather than a field, alongside the rest of the page state; an unset key
        /// reads as null.
        /// </summary>
        public WorkItemsInfo CurrentWork
        {
            get
            {
                return (WorkItemsInfo)this.Provider["CurrentWork"];
            }
            set
            {
                this.Provider["CurrentWork"] = value;
            }
        }

        /// <summary>
        /// Looks up the work item data for the form that FormSelector reports as active; with the
        /// default selector that ID is always 0. Returns null while there is no current work.
        /// </summary>
        public WorkItemData CurrentWorkItem
        {
            get
            {
                WorkItemsInfo info = CurrentWork;
                if (info != null)
                {
                    return info.FindWorkItemDataByFormId(FormSelector.ActiveFormId);
                }
                return null;
            }
        }

        /// <summary>
        /// Unlike the Convert-based flags, bool.Parse needs the key to be present and its text to
        /// be True or False; Init stores a bool here in both of its branches.
        /// </summary>
        public bool IsSupportWorkflow
        {
            get
            {
                return bool.Parse(this.Provider["IsSupportWorkflow"].ToString());
            }
            set
            {
                this.Provider["IsSupportWorkflow"] = value;
            }
        }


        /// <summary>
        /// Same parsing rule as IsSupportWorkflow; Init stores true only when workflow runs for the
        /// unit and the user holds the configuration's role.
        /// </summary>
        public bool IsDataAdmin
        {
            get
            {
                return bool.Parse(this.Provider["IsDataAdmin"].ToString());
            }
            set
            {
                this.Provider["IsDataAdmin"] = value;
            }
        }
       
        /// <summary>
        /// A missing key converts to 0.
        /// </summary>
        public int CurrentDataVerNo
        {
            get
            {
                return Convert.ToInt32(this.Provider["CurrentDataVerNo"]);
            }
            set
            {
                this.Provider["CurrentDataVerNo"] = value;
            }
        }

        public string CurrentWorkGuid { get; set; }
        public void RefreshWorks()
        {
            
        }


        /// <summary>
        /// Returns this instance, so calls through Services, such as the setters used in Init,
        /// reach this class's own members.
        /// </summary>
        public IPFSServices Services
        {
            get { return this; }
        }

        IFormSelector _formSelector;
        /// <summary>
        /// Resolved once from the model domain by interface type; when no model exists or its
        /// origin entity does not implement IFormSelector, a DefaultFormSelector is used. The
        /// choice is cached until DoDispose clears the field.
        /// </summary>
        public IFormSelector FormSelector
        {
            get
            {       
                if (_formSelector == null)
                {
                    IModel formSelector = this.Domain.FindModel<IFormSelector>();
                    IModelEntity entity = null;
                    if (formSelector != null)
                    {
                        entity = formSelector.Origin<IModelEntity>();
                    }
                    if (entity == null || !(entity is IFormSelector))
                    {
                        _formSelector = new DefaultFormSelector();
                    }
                    else
                    {
                        _formSelector = (IFormSelector)entity;
                    }
                }
                return _formSelector;
            }
        }

        IEntitySelector _entitySelector;
        /// <summary>
        /// Resolved like FormSelector with DefaultEntitySelector as the fallback; this lookup is by
        /// type, while Load subscribes on a model found by name.
        /// </summary>
        public IEntitySelector EntitySelector
        {
            get
            {
                if (_entitySelector == null)
                {
                    IModel entitySelector = this.Domain.FindModel<IEntitySelector>();
                    IModelEntity entity = null;
                    if (entitySelector != null)
                    {
                        entity = entitySelector.Origin<IModelEntity>();
                    }
                    if (entity == null || !(entity is IEntitySelector))
                    {
                        _entitySelector = new DefaultEntitySelector();
                    }
                    else
                    {
                        _entitySelector = (IEntitySelector)entity;
                    }
                }
                return _entitySelector;
            }
        }

        IPFSToolBar _toolBar;
        /// <summary>
        /// Resolved like FormSelector with DefaultToolbar as the fallback, so Init and
        /// ClientMessageBox can call it without a toolbar model.
        /// </summary>
        public IPFSToolBar ToolBar
        {
            get
            {
                if (_toolBar == null)
                {
                    IModel toolbar = this.Domain.FindModel<IPFSToolBar>();
                    IModelEntity entity = null;
                    if (toolbar != null)
                    {
                        entity = toolbar.Origin<IModelEntity>();
                    }
                    if (entity == null || !(entity is IPFSToolBar))
                    {
                        _toolBar = new DefaultToolbar();
                    }
                    else
                    {
                        _toolBar = (IPFSToolBar)entity;
                    }
                }
                return _toolBar;
            }
        }

        IPFSFormEditor _curFormEditor;
        /// <summary>
        /// Resolved like FormSelector with DefaultPFSFormEditor as the fallback.
        /// </summary>
        public IPFSFormEditor CurFormEditor
        {
            get
            {
                if (_curFormEditor == null)
                {
                    IModel model = this.Domain.FindModel<IPFSFormEditor>();
                    IModelEntity entity = null;
                    if (model != null)
                    {
                        entity = model.Origin<IModelEntity>();
                    }
                    if (entity == null || !(entity is IPFSFormEditor))
                    {
                        _curFormEditor = new DefaultPFSFormEditor();
                    }
                    else
                    {
                        _curFormEditor = (IPFSFormEditor)entity;
                    }
                }
                return _curFormEditor;
            }
        }

        IInformationViewer _infoViewer;
        /// <summary>
        /// Resolved like FormSelector with DefaultInformationViewer as the fallback.
        /// </summary>
        public IInformationViewer InfoViewer
        {
            get
            {
                if (_infoViewer == null)
                {
                    IModel model = this.Domain.FindModel<IInformationViewer>();
                    IModelEntity e = null;
                    if (model != null)
                    {
                        e = model.Origin<IModelEntity>();
                    }
                    if (e == null || !(e is IInformationViewer))
                    {
                        _infoViewer = new DefaultInformationViewer();
                    }
                    else
                    {
                        _infoViewer = (IInformationViewer)e;
                    }
                }
                return _infoViewer;
            }
        }

        /// <summary>
        /// Points the instance at a task, period and data area, decides whether workflow applies to
        /// entityId, then brings plugins and the toolbar up to date.
        /// </summary>
        public void Init(int taskId, string period, string dataAreaCode, string entityId)
        {
            // These setters store period and area in both Provider and the cached fields; the
            // Provider writes below store the same values again.
            this.Services.WorkPeriod = period;
            this.Services.DataAreaCode = dataAreaCode;
            this.Provider["WorkingTaskId"] = taskId;
            this.Provider["WorkPeriod"] = period;
            this.Provider["DataAreaCode"] = dataAreaCode;
            WorkflowController wc = new WorkflowController();
            TaskConfig tc = wc.QueryConfigByTaskIdAndUnit(taskId, entityId, period);
            bool isRun = false;
            // Workflow counts as running only when a configuration exists and one of its units has
            // a code equal to entityId; for example with units A and B, entityId B enables it and
            // C does not.
            if (tc != null)
            {
                List<SYS_TASKIDCONFIG_DWinfo> dws = tc.getDW();
                foreach (SYS_TASKIDCONFIG_DWinfo info in dws)
                {
                    if (info.DWZDM == entityId)
                    {
                        isRun = true;
                    }
                }
            }
            if (isRun == true)
            {
                this.Provider["IsSupportWorkflow"] = true;
                // Admin rights come from the role key in the configuration; otherwise both flags
                // are stored as false, so the bool.Parse getters always find a value after Init.
                this.Provider["IsDataAdmin"] = wc.IsInRole(CaltaFen.Nep.Context.GetRolContext(this.Context).UserID, tc.RoleKey);
            }
            else
            {
                this.Provider["IsSupportWorkflow"] = false;
                this.Provider["IsDataAdmin"] = false;
            }
            // Clearing these caches makes WorkingTask and WorkPeriod reload from the values just
            // stored in Provider on the next read.
            this._workingTask = null;
            this._workPeriod = null;
            if (!Inited)
            {
                //快速录入权限设置，用户通过外部链接进来，初始化未进行权限初始化，此处进行权限初始化
                base.PluginIn();
            }
            // The toolbar is refreshed last, after the flags and plugins are in place.
            ToolBar.Update();
        }

        /// <summary>
        /// Wraps the window definition in an MSGWindowOpen message and sends it under that
        /// message's type string.
        /// </summary>
        public void OpenWindow(WebWindowDefine window)
        {
            this.SendMessage(MSGWindowOpen.MsgTypeStr, new MSGWindowOpen(window));
        }

        /// <summary>
        /// Creates the dictionary in Provider on first access and returns that same instance
        /// afterwards, so entries added by callers stay in Provider.
        /// </summary>
        public Dictionary<string, object> UserData
        {
            get
            {
                if(this.Provider["UserData"] == null)
                {
                    this.Provider["UserData"] = new Dictionary<string, object>();
                }
                return (Dictionary<string,object>)this.Provider["UserData"];
            }                   
        }

        public void EvalScript(string script)
        {
           
        }

        public string ResolveUrl(string url)
        {
            throw new NotImplementedException();
        }

        public IMessageHandler<T> Register<T>(MessageListener<T> listener)
        {
            return null;
        }

        public void SendMessage(object msg)
        {
            
        }

        public void SendMessage(object msg, bool inherit)
        {
            
        }

        /// <summary>
        /// Forwards type and message to the base class's SendMessage.
        /// </summary>
        public void SendMessage(string type, object msg, bool inherit)
        {
            base.SendMessage(type, msg);
        }

        /// <summary>
        /// Shows the message through the toolbar; with DefaultToolbar this has no visible effect.
        /// </summary>
        public void ClientMessageBox(string message)
        {
            this.ToolBar.SetMessage(message);
        }

        public object ModelDomain
        {
            get { return base.Domain; }
        }

        /// <summary>
        /// Explicit implementation so callers holding IPFSServices can run the base plugin
        /// initialisation.
        /// </summary>
        void IPFSServices.PluginIn()
        {
            base.PluginIn();
        }

        public void SetEntityState(string entityKeyData, int state)
        {
            
        }

        public List<int> IgnoreFormReadOnly
        {
            get;
            set;
        }

        public void BindEvent(ToolItem toolItem)
        {
            throw new NotImplementedException();
        }

        public void RefreshStatus(string statusTxt)
        {
        }

        /// <summary>
        /// Drops cached objects and resolved components so any later access resolves them again
        /// from the domain, and empties the script keys and task stack. CurrentWork is cleared by
        /// writing null into Provider.
        /// </summary>
        public void DoDispose()
        {
            _caches.Clear();
            _curFormEditor = null;
            _entitySelector = null;
            _formSelector = null;
            _infoViewer = null;
            _scriptKeys.Clear();
            _tasks.Clear();
            _toolBar = null;
            this.Works = null;
            this.CurrentWork = null;
        }
        /// <summary>
        /// Clears this class's state first, then lets the base release its own.
        /// </summary>
        public override void Dispose()
        {
            this.DoDispose();
            base.Dispose();
        }

        #region 默认实现
        /// <summary>
        /// Fallback selector that reports form 0 as active, no active form definition, no filter
        /// and no read-only forms, and ignores title, colour and list updates.
        /// </summary>
        class DefaultFormSelector : IFormSelector
        {
            public int ActiveFormId
            {
                get { return 0; }
                set { }
            }

            public WorkItemsInfo WorkItems { get; set; }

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

            public void UpdateIsEmptyFormList(Dictionary<string, bool> dictionary)
            {

            }

            public void UpdateFormFontColor(int formId, string fontColor)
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
                set {  }
            }

            readonly PriorityEvent<ActiveCsFormChange> _onAfterCsFormChange =
                    new PriorityEvent<ActiveCsFormChange>();

            public PriorityEvent<ActiveCsFormChange> AfterFormChange
            {
                get { return _onAfterCsFormChange; }
            }

            public void InitFormSelector(NameValueSet entityKeyData)
            {
            }

            readonly PriorityEvent<ActiveCsFormChange> _onBeforeFormChange =
                new PriorityEvent<ActiveCsFormChange>();
            public PriorityEvent<ActiveCsFormChange> BeforeFormChange
            {
                get { return _onBeforeFormChange; }
            }

            /// <summary>
            /// The public BeforeFormChange and AfterFormChange carry ActiveCsFormChange, while
            /// these explicit IFormSelector versions carry ActiveFormChange on separate event
            /// objects, so handlers added through one are not seen through the other.
            /// </summary>
            readonly PriorityEvent<ActiveFormChange> _onActiveFormChange =
               new PriorityEvent<ActiveFormChange>();
            PriorityEvent<ActiveFormChange> IFormSelector.BeforeFormChange
            {
                get { return _onActiveFormChange; }
            }

            readonly PriorityEvent<ActiveFormChange> _onAfterFormChange =
                new PriorityEvent<ActiveFormChange>();
            PriorityEvent<ActiveFormChange> IFormSelector.AfterFormChange
            {
                get { return _onAfterFormChange; }
            }

            public bool IsFormReadOnly(int formId)
            {
                return false;
            }

            public FormDefine ActiveFormDefine
            {
                get { return null; }
            }

            public void IntiGroupHidden()
            {
                
            }

            public void InitFormHidden()
            {
                
            }

            public void RefreshGroupAndForm()
            {
                
            }
        }

        /// <summary>
        /// Fallback selector with an empty key set and no entity data or title; it exposes
        /// selection and task events but never raises them itself, and IsEntityChanged is always
        /// false.
        /// </summary>
        class DefaultEntitySelector : IEntitySelector
        {
            /// <summary>
            /// One set per instance, returned by EntityKeys, so entries a caller adds remain
            /// visible to later reads.
            /// </summary>
            readonly NameValueSet _entityKeys = new NameValueSet();

            public NameValueSet EntityKeys
            {
                get { return _entityKeys; }
            }

            public void DisableEntitySelect()
            {
                
            }

            public void EnableEntitySelect()
            {
                
            }

            public void UpdataEntityState(string entityKeyString, int state)
            {
                
            }

            readonly PriorityEvent<EntitySelectNotify> _onEntitySelect =
                new PriorityEvent<EntitySelectNotify>();
            public PriorityEvent<EntitySelectNotify> OnEntitySelect
            {
                get { return _onEntitySelect; }
            }

            readonly PriorityEvent<TaskChangeNotify> _onTaskSelect =
                new PriorityEvent<TaskChangeNotify>();
            public PriorityEvent<TaskChangeNotify> OnTaskSelect
            {
                get { return _onTaskSelect; }
            }

            public void Select()
            {
                
            }

            public bool IsEntityChanged()
            {
                return false;
            }

            public Dictionary<string, object> EntityData
            {
                get { return null; }
            }

            public string EntityTitle
            {
                get { return null; }
            }

        }
        /// <summary>
        /// Fallback viewer whose send, open and close calls have no effect.
        /// </summary>
        class DefaultInformationViewer :IInformationViewer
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
                throw new NotImplementedException();
            }

            public int GetRequestTimes()
            {
                throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Fallback toolbar: item changes and messages are ignored, GetItemData returns null and
        /// Update does nothing; its events can be subscribed but this class never raises them.
        /// </summary>
        class DefaultToolbar : IPFSToolBar
        {
            readonly PriorityEvent<ToolBarRefresh> _onToolBarRefresh =
                    new PriorityEvent<ToolBarRefresh>();
            public PriorityEvent<ToolBarRefresh> OnToolBarRefresh
            {
                get { return _onToolBarRefresh; }
            }


            readonly PriorityEvent<DataUploadNotify> _onBeforeDataUpload =
                new PriorityEvent<DataUploadNotify>();
            public PriorityEvent<DataUploadNotify> BeforeDataUpload
            {
                get { return _onBeforeDataUpload; }
            }

            readonly PriorityEvent<AfterDataUploadHanlder> _onAfterDataUpload =
                new PriorityEvent<AfterDataUploadHanlder>();
            public PriorityEvent<AfterDataUploadHanlder> AfterDataUpload
            {
                get { return _onAfterDataUpload; }
            }

            readonly PriorityEvent<AfterDataRejectHanlder> _onAfterDataReject =
                new PriorityEvent<AfterDataRejectHanlder>();
            public PriorityEvent<AfterDataRejectHanlder> AfterDataReject
            {
                get { return _onAfterDataReject; }
            }

            public void AddItem(ToolItem item, ToolBarItemClick onClick)
            {
                
            }

            public void Clear()
            {
                
            }

            public void UpdateItemState(string name, bool enable, bool visible)
            {
                
            }

            public void UpdateItemData(string name, object data)
            {
                
            }

            public void UpdateItemTitle(string name, string title)
            {
                
            }

            public void UpdateItemIcon(string name, string icon)
            {
                
            }

            public object GetItemData(string name)
            {
                return null;
            }

            public void Update()
            {
            }

            public void SetMessage(string msg)
            {
                
            }
        }
        /// <summary>
        /// Fallback editor: load, save, print and export calls do nothing, data is never writable
        /// or modified, and ChangeDataWritable reports false.
        /// </summary>
        class DefaultPFSFormEditor : IPFSFormEditor
        {
            readonly PriorityEvent<FormLoadedNotify> _formLoaded = new PriorityEvent<FormLoadedNotify>();
            public void LoadForm()
            {
            }

            public void LoadData()
            {
            }

            public bool IsFormReadOnly(int formId)
            {
                return false;
            }

            public void LoadData(Dictionary<string, object> loadDataSetting)
            {
            }

            public void SaveData()
            {
            }

            public void DeleteForm()
            {
            }

            public void ClearData()
            {
            }

            public void PrintTaskBegin(bool isCustomTemplet)
            {
            }

            public void PrintTaskEnd()
            {
            }

            public void PrintView()
            {
            }

            public void Print()
            {
            }

            public void PrintDesign()
            {
            }

            public void PrintLoad()
            {
            }

            public void PrintLoad(string template, string labels)
            {
            }

            public void PrintLoad(string template, string labels, bool isCustomTemplet)
            {
            }

            public void PrintLoad(int formId, string template, string labels, bool isCustomTemplet)
            {
            }

            public void PrintLoad(int taskId, string workPeriod, string dataAreaCode, string entityKeys, int formId,
                string template, string labels, bool isCustomTemplet)
            {
            }

            public void DataExport(string exportFileType, bool isExpBackColor, bool isExpPrintLabel)
            {
            }

            public int CurrentDataLink
            {
                get { return -1; }
            }

            public void FocusDataLink(int dataLinkId)
            {

            }

            public void FocusDataLinks(int[] dataLinkIds)
            {

            }

            public void ChangeDataLinkColor(int dataLinkId, string fontColor, string backColor)
            {
            }

            public void ChangeDataLinkColor(CellColorAttr cellAttr)
            {
            }

            public void SetDataLinkReadOnly(int dataLinkId, bool isReadonly)
            {
            }

            /// <summary>
            /// DataVer and DimensionSelect are the only members here that keep values written to
            /// them.
            /// </summary>
            public int DataVer { get; set; }

            public NameValueSet DimensionSelect { get; set; }

            public bool DataWritable
            {
                get { return false; }
            }

            public bool ChangeDataWritable(IPlugin plugin, bool dataWritable)
            {
                return false;
            }

            public bool IsSingleFloadRegion
            {
                get { return false; }
                set {  }
            }

            public bool DataModified
            {
                get { return false; }
                set { }
            }

            /// <summary>
            /// Reads return null for every data link ID and writes are discarded.
            /// </summary>
            public string this[int dataLinkId]
            {
                get { return null; }
                set { }
            }

            public object MesureShiftInfo
            {
                get { return null; }
                set { }
            }

            public bool AllowMeasureConvert
            {
                get { return false; }
            }

            /// <summary>
            /// The events are real PriorityEvent objects, so subscribing works even though this
            /// class never raises them.
            /// </summary>
            public PriorityEvent<FormLoadedNotify> FormLoaded
            {
                get { return _formLoaded; }
            }

            readonly PriorityEvent<FormDataNotify> _beforeDataLoad =
                new PriorityEvent<FormDataNotify>();
            public PriorityEvent<FormDataNotify> BeforeDataLoad
            {
                get { return _beforeDataLoad; }
            }

            private readonly PriorityEvent<FormDataNotify> _onBeforeExportExcel =
               new PriorityEvent<FormDataNotify>();
            public PriorityEvent<FormDataNotify> BeforeExportExcel
            {
                get { return _onBeforeExportExcel; }
            }

            readonly PriorityEvent<FormDataNotify> _afterDataLoad =
                new PriorityEvent<FormDataNotify>();
            public PriorityEvent<FormDataNotify> AfterDataLoad
            {
                get { return _afterDataLoad; }
            }

            readonly PriorityEvent<FormDataNotify> _beforeDataSave =
                new PriorityEvent<FormDataNotify>();
            public PriorityEvent<FormDataNotify> BeforeDataSave
            {
                get { return _beforeDataSave; }
            }

            readonly PriorityEvent<FormDataNotify> _afterDataSave =
                new PriorityEvent<FormDataNotify>();
            public PriorityEvent<FormDataNotify> AfterDataSave
            {
                get { return _afterDataSave; }
            }

            readonly PriorityEvent<FormDataNotify> _afterDataDelete =
                new PriorityEvent<FormDataNotify>();
            public PriorityEvent<FormDataNotify> AfterDataDelete
            {
                get { return _afterDataDelete; }
            }

            readonly PriorityEvent<DataWritableNotify> _beforeDataWritable =
                new PriorityEvent<DataWritableNotify>();
            public PriorityEvent<DataWritableNotify> BeforeDataWritable
            {
                get { return _beforeDataWritable; }
            }

            readonly PriorityEvent<AttachedFileNotify> _onDownLoadAttachedFile =
                new PriorityEvent<AttachedFileNotify>();
            public PriorityEvent<AttachedFileNotify> OnDownLoadAttachedFile
            {
                get { return _onDownLoadAttachedFile; }
            }

            private readonly PriorityEvent<AttachedFileNotify> _onPreviewAttachedFile =
                new PriorityEvent<AttachedFileNotify>();
            public PriorityEvent<AttachedFileNotify> OnPreviewAttachedFile
            {
                get { return _onPreviewAttachedFile; }
            }
        }
        #endregion

    }
}
