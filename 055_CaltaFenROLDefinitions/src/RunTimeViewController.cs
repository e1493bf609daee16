/*
 * Builds an in-memory cache of tasks, forms, data regions, data links, form-group trees and period
 * definitions, reading them through the DAO classes when the object is constructed. Runtime
 * lookups are then answered from these dictionaries rather than the store. The constructor must
 * run LoadTask before LoadForm, because LoadForm returns at once when no task was loaded. Each
 * write method updates the store through a DAO first. It then either changes this instance's
 * dictionaries directly or, when cluster cache sync is on, sends a notification naming a private
 * ...Cache handler, which the sync manager calls on the instance registered under _strguid. Form
 * and group hiding evaluates each form's ActiveCondition as an expression column in a data query
 * for one entity key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.Diagnostics;
using System.Reflection;
using CaltaFen.JavaLib.CacheSynchronization;
using CaltaFen.ROL.DataAccess;
using com.miletra.grid;
using com.miletra.period;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.Model;
namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// Implements both runtime-view interfaces over one shared set of dictionaries. Every instance
	/// loads and holds its own copy of the cache in the constructor. After that, the cache changes
	/// only through the private ...Cache handlers and the lazy link-by-field index in
	/// GetDataLinkByField.
	/// </summary>
	class RunTimeViewController : IRunTimeViewController, IRunTimeViewControllerExtend
	{
        #region 缓存同步

        #region 字段
        /// <summary>
        /// Key under which this instance registers with the cache sync manager. Each SyncMethodInfo
        /// carries it together with a handler name, so a notification can be routed back to this
        /// instance's private handler.
        /// </summary>
        private readonly string _strguid;
        /// <summary>
        /// Static counter shared by all instances. Each constructor increments it before building
        /// the key, so the first instance registers as "RunTimeViewController1", the second as
        /// "RunTimeViewController2", and so on.
        /// </summary>
        private static int iflag = 0;

        /// <summary>
        /// Binding flags sent with every sync notification. They select instance, non-public
        /// methods, which matches the private ...Cache handlers that are passed by name as strings.
        /// </summary>
        BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod;

        /// <summary>
        ///  任务缓存
        /// </summary>
        private readonly Dictionary<int, TaskDefine> _taskFinderById = new Dictionary<int, TaskDefine>();
        /// <summary>
        /// Keyed by TaskSign exactly as loaded, while QueryTaskDefineByCode upper-cases its
        /// argument. A lookup therefore matches only TaskSign values that are stored in upper case.
        /// A repeated TaskSign makes the Add in LoadTask throw.
        /// </summary>
        private readonly Dictionary<string, TaskDefine> _taskFinderByCode = new Dictionary<string, TaskDefine>();
        /// <summary>
        /// Tasks in the order GetAllTasks returned them. LoadForm uses this list only for its empty
        /// check, and QueryTaskDefineByFilefix scans it in this order.
        /// </summary>
        private readonly List<TaskDefine> _taskList = new List<TaskDefine>();

        /// <summary>
        /// 表单组缓存
        /// </summary>
        private readonly Dictionary<int, FormGroup> _formGroupFinderById = new Dictionary<int, FormGroup>();
        /// <summary>
        /// Tree nodes keyed by group ID, each holding the group's direct forms and its child nodes.
        /// Every group reachable from a root is registered here and in _formGroupFinderById
        /// together, so the two dictionaries hold the same keys.
        /// </summary>
        private readonly Dictionary<int, FormGroupBuffer> _formGroupFinderByTree = new Dictionary<int, FormGroupBuffer>();
        /// <summary>
        /// Root nodes in the order GetRootFormGroups returned them. Every walk of the group tree in
        /// this class starts from this list.
        /// </summary>
        private readonly List<FormGroupBuffer> _rootGroupNodes = new List<FormGroupBuffer>();

        /// <summary>
        ///  表单缓存
        /// </summary>
        private readonly Dictionary<int, FormDefine> _formFinderById = new Dictionary<int, FormDefine>();
        /// <summary>
        /// The value is a single FormDefine while only one form has a given code. When a second
        /// form with the same code loads, it becomes a List&lt;FormDefine&gt;. Every reader must
        /// test the runtime type for both shapes.
        /// </summary>
        private readonly Dictionary<string, object> _formFinderByCode = new Dictionary<string, object>();   //导入表单的时候，忽略了任务，仅仅按代码唯一
        /// <summary>
        /// All cached forms in load order, exposed read-only by QueryAllFormDefines.
        /// </summary>
        private readonly List<FormDefine> _formList = new List<FormDefine>();
        /// <summary>
        /// One buffer per form ID, collecting the form's regions and the concatenation of their
        /// links. The region and link queries by form read this buffer.
        /// </summary>
        private readonly Dictionary<int, FormBuffer> _formBufferFinderById = new Dictionary<int, FormBuffer>();
        /// <summary>
        /// Maps a task ID to the forms with TaskId 0 found inside that task's form groups. A task
        /// gets an entry only when at least one such form exists. QueryFormByCodeInTask falls back
        /// to this map.
        /// </summary>
        private readonly Dictionary<int, List<FormDefine>> _shareFormDefine = new Dictionary<int, List<FormDefine>>();       //任务ID,对应共享表单信息

        /// <summary>
        ///  数据区域缓存
        /// </summary>
        private readonly Dictionary<int, DataRegionDefine> _regionFinderById = new Dictionary<int, DataRegionDefine>();
        /// <summary>
        /// One buffer per region ID, holding the region and the link list fetched for it. Every
        /// region listed in a form buffer has an entry here, because LoadForm adds both together.
        /// </summary>
        private readonly Dictionary<int, DataRegionBuffer> _regionBufferFinderById = new Dictionary<int, DataRegionBuffer>();

        /// <summary>
        /// 数据连接缓存
        /// </summary>
        private readonly Dictionary<int, DataLinkDefine> _linkFinderById = new Dictionary<int, DataLinkDefine>();

        /// <summary>
        /// 指标Id（字段ID）,对应的数据链接信息
        /// </summary>
        readonly Dictionary<int, Dictionary<int, List<int>>> _linksIdByFieldId = new Dictionary<int, Dictionary<int, List<int>>>(); //<字段ID,<任务ID,数据链接ID>>

        /// <summary>
        ///  各个时期的定义
        /// </summary>
        private readonly List<TaskPeriodDurDefine> _taskPeriodDurDefines = new List<TaskPeriodDurDefine>();

        /// <summary>
        /// 表单ID所属的表单组Id
        /// </summary>
        private readonly Dictionary<int, List<int>> _formGroupsIdByFrom = new Dictionary<int, List<int>>();

        /// <summary>
        ///  任务ID所对应的时期定义
        /// </summary>
        private readonly Dictionary<int, List<TaskPeriodDurDefine>> _taskPeriodDurByTaskId = new Dictionary<int, List<TaskPeriodDurDefine>>();
        #endregion

        #region DataLink
        /// <summary>
        ///  加载缓存
        /// </summary>
        private void LoadForm()
        {
            // With no cached tasks, this method caches no forms, regions, links, groups, shared
            // forms or periods. Every lookup then returns null or an empty list.
            if (_taskList == null || _taskList.Count == 0)
                return;

            IDataLinkDAO dataLinkDao = new DataLinkDAO();
            IDataRegionDAO dataRegionDao = new DataRegionDAO();
            IFormDAO formDao = new FormDAO();
            IFormGroupLinkDAO groupLinkDao = new FormGroupLinkDAO();

            // Forms are loaded before groups, because LoadFormGroupSub resolves group members
            // through _formFinderById.
            var formList = formDao.GetAllFormDefines();

            #region 加载表单 数据区域 数据连接
            foreach (FormDefine form in formList)
            {
                // Add throws on a repeated form ID, which aborts the constructor.
                _formFinderById.Add(form.ID, form);
                object obj;
                // Groups forms that share a code. If three forms with code "A" load in turn, the
                // first is stored as a FormDefine. The second replaces it with the list [first,
                // second], and the third is appended to that list. Keys are stored as Code exactly
                // as loaded, and lookups upper-case the query.
                if (_formFinderByCode.TryGetValue(form.Code, out obj))
                {
                    if (obj.GetType() == typeof(FormDefine))
                    {
                        List<FormDefine> temList = new List<FormDefine>();
                        temList.Add((FormDefine)obj);
                        temList.Add(form);
                        _formFinderByCode[form.Code] = temList;
                    }
                    else if (obj.GetType() == typeof(List<FormDefine>))
                    {
                        List<FormDefine> temList = (List<FormDefine>)obj;
                        temList.Add(form);
                    }
                }
                else
                {
                    _formFinderByCode.Add(form.Code, form);
                }
                _formList.Add(form);

                // The buffer is filled while regions are read, so Regions follows
                // GetAllRegionsInForm order. Links is the region-by-region concatenation of each
                // region's links.
                FormBuffer buffer = new FormBuffer { Form = form, Regions = new List<DataRegionDefine>(), Links = new List<DataLinkDefine>() };
                _formBufferFinderById.Add(form.ID, buffer);

                IList<DataRegionDefine> regionList = dataRegionDao.GetAllRegionsInForm(form.ID);
                foreach (DataRegionDefine region in regionList)
                {
                    _regionFinderById.Add(region.ID, region);

                    // The region's link list is fetched once. The region buffer keeps that list
                    // object, and its elements are also copied into the form buffer's Links.
                    DataRegionBuffer regionBuffer = new DataRegionBuffer()
                    {
                        Region = region, LinkList = dataLinkDao.GetAllLinksInRegion(region.ID)
                    };
                    _regionBufferFinderById.Add(region.ID, regionBuffer);

                    buffer.Links.AddRange(regionBuffer.LinkList);
                    buffer.Regions.Add(region);
                }

                foreach (DataLinkDefine link in buffer.Links)
                {
                    // Link IDs must be unique across all forms, or this Add throws.
                    _linkFinderById.Add(link.ID, link);
                }
                // Group IDs for each form, read later by GetFormGroupsByFormId. Only the first
                // list is kept for a given form ID.
                var formGroupIds = groupLinkDao.GetAllGroupIdsByForm(form.ID);
                if (!_formGroupsIdByFrom.ContainsKey(form.ID))
                   _formGroupsIdByFrom.Add(form.ID, formGroupIds);
            }
            #endregion

            #region 加载表单组

            // Builds one tree per root group. The recursion in LoadFormGroupSub fills both group
            // dictionaries.
            IFormGroupDAO groupDao = new FormGroupDAO();
            IList<FormGroup> rootList = groupDao.GetRootFormGroups();
            foreach (FormGroup root in rootList)
            {
                _rootGroupNodes.Add(LoadFormGroupSub(groupLinkDao, groupDao, root));
            }

            #endregion

            #region 加载任务

            ITaskDAO taskDao = new TaskDAO();
            // Tasks are fetched from the DAO again here rather than taken from _taskList.
            List<TaskDefine> taskList = taskDao.GetAllTasks();
            foreach(TaskDefine task in taskList)
            {
                List<FormDefine> shareForm = new List<FormDefine>();
                // For each task, looks at every cached group whose TaskId equals the task's ID.
                // Members of those groups with TaskId 0 are collected as the task's shared forms.
                List<FormGroup> formGroupList = _formGroupFinderById.Values.ToList();
                foreach (FormGroup formGroup in formGroupList)
                {
                    if (formGroup.TaskId == task.ID)
                    {
                        IList<FormDefine> forminGroup = groupLinkDao.GetFormsInGroup(formGroup.ID, false);
                        forminGroup.OrderBy(formdefine => formdefine.Order);
                        foreach (FormDefine item in forminGroup)
                        {
                            if (item.TaskId == 0)
                                shareForm.Add(item);
                        }
                    }
                }
                // Only tasks that have shared forms get an entry, so TryGetValue in
                // QueryFormByCodeInTask fails for all other tasks.
                if (shareForm.Count != 0)
                    _shareFormDefine.Add(task.ID, shareForm);
            }
            #endregion
            
            #region 时期定义

            ITaskPeriodDurDAO taskPeriodDurDAO = new TaskPeriodDurDAO();
            List<TaskPeriodDurDefine> taskPeriodDurList = taskPeriodDurDAO.GetAllTaskPeriodDurDefines();
            // The flat list and the per-task index reference the same objects. Every period write
            // handler below must therefore update both collections.
            _taskPeriodDurDefines.Clear();
            _taskPeriodDurDefines.AddRange(taskPeriodDurList);
            foreach (TaskPeriodDurDefine taskPeriodDur in taskPeriodDurList)
            {
                List<TaskPeriodDurDefine> taskPeriodDurDefines;
                if (_taskPeriodDurByTaskId.TryGetValue(taskPeriodDur.TaskId, out taskPeriodDurDefines))
                {
                    taskPeriodDurDefines.Add(taskPeriodDur);
                }
                else
                {
                    // The first period seen for a task creates its list. Later periods of the same
                    // task are appended in DAO order.
                    taskPeriodDurDefines = new List<TaskPeriodDurDefine>() { taskPeriodDur };
                    _taskPeriodDurByTaskId.Add(taskPeriodDur.TaskId, taskPeriodDurDefines);
                }
            }
            #endregion
        }

        /// <summary>
        /// Builds a group node depth-first. The node's direct form IDs are resolved against the
        /// form cache, and IDs of forms that were not loaded are silently dropped. The group is
        /// registered in both dictionaries before its children are visited. Children are loaded in
        /// ascending Order and appended to the node. A group ID reached twice would make the Add
        /// calls throw.
        /// </summary>
        private FormGroupBuffer LoadFormGroupSub(IFormGroupLinkDAO groupLinkDao, IFormGroupDAO fgDao, FormGroup formGroup)
        {
            FormGroupBuffer buffer = new FormGroupBuffer { Group = formGroup };

            IList<int> formIds = groupLinkDao.GetFormIdsInGroup(formGroup.ID, false);
            buffer.ChildForms = new List<FormDefine>();
            foreach (int formId in formIds)
            {
                FormDefine form;
                if (_formFinderById.TryGetValue(formId, out form))
                {
                    buffer.ChildForms.Add(form);
                }
            }

            // Registration happens before recursing, so a group is present in the dictionaries
            // even while its subtree is still loading.
            _formGroupFinderById.Add(formGroup.ID, formGroup);
            _formGroupFinderByTree.Add(formGroup.ID, buffer);

            var childGroups = fgDao.GetChildFormGroups(formGroup.ID).OrderBy(group => group.Order);
            foreach (FormGroup childGroup in childGroups)
            {
                buffer.Add(LoadFormGroupSub(groupLinkDao, fgDao, childGroup));
            }

            return buffer;
        }

        /// <summary>
        ///  加载任务
        /// </summary>
        private void LoadTask()
        {
            // If the DAO returns null or no tasks, the task caches stay empty. LoadForm then loads
            // nothing either.
            TaskDAO taskDao = new TaskDAO();
            List<TaskDefine> taskList = taskDao.GetAllTasks();
            if (taskList == null || taskList.Count == 0)
                return;
            foreach (TaskDefine define in taskList)
            {
                // A repeated ID or TaskSign throws here and aborts construction.
                _taskFinderById.Add(define.ID, define);
                _taskFinderByCode.Add(define.TaskSign, define);
                _taskList.Add(define);
            }
        }
        #endregion

        #region 构造函数
        public RunTimeViewController()
        {
            // Order matters: LoadForm depends on _taskList being filled by LoadTask.
            LoadTask();
            LoadForm();

            iflag++;
            // Builds the registration key from the incremented static counter. The key exists only
            // after the counter changes, so no two instances in one process built in sequence
            // share a key.
            _strguid = "RunTimeViewController" + iflag.ToString();

            // Registration comes after both loads, so the sync manager receives the instance only
            // once its dictionaries are filled.
            CacheSynchronizationManager.CacheSyncManager.Register(this, _strguid);
        }
        #endregion

        #region IRunTimeViewController

 


        #region 数据连接
        /// <summary>
        /// Returns null for an ID that is not in the cache, rather than throwing.
        /// </summary>
        public DataLinkDefine QueryDataLinkDefine(int dataLinkId)
        {
            DataLinkDefine buffer;
            if (!_linkFinderById.TryGetValue(dataLinkId, out buffer))
            {
                return null;
            }

            return buffer;
        }

        /// <summary>
        /// An unknown form yields an empty read-only list. A known form yields a read-only view
        /// over the cached Links list: callers cannot change it, but later changes to the cache
        /// show through.
        /// </summary>
        public IList<DataLinkDefine> GetAllLinksInForm(int formId)
        {
            FormBuffer buffer;
            if (!_formBufferFinderById.TryGetValue(formId, out buffer))
            {
                return new List<DataLinkDefine>().AsReadOnly();
            }

            return buffer.Links.AsReadOnly();
        }

        /// <summary>
        /// Collects distinct "name=#" parts from the binding expressions of every link in the
        /// form's regions. Example: "A=#，B=1,C= #" has its full-width comma replaced and outer
        /// commas trimmed, then is split into "A=#", "B=1" and "C= #". "A=#" is kept. "B=1" is
        /// skipped. "C= #" is kept as written, because only the test trims the right side. Parts
        /// with more than one '=' are skipped, and duplicates are dropped by exact string.
        /// </summary>
        public IList<string> GetAllDimensionsInForm(int formId)
        {
            IList<string> dimList = new List<string>();
            IList<DataLinkDefine> dataLinkdefineList = new List<DataLinkDefine>();
            IList<DataRegionDefine> regionList = GetAllRegionsInForm(formId);
            
            foreach (DataRegionDefine r in regionList)
            {
                IList<DataLinkDefine> Dl =GetAllLinksInRegion(r.ID);
                foreach (DataLinkDefine Dldefine in Dl)
                {
                    dataLinkdefineList.Add(Dldefine);
                }
            }

            foreach (DataLinkDefine dlFormlas in dataLinkdefineList)
            {
                if (dlFormlas.BindingExpression != null)
                {
                    string bindExp = dlFormlas.BindingExpression;
                    if (bindExp.Contains("，"))
                    {
                        bindExp = bindExp.Replace("，", ",");
                    }
                    // Leading and trailing commas are removed, so the split does not produce empty
                    // first or last pieces from them.
                    bindExp = bindExp.Trim(new char[] { ','});
                    string[] cutFormulas = bindExp.Split(new char[] { ',' });
                    for (int i = 0; i < cutFormulas.Count(); i++)
                    {
                        string[] cut = (cutFormulas[i]).Split(new char[] { '='});
                        if (cut.Length == 2 && cut[1].Trim().Equals("#"))
                        {
                            string str = cut[0] + "=" + cut[1];
                            if (!dimList.Contains(str))
                            {
                                dimList.Add(str);
                            }
                        }
                    }
                }
            }
            return dimList;
        }

        /// <summary>
        /// Returns, region by region, the links of the form whose EditMode equals the argument. The
        /// indexer cannot miss, because LoadForm adds every region of a form buffer to
        /// _regionBufferFinderById as well.
        /// </summary>
        public IList<DataLinkDefine> GetAllLinksInFormFilterBySelectorViewId(int formId, DataLinkEditMode dataLinkEditMode)
        {
            List<DataLinkDefine> result = new List<DataLinkDefine>();

            IList<DataRegionDefine> regionList = GetAllRegionsInForm(formId);
            foreach (DataRegionDefine region in regionList)
            {
                List<DataLinkDefine> linkList = _regionBufferFinderById[region.ID].LinkList;
                var datalinks = linkList.Where(l => l.EditMode == dataLinkEditMode);
                result.AddRange(datalinks);
            }

            return result;
        }

        /// <summary>
        /// Same contract as GetAllLinksInForm: an empty read-only list for an unknown region,
        /// otherwise a read-only view of the cached list.
        /// </summary>
        public IList<DataLinkDefine> GetAllLinksInRegion(int dataRegionId)
        {
            DataRegionBuffer buffer;
            if (!_regionBufferFinderById.TryGetValue(dataRegionId, out buffer))
            {
                return new List<DataLinkDefine>().AsReadOnly();
            }

            return buffer.LinkList.AsReadOnly();
        }

        /// <summary>
        /// Only links whose LinkExpression parses as an integer are treated as field references.
        /// Non-numeric expressions are skipped. Each field is resolved through a freshly obtained
        /// runtime data controller, in link order.
        /// </summary>
        public IList<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId)
        {
            List<FieldDefine> result = new List<FieldDefine>();
            DataRegionBuffer buffer;
            if (_regionBufferFinderById.TryGetValue(dataRegionId, out buffer))
            {
                foreach (DataLinkDefine linkDefine in buffer.LinkList)
                {
                    int FieldDefineID = 0;
                    if (int.TryParse(linkDefine.LinkExpression, out FieldDefineID))
                    {
                        result.Add(GetDataCtrl().QueryFieldDefine(FieldDefineID));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Asks the factory for a new instance on every call. Nothing is kept, so loops that call
        /// this once per link create one factory instance per link.
        /// </summary>
        private IDataDefinitionsRuntimeController GetDataCtrl()
        {
            IDataDefinitionsRuntimeController runtimeDdefinitionCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            return runtimeDdefinitionCtrl;
        }

        /// <summary>
        /// When the region names a single table (SingleTableID &gt; 0), only that table is
        /// returned. Otherwise it returns the owner tables of all numeric-link fields, each once,
        /// in first-seen order. Example: links "10", "11" and "X", where fields 10 and 11 both
        /// belong to table 5, give just table 5. The dictionary serves only as a set of IDs already
        /// added.
        /// </summary>
        public IList<TableDefine> GetAllTableDefineInRegion(int dataRegionId)
        {
            List<TableDefine> result = new List<TableDefine>();
            DataRegionBuffer buffer;
            if (_regionBufferFinderById.TryGetValue(dataRegionId, out buffer))
            {
                Dictionary<int,int> tableIdIsUseDict = new Dictionary<int, int>();
                if (buffer.Region.SingleTableID > 0)
                {
                    TableDefine tableDefine = GetDataCtrl().QueryTableDefine(buffer.Region.SingleTableID);
                    result.Add(tableDefine);
                    tableIdIsUseDict.Add(tableDefine.ID, tableDefine.ID); 
                }
                else
                {
                    foreach (DataLinkDefine linkDefine in buffer.LinkList)
                    {
                        int FieldDefineID = 0;
                        if (int.TryParse(linkDefine.LinkExpression, out FieldDefineID))
                        {
                            FieldDefine field = GetDataCtrl().QueryFieldDefine(FieldDefineID);                            
                            if (!tableIdIsUseDict.ContainsKey(field.OwnerTableID))
                            {
                                TableDefine tableDefine = GetDataCtrl().QueryTableDefine(field.OwnerTableID);
                                result.Add(tableDefine);
                                tableIdIsUseDict.Add(tableDefine.ID, tableDefine.ID); 
                            }
                            
                        }
                    }
                }
                
            }
            return result;
        }

        /// <summary>
        /// Maps link ID to field for every numeric link in the region. A value of zero or below,
        /// such as "0", maps to a new empty FieldDefine. A positive ID maps to the controller's
        /// answer, and the link is left out when that answer is null. Link IDs are unique in the
        /// cache, so Add does not meet a repeat.
        /// </summary>
        public Dictionary<int, FieldDefine> GetFieldsDictionaryByLinksInRegion(int dataRegionId)
        {
            Dictionary<int, FieldDefine> fieldDict = new Dictionary<int, FieldDefine>();
            IList<DataLinkDefine> buffer = GetAllLinksInRegion(dataRegionId);
            if (buffer.Count == 0)
                return fieldDict;
            IDataDefinitionsRuntimeController dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            foreach (DataLinkDefine linkDefine in buffer)
            {
                int fieldDefineID = 0;
                if (int.TryParse(linkDefine.LinkExpression, out fieldDefineID))
                {
                    FieldDefine field = new FieldDefine();
                    if (fieldDefineID > 0)
                    {
                        field = dataController.QueryFieldDefine(fieldDefineID);
                    }
                    if (field != null)
                    {
                        fieldDict.Add(linkDefine.ID, field);
                    }
                }
            }
            return fieldDict;
        }

        /// <summary>
        /// Linear scan of the form's links in cached order. It returns the first link whose PosX
        /// and PosY both match, or null when the form or the position is unknown.
        /// </summary>
        public DataLinkDefine QueryDataLinkDefine(int formId, int posX, int posY)
        {
            FormBuffer formBuffer;
            if (_formBufferFinderById.TryGetValue(formId, out formBuffer))
            {
                foreach (DataLinkDefine dataLinkDefine in formBuffer.Links)
                {
                    if (dataLinkDefine.PosX == posX && dataLinkDefine.PosY == posY)
                    {
                        return dataLinkDefine;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 根据字段找到所对应的数据链接(从缓存获得)
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <returns>字段ID，所对应数据链接的集合</returns>
        public Dictionary<int, List<DataLinkDefine>> GetDataLinkByField(List<FieldDefine> fieldDefines, int taskId)
        {
            // Works in two passes. The first pass answers fields from the lazily filled index
            // (field ID, then task ID, then link IDs). A field counts as answered only if its list
            // for this task has at least one ID. The second pass sends the remaining fields to the
            // DAO with the task's forms, merges every non-empty answer back into the index, and
            // adds it to the result. The index starts empty at construction.
            Dictionary<int, List<DataLinkDefine>> result = new Dictionary<int, List<DataLinkDefine>>();
            IDataLinkDAO dataLinkDAO = new DataLinkDAO();
            // For taskId 0 this collects the forms of every root group, because
            // QueryRootGroupsByTask treats 0 as "all".
            IList<FormDefine> forms = QueryAllFormDefinesByTask(taskId);
            List<FieldDefine> restfieldDefines = new List<FieldDefine>();     
            foreach(FieldDefine fieldDefine in fieldDefines)
            {
                bool restfield = false;
                if (!result.ContainsKey(fieldDefine.ID))
                {                    
                    Dictionary<int, List<int>> tempDataLinkId;
                    if (_linksIdByFieldId.TryGetValue(fieldDefine.ID, out tempDataLinkId))
                    {                        
                        List<int> linkId;
                        if (tempDataLinkId.TryGetValue(taskId, out linkId) && linkId != null)
                        {                           
                            List<DataLinkDefine> dataLinkList = new List<DataLinkDefine>();
                            foreach (int id in linkId)
                            {
                                // The cached link IDs are turned back into link objects through
                                // the link cache.
                                dataLinkList.Add(_linkFinderById[id]);
                                restfield = true;
                            }
                            result.Add(fieldDefine.ID, dataLinkList);

                        }
                    }
                    if (!restfield)
                    {
                        restfieldDefines.Add(fieldDefine);
                    }
                }
            }

            Dictionary<int, List<DataLinkDefine>> restResult = dataLinkDAO.GetDataLinkByField(restfieldDefines, forms.ToList(), taskId);
            foreach (KeyValuePair<int, List<DataLinkDefine>> dic in restResult)
            {
                if (dic.Value.Count != 0)
                {
                    List<DataLinkDefine> dataLinkList = dic.Value;
                    Dictionary<int, List<int>> tempDataLinkId;
                    // Merges the DAO's answer into the index in one of three ways. If the field
                    // and task already have a list, missing link IDs are appended. If the field is
                    // known but the task is new, a list is created for the task. If the field is
                    // new, a new inner dictionary is created.
                    if (_linksIdByFieldId.TryGetValue(dic.Key, out tempDataLinkId))
                    {
                        List<int> linkId;
                        if (tempDataLinkId.TryGetValue(taskId, out linkId))
                        {
                            foreach (DataLinkDefine temp in dataLinkList)
                            {
                                if (linkId.IndexOf(temp.ID) == -1)
                                {
                                    linkId.Add(temp.ID);
                                }
                            }
                        }
                        else
                        {
                            List<int> templsit = new List<int>();
                            foreach (DataLinkDefine define in dataLinkList)
                            {
                                templsit.Add(define.ID);
                            }
                            tempDataLinkId.Add(taskId, templsit);
                        }
                    }
                    else
                    {
                        Dictionary<int, List<int>> templist = new Dictionary<int, List<int>>();
                        List<int> linkId = new List<int>();
                        foreach (DataLinkDefine define in dataLinkList)
                        {
                            linkId.Add(define.ID);
                        }
                        templist.Add(taskId, linkId);
                        _linksIdByFieldId.Add(dic.Key, templist);
                    }
                    result.Add(dic.Key, dataLinkList);
                }
            }
            return result;
        }
        #endregion

        #region 数据区域

        public DataRegionDefine QueryDataRegionDefine(int dataRegionId)
        {
            DataRegionDefine buffer;
            if (!_regionFinderById.TryGetValue(dataRegionId, out buffer))
            {
                return null;
            }

            return buffer;
        }

        public IList<DataRegionDefine> GetAllRegionsInForm(int formId)
        {
            FormBuffer buffer;
            if (!_formBufferFinderById.TryGetValue(formId, out buffer))
            {
                return new List<DataRegionDefine>().AsReadOnly();
            }

            return buffer.Regions.AsReadOnly();
        }

        /// <summary>
        /// Not answered from the cache: each call goes to the DAO.
        /// </summary>
        public Dictionary<int, List<DataRegionDefine>> GetDataRegionByField(List<FieldDefine> fieldDefines, int taskId)
        {
            IDataRegionDAO dataRegionDAO = new DataRegionDAO();
            return dataRegionDAO.GetDataRegionByField(fieldDefines, taskId);
        }
        #endregion

        #region 表单定义

        /// <summary>
        /// Returns the first task in load order whose TaskFileFix matches. An empty or null
        /// argument matches a task with an empty or null TaskFileFix. Any other argument is
        /// compared without regard to case. It returns null when nothing matches.
        /// </summary>
        public TaskDefine QueryTaskDefineByFilefix(string filefix)
        {
            foreach (TaskDefine task in _taskList)
            {
                if (string.IsNullOrEmpty(filefix) && string.IsNullOrEmpty(task.TaskFileFix))
                {
                    return task;
                }
                if (!string.IsNullOrEmpty(filefix) && filefix.Equals(task.TaskFileFix, StringComparison.OrdinalIgnoreCase))
                {
                    return task;
                }
            }

            return null;
        }

        public FormDefine QueryFormById(int formId)
        {
            FormDefine form;
            if (!_formFinderById.TryGetValue(formId, out form))
            {
                return null;
            }
            return form;
        }

        /// <summary>
        /// First tries forms stored under the upper-cased code. A single form is returned only if
        /// its TaskId equals taskId, and in a list the first form with that TaskId wins. Otherwise
        /// the method looks through the task's shared forms, comparing Code with the argument as
        /// given and case-sensitively. It returns null when both steps fail.
        /// </summary>
        public FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode)
        {
            object o;
            if (_formFinderByCode.TryGetValue(formDefineCode.ToUpper(), out o))
            {
                if (o.GetType() == typeof(FormDefine) && ((FormDefine)o).TaskId == taskId)
                {
                    return (FormDefine)o;
                }
                else if (o.GetType() == typeof(List<FormDefine>))
                {
                    List<FormDefine> objList = (List<FormDefine>)o;
                    foreach (FormDefine form in objList)
                    {
                        if (form.TaskId == taskId)
                        {
                            return form;
                        }
                    }
                }
            }
            //如果在本任务都查找不到该表单，那么查看该任务下是否包含表单共享则找出来返回
            List<FormDefine> ForDefineList;
            if (_shareFormDefine.TryGetValue(taskId, out ForDefineList) && ForDefineList != null && ForDefineList.Count != 0)
            {
                foreach (FormDefine FormDefineCode in ForDefineList)
                {
                    if (FormDefineCode.Code == formDefineCode)
                    {
                        return FormDefineCode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// With one form under the code, this returns a new list. With several, it returns the
        /// cached list object itself, so changes a caller makes to it change the cache.
        /// </summary>
        public IList<FormDefine> QueryFormsByCode(string formDefineCode)
        {
            List<FormDefine> formDefines = new List<FormDefine>();
            object o;
            if (_formFinderByCode.TryGetValue(formDefineCode.ToUpper(), out o))
            {
                if (o.GetType() == typeof(FormDefine))
                {
                    formDefines.Add((FormDefine)o);
                }
                else if (o.GetType() == typeof(List<FormDefine>))
                {
                    formDefines = (List<FormDefine>)o;
                }
            }
            return formDefines;
        }

        /// <summary>
        /// Gathers forms from each root group of the task, including all subgroups, with
        /// input-data-card forms already excluded. Distinct then removes a form reached through
        /// more than one root group.
        /// </summary>
        public IList<FormDefine> QueryAllFormDefinesByTask(int taskId)
        {
            List<FormDefine> result = new List<FormDefine>();
            IList<FormGroup> rootGroup = QueryRootGroupsByTask(taskId);
            foreach (FormGroup group in rootGroup)
            {
                result.AddRange(GetAllFormsInGroup(group.ID, true));
            }
            return result.Distinct().ToList();
        }

        public IList<FormDefine> QueryAllFormDefines()
        {
            return this._formList.AsReadOnly();
        }

        /// <summary>
        /// Decodes the form's BinaryData bytes with Encoding.Default, so the resulting text depends
        /// on the process's default encoding. Returns null for an unknown form.
        /// </summary>
        public string GetReportDataFromForm(int formId)
        {
            FormDefine f;
            if (!_formFinderById.TryGetValue(formId, out f))
            {
                return null;
            }

            return Encoding.Default.GetString(f.BinaryData);
        }

        /// <summary>
        /// Same as GetReportDataFromForm, but decodes XlsData.
        /// </summary>
        public string GetExcelDataFromForm(int formId)
        {
            FormDefine f;
            if (!_formFinderById.TryGetValue(formId, out f))
            {
                return null;
            }

            return Encoding.Default.GetString(f.XlsData);
        }

        public string GetTextDataFromForm(int formId)
        {
            FormDefine f;
            if (!_formFinderById.TryGetValue(formId, out f))
            {
                return null;
            }

            return f.TextData;
        }
        /// <summary>
        /// 查找定义中包含某些指标的表单，以任务进行分组
        /// </summary>
        [Obsolete("该方法无法缓存，暂时禁用")]
        public Dictionary<int, List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines, int taskId)
        {
            return null;
        }


        /// <summary>
        ///  查找包含某些指标的共享报表，以任务进行分组 这个没有缓存，在服务端进行查询。
        /// </summary>
        private Dictionary<int, List<FormDefine>> GetShareFormByField(List<FieldDefine> fieldDefines, int taskId, Dictionary<int, List<FormDefine>> shareForms)
        {
            // For each shared form of the task, loads that form's fields through FieldLocalDAO and
            // adds the form once for every requested field it contains. A form containing two
            // requested fields therefore appears twice. Returns a one-entry dictionary for the
            // task, or null when nothing matched.
            List<FormDefine> resultList = new List<FormDefine>();
            IFieldDAO fieldDAO = new FieldLocalDAO();
            List<FormDefine> formDefines;
            if (shareForms.TryGetValue(taskId, out formDefines))
            {
                List<FieldDefine> fieldInReports;
                foreach (var p in formDefines)
                {
                    fieldInReports = new List<FieldDefine>();
                    fieldInReports.AddRange(fieldDAO.GetFieldsByForm(p.ID));
                    foreach (var fieldDefine in fieldDefines)
                    {
                        foreach (FieldDefine fInR in fieldInReports)
                        {
                            if (fieldDefine.ID == fInR.ID)
                            {
                                resultList.Add(p);
                            }
                        }
                    }
                }
            }
            if (resultList.Count != 0)
            {
                return new Dictionary<int, List<FormDefine>> { { taskId, resultList } };
            }
            return null;
        }
        #endregion

        #region 表单布局

        /// <summary>
        /// Return codes: 9999 when the form is not in the store, -1 when any exception is thrown,
        /// and 0 on success. The store row is updated before the cache, so a failure during
        /// notification still returns -1 after the store has changed. Only AnalData is copied from
        /// the design-time form.
        /// </summary>
        public int SyncFormAnalyData(FormDefine designTimeFormDefine)
        {
            try
            {
                IFormDAO dao = new FormDAO();

                FormDefine formDefine = dao.QueryFormById(designTimeFormDefine.ID);
                if (formDefine == null)
                {
                    return 9999;
                }
                formDefine.AnalData = designTimeFormDefine.AnalData;
                dao.UpdateFormDefine(formDefine);

                if (CacheSynParameter.IsUseCacheSyn)
                {
                    var skey = "SyncFormAnalyData|FormDefine:";
                    object[] param = new object[] { designTimeFormDefine };
                    // In cluster mode the local cache is not changed here. The notification
                    // carries the design-time form as the single argument to
                    // SyncFormAnalyDataCache, which the sync manager invokes on the instance
                    // registered under _strguid.
                    CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
                    CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(skey, new SyncMethodInfo(_strguid, "SyncFormAnalyDataCache", flags), param);
                }
                else
                {
                    SyncFormAnalyDataCache(designTimeFormDefine);
                }
            }
            catch
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Changes the cached FormDefine object in place, so objects handed out earlier by
        /// QueryFormById or QueryAllFormDefines see the new AnalData. A form that is not cached is
        /// ignored.
        /// </summary>
        private void SyncFormAnalyDataCache(FormDefine designTimeFormDefine)
        {
            FormDefine formDefine;
            if (_formFinderById.TryGetValue(designTimeFormDefine.ID, out formDefine))
            {
                _formFinderById[designTimeFormDefine.ID].AnalData = designTimeFormDefine.AnalData;
            }
        }

        /// <summary>
        /// Same flow and return codes as SyncFormAnalyData, but it copies BinaryData and sets
        /// BigDataChanged on the stored row.
        /// </summary>
        public int SyncFormStyle(FormDefine designTimeFormDefine)
        {
            try
            {
                IFormDAO dao = new FormDAO();

                FormDefine formDefine = dao.QueryFormById(designTimeFormDefine.ID);
                if (formDefine == null)
                {
                    return 9999;
                }

                formDefine.BinaryData = designTimeFormDefine.BinaryData;
                formDefine.BigDataChanged = true;
                dao.UpdateFormDefine(formDefine);

                if (CacheSynParameter.IsUseCacheSyn)
                {
                    var skey = "SyncFormStyle|FormDefine:";
                    object[] param = new object[] { designTimeFormDefine};
                    CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
                    CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(skey, new SyncMethodInfo(_strguid, "SyncFormStyleCache", flags), param);
                }
                else
                {
                    SyncFormStyleCache(designTimeFormDefine);
                }
            }
            catch
            {

                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Mirrors the store update in the cache: it copies BinaryData and sets BigDataChanged on
        /// the cached object in place.
        /// </summary>
        private void SyncFormStyleCache(FormDefine designTimeFormDefine)
        {
            FormDefine formDefine;
            if (_formFinderById.TryGetValue(designTimeFormDefine.ID, out formDefine))
            {
                _formFinderById[designTimeFormDefine.ID].BinaryData = designTimeFormDefine.BinaryData;
                _formFinderById[designTimeFormDefine.ID].BigDataChanged = true;
            }
        }

        /// <summary>
        /// Merges labels rather than replacing the whole grid. Both byte arrays are decoded into
        /// grids, only Labels is copied from the design-time grid to the runtime grid, and the
        /// runtime grid is encoded again and saved. Decoding errors fall into the catch and return
        /// -1.
        /// </summary>
        public int SyncFormLabels(FormDefine designtimeFormDefine)
        {
            try
            {
                IFormDAO dao = new FormDAO();

                FormDefine dealedRuntimeFormDefine = dao.QueryFormById(designtimeFormDefine.ID);
                if (dealedRuntimeFormDefine == null)
                {
                    return 9999;
                }

                com.miletra.grid.GridData fromData = com.miletra.grid.GridData.bytesToGrid(designtimeFormDefine.BinaryData);
                com.miletra.grid.GridData toData = com.miletra.grid.GridData.bytesToGrid(dealedRuntimeFormDefine.BinaryData);

                toData.Labels = fromData.Labels;

                byte[] newBytes = com.miletra.grid.GridData.gridToBytes(toData);
                dealedRuntimeFormDefine.BinaryData = newBytes;
                dao.UpdateFormDefine(dealedRuntimeFormDefine);

                if (CacheSynParameter.IsUseCacheSyn)
                {
                    var skey = "SyncFormLabels|FormDefine:";
                    // The notification and the local handler both receive the merged runtime form,
                    // not the design-time one. The cache therefore gets the same bytes as the
                    // store.
                    object[] param = new object[] { dealedRuntimeFormDefine };
                    CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
                    CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(skey, new SyncMethodInfo(_strguid, "SyncFormLabelsCache", flags), param);
                }
                else
                {
                    SyncFormLabelsCache(dealedRuntimeFormDefine);
                }
            }
            catch
            {

                return -1;
            }

            return 0;
        }

        private void SyncFormLabelsCache(FormDefine dealedRuntimeFormDefine)
        {
            FormDefine formDefine;
            if (_formFinderById.TryGetValue(dealedRuntimeFormDefine.ID, out formDefine))
            {
                _formFinderById[dealedRuntimeFormDefine.ID].BinaryData = dealedRuntimeFormDefine.BinaryData;
            }
        }

        #endregion
        #region 表单组

        /// <summary>
        /// Returns null for an unknown group ID, because TryGetValue leaves the out value at its
        /// default.
        /// </summary>
        public FormGroup QueryFormGroup(int formGroupId)
        {
            FormGroup defination;
            _formGroupFinderById.TryGetValue(formGroupId, out defination);
            return defination;
        }

        /// <summary>
        /// Builds a new list of root groups in load order on every call.
        /// </summary>
        public IList<FormGroup> QueryRootGroups()
        {
            List<FormGroup> resultList = new List<FormGroup>();
            foreach (FormGroupBuffer buffer in _rootGroupNodes)
            {
                resultList.Add(buffer.Group);
            }
            return resultList;
        }
        /// <summary>
        /// taskId 0 returns every root group. Any other value returns only the roots whose TaskId
        /// equals it.
        /// </summary>
        public IList<FormGroup> QueryRootGroupsByTask(int taskId)
        {
            List<FormGroup> resultList = new List<FormGroup>();
            foreach (FormGroupBuffer buffer in _rootGroupNodes)
            {
                if ((taskId == 0) || (buffer.Group.TaskId == taskId))
                {
                    resultList.Add(buffer.Group);
                }
            }
            return resultList;
        }

        /// <summary>
        /// ID 0 stands for the top level and returns the roots. An unknown ID returns an empty
        /// list. Otherwise only the direct children are returned, in ascending Order as loaded.
        /// </summary>
        public IList<FormGroup> GetChildFormGroups(int formGroupId)
        {
            if (formGroupId == 0)
            {
                return QueryRootGroups();
            }

            List<FormGroup> resultList = new List<FormGroup>();
            FormGroupBuffer defination;
            if (_formGroupFinderByTree.TryGetValue(formGroupId, out defination))
            {
                foreach (FormGroupBuffer buffer in defination)
                {
                    resultList.Add(buffer.Group);
                }
            }
            return resultList;
        }

        /// <summary>
        /// Direct member forms of the group only, with input-data-card forms removed. An unknown
        /// group gives an empty read-only list.
        /// </summary>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId)
        {
            FormGroupBuffer buffer;
            List<FormDefine> formDefine = new List<FormDefine>();
            if (_formGroupFinderByTree.TryGetValue(formGroupId, out buffer))
            {
                FilterCardInputForm(buffer.ChildForms, formDefine);
            }

            return formDefine.AsReadOnly();
        }

        /// <summary>
        /// Returns a read-only empty list when the form has no cached group IDs. Otherwise it
        /// returns a new mutable list of the groups that are still cached, skipping group IDs
        /// missing from _formGroupFinderById.
        /// </summary>
        public IList<FormGroup> GetFormGroupsByFormId(int formId)
        {
            List<FormGroup> result = new List<FormGroup>();
            List<int> formGroups;
            if (!_formGroupsIdByFrom.TryGetValue(formId, out formGroups))
                return new List<FormGroup>().AsReadOnly();
            FormGroup group;
            foreach (int formGroupId in formGroups)
            {
                if (_formGroupFinderById.TryGetValue(formGroupId, out group))
                    result.Add(group);
            }
            return result;
        }

        /// <summary>
        /// With isRecursion, the group's own forms are collected depth-first, followed by those of
        /// each subgroup, and Distinct drops a form that sits in several subgroups. An unknown
        /// group gives an empty list. Without isRecursion, the call delegates to the one-argument
        /// overload and its read-only result.
        /// </summary>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion)
        {
            if (isRecursion)
            {
                FormGroupBuffer buffer = null;
                if (!_formGroupFinderByTree.TryGetValue(formGroupId, out buffer))
                {
                    return new List<FormDefine>();
                }

                List<FormDefine> resultList = RetrieveForm(buffer);
                return resultList.Distinct().ToList();
            }
            return GetAllFormsInGroup(formGroupId);
        }

        /// <summary>
        /// Pre-order walk: this node's filtered forms come first, then each child subtree in
        /// enumeration order.
        /// </summary>
        private List<FormDefine> RetrieveForm(FormGroupBuffer buffer)
        {
            List<FormDefine> resultList = new List<FormDefine>();
            FilterCardInputForm(buffer.ChildForms, resultList);

            foreach (FormGroupBuffer b in buffer)
            {
                resultList.AddRange(RetrieveForm(b));
            }

            return resultList;
        }

        /// <summary>
        /// Appends to the caller's list rather than returning one, so several groups can be
        /// accumulated into one result.
        /// </summary>
        private void FilterCardInputForm(List<FormDefine> formInGroup, List<FormDefine> result)
        {
            //把录入数据卡排除掉
            foreach (var item in formInGroup)
            {
                if (item.FormType != FormType.FORMTYPE_INPUT_DATA_CARD)
                {
                    result.Add(item);
                }
            }
        }
        /// <summary>
        /// The recursive count adds the filtered form counts of the group and of every descendant,
        /// without removing duplicates: a form in two subgroups counts twice. The non-recursive
        /// count is ChildForms.Count, which still includes input-data-card forms. For a group with
        /// three forms, one of them a data card, and no subgroups, the non-recursive result is 3
        /// and the recursive result is 2.
        /// </summary>
        public int GetFormsCountInGroup(int formGroupId, bool isRecursion)
        {
            if (isRecursion)
            {
                int resultCount = 0;
                IList<FormGroup> groups = GetAllGroupsInGroup(formGroupId);
                IList<FormDefine> forms = GetAllFormsInGroup(formGroupId);
                if (forms != null)
                {
                    resultCount += forms.Count;
                }
                foreach (FormGroup g in groups)
                {
                    forms = GetAllFormsInGroup(g.ID);
                    if (forms != null)
                    {
                        resultCount += forms.Count;
                    }
                }

                return resultCount;
            }
            else
            {
                FormGroupBuffer defination;
                if (!_formGroupFinderByTree.TryGetValue(formGroupId, out defination))
                {
                    return 0;
                }
                return defination.ChildForms.Count;
            }
        }
        #endregion
        #region 任务定义


        public TaskDefine QueryTaskDefine(int taskId)
        {
            TaskDefine defination;
            _taskFinderById.TryGetValue(taskId, out defination);
            return defination;
        }

        public TaskDefine QueryTaskDefineByCode(string taskCode)
        {
            TaskDefine defination;
            // Upper-cases the code before the lookup, so only tasks whose TaskSign was stored in
            // upper case can be found.
            _taskFinderByCode.TryGetValue(taskCode.ToUpper(), out defination);
            return defination;
        }

        public IList<TaskDefine> GetAllTaskDefines()
        {
            return _taskList.AsReadOnly();
        }

        #region 各个时期定义
        /// <summary>
        ///  取的所有的时期定义
        /// </summary>
        public List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines()
        {
            // Returns the cached list object itself, not a copy, so a caller that changes it
            // changes the cache.
            return _taskPeriodDurDefines;
        }

        /// <summary>
        ///  取得某个任务的时期定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        public List<TaskPeriodDurDefine> GetTaskPeriodDurDefinesByTaskId(int taskId)
        {
            // Returns the cached per-task list itself, or null when the task has no periods.
            List<TaskPeriodDurDefine> list;
            _taskPeriodDurByTaskId.TryGetValue(taskId, out list);
            return list;
        }

        /// <summary>
        ///  获取某个时期的定义
        /// </summary>
        public TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode)
        {
            // Returns the cached definition whose PeriodCode equals the argument exactly.
            // Otherwise it builds a default that is not added to the cache: the period's first and
            // last dates come from PeriodWrapper, the write window is empty, and WriteType is
            // TP_WriteTypeNone. IsCurrentPeriodCanWrite treats that type as writable.
            List<TaskPeriodDurDefine> dList;
            if (_taskPeriodDurByTaskId.TryGetValue(taskId, out dList))
            {
                foreach (TaskPeriodDurDefine d in dList)
                {
                    if (d.PeriodCode.Equals(periodCode))
                    {
                        return d;
                    }
                }
            }
            TaskPeriodDurDefine pd = new TaskPeriodDurDefine();
            pd.TaskId = taskId;
            pd.PeriodCode = periodCode;
            PeriodWrapper wrapper = new PeriodWrapper(periodCode);
            pd.StartDate = wrapper.GetFirstDate();
            pd.EndDate = wrapper.GetLastestDate();
            pd.WriteType = TaskPeriodWriteType.TP_WriteTypeNone;
            pd.WriteStartDate = null;
            pd.WriteEndDate = null;
            return pd;
        }


        /// <summary>
        ///  增加时期定义
        /// </summary>
        /// <param name="taskPeriodDurDefine">时期定义</param>
        /// <returns>成功则返回真</returns>
        public bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            #region 由于RRFDesigner中，该方法是先更新数据库，然后更新缓存，这与其他的方法不一致，这里归一化
            // Writes in three steps: the Local store first, then this cache (directly or through a
            // notification), and the Database store last. The method's result is the Database
            // result alone, so the cache may already hold the period when the Database add reports
            // failure.
            ITaskPeriodDurDAO daoLocal = new TaskPeriodDurDAO(ParamType.Local);
            daoLocal.AddTaskPeriodDurDefine(taskPeriodDurDefine);
            #endregion

            ITaskPeriodDurDAO dao = new TaskPeriodDurDAO(ParamType.Database);

            if (CacheSynParameter.IsUseCacheSyn)
            {
                var skey = "Insert|TaskPeriodDurDefine:";
                object[] param = new object[] { taskPeriodDurDefine };
                CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
                CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(skey, new SyncMethodInfo(_strguid, "AddTaskPeriodDurDefineCache", flags), param);
            }
            else
            {
                AddTaskPeriodDurDefineCache(taskPeriodDurDefine);
            }

            return dao.AddTaskPeriodDurDefine(taskPeriodDurDefine);
        }

        /// <summary>
        /// The Contains checks use the list's equality for TaskPeriodDurDefine, so an equal
        /// definition is not added twice to either the per-task list or the flat list.
        /// </summary>
        private void AddTaskPeriodDurDefineCache(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            List<TaskPeriodDurDefine> pList;
            if (_taskPeriodDurByTaskId.TryGetValue(taskPeriodDurDefine.TaskId, out pList))
            {
                if (!pList.Contains(taskPeriodDurDefine))
                {
                    pList.Add(taskPeriodDurDefine);
                }

                _taskPeriodDurByTaskId[taskPeriodDurDefine.TaskId] = pList;
            }
            else
            {
                _taskPeriodDurByTaskId.Add(taskPeriodDurDefine.TaskId, new List<TaskPeriodDurDefine> { taskPeriodDurDefine });
            }
            if (!_taskPeriodDurDefines.Contains(taskPeriodDurDefine))
            {
                _taskPeriodDurDefines.Add(taskPeriodDurDefine);
            }
        }

        /// <summary>
        ///  删除时期定义
        /// </summary>
        public bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            #region 由于RRFDesigner中，该方法是先更新数据库，然后更新缓存，这与其他的方法不一致，这里归一化
            // Same three-step order as AddTaskPeriodDurDefine: Local store, cache, then Database
            // store, whose result is returned.
            ITaskPeriodDurDAO daoLocal = new TaskPeriodDurDAO(ParamType.Local);
            daoLocal.DelTaskPeriodDurDefine(taskPeriodDurDefine);
            #endregion

            ITaskPeriodDurDAO dao = new TaskPeriodDurDAO(ParamType.Database);

            if (CacheSynParameter.IsUseCacheSyn)
            {
                var skey = "Delete|TaskPeriodDurDefine:";
                object[] param = new object[] { taskPeriodDurDefine };
                CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
                CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(skey, new SyncMethodInfo(_strguid, "DelTaskPeriodDurDefineCache", flags), param);
            }
            else
            {
                DelTaskPeriodDurDefineCache(taskPeriodDurDefine);
            }

            return dao.DelTaskPeriodDurDefine(taskPeriodDurDefine);
        }

        /// <summary>
        /// Remove and Contains rely on the type's equality. A definition not present in either
        /// collection is ignored.
        /// </summary>
        private void DelTaskPeriodDurDefineCache(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            List<TaskPeriodDurDefine> pList;
            if (_taskPeriodDurByTaskId.TryGetValue(taskPeriodDurDefine.TaskId, out pList))
            {
                pList.Remove(taskPeriodDurDefine);
            }
            if (_taskPeriodDurDefines.Contains(taskPeriodDurDefine))
            {
                _taskPeriodDurDefines.Remove(taskPeriodDurDefine);
            }
        }

        /// <summary>
        ///  删除某个任务的所有时期定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        public bool DelTaskPeriodDurDefinesByTaskId(int taskId)
        {
            #region 由于RRFDesigner中，该方法是先更新数据库，然后更新缓存，这与其他的方法不一致，这里归一化
            // Same three-step order as the other period writes. The notification carries only the
            // task ID.
            ITaskPeriodDurDAO daoLocal = new TaskPeriodDurDAO(ParamType.Local);
            daoLocal.DelTaskPeriodDurDefinesByTaskId(taskId);
            #endregion

            ITaskPeriodDurDAO dao = new TaskPeriodDurDAO(ParamType.Database);

            if (CacheSynParameter.IsUseCacheSyn)
            {
                var skey = "Delete|TaskPeriodDurDefines:";
                object[] param = new object[] { taskId };
                CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
                CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(skey, new SyncMethodInfo(_strguid, "DelTaskPeriodDurDefinesByTaskIdCache", flags), param);
            }
            else
            {
                DelTaskPeriodDurDefinesByTaskIdCache(taskId);
            }

            return dao.DelTaskPeriodDurDefinesByTaskId(taskId);
        }
        /// <summary>
        ///  删除缓存中的时期定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        private void DelTaskPeriodDurDefinesByTaskIdCache(int taskId)
        {
            _taskPeriodDurByTaskId.Remove(taskId);
            for (int j = _taskPeriodDurDefines.Count - 1; j >= 0; j--)
            {
                if (_taskPeriodDurDefines[j].TaskId == taskId)
                {
                    _taskPeriodDurDefines.RemoveAt(j);
                }
            }
        }
        /// <summary>
        ///  添加时期定义集合
        /// </summary>
        /// <param name="taskPeriodDurDefines">时期定义</param>
        public bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
            // An empty array writes nothing and returns false.
            if (taskPeriodDurDefines.Length == 0)
                return false;

            #region 由于RRFDesigner中，该方法是先更新数据库，然后更新缓存，这与其他的方法不一致，这里归一化
            ITaskPeriodDurDAO daoLocal = new TaskPeriodDurDAO(ParamType.Local);
            daoLocal.InsertTaskPeriodDurDefines(taskPeriodDurDefines);
            #endregion

            ITaskPeriodDurDAO dao = new TaskPeriodDurDAO(ParamType.Database);

            if (CacheSynParameter.IsUseCacheSyn)
            {
                var skey = "Insert|TaskPeriodDurDefines:";
                object[] param = new object[] { taskPeriodDurDefines };
                CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
                CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(skey, new SyncMethodInfo(_strguid, "InsertTaskPeriodDurDefinesCache", flags), param);
            }
            else
            {
                InsertTaskPeriodDurDefinesCache(taskPeriodDurDefines);
            }

            return dao.InsertTaskPeriodDurDefines(taskPeriodDurDefines);
        }
        /// <summary>
        ///  缓存中插入时期定义集合
        /// </summary>
        /// <param name="taskPeriodDurDefines">时期定义</param>
        private void InsertTaskPeriodDurDefinesCache(TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
            List<TaskPeriodDurDefine> pList;
            if (_taskPeriodDurByTaskId.TryGetValue(taskPeriodDurDefines[0].TaskId, out pList))
            {
                pList.AddRange(taskPeriodDurDefines);
                _taskPeriodDurByTaskId[taskPeriodDurDefines[0].TaskId] = pList;
            }
            else
            {
                _taskPeriodDurByTaskId.Add(taskPeriodDurDefines[0].TaskId, taskPeriodDurDefines.ToList());
            }

            foreach (var define in taskPeriodDurDefines)
            {
                if (!_taskPeriodDurDefines.Contains(define))
                {
                    _taskPeriodDurDefines.Add(define);
                }
            }
        }

        /// <summary>
        /// Upserts by TaskId and PeriodCode in the Local store and then in the Database store: a
        /// missing row is added, an existing row is updated. Only after that is the cache
        /// refreshed. It returns true whenever no exception is thrown.
        /// </summary>
        public bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            #region 由于RRFDesigner中，该方法是先更新数据库，然后更新缓存，这与其他的方法不一致，这里归一化
            ITaskPeriodDurDAO temdao = new TaskPeriodDurDAO(ParamType.Local);

            TaskPeriodDurDefine tempdefine = temdao.GetTaskPeriodDurationDefine(taskPeriodDurDefine.TaskId, taskPeriodDurDefine.PeriodCode);
            if (tempdefine == null)
            {
                temdao.AddTaskPeriodDurDefine(taskPeriodDurDefine);
            }
            else
            {
                temdao.UpdateTaskPeriodDurDefine(taskPeriodDurDefine);
            }
            #endregion

            ITaskPeriodDurDAO dao = new TaskPeriodDurDAO(ParamType.Database);

            TaskPeriodDurDefine tempdefine1 = dao.GetTaskPeriodDurationDefine(taskPeriodDurDefine.TaskId, taskPeriodDurDefine.PeriodCode);
            if (tempdefine1 == null)
            {
                dao.AddTaskPeriodDurDefine(taskPeriodDurDefine);
            }
            else
            {
                dao.UpdateTaskPeriodDurDefine(taskPeriodDurDefine);
            }

            if (CacheSynParameter.IsUseCacheSyn)
            {
                var skey = "Update|TaskPeriodDurDefine:";
                object[] param = new object[] { taskPeriodDurDefine };
                CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
                CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(skey, new SyncMethodInfo(_strguid, "UpdateTaskPeriodDurDefineCache", flags), param);
            }
            else
            {
                UpdateTaskPeriodDurDefineCache(taskPeriodDurDefine);
            }

            return true;
        }
        /// <summary>
        ///  缓存中更新时期定义
        /// </summary>
        private void UpdateTaskPeriodDurDefineCache(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            List<TaskPeriodDurDefine> pList;
            if (_taskPeriodDurByTaskId.TryGetValue(taskPeriodDurDefine.TaskId, out pList))
            {
                foreach (TaskPeriodDurDefine p in pList)
                {
                    if (p.TaskId == taskPeriodDurDefine.TaskId && p.PeriodCode == taskPeriodDurDefine.PeriodCode)
                    {
                        pList.Remove(p);
                        pList.Add(taskPeriodDurDefine);
                        _taskPeriodDurByTaskId[taskPeriodDurDefine.TaskId] = pList;
                        break;
                    }
                }

                if (!pList.Contains(taskPeriodDurDefine))
                {
                    pList.Add(taskPeriodDurDefine);
                    _taskPeriodDurByTaskId[taskPeriodDurDefine.TaskId] = pList;
                }
            }
            else
            {
                _taskPeriodDurByTaskId.Add(taskPeriodDurDefine.TaskId, new List<TaskPeriodDurDefine> { taskPeriodDurDefine });
            }

            foreach (TaskPeriodDurDefine p in _taskPeriodDurDefines)
            {
                if (p.TaskId == taskPeriodDurDefine.TaskId && p.PeriodCode == taskPeriodDurDefine.PeriodCode)
                {
                    _taskPeriodDurDefines.Remove(p);
                    _taskPeriodDurDefines.Add(taskPeriodDurDefine);
                    break;
                }
            }

            if (!_taskPeriodDurDefines.Contains(taskPeriodDurDefine))
            {
                _taskPeriodDurDefines.Add(taskPeriodDurDefine);
            }
        }
        /// <summary>
        ///  获取某个时期是否允许填写
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="periodCode">时期代码</param>
        public bool IsCurrentPeriodCanWrite(int taskId, string periodCode)
        {
            // Uses the first flat-list entry for the task and period. WriteTypeNone allows writing
            // and WriteTypeNo forbids it. The user type allows writing only when today's date lies
            // within WriteStartDate..WriteEndDate, inclusive at both ends. Any other type throws.
            // A period with no entry is writable.
            foreach (TaskPeriodDurDefine taskPeriodDurDefine in _taskPeriodDurDefines)
            {
                if (taskPeriodDurDefine.TaskId == taskId && taskPeriodDurDefine.PeriodCode == periodCode)
                {
                    switch (taskPeriodDurDefine.WriteType)
                    {
                        case TaskPeriodWriteType.TP_WriteTypeNone:
                            return true;
                        case TaskPeriodWriteType.TP_WriteTypeNo:
                            return false;
                        case TaskPeriodWriteType.WP_WriteTypeUser:
                            {
                                DateTime currentDate = DateTime.Now;
                                // The comparison goes through DateTime.CompareTo(object). A null
                                // WriteStartDate compares as smaller and so never blocks writing,
                                // while a null WriteEndDate makes the second test fail and so
                                // always blocks it.
                                return (currentDate.Date.CompareTo(taskPeriodDurDefine.WriteStartDate) >= 0 && currentDate.Date.CompareTo(taskPeriodDurDefine.WriteEndDate) <= 0);
                            }
                        default:
                            throw new Exception("当前时期的填报类型不明确，请确认！");
                    }
                }
            }
            return true;
        }

        #endregion

        #endregion

        #region 表单隐藏计算

        public Dictionary<string, object> GetHiddenFormGroups(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            // Checks every group of the task, roots and all descendants alike. Each check runs its
            // own hidden-form query and then recurses into child groups, so a nested group is
            // evaluated again for each of its ancestors. Keys are group IDs as strings, and every
            // value is true.
            IList<FormGroup> formGroups = GetAllFormGroupsInTask(taskId);
            Dictionary<string, object> formGroupsDic = new Dictionary<string, object>();
            if(formGroups == null || formGroups.Count < 1)
            {
                return formGroupsDic;
            }
            foreach (FormGroup fGroup in formGroups)
            {
                if (IsAllFormsHidden(fGroup, AppUtils.CurrentContext, entityKey, dataAreaCode, taskId))
                {
                    formGroupsDic.Add(fGroup.ID.ToString(), true);
                }
            }
            return formGroupsDic;
        }

        /// <summary>
        /// Cheaper than GetHiddenFormGroups: one query evaluates every form of the task, and the
        /// group tree is then judged from that single result. The walk records hidden subgroups in
        /// formGroupsDic through the ref argument, and root groups are added here. An empty entity
        /// key, no root groups, or no hidden forms all give an empty dictionary.
        /// </summary>
        public Dictionary<string, object> GetHiddenGroups(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            Dictionary<string, object> formGroupsDic = new Dictionary<string, object>();
            if(entityKey == null || entityKey.Count <= 0)
            {
                return formGroupsDic;
            }
            IList<FormGroup> formGroups = QueryRootGroupsByTask(taskId);
            if(formGroups == null || formGroups.Count < 1)
            {
                return formGroupsDic;
            }
            IList<FormDefine> forms = QueryAllFormDefinesByTask(taskId);
            Dictionary<string, object> hiddenForms = GetHiddenForms(AppUtils.CurrentContext, entityKey, dataAreaCode, taskId, forms);
            if(hiddenForms == null || hiddenForms.Count < 1)
            {
                return formGroupsDic;
            }
            foreach (FormGroup fGroup in formGroups)
            {
                if (IsAllFormsHidden(fGroup, hiddenForms, ref formGroupsDic))
                {
                    formGroupsDic.Add(fGroup.ID.ToString(), true);
                }
            }
            return formGroupsDic;
        }

        public Dictionary<string, object> GetHiddenForms(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            IList<FormDefine> formDefines = QueryAllFormDefinesByTask(taskId);
            return GetHiddenForms(AppUtils.CurrentContext, entityKey, dataAreaCode, taskId, formDefines);
        }


        /// <summary>
        /// Starts from the forms the current context may operate on in the task and removes every
        /// hidden form ID. Except also removes duplicate IDs from the permitted list. If nothing is
        /// hidden, the permitted list is returned unchanged.
        /// </summary>
        public List<int> GetCanOperFormsByActiveCond(NameValueSet entityKeys, string dataAreaCode, int taskId, int operationId)
        {
            List<int> allCanOperForms = DataAuthority.GetCanOperateFormsInTask(AppUtils.CurrentContext, taskId, operationId);
            Dictionary<string,object> hiddenForms = GetHiddenForms(entityKeys, dataAreaCode, taskId);
            if(hiddenForms == null || hiddenForms.Count == 0)
            {
                return allCanOperForms;
            }
            IList<int> hiddenIds = new List<int>();
            int formID;
            foreach (string formStr in hiddenForms.Keys)
            {
                if (int.TryParse(formStr, out formID) && formID != 0)
                {
                    hiddenIds.Add(formID);
                }
            }
            return allCanOperForms.Except(hiddenIds).ToList();
        }

        /// <summary>
        /// A group counts as hidden only if it has at least one form, every one of its direct forms
        /// is hidden, and every child group is hidden by the same rule. The hidden count cannot
        /// exceed the form count, because the query covers only this group's forms.
        /// </summary>
        private bool IsAllFormsHidden(FormGroup formGroup, IContext context, NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            IList<FormDefine> forms = GetAllFormsInGroup(formGroup.ID);
            Dictionary<string,object> hiddenForms = GetHiddenForms(context, entityKey, dataAreaCode, taskId, forms);
            //分组下无表单而不能隐藏
            if (hiddenForms.Count == 0 || forms.Count != hiddenForms.Count)
            {
                return false;
            }
            IList<FormGroup> fGroups = GetChildFormGroups(formGroup.ID);
            foreach (var fGroup in fGroups)
            {
                bool result = IsAllFormsHidden(fGroup, context, entityKey, dataAreaCode, taskId);
                if (!result) return false;
            }
            return true;
        }

        private Dictionary<string, object> GetHiddenForms(IContext context, NameValueSet entityKey, string dataAreaCode, int taskId,
            IList<FormDefine> formDefines)
        {
            // Builds one expression column per form that has a non-empty ActiveCondition, named by
            // the form's code. It remembers which form each returned column index belongs to, then
            // runs the query for the entity key. A column value of false marks its form as hidden.
            // An empty entity key or a null table gives an empty dictionary.
            Dictionary<string, object> HiddenFormsDic = new Dictionary<string, object>();
            if(entityKey == null || entityKey.Count <= 0)
            {
                return HiddenFormsDic;
            }
            IDataQuery queryHiddenForm = DataAccess.DefaultDataAccessProvider.NewDataQuery(context);
            queryHiddenForm.DataAreaCode = dataAreaCode;
            queryHiddenForm.DefaultTaskId = taskId;
            queryHiddenForm.MasterKeys = entityKey;
            Dictionary<int, FormDefine> fIdIndex = new Dictionary<int, FormDefine>();
            int indexCol;
            foreach (FormDefine form in formDefines)
            {
                if (!string.IsNullOrEmpty(form.ActiveCondition))
                {
                    indexCol = queryHiddenForm.AddExpressionColumn(form.ActiveCondition, form.Code);
                    fIdIndex.Add(indexCol, form);
                }
            }
            using (IDataTable table = queryHiddenForm.ExecuteQuery(context))
            {
                // When no row exists for the key, the expressions are read from a new inserted row
                // of an updater instead. This makes the conditions evaluate against the values a
                // new row starts with.
                if (table != null && table.Count < 1)
                {
                    using (IDataUpdator updator = queryHiddenForm.OpenForUpdate(context))
                    {
                        var row = updator.AddInsertedRow();
                        // Field position i is looked up in fIdIndex. This relies on the expression
                        // columns being the only fields, at the same indexes that
                        // AddExpressionColumn returned.
                        for (int i = 0; i < updator.FieldsInfo.FieldCount; i++)
                        {
                            try
                            {
                                bool value = row.GetValue(i).AsBool;
                                if (!value)
                                {
                                    HiddenFormsDic.Add(fIdIndex[i].ID.ToString(), true);
                                }
                            }
                            catch
                            {
                                // Any failure reading or converting a value is reported as an
                                // error naming the form's title and its condition, and the
                                // original exception is discarded.
                                throw new Exception("表单:" + fIdIndex[i].Title + "条件'" + fIdIndex[i].ActiveCondition + "'设置错误。");
                            }
                        }
                    }
                }
                else if (table != null && table.Count > 0)
                {
                    for (int i = 0; i < table.FieldsInfo.FieldCount; i++)
                    {
                        try
                        {
                            bool value = table[0].GetValue(i).AsBool;
                            if (!value)
                            {
                                HiddenFormsDic.Add(fIdIndex[i].ID.ToString(), true);
                            }
                        }
                        catch
                        {
                            throw new Exception("表单:" + fIdIndex[i].Title + "条件'" + fIdIndex[i].ActiveCondition + "'设置错误。");
                        }
                    }
                }
            }
            return HiddenFormsDic;
        }

        private bool IsAllFormsHidden(FormGroup formGroup, Dictionary<string,object> hiddenForms, ref Dictionary<string, object> filteredFormGroups)
        {
            // Judges the group against a precomputed set of hidden form IDs instead of querying.
            // Example: group G has forms 1 and 2, both hidden, and child C has form 3, which is
            // not hidden. C returns false, so G is false and neither is recorded. A group with no
            // forms, whose children are all hidden, counts as hidden, unlike in the querying
            // overload.
            IList<FormDefine> forms = GetAllFormsInGroup(formGroup.ID);
            List<string> groupHiddenForms = new List<string>();
            foreach (FormDefine formDefine in forms)
            {
                if (hiddenForms.ContainsKey(formDefine.ID.ToString()))
                {
                    groupHiddenForms.Add(formDefine.ID.ToString());
                }
            }
            bool allHidden = true;
            // When the group has forms, the second test alone decides: every form must be in the
            // hidden set.
            if ((forms.Count != 0 && groupHiddenForms.Count == 0) || forms.Count != groupHiddenForms.Count)
            {
                allHidden = false;
            }
            IList<FormGroup> fGroups = GetChildFormGroups(formGroup.ID);
            foreach (FormGroup fGroup in fGroups)
            {
                // Every child is examined, so hidden subgroups are recorded even when this group
                // or a sibling is not fully hidden.
                if (IsAllFormsHidden(fGroup, hiddenForms, ref filteredFormGroups))
                {
                    filteredFormGroups.Add(fGroup.ID.ToString(), true); 
                }
                else
                {
                    allHidden = false;
                }
            }
            return allHidden;
        }
        #endregion

        #region 获取任务下的所有表单组

        public IList<FormGroup> GetAllFormGroupsInTask(int taskId)
        {
            // Root groups come first, then, for each root, its descendants in pre-order. taskId 0
            // takes every root.
            List<FormGroup> result = new List<FormGroup>();
            result.AddRange(QueryRootGroupsByTask(taskId));
            foreach (FormGroup rootGroup in QueryRootGroupsByTask(taskId))
            {
                IList<FormGroup> childs = GetAllGroupsInGroup(rootGroup.ID);
                if(childs.Count != 0)
                    result.AddRange(childs);
            }
            return result;
        }
        #endregion

        #region 获取表单组下的所有子表单组

        /// <summary>
        /// Returns all descendants of the group, not the group itself. ID 0 returns every root with
        /// its descendants.
        /// </summary>
        public IList<FormGroup> GetAllGroupsInGroup(int formGroupId)
        {
            List<FormGroup> result = new List<FormGroup>();

            DoGetAllGroupsInGroup(formGroupId,ref result);

            return result;
        }

        /// <summary>
        /// Pre-order walk: each group is added before its own children. The result list is shared
        /// across the whole recursion.
        /// </summary>
        private void DoGetAllGroupsInGroup(int parentGroupId,ref List<FormGroup> result)
        {
            if (parentGroupId == 0)
            {
                foreach (FormGroup group in QueryRootGroups())
                {
                    result.Add(group);
                    DoGetAllGroupsInGroup(group.ID,ref result);
                }
                return;
            }

            foreach (FormGroup group in GetChildFormGroups(parentGroupId))
            {
                result.Add(group);
                DoGetAllGroupsInGroup(group.ID, ref result);
            }
        }

        public List<FormGroup> GetAllFormGroups()
        {
            // Returns a new list of the cached groups. Its order follows the dictionary, not the
            // tree.
            return _formGroupFinderById.Values.ToList();
        }

        public List<GroupDefine> GetAllFormGroupLink()
        {
            IFormGroupLinkDAO linkDao = new FormGroupLinkDAO();
            // Not cached: each call reads the group links from the DAO.
            return linkDao.GetAllFormGroupLink();
        }

        public List<DataLinkDefine> GetAllLinks()
        {
            // Returns a new list of every cached link. The order follows the dictionary.
            return _linkFinderById.Values.ToList();
        }
        #endregion
        #endregion

        #endregion

        #region 缓存结构
        /// <summary>
        ///  表单组缓存节点，可枚举其子表单组
        /// </summary>
        private class FormGroupBuffer : IEnumerable<FormGroupBuffer>
        {
            /// <summary>
            /// Child nodes in the order they were added, which is ascending Order at load time.
            /// Enumerating a node yields only these direct children, never deeper levels.
            /// </summary>
            private readonly List<FormGroupBuffer> _childGroup = new List<FormGroupBuffer>();

            public FormGroup Group { get; set; }

            /// <summary>
            /// The group's direct member forms as resolved at load, unfiltered, so input-data-card
            /// forms are still included.
            /// </summary>
            public List<FormDefine> ChildForms { get; set; }

            public void Add(FormGroupBuffer formGroupBuffer)
            {
                _childGroup.Add(formGroupBuffer);
            }

            public IEnumerator<FormGroupBuffer> GetEnumerator()
            {
                return _childGroup.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        /// <summary>
        ///  表单缓存节点
        /// </summary>
        private class FormBuffer
        {
            public FormDefine Form { get; set; }

            /// <summary>
            /// The form's regions in the order GetAllRegionsInForm returned them.
            /// </summary>
            public List<DataRegionDefine> Regions { get; set; }

            /// <summary>
            /// The links of all the form's regions, concatenated region by region. The order
            /// matters to QueryDataLinkDefine by position, which returns the first match.
            /// </summary>
            public List<DataLinkDefine> Links { get; set; }
        }

        /// <summary>
        ///  数据区域缓存节点
        /// </summary>
        private class DataRegionBuffer
        {
            public DataRegionDefine Region { get; set; }

            /// <summary>
            /// The list fetched for this region at load time. Read-only views of it are handed out
            /// by GetAllLinksInRegion.
            /// </summary>
            public List<DataLinkDefine> LinkList { get; set; }
        }
        #endregion
    }
}
