/*
 * Serves run-time task, form group, form, region and data link definitions from in-memory caches,
 * as a layer over another run-time view controller taken from the parameter access factory. Form
 * groups and forms are built into one keyed tree when the object is constructed. A form's regions
 * and links are added under its node the first time that form's detail is requested, and tasks are
 * loaded into a flat list on the first task query. Every load runs on the calling thread, and flag
 * fields and dictionaries together with 500 ms polling loops guard each lazy load. When CacheOn is
 * false, queries go to the wrapped controller; group, form and task results pass through
 * permission filters chosen by AuthorityOptions, and the methods at the end forward unchanged.
 */
#region
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using CaltaFen.ROL.BM.Common;
using CaltaFen.ROL.BM.ParamAccess;
using CaltaFen.ROL.CS.Cache.Common;
using CaltaFen.ROL.CS.Gache.Tree;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.DataInput.New.FormEditor;
using CaltaFen.Framework.IO;
using CaltaFen.Library.Data;
using com.miletra.dna.core;
using com.miletra.dna.core.spi.database;
using com.miletra.expression.common;
using CaltaFen.ROL.SystemOption;
#endregion

namespace CaltaFen.ROL.Client.Cache.UI.ParaCache
{
    public partial class RRunTimeFormController : IRunTimeViewController, ICacheBase
    {
        /// <summary>
        /// Turns caching on and selects read permission filtering, then sets parameter access to
        /// the database on both the shared info variable and the access factory before the wrapped
        /// controller is requested. The form tree is then built at once, so construction throws if
        /// loading the groups or forms throws.
        /// </summary>
        public RRunTimeFormController()
        {
            CacheOn = true;
            AuthorityOptions = AuthOption.OnlyRead;
            LocalFactory.GetInfoVariable().CurParamType = ParamAccessType.Database;
            ParamAccessFactory.NewInstance().Accesstype = ParamAccessType.Database;
            _formCtrl = ParamAccessFactory.NewInstance().GetRunTimeViewController();
            InitTree();
        }

        /// <summary>
        /// Chooses the set AllAuthItems loads: None turns filtering off, OnlyRead uses the read
        /// set, and any other value uses the write set. Later queries see a new value, because the
        /// set is reloaded on every access.
        /// </summary>
        public AuthOption AuthorityOptions { get; set; }

        #region Fileds
        private CacheTree _formCache;
        /// <summary>
        /// Holds one item per task, keyed by the task id as text, so task 7 is stored and found
        /// under "7". It is filled on the first task query, not in the constructor.
        /// </summary>
        private CacheList _taskCache;
        private readonly Dictionary<string, TaskDefine> _taskCodeFinder = new Dictionary<string, TaskDefine>();
        /// <summary>
        /// A form id gets a key here once loading of its regions and links has started. The value
        /// is false while loading runs and true after it ends. The key stops a second load, and the
        /// region and link queries poll the value.
        /// </summary>
        private readonly Dictionary<int, bool> _formDetailLoadFinder = new Dictionary<int, bool>();
        /// <summary>
        /// The key is the group id, a "|" separator and the form code. Group 12 with code
        /// "A1" gives "12|A1". Adding a duplicate key throws while the tree is built.
        /// </summary>
        private readonly Dictionary<string, FormDefine> _formCodeFinder = new Dictionary<string, FormDefine>();
        private readonly Dictionary<string, DataLinkDefine> _linkPosFinder = new Dictionary<string, DataLinkDefine>();
        /// <summary>
        /// Holds the loaded parameter package for each form whose detail has been loaded, keyed by
        /// form id. The guard in InitFormDetail keeps the Add below from seeing the same id twice.
        /// </summary>
        private readonly Dictionary<int, FormParaPackage> _formPackageFinder = new Dictionary<int, FormParaPackage>();
        /// <summary>
        /// Answers every query when CacheOn is false, supplies the raw data for all the caches, and
        /// receives every forwarded call.
        /// </summary>
        private IRunTimeViewController _formCtrl;
        /// <summary>
        /// Set only after both the group load and the form load finish, and cleared by ClearCache.
        /// CheckTreeInit keeps rebuilding until it is set.
        /// </summary>
        private bool _treeLoaded;
        private bool _taskLoaded;
        /// <summary>
        /// Used only to load the permission sets; tree and detail loading each create their own
        /// helper.
        /// </summary>
        private FormParaHelper _formParaHelper = new FormParaHelper();
        #endregion

