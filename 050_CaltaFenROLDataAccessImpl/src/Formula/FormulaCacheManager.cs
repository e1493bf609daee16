/*
 * Manages, per task, the formula expression caches for calculation and for checking, an index of
 * which formulas read and write each field, and the group of each form. GetCacheList lazily
 * creates one FormFormulaCacheList per task and kind, with one cache per form and scheme. Each
 * cache is parsed only on first query. BuildFormulasRelation lists both calc and check formulas
 * through BuildRelatedFormula, which fills the temporary _relatedBuilders map, then freezes the
 * result into _relatedCache. Resets either run directly or are sent through the cache
 * synchronization manager, which is given the name of the private ResetCacheSyn or
 * ResetCacheSynNew together with reflection flags.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.lists;
using CaltaFen.Framework.Database;
using CaltaFen.JavaLib.CacheSynchronization;
using CaltaFen.Nep;
using CaltaFen.ROL;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression;
using System.Reflection;
using FormCache = CaltaFen.ROL.DataAccess.Impl.Definitions.FormCache;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{

    /// <summary>
    /// 取数公式缓存管理器
    /// </summary>
    public class FormulaCacheManager
    {


        /// <summary>
        /// { taskId: {schemeId: { fieldUID: [FormulaId]}}}
        /// taskId + schemeId =  64位 long 存储， 1 + 2
        /// 所有报表 都在一个 map内，在不在范围内，看他定义的字段
        /// </summary>
        private readonly Dictionary<long, Dictionary<int, RelatedFormulas>> _relatedCache = new Dictionary<long, Dictionary<int, RelatedFormulas>>(30);


        /// <summary>
        /// 任务ID, {报表ID, 报表分组ID}
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, int>> _formInGroupCache = new Dictionary<int, Dictionary<int, int>>(10);


        /// <summary>
        /// 系统公式id  公式定义 公式表达式
        /// </summary>
        private readonly SystemFormulaCache _sysFmlCache = new SystemFormulaCache();

        /// <summary>
        /// This is the key under which the instance registers with the synchronization manager. It
        /// is built from the static counter, so the third instance created is
        /// "FormulaCacheManager3".
        /// </summary>
        private readonly string _strguid;
        /// <summary>
        /// Counts the instances created in the process. It is only ever incremented.
        /// </summary>
        private static int iflag = 0;

        /// <summary>
        /// 临时存放字段被哪些公式读写关系的辅助map
        /// </summary>
        private Dictionary<int, RelatedFormulasBuilder> _relatedBuilders;//[fieldUID, .....]

        /// <summary>
        /// task的上传缓存
        /// </summary>
        private readonly Dictionary<int, FormFormulaCacheList> _calcCache = new Dictionary<int, FormFormulaCacheList>(30); 

        /// <summary>
        /// 报表下载缓存
        /// </summary>
        private readonly Dictionary<int, FormFormulaCacheList> _checkCache = new Dictionary<int, FormFormulaCacheList>(30);

        /// <summary>
        /// Registration lets reset notifications name this instance through _strguid.
        /// </summary>
        public FormulaCacheManager()
        {
            iflag++;
            _strguid = "FormulaCacheManager" + iflag;

            CacheSynchronizationManager.CacheSyncManager.Register(this, _strguid);
        }


        /// <summary>
        /// 获取缓存List
        /// </summary> 
        private FormFormulaCacheList GetCacheList(bool isCalc, int taskId)
        {
            // isCalc selects the calculation cache; otherwise the check cache is used. Each map is
            // locked on its own.
            Dictionary<int, FormFormulaCacheList> targetCache = isCalc ? _calcCache : _checkCache;

            FormFormulaCacheList cacheList;

            // The whole build runs while the map is locked, so concurrent first requests for one
            // task produce a single list. Requests for other tasks of the same kind wait
            // meanwhile.
            lock (targetCache)
            {
                if (!targetCache.TryGetValue(taskId, out cacheList))
                {
                    IRunTimeViewController runtimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

                    IFormulaDefinitionsController formulaDefinitionsController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
                    // Every scheme of the task later gets a cache for every form, whatever the
                    // scheme itself covers.
                    ICollection<FormulaSchemeDefine> formulaSchemeDefs = formulaDefinitionsController.GetAllFormulaSchemeDefines(taskId);

                    IEnumerable<int> allForms;
                    Dictionary<int, int> formInGroupForTask;
                    lock (_formInGroupCache)
                    {
                    // The group map is shared by the calc and check lists, so whichever list is
                    // built second reuses the forms gathered for the first.
                    if (_formInGroupCache.TryGetValue(taskId, out formInGroupForTask))
                    {
                        //保证 创建 _caches 后，allForms 还存在
                        allForms = formInGroupForTask.Keys;
                    }
                    else
                    {
                        formInGroupForTask = new Dictionary<int, int>(60); //5分组60个表

                        //按分组级进行遍历
                        List<int> allForms0 = new List<int>();
                        allForms0.Add(0); //编码为0的表代表树根，即1级数据分组

                        //报表在分组缓存中的信息
                        formInGroupForTask.Add(0, 0);

                        // Groups are visited depth first using an explicit stack. Root groups are
                        // pushed in reverse so they pop in the order the controller returned them.
                        Stack<int> allFormGroups = new Stack<int>();
                        IList<FormGroup> allFormGroups0 = runtimeViewController.QueryRootGroupsByTask(taskId);
                        // For example, root groups [A, B] are pushed as B then A, so A is popped
                        // and its subtree finishes before B.
                        for (int i = allFormGroups0.Count - 1; i >= 0; i--)
                        {
                            allFormGroups.Push(allFormGroups0[i].ID);
                        }
                        while (allFormGroups.Count > 0)
                        {
                            int parentFormGroupId = allFormGroups.Pop();
                            IList<FormGroup> childFormGroups0 = runtimeViewController.GetChildFormGroups(parentFormGroupId);

                            // Children are pushed before the parent's forms are recorded, but they
                            // pop only afterwards. Forms are therefore listed group by group in
                            // pre-order.
                            for (int i = childFormGroups0.Count - 1; i >= 0; i--)
                            {
                                allFormGroups.Push(childFormGroups0[i].ID);
                            }

                            IList<FormDefine> allForms0_InGroup = runtimeViewController.GetAllFormsInGroup(parentFormGroupId, false);
                            foreach (FormDefine form in allForms0_InGroup)
                            {
                                // A form reached through more than one group keeps the first group
                                // found and is listed once.
                                if (!formInGroupForTask.ContainsKey(form.ID))
                                {
                                    allForms0.Add(form.ID);

                                    //报表在分组缓存中的信息
                                    formInGroupForTask.Add(form.ID, parentFormGroupId);
                                }
                            }
                        }

                        allForms = allForms0;
                        _formInGroupCache.Add(taskId, formInGroupForTask);
                    }
                    }

                    cacheList = new FormFormulaCacheList();

                    // The set keeps each form to one cache per scheme, even if a form ID occurs
                    // twice in the sequence.
                    HashSet<int> existsFormId = new HashSet<int>();
                    foreach (int formId in allForms)
                    {
                        //解决公式表达式在报表间共享的问题，避免重复的（不同的）公式表达式
                        if (!existsFormId.Contains(formId))
                        {
                            existsFormId.Add(formId);

                            //公式表达式初始化
                            foreach (FormulaSchemeDefine formulaSchemeDef in formulaSchemeDefs)
                            {
                                //每个公式方案初始化一套
                                FormFormulaCache formCache = new FormFormulaCache(taskId, formulaSchemeDef.ID, formId);
                                // Caches are added form by form and, within each form, in scheme
                                // order. For example, the root entry 0 plus 3 forms with 2 schemes
                                // gives 8 caches.
                                cacheList.AddCache(formCache);
                            }
                        }
                    }
                    // Only the list is stored here; none of its caches is parsed until it is first
                    // queried.
                    targetCache.Add(taskId, cacheList);
                }
            }
            return cacheList;
        }

        /// <summary>
        /// 重置公式类型声明缓存
        /// </summary>
        /// <param name="taskId">任务ID</param>
        public void ResetCache(int taskId)
        {
            // In cluster mode the reset is sent as a notification, with the task ID in its
            // signature and as its argument. Otherwise it runs locally at once.
            if (CacheSynParameter.IsUseCacheSyn)
            {
                String methodSign = "Reset|Cache:" + taskId;
                Object[] args = { taskId };
                CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
                CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(
                    methodSign, new SyncMethodInfo(_strguid, "ResetCacheSyn",flags), args);
            }
            else
            {
                ResetCacheSyn(taskId);
            }
        }

        /// <summary>
        /// These reflection flags go out with the method name, so the private instance methods
        /// below can be invoked by name.
        /// </summary>
        private BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod;
        /// <summary>
        /// Drops both lists for the task, so the next request rebuilds them from current
        /// definitions. It also removes every relation map of the task by passing -1 as the scheme.
        /// _formInGroupCache is left untouched, so rebuilt lists reuse the group layout already
        /// gathered.
        /// </summary>
        private void ResetCacheSyn(int taskId)
        {
            lock (_calcCache)
                _calcCache.Remove(taskId);
            lock (_checkCache)
                _checkCache.Remove(taskId);
            ResetFormulasRelation(taskId, -1);
        }

        /// <summary>
        ///  重置公式类型声明缓存
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="schemeId">公式方案ID</param>
        /// <param name="formId">报表ID</param>
        public void ResetCache(int taskId, int schemeId, int formId)
        {
            if (CacheSynParameter.IsUseCacheSyn)
            {
                // The IDs are concatenated as text with no separator. For example, task 1, scheme
                // 2, form 3 gives "Reset|Cache:123".
                String methodSign = "Reset|Cache:" + taskId + schemeId + formId;
                Object[] args = { taskId, schemeId, formId };

                CacheSynchronizationManager.CacheSyncManager.SwitchOnClusterNotifier(true);
                CacheSynchronizationManager.CacheSyncManager.NotifyDataChanged(
                    methodSign, new SyncMethodInfo(_strguid, "ResetCacheSynNew", flags), args);
            }
            else
            {
                ResetCacheSynNew(taskId, schemeId, formId);
            }
        }

        /// <summary>
        /// Only lists that already exist for the task are touched; each resets its matching cache
        /// or appends a new one. Only this scheme's relation map is dropped.
        /// </summary>
        private void ResetCacheSynNew(int taskId, int schemeId, int formId)
        {
            FormFormulaCacheList cacheList;
            if (_calcCache.TryGetValue(taskId, out cacheList))
            {
                cacheList.ResetCache(taskId, schemeId, formId);
            }
            if (_checkCache.TryGetValue(taskId, out cacheList))
            {
                cacheList.ResetCache(taskId, schemeId, formId);
            }

            ResetFormulasRelation(taskId, schemeId);
        }


        /// <summary>
        /// 按照报表的顺序,枚举报表的所有上传公式
        /// </summary>
        /// <param name="context">业务数据环境</param>
        /// <param name="selector">公式选择器，此公式选择器可以 考虑 公式类型，公式方案，报表等</param>
        /// <param name="listMethod">公式枚举方法，准备备选案</param>
        public void ListCalcFormulas(IContext context, FormulaSelector selector, FormulaListor listMethod)
        {
            FormFormulaCacheList cacheList = GetCacheList(true, selector.TaskId);
            if (cacheList != null)
                cacheList.ListFormulas(context, selector, listMethod, true, _sysFmlCache);
        }

        public void ListCheckFormulas(IContext context, FormulaSelector selector, FormulaListor listMethod)
        {
            FormFormulaCacheList cacheList = GetCacheList(false, selector.TaskId);
            if (cacheList != null)
                cacheList.ListFormulas(context, selector, listMethod, false, _sysFmlCache);
        }


        /// <summary>
        /// 构建任务 每个字段 和 每个公式的 读写关系
        /// </summary>
        private Dictionary<int, RelatedFormulas> BuildFormulasRelation(IContext context, int taskId, int schemeId)
        {
            // The task goes into the high 32 bits and the scheme into the low bits. For example,
            // task 5, scheme 7 gives (5 << 32) + 7 = 21474836487.
            long taskSchemeId = taskId;
            taskSchemeId = (taskSchemeId << 32) + schemeId;

            Dictionary<int, RelatedFormulas> cacheTask;

            // Fast path under the lock. The result is rechecked under the lock before anything
            // is built.
            lock (_relatedCache)
                if (_relatedCache.TryGetValue(taskSchemeId, out cacheTask))//创建过，直接取出来
                    return cacheTask;


            lock (_relatedCache)
            {
                if (!_relatedCache.TryGetValue(taskSchemeId, out cacheTask))
                {
                    //引用公式的id 和 依赖性关系

                    _relatedBuilders = new Dictionary<int, RelatedFormulasBuilder>(10000);

                    try
                    {
                        FormulaSelector selector = new FormulaSelector(taskId, schemeId);
                        // Calc and check formulas of the scheme are both listed, so a field's
                        // lists combine both kinds. As a side effect, every selected form cache
                        // gets parsed.
                        ListCalcFormulas(context, selector, BuildRelatedFormula);//获取 上传公式和依赖关系
                        ListCheckFormulas(context, selector, BuildRelatedFormula);

                        // Each builder is frozen into an immutable relation entry keyed by field
                        // UID.
                        cacheTask = new Dictionary<int, RelatedFormulas>(_relatedBuilders.Count);
                        foreach (KeyValuePair<int, RelatedFormulasBuilder> pair in _relatedBuilders)
                        {
                            cacheTask.Add(pair.Key, pair.Value.GetRelatedFormulas());
                        }

                        // The map is stored only after both listings succeed. If either listing
                        // throws, nothing is cached and the next call tries again.
                        _relatedCache.Add(taskSchemeId, cacheTask);
                    }
                    finally
                    {
                        // The finally block runs even on failure, so a later call starts from a
                        // fresh builder map.
                        _relatedBuilders.Clear();
                        _relatedBuilders = null;//构建报表模式下不应该再被访问
                    }
                }
            }
            return cacheTask;

        }

        /// <summary>
        /// 根据条件根据任务或任务实例清除指定的公式关系缓存
        /// </summary>
        private void ResetFormulasRelation(int taskId, int schemeId)
        {
            lock (_relatedCache)
            {
                // A non-negative scheme removes one key. A negative scheme, such as the -1 from
                // ResetCacheSyn, removes all of the task's keys by comparing the high 32 bits; for
                // example, 21474836487 >> 32 is 5.
                if (schemeId >= 0)
                {
                    long id = taskId;
                    id = (id << 32) + schemeId;
                    _relatedCache.Remove(id);
                }
                else
                {
                    // Keys are collected first because removing from a Dictionary while
                    // enumerating its Keys throws.
                    List<long> removedList = new List<long>();
                    foreach (long id in _relatedCache.Keys)
                    {
                        if (id >> 32 == taskId)
                            removedList.Add(id);
                    }
                    foreach (long removedKey in removedList)
                        _relatedCache.Remove(removedKey);
                }
            }
        }

        public RelatedFormulas GetRelatedFormulas(IContext context, int taskId, int schemeId, int fieldUID)
        {
            RelatedFormulas related;
            // The result is null when no formula of the task and scheme reads or writes the field.
            Dictionary<int, RelatedFormulas> relatedForms = BuildFormulasRelation(context, taskId, schemeId);
            relatedForms.TryGetValue(fieldUID, out related);
            GetFormulaExpressions(context, taskId, schemeId, 10362, -29702, false);
            return related;
        }

        /// <summary>
        /// 构建公式关系时的枚举方法
        /// </summary>
        private void BuildRelatedFormula(FormulaDefine formula, List<Expression> expressions)
        {
            // For each expression, the formula ID is added to the read list of every field it
            // reads. It is also added to the write list of its write field when that UID is
            // positive. Repeated IDs are removed later, when the builders are frozen.
            for (int i = 0, sz = expressions.Count; i < sz; ++i)
            {
                Expression expression = expressions[i];
                foreach (int fieldUID in expression.ReadFieldUIDs)
                {
                    RelatedFormulasBuilder builders;
                    if (!_relatedBuilders.TryGetValue(fieldUID, out builders))
                    {
                        builders = new RelatedFormulasBuilder();
                        _relatedBuilders.Add(fieldUID, builders);
                    }
                    builders._readFormulas.Add(formula.ID);
                }
                int writeFieldUID = expression.WriteFieldUID;
                if (writeFieldUID > 0)
                {
                    RelatedFormulasBuilder builders;
                    if (!_relatedBuilders.TryGetValue(writeFieldUID, out builders))
                    {
                        builders = new RelatedFormulasBuilder();
                        _relatedBuilders.Add(writeFieldUID, builders);
                    }
                    builders._writeFormulas.Add(formula.ID);

                    // A field is flagged only when an auto-executing formula writes it
                    // unconditionally. GetAutoCalcDataLinks selects data links on this flag.
                    if (formula.AutoExecute && expression.IsAlwaysWrite)
                    {
                        builders._hasAutoExecWrite = true;
                    }
                }
            }
        }


        /// <summary>
        /// Returns the IDs, in the form's data link order, of those data links whose field has such
        /// an auto-executing write. The result is empty when there are none.
        /// </summary>
        public List<int> GetAutoCalcDataLinks(IContext context, int taskId, int schemeId, int formId)
        {
            List<int> dataLinkIds = new List<int>();

            DefinitionsCache definitionsCache = (DefinitionsCache)((Framework.ROLContext)Context.GetRolContext(context)).Instance.CompiledCache;

            FormDefine form = definitionsCache.ViewDefinitions.GetForm(formId);
            FormCache formCache = definitionsCache.ViewDefinitions.FindFormCache(form);

            Dictionary<int, RelatedFormulas> relatedForms = BuildFormulasRelation(context, taskId, schemeId);

            foreach (DataLinkDefine dataLink in formCache.DataLinks)
            {
                RelatedFormulas related = null;
                // The data link ID is first tried as a field UID. If it is not found, the UID of
                // its traced query field is tried instead.
                if (!relatedForms.TryGetValue(dataLink.ID, out related))
                {
                    QueryField field = definitionsCache.QueryAllocator.GetTracedQueryField(dataLink.ID);
                    if (field != null)
                        relatedForms.TryGetValue(field.UID, out related);
                }
                if (related != null && related.HasAutoExecWrite)
                {
                    dataLinkIds.Add(dataLink.ID);
                }
            }

            return dataLinkIds;
        }

        /// <summary>
        /// 获取公式对应的写指标
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="schemeId">方案ID</param>
        /// <param name="formId">表ID</param>
        /// <param name="formulaId">公式ID</param>
        /// <returns>公式对应的写指标列表</returns>
        public List<int> GetFormulaWriteUIds(int taskId, int schemeId, int formId, int formulaId)
        {
            // Uses the check list, and asks the cache directly without building it first.
            FormFormulaCacheList cacheList = this.GetCacheList(false, taskId);

            FormFormulaCache cache = cacheList.GetCache(schemeId, formId); // formid 对应表达式缓存

            // Null means the form has no cache for this scheme, for example a form outside the
            // task's group tree.
            if (cache == null)//不关联表
            {
                return null;
            }

            return cache.GetFormulaWriteUIds(formulaId);
        }

        /// <summary>
        /// 获取公式对应的表达式列表
        /// </summary>
        /// <param name="context">业务数据环境</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="schemeId">方案ID</param>
        /// <param name="formId">表ID</param>
        /// <param name="formulaId">公式ID</param>
        /// <param name="isCalc">公式上传Flag</param>
        /// <returns>公式对应的表达式列表</returns>
        public List<Expression> GetFormulaExpressions(IContext context, int taskId, int schemeId, int formId, int formulaId, bool isCalc)
        {

            // This finds the cache and parses it on first use; null means the form has no cache
            // for the scheme.
            FormFormulaCache cache = QueryFormFormulaCache(context, taskId, schemeId, formId, isCalc);


            if (cache == null)
            {
                return null;
            }

            return cache.GetFormulaExpressions(formulaId);
        }

        /// <summary>
        /// 获取公式对应的表达式列表
        /// </summary>
        /// <param name="context">业务数据环境</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="schemeId">方案ID</param>
        /// <param name="formId">表ID</param>
        /// <param name="formulaIds">公式ID列表</param>
        /// <param name="isCalc">公式上传Flag</param>
        /// <returns>公式对应的表达式列表</returns>
        public List<Expression> GetFormulaExpressions(IContext context, int taskId, int schemeId, int formId, List<int> formulaIds, bool isCalc)
        {
            FormFormulaCache cache = QueryFormFormulaCache(context, taskId, schemeId, formId, isCalc);

            List<Expression> expressions = new List<Expression>();
            foreach (int formulaId in formulaIds)
            {
                // Formulas with no expressions in the cache add nothing. The result is empty, not
                // null, even when the cache itself is missing.
                List<Expression> subExpressions = cache == null ? null : cache.GetFormulaExpressions(formulaId);
                if (subExpressions != null)
                    expressions.AddRange(subExpressions);
            }

            return expressions;
        }

        /// <summary>
        /// Shared lookup for the expression queries: it uses the list for the chosen kind and
        /// parses the cache with a new parser for the task if it is not yet initialized.
        /// </summary>
        private FormFormulaCache QueryFormFormulaCache(IContext context, int taskId, int schemeId, int formId, bool isCalc)
        {
            FormFormulaCacheList cacheList = this.GetCacheList(isCalc, taskId);
            FormFormulaCache cache = cacheList.GetCache(schemeId, formId);
            if (cache != null && !cache.Initialized)
            {
                DefinitionsCache definitionCache = (DefinitionsCache)((Framework.ROLContext)Context.GetRolContext(context)).Instance.CompiledCache;
                com.miletra.expression.parsing.Parser parser = definitionCache.CreateFormulaParserEBDA(taskId, true);
                cache.BuildCache(context, parser, isCalc, _sysFmlCache);
            }
            return cache;
        }

        /// <summary>
        /// 获取公式对应的表达式列表中的键列表
        /// </summary>
        /// <param name="context">业务数据环境</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="schemeId">方案ID</param>
        /// <param name="formId">表ID</param>
        /// <param name="formulaId">公式ID</param>
        /// <param name="isCalc">公式上传Flag</param>
        /// <returns>公式对应的表达式列表中的键列表</returns>
        public System.Collections.Generic.ICollection<string> GetVarCodeInFormulaExpressions(IContext context, int taskId, int schemeId, int formId, int formulaId, bool isCalc)
        {
            List<Expression> expressions = this.GetFormulaExpressions(context, taskId, schemeId, formId, formulaId, isCalc);
            if (expressions == null || expressions.Count == 0)
            {
                // Callers always get a collection: an empty list when the formula has no
                // expressions.
                return new List<string>(0);
            }

            return QueryVarCodeInExpressions(expressions);
        }

        private static System.Collections.Generic.ICollection<string> QueryVarCodeInExpressions(List<Expression> expressions)
        {
            // The codes are gathered into a set, so each one appears once, in set order rather
            // than expression order.
            System.Collections.Generic.HashSet<string> keys = new System.Collections.Generic.HashSet<string>();
            foreach (Expression expression in expressions)
            {
                if (expression.VarCodes == null || expression.VarCodes.Count == 0)
                    continue;

                foreach (string key in expression.VarCodes)
                {
                    if (!keys.Contains(key))
                    {
                        keys.Add(key);

                    }
                }
            }
            return keys;
        }

        public System.Collections.Generic.ICollection<string> GetVarCodeInExpressions(IContext context, int taskId, int schemeId, int formId, bool isCalc)
        {
            FormFormulaCache cache = QueryFormFormulaCache(context, taskId, schemeId, formId, isCalc);
            if (cache == null)
            {
                return new List<string>(0);
            }

            // Takes every formula expression of the form, so the result covers all of its
            // formulas.
            List<Expression> expressions = cache.GetAllFormulaExpressions();

            return QueryVarCodeInExpressions(expressions);
        }

        public int GetFormInGroupFromCache(int taskId, int formId)
        {
            Dictionary<int, int> formInGroupForTask;
            int formGroupId;
            // Reads only what GetCacheList has already gathered. It returns -1 for an unknown task
            // or form, and 0 for the root entry form 0.
            if (_formInGroupCache.TryGetValue(taskId, out formInGroupForTask))
                if (formInGroupForTask.TryGetValue(formId, out formGroupId))
                    return formGroupId;
            return -1;
        }

        public FormulaDefine QuerySystemFormula(int formulaId)
        {
            return _sysFmlCache.GetFormulaDefine(formulaId);
        }



        public bool HasGradeWarning(IContext context, int taskId, int schemeId, int formId)
        {
            FormFormulaCacheList cacheList = this.GetCacheList(false, taskId);

            List<FormFormulaCache> cacheList_;


            // A formId of -1 checks every cache of the scheme across forms; any other value checks
            // at most one cache.
            if (formId == -1)
            {

                cacheList_ = cacheList.GetCache(schemeId);
            }
            else
            {

                FormFormulaCache cache = cacheList.GetCache(schemeId, formId);
                cacheList_ = new List<FormFormulaCache>();
                if (cache != null)
                    cacheList_.Add(cache);
            }




            if (cacheList_ == null) return false;



            foreach (var cache1 in cacheList_)
            {
                // Caches are parsed as the loop reaches them, each with its own new parser. The
                // loop stops at the first warning, so later caches may stay unbuilt.
                if (!cache1.Initialized)
                {
                    DefinitionsCache definitionCache = (DefinitionsCache)((Framework.ROLContext)Context.GetRolContext(context)).Instance.CompiledCache;
                    com.miletra.expression.parsing.Parser parser = definitionCache.CreateFormulaParserEBDA(taskId, true);
                    cache1.BuildCache(context, parser, false, _sysFmlCache);
                }
                if (cache1.HasGradeWarning())
                {
                    return true;
                }
            }

            return false;

        }
    }
}
