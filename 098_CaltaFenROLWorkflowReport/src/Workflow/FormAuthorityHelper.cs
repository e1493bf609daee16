/*
 * Decides whether the current user may edit data for one task, period and data area, at three
 * levels: a single field, a whole form, or a unit. The constructor fixes the task, period, area
 * and context, asks the view controller once whether the period is open for writing, and creates
 * an EFDC judge unless the system option allows all EFDC cells to be edited. Each check first
 * looks up the unit's task configuration: with none, plain data-authority rights plus the form's
 * upload state decide; with one, workflow role membership and the user's active work item groups
 * decide. Lookups are cached per instance in dictionaries that are never cleared, so one instance
 * answers from the state it saw at each key's first query. Init can prefetch field data links in
 * one batch before many field checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.dna.bi.runtime.bizmodelengine.spi;
using com.miletra.dna.bi.runtime.entityview.spi;
using com.miletra.dna.bi.runtime.formulaengine.spi;
using com.miletra.dna.bi.runtime.metadata;
using com.miletra.dna.bi.runtime.metadata.spi;
using com.miletra.dna.bi.runtime.provider.spi;
using com.miletra.dna.core;
using com.miletra.dna.core.db;
using com.miletra.dna.core.def.query;
using com.miletra.dna.core.def.table;
using com.miletra.dna.core.invoke;
using com.miletra.dna.core.misc;
using com.miletra.dna.core.spi.application;
using com.miletra.dna.core.type;
using com.miletra.dna.core.var;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.def;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MsgSendingManager;
using CaltaFen.ROL.Query.Common;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Workflow.Report.Workflow
{
    /// <summary>
    /// Every check returns a BoolResult; bare true or false values are converted to it implicitly,
    /// and a BoolResult tests directly in an if condition.
    /// </summary>
    public class FormAuthorityHelper : IFormAuthorityHelper
    {
        /// <summary>
        /// Created lazily by whichever of IsFieldCanWrite or findTableDefine runs first.
        /// </summary>
        private IDataDefinitionsRuntimeController _ddc;
        /// <summary>
        /// Initialised before the constructor body runs, so the constructor can already use it to
        /// read the period's write state.
        /// </summary>
        private IRunTimeViewController controller = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// Data links keyed by field ID, filled in batch by Init and one field at a time by
        /// getDataLinks.
        /// </summary>
        Dictionary<int, List<DataLinkDefine>> _field_DataLinksDic = new Dictionary<int, List<DataLinkDefine>>();

        /// <summary>
        /// Keyed by unit and period; Period is fixed per instance, so in practice there is one
        /// entry per unit.
        /// </summary>
        private Dictionary<string, bool> _unitValidCache = new Dictionary<string, bool>();
        /// <summary>
        /// Runs the checks in a fixed order and returns the first failure with its reason: period
        /// closed, calculated field, task key field, unit invalid in the period, EFDC cell, then
        /// authority (non-workflow) or form writability (workflow).
        /// </summary>
        public BoolResult IsFieldCanWrite(string unit, FieldDefine fieldDefine)
        {
            if (!_inited)
            {
                throw new Exception("没有初始化任务、时期、分区");
            }

            if (!_IsCurrentPeriodCanWrite)
            {
                return new BoolResult(false, "当前任务在此时期下填报功能关起");
            }

            // 字段是否是计算字段
            if (!String.IsNullOrEmpty(fieldDefine.Calculation))
            {
                return new BoolResult(false, "计算指标不能修改");
            }

            //任务是否配置与任务相关的键
            TaskDefine taskDefine = controller.QueryTaskDefine(TaskId);

            // The task's master entities; the first business-key field of each entity's table is
            // treated as a task key and may not be edited.
            int[] masterEntities = taskDefine.MasterEntitiesID;
            List<int> fiedlDefineIds = new List<int>();

            IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController viewController = dataDefinitionsManager.GetEntityViewRuntimeController();
            if (_ddc == null)
            {
                _ddc = dataDefinitionsManager.GetRuntimeController();
            }
            // Both branches collect the same thing, the first business-key field of the entity
            // view's table, and add nothing when the table has no business key.
            for (int i = 0; i < masterEntities.Length; i++)
            {
                FieldDefine bizKeyField = null;
                EntityViewDefine entityView = viewController.QueryEntityView(masterEntities[i]);
                if (this.getDataAssist().IsPeriodEntity(entityView.TableID))
                {
                    TableDefine tableDefine = _ddc.QueryTableDefine(entityView.TableID);
                    if (tableDefine.BizKeyFieldCount > 0)
                    {
                        bizKeyField = _ddc.QueryFieldDefine(tableDefine.BizKeyFieldsID[0]);
                        fiedlDefineIds.Add(bizKeyField.ID);
                    }
                }
                else
                {
                    TableDefine tableDefine2 = _ddc.QueryTableDefine(entityView.TableID);
                    if (tableDefine2.BizKeyFieldCount > 0)
                    {
                        bizKeyField = _ddc.QueryFieldDefine(tableDefine2.BizKeyFieldsID[0]);
                        fiedlDefineIds.Add(bizKeyField.ID);
                    }
                }
            }
            // A period-typed field counts as a task key as well, so it is always refused here.
            if (fieldDefine.ValueType == FieldValueType.PeriodType)
            {
                fiedlDefineIds.Add(fieldDefine.ID);
            }
            // Example: if a master entity's table has business key field 12 and fieldDefine.ID is
            // 12, the field is refused.
            bool isBizKey = fiedlDefineIds.Contains(fieldDefine.ID);
            if (isBizKey)
            {
                return new BoolResult(false, "与任务相关的主键不能修改");
            }

            string cacheKey = unit + "_" + Period;
            if (!_unitValidCache.ContainsKey(cacheKey))
            {
                // Validity is looked up once per unit and remembered, including a false answer.
                _unitValidCache.Add(cacheKey, this.getDataAssist().IsEntityValidOnPeriod(DataAreaCode, "DWZDM", (object)unit, Period, TaskId));
            }
            if (!_unitValidCache[cacheKey])
            {
                return new BoolResult(false, "单位在该时期不合法");
            }

            //是否是EFDC上报的指标
            if (_efdcCellJudge != null)
            {
                // Only present when the system option does not allow all EFDC cells to be edited;
                // otherwise this check is skipped.
                bool isEfdc = _efdcCellJudge.IsEfdcField(TaskId, Period, DataAreaCode, unit, fieldDefine.ID);
                if (isEfdc)
                {
                    return new BoolResult(false, "EFDC单元格不允许编辑");
                }
            }

            // A null config means the unit is not bound to a workflow for this task and period.
            TaskConfig.TaskConfig taskConfig = this.getTaskConfig(unit);
            if (taskConfig == null)//非流程
            {
                if (!DataAccess.DataAuthority.CanWriteField(Context, fieldDefine))
                {
                    return new BoolResult(false, "指标【" + fieldDefine.Title + "】没有权限");
                }
                // The field is blocked if any form showing it is uploaded or confirmed, even if
                // others are still open.
                List<FormDefine> forms = this.findFormDefines(fieldDefine);
                foreach (FormDefine form in forms)
                {
                    RolDataState dataState = this.GetDataState(unit, form.ID);
                    if (dataState == RolDataState.Upload || dataState == RolDataState.Confirmed)
                    {
                        return new BoolResult(false, "指标【" + fieldDefine.Title + "】所在表报已经上报，不能修改");
                    }
                }
                return new BoolResult(true);
            }
            else//流程
            {
                // In a workflow the field is writable as soon as any one form containing it passes
                // IsFormCanWrite, and that passing result is returned; a field found on no form
                // falls through to the refusal.
                List<FormDefine> forms2 = this.findFormDefines(fieldDefine);
                foreach (FormDefine form2 in forms2)
                {
                    BoolResult fieldCanWrite = this.IsFormCanWrite(unit, form2.ID);
                    if (fieldCanWrite)
                    {
                        return fieldCanWrite;
                    }
                }
                return new BoolResult(false, "对没有待办事项，不能修改指标【" + fieldDefine.Title + "】所在表单");
            }
        }

        private Dictionary<string, RolDataState> _dataStateCache = new Dictionary<string, RolDataState>();
        /// <summary>
        /// Returns the upload state of one form for one unit, taking the first entry of the list
        /// returned for the single requested form ID.
        /// </summary>
        RolDataState GetDataState(string unit, int formId)
        {
            // The key joins the unit, a fixed separator and the form ID, so each unit and form
            // pair is fetched once.
            string key = unit + "=+=23" + formId;
            RolDataState lastState;
            if (this._dataStateCache.TryGetValue(key, out lastState))
                return lastState;
            List<RolDataState> states = DataUploadManager.Instance.GetFormsState(this.TaskId, this.Period, this.DataAreaCode, unit, new int[] { formId });
            this._dataStateCache.Add(key, states[0]);
            return states[0];
        }

        /// <summary>
        /// Returns the cached links for the field, or asks the controller for this one field and
        /// stores every entry it returns; if none comes back for the field, an empty list is
        /// returned without being cached.
        /// </summary>
        private List<DataLinkDefine> getDataLinks(FieldDefine fieldDefine)
        {
            List<DataLinkDefine> list;
            if (this._field_DataLinksDic.TryGetValue(fieldDefine.ID, out list))
                return list;
            List<FieldDefine> _fieldDefines = new List<FieldDefine>();
            _fieldDefines.Add(fieldDefine);
            Dictionary<int, List<DataLinkDefine>> datalinkDic = controller.GetDataLinkByField(_fieldDefines, TaskId);
            foreach (var item in datalinkDic)
            {
                _field_DataLinksDic.Add(item.Key, item.Value);
                if (item.Key == fieldDefine.ID)
                    list = item.Value;
            }
            if (list == null)
                list = new List<DataLinkDefine>();
            return list;
        }

        /// <summary>
        /// Prefetches data links for every listed field not cached yet in one controller call, and
        /// primes the EFDC judge with the full list.
        /// </summary>
        public void Init(List<FieldDefine> _fieldDefines)
        {
            // When the period is closed every field check returns before links are needed, so
            // nothing is prefetched.
            if (!this._IsCurrentPeriodCanWrite)
                return;
            List<FieldDefine> queryFields = new List<FieldDefine>();
            for (int i = 0; i < _fieldDefines.Count; i++)
            {
                if (!this._field_DataLinksDic.ContainsKey(_fieldDefines[i].ID))
                    queryFields.Add(_fieldDefines[i]);
            }
            Dictionary<int, List<DataLinkDefine>> datalinkDic = this.controller.GetDataLinkByField(queryFields, this.TaskId);
            foreach (KeyValuePair<int, List<DataLinkDefine>> kvp in datalinkDic)
                this._field_DataLinksDic.Add(kvp.Key, kvp.Value);
            if (this._efdcCellJudge != null)
                this._efdcCellJudge.Init(_fieldDefines, this.TaskId);
        }

        /// <summary>
        /// Creates the runtime controller on first use in the same way IsFieldCanWrite does, then
        /// reads the table definition.
        /// </summary>
        TableDefine findTableDefine(int tableId)
        {
            if (_ddc == null)
            {
                IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
                _ddc = dataDefinitionsManager.GetRuntimeController();
            }
            return _ddc.QueryTableDefine(tableId);
        }

        private Dictionary<int, List<FormDefine>> _fieldDefineToFormsCache = new Dictionary<int, List<FormDefine>>();
        /// <summary>
        /// Maps a field to the forms it appears on by following each data link to its data region
        /// and the region to its form; links whose region or form cannot be found are skipped.
        /// </summary>
        List<FormDefine> findFormDefines(FieldDefine fieldDefine)
        {
            List<FormDefine> forms;
            if (!_fieldDefineToFormsCache.TryGetValue(fieldDefine.ID, out forms))
            {
                forms = new List<FormDefine>();
                List<DataLinkDefine> links = this.getDataLinks(fieldDefine);
                foreach (DataLinkDefine link in links)
                {
                    DataRegionDefine regionDefine = controller.QueryDataRegionDefine(link.DataRegionID);
                    if (regionDefine == null) continue;
                    FormDefine define = controller.QueryFormById(regionDefine.FormID);
                    if (define == null) continue;
                    // A form is added once per link that resolves to it, so one form can appear
                    // several times.
                    forms.Add(define);
                }

                // The result is cached even when empty, so a field on no form is not resolved
                // again.
                _fieldDefineToFormsCache.Add(fieldDefine.ID, forms);
            }

            return forms;
        }

        /// <summary>
        /// Creates the data-access helper from the instance's context on first use and reuses it.
        /// </summary>
        private IDataAssist getDataAssist()
        {
            if (_defaultDataAssist == null)
                _defaultDataAssist = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewSimpleAccess(this.Context);
            return _defaultDataAssist;
        }

        #region 授权
        /// <summary>
        /// Created in the constructor; a null config is stored too, so units without a workflow are
        /// not queried again.
        /// </summary>
        private Dictionary<string, TaskConfig.TaskConfig> _taskConfigCache;
        TaskConfig.TaskConfig getTaskConfig(string unit)
        {
            TaskConfig.TaskConfig cfg;
            if (!this._taskConfigCache.TryGetValue(unit, out cfg))
            {
                WorkflowController workflowController = new WorkflowController();
                cfg = workflowController.QueryConfigByTaskIdAndUnit(this.TaskId, unit, this.Period);
                this._taskConfigCache.Add(unit, cfg);
            }
            return cfg;
        }

        private Dictionary<string, List<WorkItemGroup>> _workItemGroups;
        /// <summary>
        /// Returns the current user's active work items for the unit, grouped; the cache is keyed
        /// by unit alone, so workFlowId only takes effect on the first call for that unit.
        /// </summary>
        List<WorkItemGroup> getWorkItemGroups(string unit, string workFlowId)
        {
            List<WorkItemGroup> groups;
            if (!this._workItemGroups.TryGetValue(unit, out groups))
            {
                WorkflowController workflowController = new WorkflowController();
                IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> aaa;
                // Work items are fetched for the logged-in user's name, so the groups reflect only
                // that user's to-do items.
                List<WorkItem> workItems = workflowController.QueryActiveWorkItems(this.TaskId, this.Period, this.DataAreaCode, unit, CaltaFen.Nep.Context.GetRolContext(this.Context).UserName, workFlowId, out aaa);
                WorkItemGrouper grouper = new WorkItemGrouper(this.Context);
                grouper.Add(workItems, aaa);
                groups = grouper.GetAllGroups();
                this._workItemGroups.Add(unit, groups);
            }
            return groups;
        }

        /// <summary>
        /// Answers the opposite question to IsFormCanWrite: true means read-only. The out flag
        /// reports whether the unit is bound to a workflow; an unbound unit is never read-only
        /// here.
        /// </summary>
        public BoolResult IsFormReadOnly(int formId, int taskId, string period, string areaCode, string entityKey, out bool isEntityBindingWorkFlow)
        {
            if (!this._inited)
            {
                throw new ExecuteException("没有初始化任务、时期、数据分区。");
            }
            isEntityBindingWorkFlow = false;
            // The config and work item groups come from the instance's task and period; the task,
            // period and area parameters are used only for the process lookup below.
            TaskConfig.TaskConfig cfg = this.getTaskConfig(entityKey);
            if (cfg != null)
            {
                isEntityBindingWorkFlow = true;
                WorkflowController workflowController = new WorkflowController();
                bool inRole = workflowController.IsInRole(CaltaFen.Nep.Context.GetRolContext(this.Context).UserID, cfg.RoleKey);
                if (inRole)
                {
                    // Members of the config's role may edit regardless of work items.
                    return false;
                }
                List<WorkItemGroup> groups = this.getWorkItemGroups(entityKey, cfg.WORKFLOWID);
                foreach (WorkItemGroup group in groups)
                {
                    // When UintAsWhole is 0 and formId is 0, any editable group makes the data
                    // writable, whichever forms it holds.
                    if (cfg.UintAsWhole == 0 && formId == 0 && group.CanEdit)
                    {
                        return false;
                    }
                    if (group.CanEdit && group.ContainForm(formId))
                    {
                        return false;
                    }
                }
                ProcessInstance processInstance;
                // With UintAsWhole 0 the process is looked up by form ID 0; otherwise the specific
                // form's process is used.
                if (cfg.UintAsWhole == 0)
                {
                    processInstance = workflowController.QueryProcessInfo(new Guid(cfg.WORKFLOWID), taskId, period, areaCode, entityKey, 0);
                }
                else
                {
                    processInstance = workflowController.QueryProcessInfo(new Guid(cfg.WORKFLOWID), taskId, period, areaCode, entityKey, formId);
                }
                if (processInstance == null)
                {
                    return new BoolResult(true, "在流程内数据只读。");
                }
                // The last work item of the process is taken as its current node, whose title
                // names the step that holds the data.
                IList<WorkItem> endWorkItems = ServiceFactory.WorkItemService().QueryProcessWorkItems(ServiceFactory.FormReportEngineName, new Guid(processInstance.Guid));
                if (endWorkItems == null || endWorkItems.Count == 0)
                {
                    return new BoolResult(true, "在流程内数据只读。");
                }
                WorkItemDecoder decoder = new WorkItemDecoder(endWorkItems[endWorkItems.Count - 1]);
                string reason = string.Format("在【{0}】过程中数据只读。", decoder.Node.Title);
                // The node's description, when set, replaces the generated message.
                string reason2 = string.IsNullOrEmpty(decoder.Node.Description) ? reason : decoder.Node.Description;
                return new BoolResult(true, reason2);
            }
            return false;
        }

        /// <summary>
        /// Workflow-bound units always pass this unit-level check; their limits are applied per
        /// form and per field. Other units need entity write authority for this area and task.
        /// </summary>
        public BoolResult IsUnitCanWrite(string unit, INameValueProvider unitKeys)
        {
            if (!this._inited)
            {
                throw new Exception("没有初始化任务、时期、分区");
            }
            if (!this._IsCurrentPeriodCanWrite)
            {
                return new BoolResult(false, "当前任务在此时期下填报功能关起");
            }
            TaskConfig.TaskConfig config = this.getTaskConfig(unit);
            if (config == null)
            {
                bool have = DataAccess.DataAuthority.CanWriteEntitys(this.Context, this.DataAreaCode, unitKeys, this.TaskId);
                if (have)
                {
                    return true;
                }
                return new BoolResult(false, "对单位没有写权限");
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Lists the distinct units that have active work items for the given context's user,
        /// across all tasks and periods, in grouping order; returns an empty list when there are
        /// none.
        /// </summary>
        public IList<string> GetActiveNodeUnits(CaltaFen.Nep.IContext context)
        {
            List<string> units = new List<string>();

            WorkflowController workflowController = new WorkflowController();
            IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> itemToVariables;
            List<WorkItem> workItems = workflowController.QueryActiveWorkItemsByUserName(CaltaFen.Nep.Context.GetRolContext(context).UserName, out itemToVariables);
            if (workItems == null || workItems.Count == 0)
            {
                return units;
            }
            WorkItemGrouper grouper = new WorkItemGrouper(context);
            grouper.Add(workItems, itemToVariables);
            List<WorkItemGroup> groups = grouper.GetAllGroups();
            foreach (WorkItemGroup group in groups)
            {
                if (!units.Contains(group.Unit))
                {
                    units.Add(group.Unit);
                }
            }
            return units;
        }

        /// <summary>
        /// Without a workflow config, form write authority is required and the form must be neither
        /// uploaded nor confirmed; with one, role members may always write.
        /// </summary>
        public BoolResult IsFormCanWrite(string unit, int formId)
        {
            if (!this._inited)
            {
                throw new Exception("没有初始化任务、时期、分区");
            }
            if (!this._IsCurrentPeriodCanWrite)
            {
                return new BoolResult(false, "当前任务在此时期下填报功能关起");
            }
            bool allow = false;
            string reason = string.Empty;
            TaskConfig.TaskConfig taskConfig = this.getTaskConfig(unit);
            if (taskConfig == null)
            {
                allow = DataAccess.DataAuthority.CanWriteForm(this.Context, formId);
                if (allow)
                {
                    RolDataState state = this.GetDataState(unit, formId);
                    if (state == RolDataState.Upload || state == RolDataState.Confirmed)
                    {
                        allow = false;
                        reason = "表单已经" + StaticName.Upload + "或者" + StaticName.Confirm + "，不可写";
                    }
                }
                else
                {
                    reason = "对表单没有写权限";
                }
            }
            else
            {
                WorkflowController workflowController = new WorkflowController();
                bool inRole = workflowController.IsInRole(CaltaFen.Nep.Context.GetRolContext(this.Context).UserID, taskConfig.RoleKey);
                if (inRole)
                {
                    allow = true;
                }
                else
                {
                    // With UintAsWhole 0 a workflow unit is checked like a non-workflow one;
                    // otherwise some editable work item group must contain the form.
                    if (taskConfig.UintAsWhole == 0)
                    {
                        allow = DataAccess.DataAuthority.CanWriteForm(this.Context, formId);
                        if (allow)
                        {
                            RolDataState state2 = this.GetDataState(unit, formId);
                            if (state2 == RolDataState.Upload || state2 == RolDataState.Confirmed)
                            {
                                allow = false;
                                reason = "表单已经" + StaticName.Upload + "或者" + StaticName.Confirm + "，不可写";
                            }
                        }
                        else
                        {
                            reason = "对表单没有写权限";
                        }
                    }
                    else
                    {
                        List<WorkItemGroup> groups = this.getWorkItemGroups(unit, taskConfig.WORKFLOWID);
                        foreach (WorkItemGroup group in groups)
                        {
                            if (group.CanEdit && group.ContainForm(formId))
                            {
                                allow = true;
                                break;
                            }
                        }
                    }
                    // On the workflow path, any refusal ends with this message, replacing the more
                    // specific reason set above.
                    if (!allow)
                    {
                        reason = "没有待办事项，或者待办事项中没有写权限";
                    }
                }
            }
            return new BoolResult(allow, reason);
        }

        public List<string> FilterUnitsWithCanEdit(List<string> units, List<int> formIds)
        {
            return null;
        }
        #endregion

        #region 字段
        /// <summary>
        /// These four values are set only by the constructor and scope every cached lookup.
        /// </summary>
        public CaltaFen.Nep.IContext Context { get; private set; }
        public int TaskId { get; private set; }
        public string Period { get; private set; }
        public string DataAreaCode { get; private set; }
        #endregion

        #region 内部字段
        /// <summary>
        /// Null when the system option lets all EFDC cells be edited.
        /// </summary>
        private EFDCCellJudge _efdcCellJudge;
        private bool _inited = false;
        /// <summary>
        /// Read once in the constructor; a period opened or closed later is not seen by this
        /// instance.
        /// </summary>
        private bool _IsCurrentPeriodCanWrite = false;
        private IDataAssist _defaultDataAssist;
        #endregion

        public FormAuthorityHelper(int taskId, string period, string dataAreaCode, CaltaFen.Nep.IContext rolContext)
        {
            this.TaskId = taskId;
            this.Period = period;
            this.DataAreaCode = dataAreaCode;
            this.Context = rolContext;

            // Every write check returns false early when this is false.
            this._IsCurrentPeriodCanWrite = this.controller.IsCurrentPeriodCanWrite(taskId, period);
            if (!EfdcSysOption.EfdcCellAllEdit)
            {
                this._efdcCellJudge = new EFDCCellJudge(rolContext);
            }

            // The caches must exist before getTaskConfig or getWorkItemGroups run, since those
            // read them without null checks.
            this._taskConfigCache = new Dictionary<string, TaskConfig.TaskConfig>();
            this._workItemGroups = new Dictionary<string, List<WorkItemGroup>>();
            this._inited = true;
        }
    }
}