        #region Properties
        /// <summary>
        /// Created and registered with CacheCenter as "FormPara" on first access. The tree holds
        /// groups under their parent groups, forms under their group, regions under their form and
        /// links under their region, keyed by "G", "F", "R" or "L" plus the id.
        /// </summary>
        private CacheTree FormCache
        {
            get
            {
                if (_formCache == null)
                {
                    _formCache = new CacheTree { CacheName = "FormPara" };
                    CacheCenter.RegCache(_formCache);
                }
                return _formCache;
            }
        }
        /// <summary>
        /// Created lazily and registered like FormCache, as "TaskPara", holding the flat task list.
        /// </summary>
        private CacheList TaskCache
        {
            get
            {
                if (_taskCache == null)
                {
                    _taskCache = new CacheList { CacheName = "TaskPara" };
                    CacheCenter.RegCache(_taskCache);
                }
                return _taskCache;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// When false, each cached query calls the wrapped controller instead, and only the
        /// permission filter is applied to its result.
        /// </summary>
        public bool CacheOn { get; set; }

        public TimeSpan SlidingExpiration { get; set; }

        /// <summary>
        /// Empties the tree and every lookup dictionary, resets both loaded flags and rebuilds the
        /// tree at once. For tasks only the flag is reset, so the task list is loaded again on the
        /// next task query.
        /// </summary>
        public void ClearCache()
        {
            FormCache.ClearCache();
            _formDetailLoadFinder.Clear();
            _formCodeFinder.Clear();
            _linkPosFinder.Clear();
            _taskCodeFinder.Clear();
            _formPackageFinder.Clear();
            _treeLoaded = false;
            _taskLoaded = false;
            InitTree();
        }

        /// <summary>
        /// Tree keys are a one-letter prefix plus the id, so group 3 and form 3 get the distinct
        /// keys "G3" and "F3" in the same tree. The permission filters use the same "G" and "F"
        /// prefixes.
        /// </summary>
        private string GetFormGroupKey(int id)
        {
            return "G" + id;
        }

        private string GetFormKey(int id)
        {
            return "F" + id;
        }
        private string GetRegionKey(int id)
        {
            return "R" + id;
        }
        private string GetDataLinkKey(int id)
        {
            return "L" + id;
        }
        /// <summary>
        /// Position key: posX 4 and poxY 9 give "P4-9".
        /// </summary>
        private string GetDataLinkKey(int posX, int poxY)
        {
            return "P" + posX + "-" + poxY;
        }

        /// <summary>
        /// The id-as-text key is the one QueryTaskDefine searches with. The title is stored as the
        /// value and the whole definition as the tag.
        /// </summary>
        private CacheItemBase Task2CacheItem(TaskDefine task)
        {
            var item = new CacheItemBase { Key = task.ID + "", Value = task.Title, Tag = task };
            return item;
        }

        /// <summary>
        /// The parent key comes from ParentID. If no loaded group has that id, BuildFormGroupTree
        /// makes the node a root, so a group with ParentID 0 becomes a root unless a group with id
        /// 0 exists.
        /// </summary>
        private CacheTreeItemBase FormGroup2CacheItem(FormGroup formGroup)
        {
            var cacheItem = new CacheTreeItemBase(FormCache)
            {
                Key = GetFormGroupKey(formGroup.ID),
                Value = formGroup.Title,
                Tag = formGroup,
                ParentKey = GetFormGroupKey(formGroup.ParentID)
            };
            return cacheItem;
        }

        /// <summary>
        /// The group id is passed in separately because it comes from the key of the loaded form
        /// dictionary, not from the form itself.
        /// </summary>
        private CacheTreeItemBase Form2CacheItem(FormDefine formDefine, int groupId)
        {
            var cacheItem = new CacheTreeItemBase(FormCache)
            {
                Key = GetFormKey(formDefine.ID),
                Value = formDefine.Title,
                Tag = formDefine,
                ParentKey = GetFormGroupKey(groupId)
            };
            return cacheItem;
        }

        private CacheTreeItemBase DataRegion2CacheItem(DataRegionDefine dataRegion)
        {
            // A region hangs under the node keyed "F" plus its FormID, which must already be in
            // the tree.
            var cacheItem = new CacheTreeItemBase(FormCache)
            {
                Key = GetRegionKey(dataRegion.ID),
                Value = dataRegion.Title,
                Tag = dataRegion,
                ParentKey = GetFormKey(dataRegion.FormID)
            };
            return cacheItem;
        }

        private CacheTreeItemBase DataLink2CacheItem(DataLinkDefine dataLink)
        {
            // A link hangs under the node keyed "R" plus its DataRegionID.
            var cacheItem = new CacheTreeItemBase(FormCache)
            {
                Key = GetDataLinkKey(dataLink.ID),
                Value = dataLink.Title,
                Tag = dataLink,
                ParentKey = GetRegionKey(dataLink.DataRegionID)
            };
            return cacheItem;
        }

        /// <summary>
        /// Returns at once when the tree is loaded. Otherwise each pass rebuilds the tree and then
        /// sleeps 500 ms; because the build runs on this thread, the flag is normally set after one
        /// pass. The count is checked after the sleep, so at most 52 passes (about 26 s) run before
        /// CacheLoadException is thrown.
        /// </summary>
        private void CheckTreeInit()
        {
            var count = 0;
            while (!_treeLoaded)
            {
                InitTree();
                Thread.Sleep(500);
                if (count++ > 50)
                {
                    throw new CacheLoadException();
                }
            }
        }

        /// <summary>
        /// Works like CheckTreeInit but for tasks. The first task query loads the list and then
        /// waits one 500 ms sleep before it returns.
        /// </summary>
        private void CheckTaskInit()
        {
            var count = 0;
            while (!_taskLoaded)
            {
                InitAllTask();
                Thread.Sleep(500);
                if (count++ > 50)
                {
                    throw new CacheLoadException();
                }
            }
        }

        private void InitAllTask()
        {
            LoadTaskByThread();
        }

        /// <summary>
        /// Runs on the calling thread: it reads every task from the wrapped controller, adds one
        /// item for each, then sets the flag. If the read throws, the flag stays false.
        /// </summary>
        private void LoadTaskByThread()
        {
            var taskList = _formCtrl.GetAllTaskDefines();
            foreach (TaskDefine task in taskList)
            {
                TaskCache.AddItem(Task2CacheItem(task));
            }
            _taskLoaded = true;
        }

        private void InitTree()
        {
            // Runs synchronously; the tree is complete when this returns.
            LoadTreeByThread();
        }

        /// <summary>
        /// 依据当前的权限状态获取允许的权限集
        /// </summary>
        private Dictionary<string, string> AllAuthItems
        {
            get
            {
                if (AuthorityOptions == AuthOption.None)
                {
                    return null;
                }
                if (AuthorityOptions == AuthOption.OnlyRead)
                {
                    return _formParaHelper.LoadReadAuthItems();
                }
                return _formParaHelper.LoadWriteAuthItems();
            }
        }

        /// <summary>
        /// Filters forms grouped by group id in two steps. A group stays only if "G"+id is in the
        /// set, and within it only forms whose "F"+id is present; a group left with no forms is
        /// dropped. Example: {12: forms 5, 6} with set {"G12", "F6"} gives {12: [6]}, and with
        /// {"G12"} alone group 12 disappears. A null or empty set returns the input unchanged.
        /// </summary>
        private Dictionary<int, IList<FormDefine>> FilterFormDefines(Dictionary<int, IList<FormDefine>> oldFormDefines, Dictionary<string, string> allAuthItems)
        {
            if (oldFormDefines == null)
            {
                return null;
            }
            //没有权限控制的情况下，则不进行过滤
            if (allAuthItems == null || allAuthItems.Count == 0)
            {
                return oldFormDefines;
            }
            var newFormDefines = new Dictionary<int, IList<FormDefine>>(oldFormDefines.Count);
            var sbKey = new StringBuilder(10);
            foreach (var item in oldFormDefines)
            {
                // Clearing the length reuses one builder for every key instead of building a new
                // string each time.
                sbKey.Length = 0;
                sbKey.Append("G").Append(item.Key);
                if (allAuthItems.ContainsKey(sbKey.ToString()))
                {
                    var newFormDefinesInGroup = new List<FormDefine>(item.Value.Count);
                    foreach (FormDefine formDefine in item.Value)
                    {
                        sbKey.Length = 0;
                        sbKey.Append("F").Append(formDefine.ID);
                        if (allAuthItems.ContainsKey(sbKey.ToString()))
                        {
                            newFormDefinesInGroup.Add(formDefine);
                        }
                    }
                    if (newFormDefinesInGroup.Count != 0)
                    {
                        newFormDefines.Add(item.Key, newFormDefinesInGroup);
                    }
                }
            }
            return newFormDefines;
        }

        /// <summary>
        /// Tasks are matched by their id text with no prefix, so task 7 needs the key "7". Null or
        /// empty input, or AllAuthItems being null, returns the input as it is. Each read of
        /// AllAuthItems reloads the set, once in the check and once per task. Here a non-null empty
        /// set removes every task, while the dictionary overload above treats an empty set as no
        /// filtering.
        /// </summary>
        private IList<TaskDefine> FilterTaskDefines(IList<TaskDefine> oldTaskDefins)
        {
            if (oldTaskDefins == null || oldTaskDefins.Count == 0 || AllAuthItems == null)
            {
                return oldTaskDefins;
            }
            var newTaskList = new List<TaskDefine>(oldTaskDefins.Count);
            foreach (TaskDefine task in oldTaskDefins)
            {
                if (AllAuthItems.ContainsKey(task.ID.ToString()))
                {
                    newTaskList.Add(task);
                }
            }
            return newTaskList;
        }

        /// <summary>
        /// Returns null for a task missing from the set, and callers hand that back as if nothing
        /// were found.
        /// </summary>
        private TaskDefine FilterTaskDefine(TaskDefine taskDefine)
        {
            if (taskDefine == null || AllAuthItems == null)
            {
                return taskDefine;
            }
            if (AllAuthItems.ContainsKey(taskDefine.ID.ToString()))
            {
                return taskDefine;
            }
            return null;
        }

        /// <summary>
        /// A group stays only when "G"+id is in the set. For example, group 12 needs "G12".
        /// </summary>
        private IList<FormGroup> FilterFormGroups(IList<FormGroup> oldFormGroups )
        {
            if (oldFormGroups == null || oldFormGroups.Count == 0 || AllAuthItems == null)
            {
                return oldFormGroups;
            }
            var newFormGroups = new List<FormGroup>(oldFormGroups.Count);
            var sbKey = new StringBuilder(10);
            foreach (FormGroup formGroup in oldFormGroups)
            {
                sbKey.Length = 0;
                sbKey.Append("G").Append(formGroup.ID);
                if (AllAuthItems.ContainsKey(sbKey.ToString()))
                {
                    newFormGroups.Add(formGroup);
                }
            }
            return newFormGroups;
        }

        /// <summary>
        /// Returns null both for a null input and for a group missing from the set. The tree walks
        /// rely on this to skip nodes that are not groups, because a form's tag cast to FormGroup
        /// is null.
        /// </summary>
        private FormGroup FilterFormGroup(FormGroup oldFormGroup)
        {
            if (oldFormGroup == null || AllAuthItems == null)
            {
                return oldFormGroup;
            }
            var key = "G" + oldFormGroup.ID;
            if (AllAuthItems.ContainsKey(key))
            {
                return oldFormGroup;
            }
            return null;
        }

        /// <summary>
        /// A form stays only when "F"+id is in the set. For example, form 305 needs "F305".
        /// </summary>
        private IList<FormDefine> FilterFormDefines(IList<FormDefine> oldFormDefines)
        {
            if (oldFormDefines == null || oldFormDefines.Count == 0 || AllAuthItems == null)
            {
                return oldFormDefines;
            }
            var newFormDefines = new List<FormDefine>(oldFormDefines.Count);
            var sbKey = new StringBuilder(10);
            foreach (FormDefine item in oldFormDefines)
            {
                sbKey.Length = 0;
                sbKey.Append("F").Append(item.ID);
                if (AllAuthItems.ContainsKey(sbKey.ToString()))
                {
                    newFormDefines.Add(item);
                }
            }
            return newFormDefines;
        }

        /// <summary>
        /// Returns null for a null input or a form missing from the set. DoGetAllForm uses this to
        /// skip nodes that are not forms.
        /// </summary>
        private FormDefine FilterFormDefine(FormDefine oldFormDefine)
        {
            if (oldFormDefine == null || AllAuthItems == null)
            {
                return oldFormDefine;
            }
            var key = "F" + oldFormDefine.ID;
            if (AllAuthItems.ContainsKey(key))
            {
                return oldFormDefine;
            }
            return null;
        }

        /// <summary>
        /// Groups must be built first, because BuildFormTree finds each form's parent group node in
        /// the cache. The group list is requested with 0 as its argument.
        /// </summary>
        private void LoadTreeByThread()
        {
            var allFormGroups = _formCtrl.GetAllFormGroupsInTask(0);
            BuildFormGroupTree(allFormGroups);
            var fh = new FormParaHelper();
            var allForms = fh.LoadAllForms();
            BuildFormTree(allForms);
            _treeLoaded = true;
        }

        /// <summary>
        /// Works in two passes: first it creates and indexes every node by key, then it attaches
        /// each node to its parent if that parent was loaded, or adds it as a root. The two passes
        /// let a child come before its parent in the input. Example: group 1 (parent 0) and group 2
        /// (parent 1): "G2" attaches under "G1", and "G1" becomes a root because "G0" is not
        /// indexed. Duplicate group ids make the index Add throw.
        /// </summary>
        private void BuildFormGroupTree(ICollection<FormGroup> allFormGroup)
        {
            var cacheItemDict = new Dictionary<string, CacheTreeItemBase>(allFormGroup.Count);
            var cacheItemList = new List<CacheTreeItemBase>();
            foreach (var fg in allFormGroup)
            {
                //生成缓存用的树节点
                var ci = FormGroup2CacheItem(fg);
                cacheItemList.Add(ci);
                cacheItemDict.Add(GetFormGroupKey(fg.ID), ci);
            }

            foreach (var ci in cacheItemList)
            {
                CacheTreeItemBase parent;
                if (cacheItemDict.TryGetValue(ci.ParentKey, out parent))
                {
                    parent.AddChildItem(ci);
                }
                else
                {
                    FormCache.AddRootItem(ci);
                }
            }
        }

        /// <summary>
        /// Creates one node per form under the group key taken from the dictionary, and registers
        /// each form in _formCodeFinder. Each distinct parent group node is looked up in the cache
        /// once and reused for that group's later forms. Nodes are attached only after all of them
        /// exist.
        /// </summary>
        private void BuildFormTree(Dictionary<int, IList<FormDefine>> allForms)
        {
            var cacheItemDict = new Dictionary<string, CacheTreeItemBase>(allForms.Count);
            var cacheItemList = new List<CacheTreeItemBase>();
            foreach (var fgroup in allForms)
            {
                foreach (var form in fgroup.Value )
                {
                    //生成缓存用的树节点
                    var ci = Form2CacheItem(form, fgroup.Key);
                    cacheItemList.Add(ci);
                    if (!cacheItemDict.ContainsKey(ci.ParentKey))
                    {
                        var cii = FormCache.FindSingChildByKey(ci.ParentKey);
                        cacheItemDict.Add(ci.ParentKey, cii);
                    }
                   _formCodeFinder.Add(fgroup.Key + "|" + form.Code, form);
                }
            }

            foreach (var ci in cacheItemList)
            {
                CacheTreeItemBase parent;
                if (cacheItemDict.TryGetValue(ci.ParentKey, out parent))
                {
                    parent.AddChildItem(ci);
                }
                else
                {
                    throw new CacheLoadException();
                }
            }
        }

       

        /// <summary>
        /// The form is marked before loading, so repeated requests for the same id return at once.
        /// If the load throws, the value stays false and no later call loads it again, because the
        /// key already exists; the polling queries then end in CacheLoadException.
        /// </summary>
        private void InitFormDetail(int formId)
        {
            if (_formDetailLoadFinder.ContainsKey(formId))
            {
                return;
            }
            _formDetailLoadFinder.Add(formId, false);
            LoadFormDetailByThread(formId);
        }

        /// <summary>
        /// Takes the id as object and unboxes it, so it must receive a boxed int. Loads the package
        /// and stores it, adds one region node under the form node for each region and one link
        /// node under its region for each link, and only then marks the form as loaded. The form
        /// node must already be in the tree.
        /// </summary>
        private void LoadFormDetailByThread(object args)
        {
            var formId = (int)args;
            var fh = new FormParaHelper();
            var fd = fh.LoadPara(formId);
            _formPackageFinder.Add(formId, fd);
            var allRegionFormId = formId;

            var formItem = FormCache.FindSingChildByKey(GetFormKey(allRegionFormId));

            // Maps each region id to its new node for the link pass below.
            var linkDict = new Dictionary<int, CacheTreeItemBase>();
            foreach (var region in fd.Regions.Values)
            {
                var ci = DataRegion2CacheItem(region);
                formItem.AddChildItem(ci);
                linkDict.Add(region.ID, ci);
            }

            // Keeps the last region id and its node, so a region is looked up only when the region
            // id changes between links. Example: links in regions 5, 5 and 7 cause lookups for 5
            // and 7 only.
            var dataLinkId = 0;
            CacheTreeItemBase regionItem = null;
            foreach (var link in fd.DataLinks.Values)
            {
                if (dataLinkId != link.DataRegionID)
                {
                    dataLinkId = link.DataRegionID;
                    linkDict.TryGetValue(dataLinkId, out regionItem);
                }
                regionItem.AddChildItem(DataLink2CacheItem(link));
            }
            _formDetailLoadFinder[formId] = true;
        }
        #endregion

        #region IRunTimeViewController 成员

        /// <summary>
        /// The cached path finds the task by its id text; the filter turns a task without
        /// permission into null.
        /// </summary>
        public TaskDefine QueryTaskDefine(int taskId)
        {
            if (!CacheOn)
            {
                return FilterTaskDefine(_formCtrl.QueryTaskDefine(taskId));
            }
            CheckTaskInit();
            return FilterTaskDefine(TaskCache.FindCacheItemBy(taskId.ToString()).Tag as TaskDefine);
        }

        /// <summary>
        /// Collects the tag of every cached task and then applies the task filter to the whole
        /// list.
        /// </summary>
        public IList<TaskDefine> GetAllTaskDefines()
        {
            if (!CacheOn)
            {
                return FilterTaskDefines(_formCtrl.GetAllTaskDefines());
            }
            CheckTaskInit();
            var taskDefineList = new List<TaskDefine>();
            foreach (var task in TaskCache.GetCacheList())
            {
                taskDefineList.Add(task.Tag as TaskDefine);
            }
            return FilterTaskDefines(taskDefineList);
        }

        /// <summary>
        /// Returns the first cached task whose TaskSign equals the code, after the filter, or null
        /// if none matches. Each scanned task needs a non-null TaskSign, because Equals is called
        /// on it.
        /// </summary>
        public TaskDefine QueryTaskDefineByCode(string code)
        {
            if (!CacheOn)
            {
                return FilterTaskDefine(_formCtrl.QueryTaskDefineByCode(code));
            }
            CheckTaskInit();
            foreach (var task in TaskCache.GetCacheList())
            {
                var taskDefine = task.Tag as TaskDefine;
                if (taskDefine.TaskSign.Equals(code))
                {
                   return FilterTaskDefine(taskDefine);
                }
            }
            return null;
        }

        /// <summary>
        /// A non-empty filefix matches a task with an equal fix, while a null or empty filefix
        /// matches the first task whose fix is also null or empty. Example: with tasks whose fixes
        /// are "" and "AB", a null argument returns the first task and "AB" returns the second.
        /// </summary>
        public TaskDefine QueryTaskDefineByFilefix(string filefix)
        {
            if (!CacheOn)
            {
                return FilterTaskDefine(_formCtrl.QueryTaskDefineByFilefix(filefix));
            }
            CheckTaskInit();
            foreach (var task in TaskCache.GetCacheList())
            {
                var taskDefine = task.Tag as TaskDefine;
                if (!string.IsNullOrEmpty(filefix) && !string.IsNullOrEmpty(taskDefine.TaskFileFix) && filefix.Equals(taskDefine.TaskFileFix))
                {
                    return FilterTaskDefine(taskDefine);
                }
                if (string.IsNullOrEmpty(filefix) && string.IsNullOrEmpty(taskDefine.TaskFileFix))
                {
                    return FilterTaskDefine(taskDefine);
                }
            }
            return null;
        }

        /// <summary>
        /// Besides reading the form from the tree, this loads the form's regions and links so later
        /// region and link queries are served from the tree. The load comes before the filter, so
        /// it also runs for a form the filter then hides.
        /// </summary>
        public FormDefine QueryFormById(int formId)
        {
            if (!CacheOn)
            {
                return FilterFormDefine(_formCtrl.QueryFormById(formId));
            }
            CheckTreeInit();
            var cacheItem = FormCache.FindSingChildByKey(GetFormKey(formId));
            var formDefine = cacheItem.Tag as FormDefine;
            InitFormDetail(formDefine.ID);
            return FilterFormDefine(formDefine);
        }

        public FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode)
        {
            if (!CacheOn)
            {
                return FilterFormDefine(_formCtrl.QueryFormByCodeInTask(taskId, formDefineCode));
            }
            CheckTreeInit();
            FormDefine result;
            // The lookup key is the number passed in, a "|" separator and the code. It matches
            // _formCodeFinder entries built from group id + "|" + code.
            if (_formCodeFinder.TryGetValue(taskId + "|" + formDefineCode, out result))
            {
                // A hit also loads the form's detail before the filter, as in QueryFormById.
                InitFormDetail(result.ID);
                return FilterFormDefine(result);
            }
            return null;
        }

        /// <summary>
        /// Scans every indexed form, so a code listed under several groups gives several entries.
        /// No detail is loaded here.
        /// </summary>
        public IList<FormDefine> QueryFormsByCode(string formDefineCode)
        {
            if (!CacheOn)
            {
                return FilterFormDefines(_formCtrl.QueryFormsByCode(formDefineCode));
            }
            CheckTreeInit();
            var result = new List<FormDefine>();
            foreach (var form in _formCodeFinder.Values)
            {
                if (form.Code.Equals(formDefineCode))
                {
                    result.Add(form);
                }
            }
            return FilterFormDefines(result);
        }

        /// <summary>
        /// Matches on the form's own TaskId field, not on the group it is listed under.
        /// </summary>
        public IList<FormDefine> QueryAllFormDefinesByTask(int taskId)
        {
            if (!CacheOn)
            {
                return FilterFormDefines(_formCtrl.QueryAllFormDefinesByTask(taskId));
            }
            CheckTreeInit();
            var result = new List<FormDefine>();
            foreach (var form in _formCodeFinder.Values)
            {
                if (form.TaskId == taskId)
                {
                    result.Add(form);
                }
            }
            return FilterFormDefines(result);
        }

        /// <summary>
        /// Gives one entry for each group-and-code pair that was indexed while the tree was built.
        /// </summary>
        public IList<FormDefine> QueryAllFormDefines()
        {
            if (!CacheOn)
            {
                return FilterFormDefines(_formCtrl.QueryAllFormDefines());
            }
            CheckTreeInit();
            var result = new List<FormDefine>();
            foreach(var form in _formCodeFinder.Values)
            {
                result.Add(form);
            }
            return FilterFormDefines(result);
        }

        /// <summary>
        /// 递归获取树型结构的所有节点，如果task id有效的时候，则过滤
        /// </summary>
        /// <param name="parentItem"></param>
        /// <param name="taskId"></param>
        /// <param name="refGroup"></param>
        private void DoGetAllFormGroup(CacheTreeItemBase parentItem, int taskId, ref List<FormGroup> refGroup)
        {
            // Walks the tree depth first and adds each group before its descendants. A group that
            // fails the permission filter or the task check is skipped along with its whole
            // subtree. A taskId of zero or less turns the task check off. Form nodes give null
            // from the filter and are skipped.
            if (parentItem == null)
            {
                foreach (var item in FormCache.GetRootItems())
                {
                    FormGroup fg = FilterFormGroup(item.Tag as FormGroup);
                    if (fg != null)
                    {
                        if (taskId <= 0 || fg.TaskId == taskId)
                        {
                            refGroup.Add(fg);
                            DoGetAllFormGroup(item, taskId, ref refGroup);
                        }
                    }

                }
            }
            else
            {
                foreach (var item in parentItem.GetChildItems())
                {
                    FormGroup fg = FilterFormGroup(item.Tag as FormGroup);
                    if (fg != null)
                    {
                        if (taskId <= 0 || fg.TaskId == taskId)
                        {
                            refGroup.Add(fg);
                            DoGetAllFormGroup(item, taskId, ref refGroup);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The walk has already applied both filters, so the groups with ParentID 0 are returned
        /// without a second filter.
        /// </summary>
        public IList<FormGroup> QueryRootGroupsByTask(int taskId)
        {
            if (!CacheOn)
            {
                return FilterFormGroups(_formCtrl.QueryRootGroupsByTask(taskId));
            }
            CheckTreeInit();
            var allFormGroups = new List<FormGroup>();
            var results = new List<FormGroup>();
            DoGetAllFormGroup(null, taskId, ref allFormGroups);
            foreach (FormGroup fg in allFormGroups)
            {
                if (fg.ParentID == 0)
                {
                    results.Add(fg);
                }                
            }
            return results;
        }

        /// <summary>
        /// Root nodes are the groups whose parent was not among the loaded groups; their tags are
        /// then filtered.
        /// </summary>
        public IList<FormGroup> QueryRootGroups()
        {
            if (!CacheOn)
            {
                return FilterFormGroups(_formCtrl.QueryRootGroups());
            }
            CheckTreeInit();
            var results = new List<FormGroup>();
            foreach (var item in FormCache.GetRootItems())
            {
                results.Add(item.Tag as FormGroup);
            }
            return FilterFormGroups(results);
        }

        /// <summary>
        /// Lists direct children only; form children are left out by the type test. The group node
        /// is used without a null check, so the id must exist in the tree.
        /// </summary>
        public IList<FormGroup> GetChildFormGroups(int formGroupId)
        {
            if (!CacheOn)
            {
                return FilterFormGroups(_formCtrl.GetChildFormGroups(formGroupId));
            }
            CheckTreeInit();
            var cacheItem = FormCache.FindSingChildByKey(GetFormGroupKey(formGroupId));
            var result = new List<FormGroup>();
            foreach (var item in cacheItem.GetChildItems())
            {
                if (item.Tag is FormGroup)
                {
                    result.Add(item.Tag as FormGroup);
                }
            }
            return FilterFormGroups(result);
        }

        /// <summary>
        /// Lists forms attached directly to the group node; subgroups are left out by the type
        /// test.
        /// </summary>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId)
        {
            if (!CacheOn)
            {
                return FilterFormDefines(_formCtrl.GetAllFormsInGroup(formGroupId));
            }
            CheckTreeInit();
            var cacheItem = FormCache.FindSingChildByKey(GetFormGroupKey(formGroupId));
            var result = new List<FormDefine>();
            foreach (var item in cacheItem.GetChildItems())
            {
                if (item.Tag is FormDefine)
                {
                    result.Add(item.Tag as FormDefine);
                }
            }
            return FilterFormDefines(result);
        }
        /// <summary>
        /// Adds and descends only through children whose tag is a form that passes the filter. Any
        /// other child, such as a subgroup or a region, is neither added nor descended into.
        /// </summary>
        private void DoGetAllForm(CacheTreeItemBase parentItem, ref List<FormDefine> refForms)
        {
            if (parentItem != null)
            {
                foreach (var item in parentItem.GetChildItems())
                {
                    FormDefine fd = FilterFormDefine(item.Tag as FormDefine);
                    if (fd != null)
                    {
                        refForms.Add(fd);
                        DoGetAllForm(item, ref refForms);
                    }
                }
                  
            }
        }

        /// <summary>
        /// Non-recursive requests go through the one-argument overload, which handles CacheOn
        /// itself; its filtered result is filtered once more here.
        /// </summary>
        public IList<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion)
        {
            //如果不采用递归的形式，那么通过该环境实现
            if (!isRecursion)
            {
                return FilterFormDefines(GetAllFormsInGroup(formGroupId));
            }

            if (!CacheOn)
            {
                return FilterFormDefines(_formCtrl.GetAllFormsInGroup(formGroupId, isRecursion));
            }
            CheckTreeInit();
            var cacheItem = FormCache.FindSingChildByKey(GetFormGroupKey(formGroupId));
            var groupFormList = new List<FormDefine>();
            DoGetAllForm(cacheItem, ref groupFormList);
            return groupFormList;
        }

        public int GetFormsCountInGroup(int formGroupId, bool isRecursion)
        {
            // A null list counts as zero forms.
            var formList = FilterFormDefines(GetAllFormsInGroup(formGroupId, isRecursion));
            if (formList == null)
            {
                return 0;
            }
            return formList.Count;
        }

        /// <summary>
        /// Id 0 starts the walk from the roots and lists every permitted group; any other id lists
        /// that group's descendants but not the group itself. Passing 0 as the task turns the task
        /// check off.
        /// </summary>
        public IList<FormGroup> GetAllGroupsInGroup(int formGroupId)
        {
            if (!CacheOn)
            {
                return FilterFormGroups(_formCtrl.GetAllGroupsInGroup(formGroupId));
            }
            CheckTreeInit();
            var cacheItem = FormCache.FindSingChildByKey(GetFormGroupKey(formGroupId));
            var result = new List<FormGroup>();
            DoGetAllFormGroup(formGroupId == 0 ? null : cacheItem, 0, ref result);
            return result;
        }

        public IList<FormGroup> GetAllFormGroupsInTask(int taskId)
        {
            if (!CacheOn)
            {
                return FilterFormGroups(_formCtrl.GetAllFormGroupsInTask(taskId));
            }
            CheckTreeInit();
            var result = new List<FormGroup>();
            // Walks the whole tree from the roots with the task check on.
            DoGetAllFormGroup(null, taskId, ref result);
            return result;
        }

        /// <summary>
        /// A hit returns the cached region without a permission filter. A miss asks the wrapped
        /// controller and then loads that region's form detail if it has not started, so later
        /// queries find the region in the tree. The object returned on a miss is the controller's,
        /// not the one later cached.
        /// </summary>
        public DataRegionDefine QueryDataRegionDefine(int dataRegionId)
        {
            if (!CacheOn)
            {
                return _formCtrl.QueryDataRegionDefine(dataRegionId);
            }
            CheckTreeInit();
            var cacheItem = FormCache.FindSingChildByKey(GetRegionKey(dataRegionId));
            if (cacheItem != null)
            {
                return cacheItem.Tag as DataRegionDefine;
            }
            var region = _formCtrl.QueryDataRegionDefine(dataRegionId);
            if (!_formDetailLoadFinder.ContainsKey(region.FormID))
            {
                InitFormDetail(region.FormID);
            }
            return region;
        }

        /// <summary>
        /// If this call starts the detail load, loaded still holds false from the failed
        /// TryGetValue, so the loop sleeps once for 500 ms before reading the now true value. If
        /// the detail was already loaded, it returns without waiting. The limit allows 22 sleeps,
        /// about 11 s, before CacheLoadException.
        /// </summary>
        public IList<DataRegionDefine> GetAllRegionsInForm(int formId)
        {
            if (!CacheOn)
            {
                return _formCtrl.GetAllRegionsInForm(formId);
            }
            CheckTreeInit();
            bool loaded;
            if (!_formDetailLoadFinder.TryGetValue(formId, out loaded))
            {
                InitFormDetail(formId);
            }
            var i = 0;
            while (!loaded)
            {
                Thread.Sleep(500);
                if (i++ > 20)
                {
                    throw new CacheLoadException();
                }
                loaded = _formDetailLoadFinder[formId];
            }
            // The children of a form node are only the region nodes added by the detail load.
            var cacheItem = FormCache.FindSingChildByKey(GetFormKey(formId));
            var cacheResult = new List<DataRegionDefine>();
            foreach (var item in cacheItem.GetChildItems())
            {
                cacheResult.Add(item.Tag as DataRegionDefine);
            }
            return cacheResult;
        }

        /// <summary>
        /// The link itself always comes from the wrapped controller. The region query runs so that
        /// the form's detail gets loaded into the tree.
        /// </summary>
        public DataLinkDefine QueryDataLinkDefine(int dataLinkId)
        {
            if (!CacheOn)
            {
                return _formCtrl.QueryDataLinkDefine(dataLinkId);
            }
            CheckTreeInit();
            var link = _formCtrl.QueryDataLinkDefine(dataLinkId);
            QueryDataRegionDefine(link.DataRegionID);
            return link;
        }

        /// <summary>
        /// Walks two levels, from the form to its regions and from each region to its links, so the
        /// links come out grouped by region.
        /// </summary>
        public IList<DataLinkDefine> GetAllLinksInForm(int formId)
        {
            if (!CacheOn)
            {
                return _formCtrl.GetAllLinksInForm(formId);
            }
            CheckTreeInit();
            bool loaded;
            if (!_formDetailLoadFinder.TryGetValue(formId, out loaded))
            {
                InitFormDetail(formId);
            }
            var i = 0;
            while (!loaded)
            {
                Thread.Sleep(500);
                if (i++ > 20)
                {
                    throw new CacheLoadException();
                }
                loaded = _formDetailLoadFinder[formId];
            }
            var cacheItem = FormCache.FindSingChildByKey(GetFormKey(formId));
            var cacheResult = new List<DataLinkDefine>();
            foreach (var item in cacheItem.GetChildItems())
            {
                if (item != null)
                {
                    foreach (var childItem in item.GetChildItems())
                    {
                        cacheResult.Add(childItem.Tag as DataLinkDefine);
                    }
                }

            }
            return cacheResult;
        }

        /// <summary>
        /// loaded starts as false, so this always sleeps at least once for 500 ms.
        /// QueryDataRegionDefine makes sure the form's flag key exists, so the indexer finds it.
        /// </summary>
        public IList<DataLinkDefine> GetAllLinksInRegion(int dataRegionId)
        {
            if (!CacheOn)
            {
                return _formCtrl.GetAllLinksInRegion(dataRegionId);
            }
            CheckTreeInit();
            var region = QueryDataRegionDefine(dataRegionId);
            var loaded = false;
            var i = 0;
            while (!loaded)
            {
                Thread.Sleep(500);
                if (i++ > 20)
                {
                    throw new CacheLoadException();
                }
                loaded = _formDetailLoadFinder[region.FormID];
            }
            var cacheItem = FormCache.FindSingChildByKey(GetRegionKey(dataRegionId));
            var cacheResult = new List<DataLinkDefine>();
            foreach (var item in cacheItem.GetChildItems())
            {
                cacheResult.Add(item.Tag as DataLinkDefine);
            }
            return cacheResult;
        }

        #endregion
    
        #region 不经缓存的方法：直接交给参数控制器

        /// <summary>
        /// These methods call the wrapped controller on every call: nothing is cached, no
        /// permission filter is applied, and CacheOn has no effect.
        /// </summary>
        public List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines()
        {
            return _formCtrl.GetAllTaskPeriodDurDefines();
        }

        public List<TaskPeriodDurDefine> GetTaskPeriodDurDefinesByTaskId(int taskId)
        {
            return _formCtrl.GetTaskPeriodDurDefinesByTaskId(taskId);
        }

        public TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode)
        {
            return _formCtrl.GetTaskPeriodDurDefine(taskId, periodCode);
        }

        public bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return _formCtrl.AddTaskPeriodDurDefine(taskPeriodDurDefine);
        }

        public bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
            return _formCtrl.InsertTaskPeriodDurDefines(taskPeriodDurDefines);
        }

        public bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return _formCtrl.DelTaskPeriodDurDefine(taskPeriodDurDefine);
        }

        public bool DelTaskPeriodDurDefinesByTaskId(int taskId)
        {
            return _formCtrl.DelTaskPeriodDurDefinesByTaskId(taskId);
        }

        public bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return _formCtrl.UpdateTaskPeriodDurDefine(taskPeriodDurDefine);
        }

