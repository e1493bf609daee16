/*
 * Manages field links between a current reporting task and its target tasks. Queries and saves go
 * straight to the field-link DAO. Links can also be built automatically by matching form titles
 * and running a field-mapping strategy chain, and parameter lists can be resolved into per-task
 * link dictionaries. The class also copies period-entity rows and mapped data from target tasks
 * into the current task. The constructor loads all tasks into two in-memory lookups, by ID and by
 * sign, that the ID-based helpers use, so tasks created later are not visible to those helpers.
 * AutoFetchData calls AddPeriodValueToTask first, then reads stored links and runs one
 * query-copy-commit cycle per target unit, period code and current table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.ExpressionExt;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using com.miletra.authority;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.Definitions.HistoryFieldLink;
using CaltaFen.ROL.Authority;
using com.miletra.authority.proxy;
using com.miletra.expression.common;
using com.miletra.period;
using System.Runtime.CompilerServices;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据连接关系控制器实现类
    /// </summary>
    public class FieldLinkController : IFieldLinkController
    {

        #region 成员属性

        /// <summary>
        /// 数据连接关系数据访问对象
        /// </summary>
        private IFieldLinkDAO fieldLinkDAO;
        /// <summary>
        /// 实体定义数据访问对象
        /// </summary>
        private IEntityViewDAO entityViewDAO;
        /// <summary>
        /// 数据链接映射历史关系访问对象
        /// </summary>
        private IHistoryDWMappingDAO historyDWDAO;
        /// <summary>
        /// 任务数据访问对象
        /// </summary>
        private ITaskDAO taskDAO;
        /// <summary>
        /// 指标的定义
        /// </summary>
        private IDataDefinitionsRuntimeController _dataDefRtCtrl;
        /// <summary>
        /// 报表运行时业务对象
        /// </summary>
        private IRunTimeViewController _rtvCtrl; 
        /// <summary>
        /// 数据连接控制器事件
        /// </summary>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public event FieldLinkOperateDelegate DataChange;

        /// <summary>
        /// 数据连接控制器事件处理器
        /// </summary>
        /// <param name="args">数据连接控制器事件参数</param>
        protected void OnDataChange(FieldDefineLinkOperateArgs args)
        {
            // Subscribers are invoked only when at least one handler is attached; with no handler
            // the event is null and invoking it would throw.
            if (DataChange != null)
            {
                DataChange(args);
            }
        }

        /// <summary>
        /// 数据连接关系定义缓存
        /// </summary>
        protected Dictionary<String, FieldLinkDefine> AllFieldDefineCache { get; private set; }
        /// <summary>
        /// 任务缓存
        /// </summary>
       private Dictionary<Int32, TaskDefine> _taskCache = new Dictionary<Int32, TaskDefine>();
        /// <summary>
        /// 任务缓存
        /// </summary>
       private Dictionary<string, TaskDefine> _taskCacheBySgin = new Dictionary<string, TaskDefine>();
      
        /// <summary>
        /// 缓存键格式字符串
        /// </summary>
        private String cacheKeyFormat = "{0}_{1}_{2}_{3}";

        #endregion

        #region 构造函数



        /// <summary>
        /// 数据连接关系管理类默认构造方法
        /// </summary>
        public FieldLinkController()
        {
            // The link cache is created before anything else so ClearCaches and the key-based
            // helpers never meet a null dictionary; it is keyed by the string built in
            // GetCacheKey.
            AllFieldDefineCache = new Dictionary<string, FieldLinkDefine>();
            
            FeildLinkByTaskCodeCache = new Dictionary<string, List<FieldLinkDefine>>();
           // 初始化访问类
            fieldLinkDAO = new FieldLinkDAO(ParamType.Default);
            // Every DAO here is built with ParamType.Default. The ParamType overload only replaces
            // fieldLinkDAO afterwards, so entity, history and task access always stay on the
            // default parameter type.
            entityViewDAO = new  EntityViewDefineLocalDAO(ParamType.Default);
            historyDWDAO = new HistoryDWMappingDAO(ParamType.Default);
            taskDAO = new TaskDAO(ParamType.Default);
            _dataDefRtCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            _rtvCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // Must run after taskDAO is assigned, because IniDataCache reads all tasks through it.
            // This one-time snapshot is what GetTaskCodesById and ConvertKeyFormFieldLinkDic later
            // look tasks up in.
            IniDataCache();
          
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parmType">参数类型</param>
        public FieldLinkController(ParamType parmType)
            : this()
        {
            // this() has already run at this point, so only the field-link DAO is swapped; the
            // task lookups were already filled through the default task DAO.
            fieldLinkDAO = new FieldLinkDAO(parmType);
        }
        /// <summary>
        /// 初始化任务控制器缓存
        /// </summary>
        private void IniDataCache()
        {
            List<TaskDefine> allTaskDefine = taskDAO.GetAllTasks();
            // Only the ID lookup is recreated; _taskCacheBySgin keeps the instance from its field
            // initialiser. Indexer assignment means a repeated ID or sign overwrites the earlier
            // task, so the last task listed wins.
            _taskCache = new Dictionary<int, TaskDefine>();
            allTaskDefine.ForEach(tsk => {
                _taskCache[tsk.ID] = tsk;
                _taskCacheBySgin[tsk.TaskSign] = tsk;
            });
        }
        #endregion

      
        #region  业务方法
        /// <summary>
        /// 获取表单中所有的连接字段
        ///  以某分页数量为单位，获取指定表单中的字段，表单Id为指定的Id，分页数量为指定的数量，分页索引为指定的索引，起始查询项索引为指定的起始索引
        /// </summary>
        /// <param name="formId">指定的表单Id</param>
        /// <param name="pageSize">指定的分页数量</param>
        /// <param name="curPageIndex">指定的分页索引</param>
        /// <param name="curRecordIndex">指定的起始查询项索引</param>
        /// <returns>表单中字段定义集合</returns>
        public List<FieldDefine> GetAllFieldsInForm(int formId, int pageSize, int curPageIndex, int curRecordIndex)
        {
            return fieldLinkDAO.GetAllFieldsInForm(formId, pageSize, curPageIndex, curRecordIndex);
        }
      
        /// <summary>
        /// 获取任务中的连接字段
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="curPageIndex">当前页</param>
        /// <param name="recordCount">记录总数</param>
        /// <param name="pageCount">总页数</param>
        public List<FieldDefine> GetFieldsByTask(int taskID, int pageSize, int curPageIndex, ref int recordCount, ref int pageCount)
        {
            // recordCount and pageCount are filled by the DAO through ref, so callers receive the
            // totals together with the requested page of fields.
            return fieldLinkDAO.GetFieldsByTask(taskID, pageSize, curPageIndex, ref recordCount, ref pageCount);
        }
        /// <summary>
        /// 获取字段列表
        /// </summary>
        /// <param name="taskIds">任务Id集合</param>
        /// <param name="pageSize">分页数量</param>
        /// <param name="curPageIndex">当前分页索引</param>
        /// <param name="recordCount">记录条数</param>
        /// <param name="pageCount">总页数</param>
        public Dictionary<int, List<FieldDefine>> GetFieldsByTaskList(List<int> taskIds, int pageSize, int curPageIndex, ref int recordCount, ref int pageCount)
        {
            // The same ref totals are filled here, while the returned fields are grouped under
            // each task ID in the DAO's result.
            return fieldLinkDAO.GetFieldsByTaskList(taskIds, pageSize, curPageIndex, ref recordCount, ref pageCount);
        }
        /// <summary>
        /// 获取任务中的连接字段（按照表单进行分组）
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="curPageIndex">当前页</param>
        /// <param name="curRecordIndex">记录总数</param>
        public Dictionary<int, List<FieldDefine>> GetFieldsByTaskGroupByFormID(int taskID, int pageSize, int curPageIndex, int curRecordIndex)
        {
            return fieldLinkDAO.GetFieldsByTaskGroupByFormID(taskID, pageSize, curPageIndex, curRecordIndex);
           
        }
        
        /// <summary>
        /// 查询指定任务中的字段
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="searchKey">关键字搜索</param>
        /// <returns>任务中所有表单的字段列表 KEY是表单ID，值是字段定义集合</returns>
        public System.Collections.Generic.IDictionary<int, System.Collections.Generic.IList<FieldDefine>> QueryFieldsInTask(int taskID, string searchKey)
        {
            return fieldLinkDAO.QueryFieldsInTask(taskID, searchKey);
        }

        /// <summary>
        /// 查询指定表单中的字段定义集合
        /// </summary>
        /// <param name="formID">表单ID</param>
        /// <param name="searchKey">关键字搜索</param>
        /// <returns>字段定义集合</returns>
        public System.Collections.Generic.IList<FieldDefine> QueryFieldsInForm(int formID, string searchKey)
        {
            return fieldLinkDAO.QueryFieldsInForm(formID, searchKey);
        }

        /// <summary>
        /// 保存字段映射
        /// </summary>
        /// <param name="fieldLinks">当前任务中的指标映射指标</param>
        public void SaveDataLinks(IDictionary<string, IDictionary<string, FieldLinkDefine>> fieldLinks)
        {
            // Each incoming link is sorted into one of four lists by two tests: whether ID is -1,
            // meaning it was never stored, and whether TarFieldCode is empty, meaning no target
            // field is chosen.
            List<FieldLinkDefine> trueUpdate = new List<FieldLinkDefine>();
            List<FieldLinkDefine> trueInserte = new List<FieldLinkDefine>();
            List<int> trueDelete = new List<int>();
            List<FieldLinkDefine> falseDelete = new List<FieldLinkDefine>();
            // Only the values of both dictionary levels are used; the outer target-task keys and
            // the inner keys play no part in deciding what happens to a link.
            foreach (IDictionary<string,FieldLinkDefine> fieldLink in fieldLinks.Values)
            {
                foreach (FieldLinkDefine item in fieldLink.Values)
                {
                    bool isEmpty = string.IsNullOrEmpty(item.TarFieldCode);
                    // Example: ID -1 with TarFieldCode "F1" is inserted; ID -1 with an empty code
                    // goes to falseDelete; ID 7 with an empty code is deleted by its TarID; ID 7
                    // with "F1" is updated. The four branches cover every combination, so each
                    // item lands in exactly one list.
                    if (item.ID == -1 && !isEmpty)
                    {
                        trueInserte.Add(item);
                    }
                    else if (item.ID == -1 && isEmpty == true)
                    {
                        falseDelete.Add(item);
                    }
                    else if (item.ID != -1 && isEmpty == true)
                    {
                        // The integer delete list holds TarID values, not ID, and is passed to the
                        // DeleteFieldLinks overload that takes a list of integers.
                        trueDelete.Add(item.TarID);
                    }
                    else if (item.ID != -1 && !isEmpty)
                    {
                        trueUpdate.Add(item);
                    }
                }
            }
            //执行修改逻辑
            if (trueDelete.Count > 0)
            {
                // Writes happen in a fixed order: delete by integer list, insert, update, then
                // delete by link objects. Each call is skipped when its list is empty, so an input
                // with nothing to change touches no storage.
                fieldLinkDAO.DeleteFieldLinks(trueDelete);
            }
            if (trueInserte.Count > 0)
            {
                fieldLinkDAO.InsertFieldLinks(trueInserte);
            }
            if (trueUpdate.Count > 0)
            {
                fieldLinkDAO.UpdateFieldLinks(trueUpdate);
            }
            // Unsaved links with an empty target go to the overload that takes FieldLinkDefine
            // items. After this, ClearCaches empties AllFieldDefineCache so nothing cached before
            // the save is served afterwards.
            if (falseDelete.Count > 0)
            {
                fieldLinkDAO.DeleteFieldLinks(falseDelete);
            }
            //刷新数据连接缓存 
            this.ClearCaches();
        }


      

      

        /// <summary>
        /// 清空领域模型缓存
        /// </summary>
        public void ClearCaches()
        {
            // Only AllFieldDefineCache is emptied; the two task lookups and
            // FeildLinkByTaskCodeCache keep their contents.
            this.AllFieldDefineCache.Clear();

        }

        /// <summary>
        /// 添加数据连接关系到缓存中
        /// </summary>
        /// <param name="fdLinks">数据连接关系集合</param>
        private void AddFieldLinkCache(List<FieldLinkDefine> fdLinks)
        {
            // 添加数据连接到缓存
            foreach (FieldLinkDefine fdl in fdLinks)
            {
                // A link whose key is already cached is skipped. When two links share table code,
                // field code and target task code, the first one stays, and Dictionary.Add never
                // meets a duplicate key.
                if (this.FieldLinkExists(fdl) == false)
                {
                    String key = this.GetCacheKey(fdl);
                    this.AllFieldDefineCache.Add(key, fdl);
                }
            }
        }
        /// <summary>
        /// 获取指定数据连接管理类的缓存键
        /// </summary>
        /// <param name="fdl">数据连接的对象</param>
        /// <returns>字符串</returns>
        private String GetCacheKey(FieldLinkDefine fdl)
        {
            // The fourth slot is always filled with an empty string, so every key ends with an
            // underscore. Example: table "T1", field "F2" and target task "K" give "T1_F2_K_". The
            // link ID is not part of the key.
            return String.Format(this.cacheKeyFormat, fdl.CurTableCode,
                fdl.CurFieldCode, fdl.TarTaskCode, "");
        }

        /// <summary>
        /// 数据连接是否存在[不是数据连接的ID是否存在]
        /// </summary>
        /// <param name="fieldLink">指定的数据连接</param>
        /// <returns>存在true，不存在false</returns>
        private bool FieldLinkExists(FieldLinkDefine fieldLink)
        {
            bool exist = false;
            string key = GetCacheKey(fieldLink);
            // Existence is decided by the composite key alone, so two different link objects with
            // the same current table, current field and target task count as the same link.
            exist = this.AllFieldDefineCache.ContainsKey(key);
            return exist;
        }
   
        #endregion

        /// <summary>
        /// 按任务分类 {任务sign:连接关系集合}
        /// </summary>
        protected Dictionary<string, List<FieldLinkDefine>> FeildLinkByTaskCodeCache { get; private set; }
        /// <summary>
        /// 按Task
        /// </summary>
        public System.Collections.Generic.Dictionary<String, FieldLinkDefine> GetFieldLinksByTask
            (String CurTaskCode, String TargetTaskCode, List<int> CurFormIDs)
        {
            // Plain pass-through: the dictionary comes straight from the DAO and is not placed in
            // AllFieldDefineCache.
            Dictionary<String, FieldLinkDefine> rs = this.fieldLinkDAO.GetFieldLinksByTask(CurTaskCode, TargetTaskCode, CurFormIDs);
            return rs;
        }
        public System.Collections.Generic.Dictionary<String, System.Collections.Generic.Dictionary<String, FieldLinkDefine>> GetFieldLinksByTaskList(String CurTaskCode,
            List<String> TargetTaskCodes, List<int> CurFormIDs)
        {
            // Stored links are returned grouped under each target task code; AutoFetchData looks
            // up each target's links by this outer key.
            Dictionary<String, Dictionary<String, FieldLinkDefine>> rs = 
                this.fieldLinkDAO.GetFieldLinksByTaskList(CurTaskCode, TargetTaskCodes, CurFormIDs);

            return rs;
        }


        #region 根据当前任务自动构建数据链接
        /// <summary>
        /// 根据当前任务和目标任务集合的ID，构造字段映射关系
        /// </summary>
        /// <param name="CurTaskCode">为当前任务的CODE</param>
        /// <param name="TargetTaskCodes">目标任务CODES</param>
        /// <param name="CurFormIDs">当前任务中的表单ID集合</param>
        /// <param name="mapStrategy">映射策略</param>
        /// <returns>自动匹配关系字典 {TargetTaskCode:{CurTableCode_CurFieldCode:FieldLinkDefine}}</returns>
        public IDictionary<string, IDictionary<string, FieldLinkDefine>> BuildFieldLinksByTaskList(string CurTaskCode, IList<String> TargetTaskCodes, IList<int> CurFormIDs, FieldMapStrategyEnum mapStrategy)
        {
            //根据当前任务ID中的表单ID，获取表单中的字段。
            Dictionary<int,IList<FieldDefine>> fields=GetFieldsInForms(CurFormIDs);
            //根据任务ID，获取任务中的表单，然后根据表单ID获取表单中的字段
            return BuildFieldLinksByTaskAndFieldsAutoMap(CurTaskCode, fields, TargetTaskCodes,mapStrategy);
        }

        /// <summary>
        /// Builds links for each target task code from current fields grouped by current form ID.
        /// For each target, it picks the target form whose title best matches the current form
        /// title, then asks the strategy chain for a matching field in that form. The result maps
        /// target code to a dictionary keyed "CurTableCode_CurFieldCode". Both
        /// BuildFieldLinksByTaskList and BuildFieldLinkByParamObjNotInDB feed their fields into it.
        /// </summary>
        public IDictionary<String, IDictionary<String, FieldLinkDefine>> BuildFieldLinksByTaskAndFieldsAutoMap(string CurTaskCode, IDictionary<int, IList<FieldDefine>> fields, IList<string> TargetTaskCodes, FieldMapStrategyEnum mapStrategy)
        {
            // The chain is derived from mapStrategy. A null chain means no strategy applies, and
            // an empty result is returned before any task or form lookup.
            FieldMapChain fieldMapChain = FieldMapChainBuild.BuildFieldAutoMapStrategy(mapStrategy);

            IDictionary<String, IDictionary<String, FieldLinkDefine>> result = new Dictionary<String, IDictionary<String, FieldLinkDefine>>();
            // fields.Count counts forms, not fields, so a form entry with an empty list still
            // passes this check; that form then simply yields no links.
            if (fieldMapChain == null)
                return result;
            else if (fields.Count == 0)
                return result;

            //获取任务集合中的任务信息
            Dictionary<String, TaskDefine> taskCodeDic = GetRelationalTask(CurTaskCode, TargetTaskCodes);
            // sfields is a second reference to the same dictionary; it is only read below, never
            // changed.
            IDictionary<Int32, IList<FieldDefine>> sfields = fields;
            foreach (String tarTaskCode in TargetTaskCodes)
            {
                TaskDefine tarTask = null;
                // A target code with no matching task is skipped and gets no entry in result, so
                // callers have to use TryGetValue rather than the indexer on the returned
                // dictionary.
                if (taskCodeDic.TryGetValue(tarTaskCode, out tarTask) == false
                    || tarTask==null)
                    continue;

                //获取目标任务中的表单
                IList<FormDefine> tarForms = this._rtvCtrl.QueryAllFormDefinesByTask(tarTask.ID);
                // A target task with no forms is left out of result entirely. A task whose forms
                // match nothing still gets an empty dictionary at the end of the loop.
                if (tarForms == null || tarForms.Count == 0)
                    continue;
                // This holds links for one target only. Its key is the current table and field
                // code, so each current field gets at most one link per target task.
                Dictionary<String, FieldLinkDefine> resultTask = new Dictionary<String, FieldLinkDefine>();

                //获取目标任务中的表单、字段
                var tarFormFields = this.GetFieldsByFormIDInTarTask(tarTask.ID);
                //匹配公式中的字段
                IFormulaMapContext context =null;
                // The formula context is built only when the chain contains a formula strategy;
                // otherwise null is passed to GetMapField. The context receives the target
                // form-field map and every current field, so formula references can be resolved
                // across forms.
                if (fieldMapChain.HasFormulaMap)
                {
                    context = new FormulaMapContext(CurTaskCode, tarTaskCode, ParamType.Default, tarFormFields, sfields);
                    context.RolContext = this.RolContext;
                }
                //循环当前任务中的表单
                foreach (int formId in sfields.Keys)
                {
                    IList<FieldDefine> fmfmlds = null;
                    // The loop walks sfields' own keys, so this lookup always succeeds; it only
                    // fetches the field list for formId.
                    if (sfields.TryGetValue(formId, out fmfmlds) == false)
                        continue;

                    FormDefine curForm = _rtvCtrl.QueryFormById(formId);

                    // Matching is by form title, so each current form is paired with at most one
                    // target form. A current form whose title matches no target form contributes
                    // no links.
                    FormDefine tarCompareForm = FieldMapingHelper.GetMaxMatchStr<FormDefine>(curForm.Title, tarForms, true);
                    if (tarCompareForm != null)
                    {
                        Dictionary<int, FieldDefine> fmflds = null;
                        // This covers a matched form that has no entry in the target form-field
                        // map; its fields are then not considered.
                        if (tarFormFields.TryGetValue(tarCompareForm.ID, out fmflds) == false)
                            continue;
                        // The target form's fields are copied into an array once and reused as the
                        // candidate list for every current field of this form.
                        FieldDefine[] array = fmflds.Values.ToArray();
                        //针对每个字段构建目标字段，匹配的字段列表中进行查找，否则就不进该字段进行匹配
                        foreach (FieldDefine fmfd in fmfmlds)
                        {
                            // mapType starts as ByUFOMap and is passed by ref, so the chain can
                            // report which strategy actually produced the match; that value is
                            // stored on the created link.
                            FieldMapStrategyEnum mapType = FieldMapStrategyEnum.ByUFOMap;
                            var tarFds = fieldMapChain.GetMapField(fmfd, array, context, ref mapType);

                            if (tarFds != null)
                            {
                                FieldDefineEX exDefine = new FieldDefineEX();

                                // The matched target field is copied into a FieldDefineEX so the
                                // owning target form's code and ID can be attached before
                                // CreateFieldLink builds the link from it.
                                exDefine.CopyFrom(tarFds);

                                exDefine.OwnerFormCode = tarCompareForm.Code;
                                exDefine.OwnerFormID = tarCompareForm.ID;
                                FieldLinkDefine link = fieldLinkDAO.CreateFieldLink(fmfd, exDefine, CurTaskCode, tarTaskCode, mapType);
                                // The key is table code and field code, so only the first link for
                                // the same pair is kept.
                                string key = string.Format("{0}_{1}", link.CurTableCode, link.CurFieldCode);
                                if (!resultTask.ContainsKey(key))
                                    resultTask.Add(key, link);
                            }

                        }
                    }

                }
                // This is assigned even when no field matched, so any target that has forms always
                // appears in result, possibly with an empty dictionary.
                result[tarTaskCode] = resultTask;
            }

            return result;
        }

        /// <summary>
        /// 获取所有表单中指标集合
        /// </summary>
        /// <param name="CurFormIDs">任务中的表单ID</param>
        private Dictionary<int, IList<FieldDefine>> GetFieldsInForms(IList<int> CurFormIDs)
        {
            // Every requested form ID gets an entry, even one with no regions or no linked fields,
            // in which case its list is empty.
            Dictionary<int, IList<FieldDefine>> result = new Dictionary<int, IList<FieldDefine>>();
            List<FieldDefine> fields;
            IList<DataRegionDefine> regions;
            Dictionary<int, FieldDefine> disFields;
            foreach (int formId in CurFormIDs)
            {
                fields = new List<FieldDefine>();
                regions = _rtvCtrl.GetAllRegionsInForm(formId);
                foreach (DataRegionDefine region in regions)
                {
                    disFields = _rtvCtrl.GetFieldsDictionaryByLinksInRegion(region.ID);
                    // Fields from all regions are appended without de-duplication, so a field
                    // returned by two regions appears twice in the list. The target-side helper
                    // instead keys fields by ID.
                    fields.AddRange(disFields.Values);
                }
                result[formId] = fields;


            }
            return result;
        }

        /// <summary>
        /// 获取目标任务中的表单中的指标
        /// </summary>
        /// <param name="taskId">目标任务ID</param>
        /// <returns>KEY:表单ID;VALUE :{字段ID;字段定义}</returns>
        private Dictionary<int, Dictionary<int, FieldDefine>> GetFieldsByFormIDInTarTask(int taskId)
        {
            Dictionary<int, Dictionary<int, FieldDefine>> result = new Dictionary<int, Dictionary<int, FieldDefine>>();
            IList<FormDefine> tarForms = this._rtvCtrl.QueryAllFormDefinesByTask(taskId);
            Dictionary<int, FieldDefine> fields;
            IList<DataRegionDefine> tarRegions;
            Dictionary<int, FieldDefine> disFields;
            //获取表单中的字段
            foreach (FormDefine form in tarForms)
            {
                // Fields are keyed by field ID, so a field found in several regions of one form is
                // kept once, holding the definition from the region read last.
                fields = new Dictionary<int, FieldDefine>();
                tarRegions = _rtvCtrl.GetAllRegionsInForm(form.ID);
                foreach (DataRegionDefine region in tarRegions)
                {
                    disFields = _rtvCtrl.GetFieldsDictionaryByLinksInRegion(region.ID);
                    foreach (KeyValuePair<int, FieldDefine> pair in disFields)
                    {
                        fields[pair.Key] = pair.Value;
                    }
                }
                result[form.ID] = fields;
            }
            return result;


        }
        /// <summary>
        /// 获取任务关键
        /// </summary>
        /// <param name="CurTaskCode">当前任务CODE</param>
        /// <param name="TargetTaskCodes">目标任务CODE集合</param>
        /// <returns>任务字典 {taskCode:task}</returns>
        private Dictionary<string, TaskDefine> GetRelationalTask(string CurTaskCode, IList<string> TargetTaskCodes)
        {
          
            // Every task definition is scanned and matched by TaskSign. If two tasks share a sign,
            // the later one overwrites the earlier; codes with no task produce no entry.
            Dictionary<string, TaskDefine> result = new Dictionary<string, TaskDefine>();
            IList<TaskDefine> tasks = _rtvCtrl.GetAllTaskDefines();
            foreach (TaskDefine task in tasks)
            {
                //任务CODE等于当前任务，或者是存在目标任务中
                if (task.TaskSign == CurTaskCode || TargetTaskCodes.Contains(task.TaskSign))
                {
                    result[task.TaskSign] = task;
                }
            }
            return result;

        }

        #endregion

        #region 粘贴时设置数据链接关系
        /// <summary>
        /// 根据指定的字段key获取字段映射
        /// </summary>
        /// <param name="CurTaskCode">当前任务CODE</param>
        /// <param name="fields">当前任务中的映射指标</param>
        /// <param name="TargetTaskCodes">目标任务CODE集合</param>
        /// <returns>返回字段映射对象</returns>
        public Dictionary<String, Dictionary<String, FieldLinkDefine>> GetFieldLinksByTaskListAndFields(String CurTaskCode,
            List<FieldDefine> fields, List<String> TargetTaskCodes)
        {
            return fieldLinkDAO.GetFieldLinksByTaskListAndFields(CurTaskCode, fields, TargetTaskCodes);
            
        }

        /// <summary>
        /// 根据公式的映射表达式
        /// </summary>
        /// <param name="CurTaskCode">工作空间任务CODE</param>
        /// <param name="fmlExps">表达式</param>
        /// <param name="TargetTaskCodes">目标任务CODE集合</param>
        public System.Collections.Generic.Dictionary<String, System.Collections.Generic.Dictionary<String, FieldLinkDefine>> GetFieldLinksByTaskAndFormulaExp(String CurTaskCode,
            List<String> fmlExps, List<String> TargetTaskCodes)
        {
            return fieldLinkDAO.GetFieldLinksByTaskAndFormulaExp(CurTaskCode,fmlExps, TargetTaskCodes);

        }
        #endregion
        #region 目标任务设置
        /// <summary>
        /// 根据当前任务ID和目标任务ID集合，获取当前任务CODE和目标任务CODE集合
        /// </summary>
        /// <param name="curTaskId">当前任务ID</param>
        /// <param name="targetTaskIds">目标任务ID集合</param>
        /// <param name="curTaskCode">输出当前任务CODE</param>
        /// <param name="targetTaskCodes">输出目标任务CODE</param>
        private void GetTaskCodesById(int curTaskId, List<int> targetTaskIds, out string curTaskCode, out List<string> targetTaskCodes)
        {

            // An unknown current task ID leaves curTaskCode empty, and unknown target IDs are
            // dropped, so targetTaskCodes can be shorter than targetTaskIds. Lookups use the
            // snapshot taken in the constructor.
            curTaskCode = "";
            targetTaskCodes = new List<string>();
            //找出当前任务CODE
            TaskDefine task;
            if (_taskCache.TryGetValue(curTaskId, out task))
            {
                curTaskCode = task.TaskSign;
            }
            //找出目标任务CODE集合
            TaskDefine tarTask;
            foreach (int targetId in targetTaskIds)
            {
                if (_taskCache.TryGetValue(targetId, out tarTask))
                {
                    targetTaskCodes.Add(tarTask.TaskSign);
                }
            }

        }

        /// <summary>
        ///  重构数据对象，以Key形式返回{taskId:T值}的字典集合
        /// </summary>
        /// <typeparam name="T">Dictionary&lt;String,Dictionary&lt;String, T&gt;&gt;的T类型值</typeparam>
        /// <param name="fieldLinkByTaskSign">重构数据对象（Key使用TaskId返回）</param>
        private Dictionary<int, Dictionary<string, T>> ConvertKeyFormFieldLinkDic<T>(Dictionary<string, Dictionary<string, T>> fieldLinkByTaskSign)
        {
            // Task-sign keys are turned back into task IDs through _taskCacheBySgin. A sign
            // missing from the snapshot is dropped, and the inner dictionaries are reused as they
            // are rather than copied.
            Dictionary<int, Dictionary<string, T>> result = new Dictionary<int, Dictionary<string, T>>();
            TaskDefine taskdefine = null;

            foreach (KeyValuePair<String, Dictionary<String, T>> keyValue in fieldLinkByTaskSign)
            {
                taskdefine = null;
                if (_taskCacheBySgin.TryGetValue(keyValue.Key, out taskdefine))
                {
                    result[taskdefine.ID] = keyValue.Value;
                }
            }

            return result;
        }


        #endregion

        #region 高级操作支持数据连接
        /// <summary>
        /// 根据指定的字段key获取字段映射
        /// </summary>
        /// <param name="curTaskId">当前任务ID</param>
        /// <param name="paramIds">当前任务中的映射指标集合</param>
        /// <param name="targetTaskIds">目标任务ID集合</param>
        /// <returns>字段映射集合 {Id:{Key：Value}}</returns>
        public Dictionary<Int32, Dictionary<String, Object>> GetFieldLinksByTaskAndParamObj(Int32 curTaskId, List<String> paramIds, List<Int32> targetTaskIds)
        {
            // An empty parameter list returns an empty dictionary at once, before any task lookup
            // or storage query.
            if (paramIds.Count == 0)
            {
                return new Dictionary<int, Dictionary<string, object>>();
            }
            string curTaskCode="";
            List<string> targetTaskCodes =null;
            //将TaskId 转换为TaskSign
            GetTaskCodesById(curTaskId, targetTaskIds, out curTaskCode, out targetTaskCodes);
            //组装查询对象
            List<FieldMapDTO> fieldMaps = new List<FieldMapDTO>();
            // Example: paramIds ["123", "A+B"] gives one DTO built from field 123's code and table
            // name, and one DTO with FieldCode "A+B" and form code "$GS$". AutoFetchData checks
            // for that same "$GS$" marker to recognise formula targets.
            foreach (String param in paramIds)
            {
                //不为“未知参数”的对象需要从库里面查询映射字段
                if (System.Text.RegularExpressions.Regex.IsMatch(param, @"^\d+$"))
                {
                    int fieldId = 0;
                    // A digit-only parameter is treated as a field ID. A string that passes the
                    // pattern but exceeds Int32 range, such as eleven nines, fails TryParse and is
                    // silently left out of the query.
                    if (int.TryParse(param, out fieldId))
                    {
                        FieldDefine tmp = this._dataDefRtCtrl.QueryFieldDefine(fieldId);
                        // Stored links are looked up by field code and table code, so the numeric
                        // ID is first resolved to its definition.
                        fieldMaps.Add(new FieldMapDTO() { FieldCode = tmp.Code, TableCode = tmp.TableName });
                    }

                }
                else
                {
                    //直接添加，公式无需通过数据连接组装
                    fieldMaps.Add(new FieldMapDTO() { FieldCode = param, FormCode = "$GS$" });
                }

            }
            //查询指标数据连接
            Dictionary<String, Dictionary<String, Object>> queryResult = this.fieldLinkDAO.GetFieldLinksByTaskAndFieldMaps(curTaskCode, fieldMaps, targetTaskCodes);

            //组装查询不到的数据
            Dictionary<String, Dictionary<String, Object>> fieldLinkByTaskCodeDic = 
                this.BuildFieldLinkByParamObjNotInDB(curTaskId, paramIds, targetTaskIds, queryResult);

            //重构数据对象（Key使用TaskId返回）
            return ConvertKeyFormFieldLinkDic(fieldLinkByTaskCodeDic);
        }
        /// <summary>
        /// 组装指标数据连接集合
        /// </summary>
        /// <param name="curTaskId">当前任务ID</param>
        /// <param name="paramIds">指标ID集合</param>
        /// <param name="targetTaskIds">目标任务ID集合</param>
        /// <param name="queryResult">数据连接查询结果</param>
        /// <returns>返回完整的
        /// {taskCode:数据连接集合}</returns>
        private Dictionary<string, Dictionary<string, object>> BuildFieldLinkByParamObjNotInDB(int curTaskId, List<string> paramIds, List<int> targetTaskIds,
            Dictionary<string, Dictionary<string, object>> queryResult)
        {
            // result collects only auto-built links. queryResult is the caller's dictionary; it is
            // changed in place and returned, so stored and generated links end up in one object.
            Dictionary<string, Dictionary<string, object>> result = new Dictionary<string, Dictionary<string, object>>();
            TaskDefine curTaskDefine = this._rtvCtrl.QueryTaskDefine(curTaskId);

            TaskDefine tarTaskDefine;
            Dictionary<string, object> tempResult;
            foreach (int tarTaskId in targetTaskIds)
            {
                tarTaskDefine = this._rtvCtrl.QueryTaskDefine(tarTaskId);

                // Each target gets an entry in queryResult even when storage returned nothing for
                // it. That lets tempResult be checked below for parameters that are already
                // linked.
                if (queryResult.TryGetValue(tarTaskDefine.TaskSign, out tempResult) == false)
                {
                    tempResult = new Dictionary<string, object>();
                    queryResult[tarTaskDefine.TaskSign] = tempResult;
                }

                IDictionary<int, IList<FieldDefine>> fields = new Dictionary<int, IList<FieldDefine>>();
                foreach (String param in paramIds)
                {
                    //不是指标或者映射关系已经设定
                    if (System.Text.RegularExpressions.Regex.IsMatch(param, @"^\d+$") == false)
                        continue;
                    // Parameters that already have a stored link for this target are not
                    // auto-mapped again; only field IDs without one go on.
                    if (tempResult.ContainsKey(param))
                        continue;

                    int fieldId = 0;
                    if (int.TryParse(param, out fieldId))
                    {
                        FieldDefine tmp = this._dataDefRtCtrl.QueryFieldDefine(fieldId);
                        // The owning form is looked up within the current task. A field with no
                        // form there, shown by null or ID 0, is dropped by AddFieldToForm and gets
                        // no automatic link.
                        FormDefine ownerFm = this.fieldLinkDAO.GetFormByFieldAndTask(tmp, curTaskId);
                        AddFieldToForm(tmp, ownerFm, fields);
                    }

                }
                //循环处理字段映射关系
                var links = this.BuildFieldLinksByTaskAndFieldsAutoMap(curTaskDefine.TaskSign, fields, new List<string> { tarTaskDefine.TaskSign }, FieldMapStrategyEnum.ByUFOMap);
                IDictionary<string, FieldLinkDefine> tmpTmp;
                // Auto-mapping uses the ByUFOMap strategy for exactly one target. Any links found
                // are converted into the parameter-keyed query structure and added to result under
                // the target's sign.
                if (links.TryGetValue(tarTaskDefine.TaskSign, out tmpTmp))
                {
                    FieldMappingBizHelper.ConvertFieldLinkToQueryStruct(tmpTmp.Values.ToList(),
                            tarTaskDefine.TaskSign, result);
                }

            }
            // Merge step. A target sign missing from queryResult is copied over whole; for a sign
            // that is present, only keys it lacks are added, so stored links always take
            // precedence over auto-built ones.
            foreach (KeyValuePair<String, Dictionary<String, Object>> kv in result)
            {
                Dictionary<String, Object> tmp;
                if (queryResult.TryGetValue(kv.Key, out tmp) == false)
                {
                    queryResult[kv.Key] = kv.Value;
                }
                else
                {
                    foreach (KeyValuePair<String, Object> innerKv in kv.Value)
                    {
                        if (tmp.ContainsKey(innerKv.Key) == false)
                            tmp.Add(innerKv.Key, innerKv.Value);
                    }
                }

            }
            return queryResult;

        }

        /// <summary>
        /// Groups a current-task field under its owning form for auto-mapping. A null field, a null
        /// form or form ID 0 is ignored. The field is wrapped in a FieldDefineEX carrying the
        /// form's code and ID, and the list is written back so a newly created list is registered
        /// in the dictionary.
        /// </summary>
        private void AddFieldToForm(FieldDefine field, FormDefine ownerFm, IDictionary<int, IList<FieldDefine>> fieldsInForm)
        {
            if (field == null || ownerFm == null || ownerFm.ID == 0)
                return;
            IList<FieldDefine> fms;
            if (fieldsInForm.TryGetValue(ownerFm.ID, out fms) == false)
            {
                fms = new List<FieldDefine>();
            }
            FieldDefineEX exDefine = new FieldDefineEX();

            exDefine.CopyFrom(field);

            exDefine.OwnerFormCode = ownerFm.Code;
            exDefine.OwnerFormID = ownerFm.ID;
            fms.Add(exDefine);


            fieldsInForm[ownerFm.ID] = fms;
        }
        /// <summary>
        /// 根据字段和任务获取表单定义
        /// </summary>
        /// <param name="fd">字段定义</param>
        /// <param name="taskID">任务ID</param>
        public FormDefine GetFormByFieldAndTask(FieldDefine fd, int taskID)
        {
            return fieldLinkDAO.GetFormByFieldAndTask(fd, taskID);
        }

        #endregion
        #region  分页业务方法
        /// <summary>
        /// 获取表单中连接字段的记录数和页数
        /// </summary>
        /// <param name="formId">指定的表单Id</param>
        /// <param name="pageSize">指定的分页数量</param>
        /// <param name="recordCount">记录总数</param>
        /// <param name="pageCount">总页数</param>
        public void GetAllFieldsInFormRecordCount(int formId, int pageSize, ref int recordCount, ref int pageCount)
        {
            // Results come back only through the ref parameters; nothing is returned.
            fieldLinkDAO.GetAllFieldsInFormRecordCount( formId,  pageSize, ref  recordCount, ref pageCount);
        }

        /// <summary>
        /// 获取任务中的连接字段（按照表单进行分组）的记录数和页数
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="recordCount">记录总数</param>
        /// <param name="pageCount">总页数</param>
        public void GetFieldsByTaskGroupByFormIDRecordCount ( int taskID,  int pageSize, ref int recordCount, ref int pageCount)
        {
            fieldLinkDAO.GetFieldsByTaskGroupByFormIDRecordCount( taskID,  pageSize,  ref  recordCount,  ref pageCount);
            
        }

        /// <summary>
        /// 获取当前任务与目标任务的数据连接（排除指定表单）
        /// </summary>
        /// <param name="CurTaskCode">当前任务CODE</param>
        /// <param name="TargetTaskCode">目标任务CODE</param>
        /// <param name="CurFormIDs">表单ID集合</param>
        public IDictionary<string, FieldLinkDefine> GetFieldLinksByTaskExceptForm(string CurTaskCode, string TargetTaskCode, IList<int> CurFormIDs)
        {
            return fieldLinkDAO.GetFieldLinksByTaskExceptForm(CurTaskCode, TargetTaskCode, CurFormIDs);
        }

        /// <summary>
        /// 获取当前任务与目标任务集合的数据连接（排除指定表单）
        /// </summary>
        /// <param name="CurTaskCode">当前任务CODE</param>
        /// <param name="TargetTaskCodes">目标任务CODE集合</param>
        /// <param name="CurFormIDs">表单ID集合</param>
        public IDictionary<string, IDictionary<string, FieldLinkDefine>> GetFieldLinksByTaskListExceptForm(string CurTaskCode, IList<string> TargetTaskCodes, IList<int> CurFormIDs)
        {
            return fieldLinkDAO.GetFieldLinksByTaskListExceptForm(CurTaskCode, TargetTaskCodes, CurFormIDs);
        }
 
        #endregion




        #region 添加同步任务周期指标和粘贴数据提取功能

        /// <summary>
        /// 添加周期指标到目标任务
        /// </summary>
        /// <param name="curTaskCode">当前任务CODE</param>
        /// <param name="tarTaskCodes">目标任务CODE集合</param>
        public void AddPeriodValueToTask(string curTaskCode, IList<string> tarTaskCodes)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(this.RolContext);
            // The task list is read fresh from the DAO rather than from the constructor snapshot,
            // so tasks added since construction are found here. A repeated sign keeps the last
            // task.
            List<TaskDefine> tasks = taskDAO.GetAllTasks();
            Dictionary<string, TaskDefine> taskDefines = new Dictionary<string, TaskDefine>();
            foreach (TaskDefine task in tasks)
            {
                taskDefines[task.TaskSign] = task;
            }

            TaskDefine curTask = null;
            TableDefine curTable = null;

            //获取任务对应的日期表
            if (taskDefines.TryGetValue(curTaskCode, out curTask))
            {
                // Rows are synced only when the current task has a date entity table. Without one,
                // the copy is skipped, but the start period may still be updated at the end.
                curTable = this.GetDateEntityTableByTask(curTask);
            }
            List<TaskDefine> affectTasks = new List<TaskDefine>();
            TaskDefine tarTask = null;
            TableDefine tarTable = null;
            //针对表格中的数据进行循环，如果日期表存在，则进行数据同步
            if (curTable != null)
            {
                //当前任务周期实体中的字段 
                ICollection<FieldDefine> curFields = _dataDefRtCtrl.GetAllFieldsInTable(curTable.ID);
                // Returning here also skips UpdateTaskPeriod, unlike the case where the current
                // task has no date table at all.
                if (curFields == null || curFields.Count == 0)
                    return;
                // The current date entity table stays open across all targets, so new rows
                // accumulate in it and are committed once at the end.
                using (IEntityTable curEntityTable = GetEntityTable(this.RolContext, curTable, curFields))
                {

                    //循环处理目标任务
                    foreach (string tarTaskCode in tarTaskCodes)
                    {

                        tarTask = null;
                        tarTable = null;
                        // affectTasks receives every target task that was found, whether or not it
                        // has a date table, so all of them take part in the start-period
                        // comparison.
                        if (taskDefines.TryGetValue(tarTaskCode, out tarTask))
                        {
                            //将有实体表的目标任务添加到集合中
                            affectTasks.Add(tarTask);
                            //目标任务的周期实体
                            tarTable = this.GetDateEntityTableByTask(tarTask);

                            //如果目标实体对象不为空，进行循环添加
                            if (tarTable != null)
                            {
                                ICollection<FieldDefine> tarFields = _dataDefRtCtrl.GetAllFieldsInTable(tarTable.ID);
                                if (tarFields == null || tarFields.Count == 0)
                                    continue;
                                using (IEntityTable entityTable = GetEntityTable(this.RolContext, tarTable, tarFields))
                                {
                                    // Each target entity row is matched by its entity key. Rows
                                    // already present in the current table are left untouched, so
                                    // existing period rows are never overwritten.
                                    for (int eIndex = 0; eIndex < entityTable.Count; eIndex++)
                                    {
                                        // 如果表中存在当前实体，则直接跳过，否则新增
                                        String dateEntityKey = entityTable[eIndex].EntityKeyData;
                                        IDataRow curRow = curEntityTable.FindByEntityKey(dateEntityKey);
                                        if (curRow == null)
                                        {
                                            IDataRow newRow = curEntityTable.NewEmptyRow(false);
                                            // Fields are paired by position: the value in slot i
                                            // of the target row goes into slot i of the new row,
                                            // but only where the current table reports that slot
                                            // as writable.
                                            for (int fIndex = 0; fIndex < curEntityTable.FieldsInfo.FieldCount; fIndex++)
                                            {
                                                if (curEntityTable.FieldsInfo.GetCanWrite(fIndex, true))
                                                {
                                                    object curValue = entityTable[eIndex].GetValue(fIndex);
                                                    newRow.SetValue(fIndex, curValue);
                                                }
                                            }
                                            // Each new row is validated as soon as it is filled. A
                                            // validation failure throws out of the loops before
                                            // CommitChanges is reached.
                                            newRow.ValidateAll();
                                        }


                                    }

                                }
                            }

                        }
                    }
                    // There is one commit for all targets, made inside the using block so it
                    // happens before the table is disposed.
                    curEntityTable.CommitChanges(true);

                }
            }
            //更新任务的起始时间
            if (curTask != null)
                this.UpdateTaskPeriod(curTask, affectTasks);

        }
        /// <summary>
        /// 自动提取目标任务中的数据到当前任务
        /// </summary>
        /// <param name="curTaskCode">当前任务</param>
        /// <param name="tarTaskCodes">目标任务</param>
        /// <param name="CurFormIDs">当前任务中的表单集合</param>
        /// <param name="isCover">是否覆盖已有的值 为true 时当前表已经存在值的目标表对应值将被清除，然后再提取，否则会保留原来值
        /// <para> 对明细、固定类型的值粘贴方式如下：
        /// 设F为固定类任务；D为明细类任务。
        /// 首先将F中的数据，完全粘贴给D，若D中没有对应的固定维组合。
        /// 然后将F的数据再次粘贴给D中没有数据的（即，固定维组合在某明细维上没有数据的）部分。
        /// 然后设定D中的周期值；
        /// 将D中的数据再粘贴给F
        /// 刷新F的周期值，完成整个过程。
        /// </para>
        /// </param>
        public void AutoFetchData(string curTaskCode, IList<String> tarTaskCodes, IList<int> CurFormIDs, bool isCover)
        {
            // Period rows are synced first, so the target's period entity codes also exist in the
            // current task before data is copied under them. Any exception that escapes the
            // per-table handlers, such as a missing current task, is rethrown to the caller.
            try
            {
                //添加周期值
                this.AddPeriodValueToTask(curTaskCode, tarTaskCodes);
                //自动匹配
                var fieldLinkByTaskAndTargetTaskDic = this.GetFieldLinksByTaskList(curTaskCode, tarTaskCodes.ToList(), CurFormIDs.ToList());
                //获取任务集合中的任务数据
                ICollection<TableDefine> tableDaverDefines = this._dataDefRtCtrl.GetAllTableDefine();
                // Table definitions are indexed by code so that each group of links, keyed by
                // current table code, can be resolved to its table and its kind.
                Dictionary<String, TableDefine> tableLstDic = new Dictionary<String, TableDefine>();
                foreach (TableDefine td in tableDaverDefines)
                {
                    tableLstDic[td.Code] = td;
                }
                IList<String> allTaskIdStr = new List<String>();
                List<TaskDefine> allTaskDefine = taskDAO.GetAllTasks();
                //获取所有任务的定义数据
                Dictionary<String, TaskDefine> taskCodeDic = new Dictionary<String, TaskDefine>();
                TaskDefine curTask = null;
                List<TaskDefine> tarTasks = new List<TaskDefine>();
                // A single pass over all tasks builds the sign lookup and picks out the current
                // task. For a repeated sign, the lookup keeps the last task.
                foreach (TaskDefine t in allTaskDefine)
                {
                    taskCodeDic[t.TaskSign] = t;
                    if (t.TaskSign == curTaskCode || tarTaskCodes.Contains(t.TaskSign))
                    {
                        allTaskIdStr.Add(t.ID.ToString());
                    }
                    if (t.TaskSign == curTaskCode)
                    {
                        curTask = t;
                    }
                    if (tarTaskCodes.Contains(t.TaskSign))
                    {
                        tarTasks.Add(t);
                    }
                }
                #region 获取指定字段数据
                //获取所有的字段定义
               

                List<FieldDefine> fmDvs = ((IDataDefinitionsRuntimeControllerExtend)this._dataDefRtCtrl).GetAllFields();
                //初始化指标定义
                var tableMapField = new Dictionary<String, Dictionary<string, FieldDefine>>();
                // Builds a map of table name, then field code, to field, for every field that
                // belongs to a table. Fields with OwnerTableID 0 or no table name are skipped.
                // Dictionary.Add throws if one table has two fields with the same code, which ends
                // the whole run.
                foreach (FieldDefine fieldDf in fmDvs)
                {
                    Dictionary<string, FieldDefine> fieldDKv =null;
                    if (fieldDf.OwnerTableID == 0 || string.IsNullOrEmpty(fieldDf.TableName))
                        continue;
                    if (tableMapField.TryGetValue(fieldDf.TableName, out fieldDKv) == false)
                    {
                        fieldDKv = new Dictionary<string, FieldDefine>();
                    }
                    fieldDKv.Add(fieldDf.Code, fieldDf);
                    tableMapField[fieldDf.TableName] = fieldDKv;
                }
                //获取当前任务实体键及周期实体键
                var curMasterKey = GetEntityFieldKey(this.RolContext, curTask.ID, false);
                // curTask must have been found, since it is dereferenced here. These two values
                // are the current task's master dimension names for the ordinary entity and the
                // period entity, used to build the dimension strings below.
                var curPeriodMasterKey = GetEntityFieldKey(this.RolContext, curTask.ID, true);

                //循环处理目标任务
                List<object> curGetFiledS;
                List<object> tarGetFiledS;
                NameValueSet curGetMaskKeysS;
                NameValueSet tarGetMaskKeysS;
                //循环目标任务
                foreach (string tarTaskCode in tarTaskCodes)
                {
                    TaskDefine tarTask = null;
                    if (taskCodeDic.TryGetValue(tarTaskCode, out tarTask) == false)
                    {
                        continue;
                    }

                    //方便后面维度组装，普通实体、周期实体直接直接的KEY
                    List<string> tarEntitys = GetEntityDatas(tarTask, false);
                    // Entity codes are read from the first business key field of each entity
                    // table. An empty list on either side makes the nested loops below do nothing
                    // for this target.
                    List<string> tarPeriodEntitys = GetEntityDatas(tarTask, true);
                    var tarMasterKey = GetEntityFieldKey(this.RolContext, tarTask.ID, false);
                    var tarPeriodMasterKey = GetEntityFieldKey(this.RolContext, tarTask.ID, true);


                    //获取当天目标任务的单位映射
                    var dwMaps = this.historyDWDAO.GetDWMappingsByTask(curTaskCode, tarTaskCode);
                    // The unit mappings are inverted into a target unit to current unit lookup; if
                    // a target unit repeats, the last mapping wins.
                    Dictionary<String, String> dwMaps_ = new Dictionary<String, String>();
                    foreach (var map in dwMaps)
                    {
                        dwMaps_[map.TarDW] = map.CurDW;
                    }

                    //获取当前任务对应的指标连接
                    Dictionary<String, FieldLinkDefine> fldMaps = null;
                    // Only stored links are used here; a target with no link entry is skipped.
                    if (fieldLinkByTaskAndTargetTaskDic.TryGetValue(tarTaskCode, out fldMaps) == false)
                    {
                        continue;
                    }
                    Dictionary<string, List<FieldLinkDefine>> mappTables = new Dictionary<string, List<FieldLinkDefine>>();
                    foreach (KeyValuePair<String, FieldLinkDefine> innerKv in fldMaps)
                    {
                        // Links are regrouped by current table code, so each current table is
                        // queried and written once per unit and period, with all of its mapped
                        // columns together.
                        String tableKey = innerKv.Value.CurTableCode;
                        List<FieldLinkDefine> fileKs = null;
                        if (mappTables.TryGetValue(tableKey, out fileKs))
                        {
                            fileKs.Add(innerKv.Value);
                            mappTables[tableKey] = fileKs;
                        }
                        else
                        {
                            fileKs = new List<FieldLinkDefine>();
                            fileKs.Add(innerKv.Value);
                            mappTables[tableKey] = fileKs;
                        }
                    }

                    //开始循环获取数据
                    foreach (var entity1 in tarEntitys)
                    {
                        string curEntity = entity1;
                        // TryGetValue sets curEntity to null when no mapping exists, so the
                        // fallback restores the target's own code; an unmapped unit is copied to
                        // the same code in the current task.
                        if (dwMaps_.TryGetValue(entity1, out curEntity) == false)
                        {
                            curEntity = entity1;
                        }

                        StringBuilder sb = new StringBuilder();
                        //日期周期表只存在一张表
                        foreach (var entity2 in tarPeriodEntitys)
                        {

                            // The unit of work is one current table for one target unit and one
                            // period code. An exception in one unit is recorded, and the loop
                            // moves on to the next table.
                            foreach (KeyValuePair<String, List<FieldLinkDefine>> kv in mappTables)
                            {
                                curGetFiledS = new List<object>();
                                tarGetFiledS = new List<object>();
                                TableDefine curTable = null;
                                // A table code with no known definition is skipped before any
                                // query is made.
                                tableLstDic.TryGetValue(kv.Key, out curTable);
                                if (curTable == null)
                                {
                                    continue;
                                }

                                for (int index = 0; index < kv.Value.Count; index++)
                                {
                                    FieldLinkDefine link = kv.Value[index];
                                    if (curTable != null)
                                    {
                                        //获取当前任务的字段
                                        FieldDefine curF = null;
                                        Dictionary<string, FieldDefine> tmpFm = null;
                                        if (tableMapField.TryGetValue(link.CurTableCode, out tmpFm))
                                            tmpFm.TryGetValue(link.CurFieldCode, out curF);
                                        //如果目标不是 公式 类型
                                        if (link.TarFormCode != "$GS$")
                                        {
                                            //获取目标任务的字段
                                            FieldDefine tarF = null;
                                            Dictionary<string, FieldDefine> tmpFm1 = null;
                                            if (tableMapField.TryGetValue(link.TarTableCode, out tmpFm1))
                                                tmpFm1.TryGetValue(link.TarFieldCode, out tarF);
                                            // A non-formula link needs both fields resolved, and a
                                            // link with either side missing is dropped. This keeps
                                            // the two column lists the same length and in matching
                                            // order.
                                            if (tarF != null && curF != null)
                                            {
                                                //存储带匹配的字段
                                                curGetFiledS.Add(curF);
                                                tarGetFiledS.Add(tarF);
                                            }
                                        }
                                        else
                                        {
                                            // For a formula target, the target column is the
                                            // expression text itself, which GetTableData adds as
                                            // an expression column.
                                            if (curF != null)
                                            {
                                                curGetFiledS.Add(curF);
                                                tarGetFiledS.Add(link.TarFieldCode);

                                            }
                                        }

                                    }

                                }
                                try
                                {

                                    string tmpC1curMasterKey;
                                    string tmpC1TarMasterKey;
                                    // Fixed tables are keyed by unit only; all other tables also
                                    // by period. Example with dimension names "DW" and "SJ", unit
                                    // "001" and period code "P1": fixed gives DW:"001", and others
                                    // give DW:"001",SJ:"P1", for NameValueSet.ParseString. The
                                    // target's period code is used on both sides.
                                    if (curTable.Kind == TableKind.TABLE_KIND_FIXED)
                                    {
                                        tmpC1curMasterKey = string.Format("{0}:\"{1}\",", curMasterKey, curEntity);
                                        tmpC1TarMasterKey = string.Format("{0}:\"{1}\",", tarMasterKey, entity1);
                                    }
                                    else
                                    {
                                        tmpC1curMasterKey = string.Format("{0}:\"{1}\",{2}:\"{3}\",", curMasterKey, curEntity, curPeriodMasterKey, entity2);
                                        tmpC1TarMasterKey = string.Format("{0}:\"{1}\",{2}:\"{3}\",", tarMasterKey, entity1, tarPeriodMasterKey, entity2);

                                    }
                                    curGetMaskKeysS = GetEntityKeys(tmpC1curMasterKey);
                                    tarGetMaskKeysS = GetEntityKeys(tmpC1TarMasterKey);

                                    //获取当前任务数据
                                    IDataTable curDataTable = GetTableData(this.RolContext, curGetFiledS, curGetMaskKeysS, curTask.ID);

                                    //获取目标任务的数据
                                    IDataTable tarDataTable = GetTableData(this.RolContext, tarGetFiledS, tarGetMaskKeysS, tarTask.ID);

                                    // This first updater is used only to clear existing data when
                                    // covering, and is disposed either way. A second updater is
                                    // opened afterwards for the copy.
                                    IDataUpdator curDataUpdator = GetDataUpdator(this.RolContext, curGetFiledS, curGetMaskKeysS, curTask.ID);
                                    //如果选择第一次覆盖，那么开始将已有的数据清空。
                                    Boolean isInsert = false;


                                    //如果目标表中没有找到任何的数据，则 不需要考虑是否重复
                                    if (tarDataTable == null || tarDataTable.Count < 1)
                                    {
                                        // isInsert true means the target has no rows, so the copy
                                        // step is skipped. The commit step below still runs.
                                        isInsert = true;
                                    }

                                    //如果 存在数据
                                    if (curDataTable != null && curDataTable.Count > 0)
                                    {
                                        //根据是否需要覆盖数据做出选择
                                        if (isCover)
                                        {
                                            // With isCover, non-fixed tables are cleared and the
                                            // clear is committed before copying. Fixed tables are
                                            // not cleared; their existing rows are protected by
                                            // CopyData's row check instead. Without isCover, any
                                            // existing current data makes this whole table unit be
                                            // skipped.
                                            if (curDataUpdator != null)
                                            {
                                                if (curTable.Kind != TableKind.TABLE_KIND_FIXED)
                                                {
                                                    curDataUpdator.DeleteAll();
                                                    curDataUpdator.CommitChanges();
                                                }
                                                curDataUpdator.Dispose();
                                            }
                                        }
                                        else
                                        {
                                            if (curDataUpdator != null)
                                            {
                                                curDataUpdator.Dispose();
                                            }
                                            continue;
                                        }
                                    }
                                    //重新获取一次，主要是为了保证DataSet与DataTable 的一致性
                                    curDataUpdator = GetDataUpdator(this.RolContext, curGetFiledS, curGetMaskKeysS, curTask.ID);
                                    //提取数据
                                    if (!isInsert)
                                    {
                                        // Non-fixed tables receive every target row. Fixed tables
                                        // pass the current data along so that rows already present
                                        // are skipped; if any row was skipped, CopyData returns
                                        // true and this unit is abandoned without a commit.
                                        if (curTable.Kind != TableKind.TABLE_KIND_FIXED)
                                        {
                                            this.CopyData(tarDataTable, curDataUpdator);
                                        }
                                        else
                                        {
                                            IReadonlyTable[] tmp5 = new IReadonlyTable[] { curDataTable };
                                            bool ret = this.CopyData(tarDataTable, curDataUpdator, tmp5);
                                            if (ret)
                                            {
                                                if (curDataUpdator != null)
                                                {
                                                    curDataUpdator.Dispose();
                                                }
                                                continue;
                                            }
                                        }
                                    }


                                    // Commit and disposal run as a step of the context's
                                    // step-by-step worker, so the moment they execute is decided
                                    // by that worker, not by this loop.
                                    IStepByStepWorker sw = this.RolContext.ForStepByStep();

                                    sw.DoStep(delegate(IContext context)
                                    {
                                        if (curDataUpdator != null)
                                        {

                                            curDataUpdator.CommitChanges();
                                            if (curDataTable != null)
                                            {
                                                curDataTable.Dispose();
                                            }
                                            if (tarDataTable != null)
                                            {
                                                tarDataTable.Dispose();
                                            }
                                            if (curDataUpdator != null)
                                            {
                                                curDataUpdator.Dispose();
                                            }
                                        }
                                    });


                                }
                                catch (InvalidStringFormatException e)
                                {
                                    // Each handler appends a line to sb and marks the exception on
                                    // the context, then continues with the next table, so one
                                    // failing table does not stop the others.
                                    sb.AppendFormat("  表单【ID:{0},标题:{1}】数据提取失败原因：{2}。\r\n", kv.Key, kv.Key, e.Message);
                                    RolContext.MarkException(e);
                                    continue;
                                }
                                catch (InvalidDataValueException e)
                                {
                                    sb.AppendFormat("  表单【ID:{0}, 标题:{1}】数据提取失败原因：{2}。\r\n", kv.Key, kv.Key, e.Message);
                                    RolContext.MarkException(e);
                                    continue;
                                }
                                catch (AuthorizationException e)
                                {
                                    sb.AppendFormat("  表单【ID:{0}, 标题:{1}】数据提取失败原因：{2}。\r\n", kv.Key, kv.Key, e.Message);
                                    RolContext.MarkException(e);
                                    continue;
                                }
                                catch (Exception e)
                                {
                                    sb.AppendFormat("  表单【ID:{0}, 标题:{1}】数据提取失败原因：{2}。\r\n", kv.Key, kv.Key, e.Message);
                                    RolContext.MarkException(e);
                                    continue;
                                }
                            }

                        }
                    }

                }
                #endregion
            }
            catch (Exception e)
            {
                throw e;
            }


        }
        /// <summary>
        /// 获取字段映射中当前任务对应的目标任务
        /// </summary>
        /// <param name="curTask">当前任务</param>
        public List<TaskDefine> GetTarTaskInFieldMapping(TaskDefine curTask)
        {
            return fieldLinkDAO.GetTarTaskInFieldMapping(curTask);
        }

        #region  粘贴指标值的逻辑

        /// <summary>
        /// 根据字段定义获取一个数据更新类
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="fields">字段或者表达式集合，如果需要更新全部的指标，那么需要传NULL进入</param>
        /// <param name="masterKeys">维度</param>
        /// <param name="taskID">任务ID，可为NULL</param>
        public IDataUpdator GetDataUpdator(IContext context, List<object> fields, NameValueSet masterKeys, int taskID)
        {
            IDataQuery q = DefaultDataAccessProvider.NewDataQuery(context);
            q.DefaultTaskId = taskID;
            q.MasterKeys = masterKeys;
            // FieldDefine items become columns and strings become expression columns; any other
            // type is ignored. List order sets column order, and CopyData's copy by position
            // relies on the current and target lists being built in parallel.
            foreach (var item in fields)
            {
                if (item is FieldDefine)
                {
                    FieldDefine field = item as FieldDefine;
                    q.AddColumn(field);
                }
                else if (item is string)
                {
                    string exstr = item.ToString();
                    q.AddExpressionColumn(exstr);
                }


            }
            // The query is opened for update rather than executed. The caller owns the updater and
            // must commit and dispose it, as AutoFetchData does.
            return q.OpenForUpdate(context, true);

        }

        /// <summary>
        /// 根据任务ID获取获取实体和时间介体的KEY
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="isPeriodEntity">是否需要周期实体主维度</param>
        public string GetEntityFieldKey(IContext context, int taskId, Boolean isPeriodEntity)
        {
            string result = "";
            IRunTimeViewController runtimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            //获取任务定义
            TaskDefine task = runtimeViewController.QueryTaskDefine(taskId);
            // Walks all master entities. The last non-period entity supplies the name when
            // isPeriodEntity is false, and the last period entity when it is true. If none
            // qualifies, an empty string is returned.
            for (int i = 0, length = task.MasterEntitiesID.Length; i < length; i++)
            {
                EntityViewDefine entity = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(task.MasterEntitiesID[i]);
                if (!access.IsPeriodEntity(entity.TableID) && isPeriodEntity == false)
                {
                    result = access.GetMasterDimensionName(task.MasterEntitiesID[i]);
                }
                if (access.IsPeriodEntity(entity.TableID))
                {
                    if (isPeriodEntity == true)
                    {
                        result = access.GetMasterDimensionName(task.MasterEntitiesID[i]);
                    }
                }

            }
            return result;
        }

        private List<string> GetEntityDatas(TaskDefine tsk, Boolean getPeriodEntity)
        {
            List<string> result = new List<string>();
            // Picks the task's first non-period or period entity table, reads each row's value of
            // that table's first business key field, and returns the codes in row order. No table,
            // no business key, or an unknown key field gives an empty list.
            TableDefine entityTable = GetEntityTableByTaskAndCode(tsk, "FMDM", getPeriodEntity);
            if (entityTable != null && entityTable.BizKeyFieldsID.Length > 0)
            {
                FieldDefine tmpFiledF = this._dataDefRtCtrl.QueryFieldDefine(entityTable.BizKeyFieldsID[0]);
                if (tmpFiledF != null)
                {

                    IEntityTable entityDataTable = GetEntityTable(this.RolContext, entityTable, new List<FieldDefine> { tmpFiledF });
                    IList<IDataRow> irows = entityDataTable.GetAllRows();
                    foreach (IDataRow tmpIRow in irows)
                    {
                        string code = tmpIRow.GetAsString(tmpFiledF);
                        result.Add(code);
                    }
                }
            }
            return result;

        }
        /// <summary>
        ///  根据表获取实体定义
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="table">实体表</param>
        /// <param name="fields">字段集合</param>
        private IEntityTable GetEntityTable(IContext context, TableDefine table, ICollection<FieldDefine> fields)
        {
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.FilterRowByAuthority = false;
            // Every version date is queried and all rows are loaded with no master key filter; the
            // entity view used is the table's default view.
            query.QueryVersionDate = CaltaFen.ROL.Definitions.TableDefine.DateVersionForAll;
            foreach (FieldDefine fdefine in fields)
            {
                query.AddColumn(fdefine);
            }
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.All;
            query.FilterRowByAuthority = true;
            //加载场景信息
            query.EntityView = entityViewDAO.GetDefaultEntityViewByTable(table.ID);
            IEntityTable entityTable = query.ExecuteQuery(context);

            return entityTable;
        }

        /// <summary>
        /// 根据任务获取实体表
        /// </summary>
        /// <param name="tsk">任务定义</param>
        /// <param name="codeKey">实体代码</param>
        /// <param name="getPeriodEntity">是否获取周期实体</param>
        private TableDefine GetEntityTableByTaskAndCode(TaskDefine tsk, String codeKey, bool getPeriodEntity)
        {
            TableDefine result = null;
            // Returns the first master entity view's table, in task order, whose date-entity
            // status matches the request. Views that cannot be loaded are skipped, and null means
            // none matched.
            foreach (int entityViewId in tsk.MasterEntitiesID)
            {
                EntityViewDefine entityView = this.entityViewDAO.GetEntityView(entityViewId);
                if (entityView !=null)
                {
                    TableDefine fmdmTable = this._dataDefRtCtrl.QueryTableDefine(entityView.TableID);
                    if (getPeriodEntity && IsDateEntity(entityView.TableID))
                    {
                        result = fmdmTable;
                        break;
                    }
                    if (!getPeriodEntity && !IsDateEntity(entityView.TableID))
                    {
                        result = fmdmTable;
                        break;
                    }
                }
                
             
            }
            return result;
        }
        /// <summary>
        /// 根据任务取日期实体
        /// </summary>
        /// <param name="tsk">任务定义</param>
        private TableDefine GetDateEntityTableByTask(TaskDefine tsk)
        {
            TableDefine result = null;
            // Same scan limited to date entities. AddPeriodValueToTask uses this to decide whether
            // a task has a period table.
            foreach (int entityViewId in tsk.MasterEntitiesID)
            {
                EntityViewDefine entityView = this.entityViewDAO.GetEntityView(entityViewId);
                if (entityView !=null &&  IsDateEntity(entityView.TableID) == true)
                {
                    result = this._dataDefRtCtrl.QueryTableDefine(entityView.TableID);
                    break;
                }

            }
            return result;
        }

        /// <summary>
        /// 根据字段判断是否为时间实体，
        /// </summary>
        /// <param name="tableID">表ID</param>
        private bool IsDateEntity(int tableID)
        {
            bool result = false;
            ICollection<FieldDefine> fields = _dataDefRtCtrl.GetAllFieldsInTable(tableID);
            // A table counts as a date entity as soon as any one of its fields has date type; one
            // date column among ten others is enough.
            foreach (FieldDefine field in fields)
            {
                if (field.ValueType == FieldValueType.FIELD_TYPE_DATE)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// 根据字段定义获取一个数据集
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="fields">字段或者表达式集合，如果需要更新全部的指标，那么需要传NULL进入</param>
        /// <param name="masterKeys">维度</param>
        /// <param name="taskID">任务ID，可为NULL</param>
        private IDataTable GetTableData(IContext context, List<object> fields, NameValueSet masterKeys, int taskID)
        {
            IDataQuery q = DefaultDataAccessProvider.NewDataQuery(context);
            q.DefaultTaskId = taskID;
            q.MasterKeys = masterKeys;
            foreach (var item in fields)
            {
                if (item is FieldDefine)
                {
                    FieldDefine field = item as FieldDefine;
                    q.AddColumn(field);
                }
                else if (item is string)
                {
                    string exstr = item.ToString();
                    q.AddExpressionColumn(exstr);
                }


            }
            // Columns are assembled the same way as in GetDataUpdator, but the query is executed
            // for reading only.
            return q.ExecuteQuery(context);
        }

        /// <summary>
        /// Inserts each source row into the updater, copying writable fields by position. Returns
        /// false at once for an empty source or a null updater. When a check table is passed and it
        /// finds a row, that source row is skipped and the return value becomes true, which
        /// AutoFetchData reads as a signal to leave the table alone.
        /// </summary>
        private bool CopyData(IReadonlyTable srcData, IDataUpdator tagData, params IReadonlyTable[] tarDataTable)
        {
            bool result = false;
            if (srcData == null || srcData.Count < 1)
            {
                return result;
            }
            if (tagData == null)
            {

                return result;
            }
            
                for (int rowIndex = 0; rowIndex < srcData.Count; rowIndex++)
                {

                    // The check table is consulted only when one was passed, which AutoFetchData
                    // does for fixed tables.
                    if (tarDataTable != null && tarDataTable.Length > 0)
                    {
                        IReadonlyTable curTable = tarDataTable[0];
                        IDataRow row = curTable.FindRow(srcData.MasterDimensions.ToString());
                        if (row != null)
                        {
                            result = true;
                            continue;
                        }
                    }
                    // Rows are only staged in the updater here; nothing is saved until the caller
                    // commits.
                    IDataRow newRow = tagData.AddInsertedRow();
            
                    for (int fieldIndex = 0; fieldIndex < newRow.FieldsInfo.FieldCount; fieldIndex++)
                    {
                        if (newRow.FieldsInfo.GetCanWrite(fieldIndex, true))
                        {
                            object newRowValue = srcData[rowIndex].GetValue(fieldIndex);
                            // Null source values are not written, and a value the row rejects is
                            // ignored, so one bad cell does not stop the rest of the row.
                            if (newRowValue != null)
                            {
                                try
                                {
                                    newRow.SetValue(fieldIndex, newRowValue);
                                }
                                catch { }
                            }
                        }
                    }
                    try
                    {

                        newRow.ValidateAll();
                    }
                    catch (Exception ex) { 
                        // A validation error whose message contains the empty-value text is
                        // tolerated, so incomplete rows are kept. Any other validation error is
                        // rethrown to AutoFetchData's handlers.
                        if(!ex.Message.Contains("值不允许为空"))
                            throw ex;
                    }
                }

            return result;
        }


        /// <summary>
        /// 更新任务的起始时期
        /// </summary>
        /// <param name="curTask">当前任务</param>
        /// <param name="tarTasks">目标任务集合</param>
        private void UpdateTaskPeriod(TaskDefine curTask, IList<TaskDefine> tarTasks)
        {
            // Finds the earliest first date among the current task and the targets, and copies
            // that task's FromPeriod onto the current task. Example: if a target's period begins
            // before the current task's, the current task adopts that target's FromPeriod. Ties
            // keep the task met first, since only a strictly earlier date replaces it.
            PeriodWrapper curperio = new PeriodWrapper(curTask.FromPeriod);
            DateTime curFromPeroidFirstDate = curperio.GetFirstDate();

            TaskDefine newestTask = curTask;
            foreach (TaskDefine tsk in tarTasks)
            {
                PeriodWrapper tarperio = new PeriodWrapper(tsk.FromPeriod);
                DateTime tarDt = tarperio.GetFirstDate();
                if (curFromPeroidFirstDate > tarDt)
                {
                    curFromPeroidFirstDate = tarDt;
                    newestTask = tsk;
                }

            }
            curTask.FromPeriod = newestTask.FromPeriod;
            try
            {
                this.taskDAO.UpdateTask(curTask);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Collects each task's unit codes from its non-period entity table. It then walks the
        /// tasks from earliest to latest start and extends each unit's version to the FromPeriod of
        /// the first task that contains it. allSaveKeys ensures each code is extended only once,
        /// with the earliest period.
        /// </summary>
        public void UpdateDWVersionInTask(IList<TaskDefine> tarTasks)
        {
            Dictionary<int, List<String>> idKeys = new Dictionary<int, List<string>>();
            //根据任务定义取FMDM
            foreach (TaskDefine task in tarTasks)
            {
                TableDefine entityTable = this.GetEntityTableByTaskAndCode(task, "FMDM", false);
                if (entityTable != null && entityTable.BizKeyFieldsID.Length > 0)
                {
                    FieldDefine tmpFiledF = this._dataDefRtCtrl.QueryFieldDefine(entityTable.BizKeyFieldsID[0]);
                    if (tmpFiledF != null)
                    {
                        IEntityTable entityDataTable = GetEntityTable(this.RolContext, entityTable, new List<FieldDefine> { tmpFiledF });
                        IList<IDataRow> irows = entityDataTable.GetAllRows();
                        foreach (IDataRow tmpIRow in irows)
                        {
                            string code = tmpIRow.GetAsString(tmpFiledF);
                            List<string> tmpKeys = null;
                            if (idKeys.TryGetValue(task.ID, out tmpKeys) == false)
                            {
                                tmpKeys = new List<string>();
                            }
                            tmpKeys.Add(code);
                            idKeys[task.ID] = tmpKeys;
                        }
                    }
                }
            }

            List<String> allSaveKeys = new List<string>();
            // OrderBy is stable, so tasks with equal start dates keep their input order.
            var orderTasks = tarTasks.OrderBy(tsk2 => new PeriodWrapper(tsk2.FromPeriod).GetFirstDate());

            //循环任务按照起始时间排序，只将目标任务数据延期
            foreach (TaskDefine task in orderTasks)
            {
                List<string> tmpEntityKeys = null;
                if (idKeys.TryGetValue(task.ID, out tmpEntityKeys))
                {
                    foreach (String key in tmpEntityKeys)
                    {
                        if (allSaveKeys.Contains(key))
                            continue;

                        //将组织往后延期
                        DwVersionWrapper.ExtendDwVersionTo(key, task.FromPeriod);

                        allSaveKeys.Add(key);

                    }
                }
            }

        }


        /// <summary>
        /// 根据实体成员组装实体键对象
        /// </summary>
        /// <param name="entityKeys">{Key:Value}格式</param>
        private NameValueSet GetEntityKeys(string entityKeys) {

            // Null or empty input yields null rather than an empty set.
            if (string.IsNullOrEmpty(entityKeys) == false)
            {
                NameValueSet navs = new NameValueSet();
                navs.ParseString(entityKeys);
                return navs;
            }


            return null;

        }

        #endregion
        #endregion

        #region
        /// <summary>
        /// 上下文
        /// </summary>
        public IContext RolContext
        {
            get
            {
                // Each read returns the application-wide current context, so every method here
                // works against whatever context is current at the time of the call.
                return AppUtils.CurrentContext;
            }
            set
            {

            }
        }
        #endregion
    }
}