        public bool IsCurrentPeriodCanWrite(int taskId, string periodCode)
        {
            return _formCtrl.IsCurrentPeriodCanWrite(taskId, periodCode);
        }

        public string GetReportDataFromForm(int formId)
        {
            return _formCtrl.GetReportDataFromForm(formId);
        }

        public string GetExcelDataFromForm(int formId)
        {
            return _formCtrl.GetExcelDataFromForm(formId);
        }

        public string GetTextDataFromForm(int formId)
        {
            return _formCtrl.GetTextDataFromForm(formId);
        }

        public Dictionary<int, List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines, int taskId)
        {
            return _formCtrl.GetFormByField(fieldDefines, taskId);
        }

        public int SyncFormAnalyData(FormDefine formDefine)
        {
            return _formCtrl.SyncFormAnalyData(formDefine);
        }

        public int SyncFormStyle(FormDefine formDefine)
        {
            return _formCtrl.SyncFormStyle(formDefine);
        }

        public int SyncFormLabels(FormDefine designtimeFormDefine)
        {
            return _formCtrl.SyncFormLabels(designtimeFormDefine);
        }

        /// <summary>
        /// Fetches the group from the controller, not from the tree, and applies no permission
        /// filter, unlike the group lists above.
        /// </summary>
        public FormGroup QueryFormGroup(int formGroupId)
        {
            return _formCtrl.QueryFormGroup(formGroupId);
        }

        public IList<FormGroup> GetFormGroupsByFormId(int formId)
        {
            return _formCtrl.GetFormGroupsByFormId(formId);
        }

        public Dictionary<int, List<DataRegionDefine>> GetDataRegionByField(List<FieldDefine> fieldDefines, int taskId)
        {
            return _formCtrl.GetDataRegionByField(fieldDefines, taskId);
        }

        public IList<string> GetAllDimensionsInForm(int formId)
        {
            return _formCtrl.GetAllDimensionsInForm(formId);
        }

        /// <summary>
        /// Links filtered by edit mode come from the controller, not from the cached link nodes.
        /// </summary>
        public IList<DataLinkDefine> GetAllLinksInFormFilterBySelectorViewId(int formId, DataLinkEditMode dataLinkEditMode)
        {
            return _formCtrl.GetAllLinksInFormFilterBySelectorViewId(formId, dataLinkEditMode);
        }

        public IList<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId)
        {
            return _formCtrl.GetAllFieldsByLinksInRegion(dataRegionId);
        }

        public IList<TableDefine> GetAllTableDefineInRegion(int dataRegionId)
        {
            return _formCtrl.GetAllTableDefineInRegion(dataRegionId);
        }

        public Dictionary<int, FieldDefine> GetFieldsDictionaryByLinksInRegion(int dataRegionId)
        {
            return _formCtrl.GetFieldsDictionaryByLinksInRegion(dataRegionId);
        }

        /// <summary>
        /// A lookup by position goes to the controller each time; the tree holds link nodes only by
        /// id.
        /// </summary>
        public DataLinkDefine QueryDataLinkDefine(int formId, int posX, int posY)
        {
            return _formCtrl.QueryDataLinkDefine(formId, posX, posY);
        }

        public Dictionary<int, List<DataLinkDefine>> GetDataLinkByField(List<FieldDefine> fieldDefines, int taskId)
        {
            return _formCtrl.GetDataLinkByField(fieldDefines, taskId);
        }

        /// <summary>
        /// Hidden groups and forms depend on the entity key and data area given, so each call goes
        /// to the controller.
        /// </summary>
        public Dictionary<string, object> GetHiddenFormGroups(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            return _formCtrl.GetHiddenFormGroups(entityKey, dataAreaCode, taskId);
        }

        public Dictionary<string, object> GetHiddenGroups(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            return _formCtrl.GetHiddenGroups(entityKey, dataAreaCode, taskId);
        }

        public Dictionary<string, object> GetHiddenForms(NameValueSet entityKey, string dataAreaCode, int taskId)
        {
            return _formCtrl.GetHiddenForms(entityKey, dataAreaCode, taskId);
        }

        /// <summary>
        /// The operable form ids for the given operation are fetched from the controller on every
        /// call.
        /// </summary>
        public List<int> GetCanOperFormsByActiveCond(NameValueSet entityKeys, string dataAreaCode, int taskId, int operationId)
        {
            return _formCtrl.GetCanOperFormsByActiveCond(entityKeys, dataAreaCode, taskId, operationId);
        }

        #endregion
    }

}
