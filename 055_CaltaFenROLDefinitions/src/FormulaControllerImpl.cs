/*
 * Keeps in-memory indexes of formula schemes, formulas, forms and per-task formula scripts, and
 * answers lookups from them. The indexes are filled once from the runtime store when an instance
 * is built. Each write goes first to the runtime store. Scheme and formula writes also repeat the
 * change in the design-time store. Then the indexes are updated, either directly or, when cache
 * synchronization is on, by passing the synchronization manager the name of a private *Cache
 * method and its arguments. The Syn* methods copy schemes, formulas and formula variables from the
 * design-time controller into the runtime store by deleting the runtime copies and inserting fresh
 * ones; because the indexes share the same definition objects, every cache method has to keep all
 * of them consistent by ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.JavaLib.CacheSynchronization;
using com.miletra.util;
using CaltaFen.ROL.Definitions.Formula.Variable;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;

namespace CaltaFen.ROL.Definitions
{
    //公式
    class FormulaControllerImpl : IFormulaDefinitionsController ,IFormulaDefinitionsControllerExtend
    {
        /// <summary>
        /// Reads AppUtils.CurrentContext on every access rather than holding it, so each call uses
        /// whichever context is current at that moment.
        /// </summary>
        private IContext Context { get { return AppUtils.CurrentContext; } }

        /// <summary>
        /// 清除缓存
        /// </summary>
        private void ClearData()
        {
            // Sets every index to null instead of emptying it, so after this call any lookup,
            // cache method or LoadData would dereference null until new dictionaries are assigned.
            this.m_FormulaDictById = null;
            this.m_FormulaSchemeDictById = null;
            this.m_FormulasByScheme = null;
            this.m_FormulasByForm = null;
            this.m_FormulaSchemesByTask = null;
            this.m_FormulasDictByCode = null;
            this.m_FormById = null;
            this.m_FormulaScriptByTask = null;
        }

        /// <summary>
        /// The shared synchronization manager. The constructor registers this instance with it
        /// under _strguid, and every write that runs with cache synchronization on sends its cache
        /// update through it.
        /// </summary>
        private CacheSynchronizationManager _cacheSyncManager = CacheSynchronizationManager.CacheSyncManager;

        /// <summary>
        /// Binding flags for instance, non-public methods, handed over in each SyncMethodInfo next
        /// to a private cache method's name. The method names written as strings below must
        /// therefore match those private methods exactly, and each validateParams array must follow
        /// that method's parameter order.
        /// </summary>
        private System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance |
                     System.Reflection.BindingFlags.NonPublic |
                     System.Reflection.BindingFlags.InvokeMethod;

        /// <summary>
        /// Runtime-store DAO. Every write goes here first, and several methods read current rows
        /// from it rather than from the caches.
        /// </summary>
        private FormulaDAO m_Dao = new FormulaDAO(ParamType.RunTime);
        /// <summary>
        /// Design-time DAO. The public insert, update, delete and swap methods for schemes and
        /// formulas repeat each runtime change here; the script and Syn* methods do not.
        /// </summary>
        private FormulaDAO m_DesignDao = new FormulaDAO(ParamType.DesignTime);

        /// <summary>
        /// Used only to list design-time forms when finding forms that exist at runtime but not at
        /// design time.
        /// </summary>
        private FormDAO m_frmDesignDao = new FormDAO(ParamType.DesignTime);
        /// <summary>
        /// Checks that a task ID exists in the runtime store before a script is saved or a task is
        /// synchronized.
        /// </summary>
        private TaskDAO m_tskDao = new TaskDAO(ParamType.RunTime);

        //<公式ID,FormulaDefine>
        private Dictionary<int, FormulaDefine> m_FormulaDictById = new Dictionary<int, FormulaDefine>();

        //<公式方案ID,FormulaSchemeDefine>
        private Dictionary<int, FormulaSchemeDefine> m_FormulaSchemeDictById = new Dictionary<int, FormulaSchemeDefine>();

        //<公式方案ID,该公式方案下的所有公式定义>
        private Dictionary<int, List<FormulaDefine>> m_FormulasByScheme = new Dictionary<int, List<FormulaDefine>>();

        //<表单Id,该表单下的所有公式定义>
        private Dictionary<int, List<FormulaDefine>> m_FormulasByForm = new Dictionary<int, List<FormulaDefine>>();

        //<任务id，该任务下的所有公式方案>
        private Dictionary<int, List<FormulaSchemeDefine>> m_FormulaSchemesByTask = new Dictionary<int, List<FormulaSchemeDefine>>();

        //<公式定义code,该公式定义下的所有公式定义>
        private Dictionary<string, List<FormulaDefine>> m_FormulasDictByCode = new Dictionary<string, List<FormulaDefine>>();

        //<表单ID,表单对象>
        private Dictionary<int, FormDefine> m_FormById = new Dictionary<int, FormDefine>();

        //<任务ID,ScriptDefine>
        private Dictionary<int, FormulaScriptDefine> m_FormulaScriptByTask = new Dictionary<int, FormulaScriptDefine>();

        /// <summary>
        /// Static, so it counts the instances built in the process; each constructor increments it
        /// to derive a distinct registration key.
        /// </summary>
        static int iflag = 0;

        /// <summary>
        /// Registration key with the synchronization manager, e.g. "FormulaControllerImpl1" for the
        /// first instance and "FormulaControllerImpl2" for the second. It is also placed in every
        /// SyncMethodInfo next to the cache method name.
        /// </summary>
        private readonly string _strguid;
        
        /// <summary>
        /// 构造函数
        /// </summary>
        public FormulaControllerImpl()
        {
            // Field initializers have already created the index dictionaries before this body
            // runs, and LoadData fills them. LoadData runs before registration, so the indexes are
            // complete by the time this instance is registered with the manager.
            this.LoadData();
            iflag++;
            _strguid = "FormulaControllerImpl" + iflag;
            _cacheSyncManager.Register(this, _strguid);
        }

        /// <summary>
        /// Builds all indexes from the runtime store using local runtime DAOs. Order matters:
        /// tasks, forms and schemes are loaded before formulas, because a formula joins the form
        /// and scheme indexes only when its form or scheme is already cached. Dictionary.Add throws
        /// ArgumentException on a repeated task, form, scheme or formula ID, which aborts
        /// construction.
        /// </summary>
        private void LoadData()
        {
            FormulaDAO fdao = new FormulaDAO(ParamType.RunTime);
            TaskDAO tdao = new TaskDAO(ParamType.RunTime);
            FormDAO fomDao = new FormDAO(ParamType.RunTime);
            //按任务加载公式方案定义
            List<TaskDefine> allTask = tdao.GetAllTasks();
            // A null task list leaves the per-task scheme index empty. A task whose scheme list
            // comes back null gets no entry, and GetAllFormulaSchemeDefines then returns an empty
            // list for it.
            if (allTask != null)
            {
                foreach (TaskDefine task in allTask)
                {
                    List<FormulaSchemeDefine> defineList = fdao.GetFormulaSchemeInTask(task.ID);

                    if (defineList != null)
                    {
                        m_FormulaSchemesByTask.Add(task.ID, defineList);
                    }
                }
            }

            //加载所有表单，加入缓存
            List<FormDefine> formdefines = fomDao.GetAllFormDefines();
            foreach (FormDefine fmdefine in formdefines)
            {
                m_FormById.Add(fmdefine.ID, fmdefine);
            }

            //加载所有公式方案
            List<FormulaSchemeDefine> fdefineList = fdao.GetAllFormulaSchemes();
            foreach (FormulaSchemeDefine fdef in fdefineList)
            {
                m_FormulaSchemeDictById.Add(fdef.ID, fdef);
            }


            //所有公式定义加入缓存
            List<FormulaDefine> allFormulaDefine = fdao.GetAllFormulas();
            // Each formula object is put into every index it qualifies for, so all indexes hold
            // the same instance, and an in-place change such as a new Order is seen through all of
            // them.
            foreach (FormulaDefine defin in allFormulaDefine)
            {
                //维护id--definition的对应关系
                m_FormulaDictById.Add(defin.ID, defin);

                List<FormulaDefine> formulaList;
                // Groups formulas by Code across all schemes and forms. For example, two formulas
                // with code X in schemes 3 and 7 end up as one list of two under X. On a miss,
                // TryGetValue leaves formulaList null, so a new list is created.
                if (!m_FormulasDictByCode.TryGetValue(defin.Code, out formulaList))
                {
                    if (formulaList == null)
                    {
                        formulaList = new List<FormulaDefine>();
                    }
                    formulaList.Add(defin);
                    m_FormulasDictByCode.Add(defin.Code, formulaList);
                }
                else
                {
                    if (formulaList == null)
                    {
                        formulaList = new List<FormulaDefine>();
                    }
                    formulaList.Add(defin);
                    m_FormulasDictByCode[defin.Code] = formulaList;
                }

                //维护form--formulaList的对应关系
                if (defin.FormID == 0)
                {
                    // Formulas with FormID 0 belong to no form and are kept together under key 0,
                    // which is what GetAllFormulasInForm reads for formID 0.
                    List<FormulaDefine> allObjFormulaList = null;
                    if (!m_FormulasByForm.TryGetValue(0, out allObjFormulaList))
                    {
                        allObjFormulaList = new List<FormulaDefine>();
                    }
                    allObjFormulaList.Add(defin);
                    m_FormulasByForm[0] = allObjFormulaList;
                }

                //表单存在的时候再维护
                FormDefine fdf = null;
                // A formula whose nonzero FormID is not among the cached forms gets no form-index
                // entry, although it stays in the ID and code indexes.
                if (m_FormById.TryGetValue(defin.FormID, out fdf))
                {
                    List<FormulaDefine> objFormulaList = null;
                    if (!m_FormulasByForm.TryGetValue(fdf.ID, out objFormulaList))
                    {
                        objFormulaList = new List<FormulaDefine>();
                    }
                    objFormulaList.Add(defin);
                    m_FormulasByForm[fdf.ID] = objFormulaList;
                }

                //公式方案存在的时候再维护
                FormulaSchemeDefine fsd = null;
                // A formula whose SchemeID is not a cached scheme is likewise left out of
                // m_FormulasByScheme.
                if (m_FormulaSchemeDictById.TryGetValue(defin.SchemeID, out fsd))
                {
                    List<FormulaDefine> fmlSchemeList = null;
                    if (!m_FormulasByScheme.TryGetValue(defin.SchemeID, out fmlSchemeList))
                    {
                        fmlSchemeList = new List<FormulaDefine>();
                    }
                    fmlSchemeList.Add(defin);
                    m_FormulasByScheme[fsd.ID] = fmlSchemeList;
                }
            }

            //加载脚本定义缓存
            List<FormulaScriptDefine> allFormulaScriptDefine = fdao.GetAllFormulaScriptDefines();
            foreach (FormulaScriptDefine sfDefine in allFormulaScriptDefine)
            {
                // When several scripts share a TaskId, the one that comes later in the store's
                // order replaces the earlier one, so at most one script is kept per task.
                if (!m_FormulaScriptByTask.ContainsKey(sfDefine.TaskId))
                {
                    m_FormulaScriptByTask.Add(sfDefine.TaskId, sfDefine);
                }
                else
                {
                    m_FormulaScriptByTask[sfDefine.TaskId] = sfDefine;
                }
            }

        }
        /// <summary>
        /// 查询公式方案
        /// </summary>
        /// <param name="formulaSchemeID">公式方案ID</param>
        /// <returns></returns>
        public FormulaSchemeDefine QueryFormulaSchemeDefine(int formulaSchemeID)
        {
            FormulaSchemeDefine formulaSchemeDefine = null;
            // An unknown ID yields null instead of throwing.
            if (!m_FormulaSchemeDictById.TryGetValue(formulaSchemeID, out formulaSchemeDefine))
            {
                return null;
            }
            return formulaSchemeDefine;
        }

        /// <summary>
        /// 获取任务下的所有公式方案
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <returns>任务下的所有公式方案</returns>
        public ICollection<FormulaSchemeDefine> GetAllFormulaSchemeDefines(int taskID)
        {
            List<FormulaSchemeDefine> formulaSchemeDefines = null;
            // An unknown task yields a new empty read-only list. Otherwise the result is a
            // read-only wrapper over the cached list itself, so later inserts into that list show
            // through it.
            if (!m_FormulaSchemesByTask.TryGetValue(taskID, out formulaSchemeDefines))
            {
                return new List<FormulaSchemeDefine>().AsReadOnly();
            }
            return formulaSchemeDefines.AsReadOnly();
        }


        /// <summary>
        /// 查询公式定义
        /// </summary>
        /// <param name="formulaID">公式ID</param>
        /// <returns></returns>
        public FormulaDefine QueryFormulaDefine(int formulaID)
        {
            FormulaDefine formulaDefine = null;
            // An unknown ID yields null instead of throwing.
            if (!m_FormulaDictById.TryGetValue(formulaID, out formulaDefine))
            {
                return null;
            }
            return formulaDefine;
        }

        /// <summary>
        /// 查找所有公式方案下面符合条件的公式定义
        /// </summary>
        /// <param name="formulaDefineCode">要查找的公式定义的CODE</param>
        /// <returns>公式定义集合</returns>
        public ICollection<FormulaDefine> FindFormulaDefine(string formulaDefineCode)
        {
            List<FormulaDefine> formulaDefineList = null;
            // Returns every cached formula with this code, across all schemes and forms, as a
            // read-only view of the cached list. A code with no formulas gives an empty list,
            // while a null code makes the dictionary lookup throw ArgumentNullException.
            if (!m_FormulasDictByCode.TryGetValue(formulaDefineCode, out formulaDefineList))
            {
                return new List<FormulaDefine>().AsReadOnly();
            }
            return formulaDefineList.AsReadOnly();
        }

        /// <summary>
        /// 查找制定公式方案下面符合条件的公式定义
        /// </summary>
        /// <param name="formulaDefineCode">要查找的公式定义的CODE</param>
        /// <param name="schemeId">公式方案ID</param>
        /// <returns>公式定义集合</returns>
        public FormulaDefine FindFormulaDefine(string formulaDefineCode, int schemeId)
        {
            List<FormulaDefine> mFormulaDefines=null;

            // A missing code falls back to an empty list, so the loop runs zero times and null is
            // returned.
            List<FormulaDefine> formulaDefineList= m_FormulasDictByCode.TryGetValue(formulaDefineCode, out mFormulaDefines) ? 
                mFormulaDefines : new List<FormulaDefine>();

            foreach (FormulaDefine define in formulaDefineList)
            {
                // The first formula in the code list whose scheme matches is returned.
                // InsertFormulaDefine rejects a code that already exists in the same scheme, so at
                // most one entry normally matches.
                if (define.SchemeID == schemeId)
                {
                    return define;
                }
            }
            return null;
        }

        /// <summary>
        /// 查找窗体公式方案下面符合条件的公式定义
        /// </summary>
        /// <param name="formulaCode">要查找的公式定义的CODE</param>
        /// <param name="formId">窗体ID</param>
        /// <returns>公式定义集合</returns>
        public FormulaDefine FindFormulaByCodeInForm(string formulaCode, int formId)
        {
            List<FormulaDefine> mFormulaDefines=null;

            // A missing code falls back to an empty list, so null is returned.
            List<FormulaDefine> formulaDefineList = m_FormulasDictByCode.TryGetValue(formulaCode, out mFormulaDefines) ? 
                                                        mFormulaDefines : new List<FormulaDefine>();

            foreach (FormulaDefine define in formulaDefineList)
            {
                // Returns the first formula with this code on the given form, and formId 0 matches
                // formulas not tied to any form. When several schemes use the same code on one
                // form, the one earliest in the code list wins.
                if (define.FormID == formId)
                {
                    return define;
                }
            }
            return null;
        }

        /// <summary>
        /// 查询指定方案的所有公式定义
        /// </summary>
        /// <param name="formulaSchemeID">方案ID</param>
        /// <returns></returns>
        public ICollection<FormulaDefine> GetAllFormulasInScheme(int formulaSchemeID)
        {
            List<FormulaDefine> allFormulas = null;
            // Returns a read-only view of the live scheme list. UpdateFormulaDefineCache replaces
            // a scheme's list with a new object, so a view obtained earlier keeps showing the old
            // list after such an update.
            if (!m_FormulasByScheme.TryGetValue(formulaSchemeID, out allFormulas))
            {
                return new List<FormulaDefine>().AsReadOnly();
            }
            return allFormulas.AsReadOnly();
        }

        /// <summary>
        /// 查询指定表单的所有公式定义
        /// </summary>
        /// <param name="formulaSchemeID">方案ID</param>
        /// <param name="formID">表单ID</param>
        /// <returns></returns>
        public ICollection<FormulaDefine> GetAllFormulasInForm(int formulaSchemeID, int formID)
        {
            List<FormulaDefine> allFormulas = null;
            // Starts from the formulas indexed under the form; formID 0 gives the formulas
            // attached to no form, and an unindexed form gives none.
            List<FormulaDefine> farray = m_FormulasByForm.TryGetValue(formID, out allFormulas) ? allFormulas : new List<FormulaDefine>();

            FormDefine fdefine = null;
            // Either lookup may leave its variable null. A null form or a null scheme rules out
            // the shared-form rule below.
            m_FormById.TryGetValue(formID, out fdefine);

            FormulaSchemeDefine fsDefine = null;
            m_FormulaSchemeDictById.TryGetValue(formulaSchemeID, out fsDefine);

            List<FormulaDefine> rarray = new List<FormulaDefine>();

            // Collects every cached scheme with AutoExecute set, whatever its task, for use by the
            // shared-form rule.
            Dictionary<int, FormulaSchemeDefine> locakDic = new Dictionary<int, FormulaSchemeDefine>();
            foreach (FormulaSchemeDefine scdefine in m_FormulaSchemeDictById.Values)
            {
                if (scdefine.AutoExecute)
                {
                    locakDic.Add(scdefine.ID, scdefine);
                }
            }

            foreach (FormulaDefine df in farray)
            {
                //任务下共享，方案是自动流转，窗体是任务的，窗体是共享的
                if (fdefine != null && fdefine.TaskId == 0 && fdefine.FormulaShare && fsDefine != null && fsDefine.AutoExecute)
                {
                    if (locakDic.ContainsKey(df.SchemeID) || df.SchemeID == 0)
                    {
                        rarray.Add(df);
                    }
                } //自动流转且非任务共享的/任务下，方案非自动流转（方案就是任务），所有公式都参与执行
                else if (df.SchemeID == formulaSchemeID)
                {
                    rarray.Add(df);
                }
            }

            // Unlike the other lookups, this returns a newly built list, so it does not change as
            // the caches change.
            return rarray.AsReadOnly();
        }

        /// <summary>
        /// 创建公式方案定义，填充ID等基本属性
        /// </summary>
        /// <returns>公式方案定义</returns>
        public FormulaSchemeDefine CreateFormulaSchemeDefine()
        {
            FormulaSchemeDefine fsd = new FormulaSchemeDefine();
            // The ID is taken from the scheme ID sequence. Nothing is stored until the object is
            // passed to InsertFormulaSchemeDefine.
            fsd.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.FormulaSchemeIdSeq);
            return fsd;
        }

        /// <summary>
        /// 插入公式方案定义
        /// </summary>
        /// <param name="formulaSchemeDefine">公式方案定义</param>
        /// <returns></returns>
        public int InsertFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine)
        {
            // Runs before the ID check and any store write, so anything it throws stops the insert
            // before anything is written.
            formulaSchemeDefine.CheckAndComplete();

            // Throws FormulaSchemeInsertException if the ID is already cached. Only the cache is
            // consulted here, not either store.
            FormulaSchemeIsExist(formulaSchemeDefine);

            // The value the runtime store returns becomes both the cache key and this method's
            // result, instead of formulaSchemeDefine.ID.
            int intResult = Context.ForStepByStep().DoStep<int>(delegate(IContext ctx)
            {
                return m_Dao.AddFormulaScheme(formulaSchemeDefine);
            });

            //修改设计期库
            m_DesignDao.AddFormulaScheme(formulaSchemeDefine);

            // With cache synchronization on, the cache change is sent as a notification naming
            // InsertFormulaSchemeDefineCache, and this instance's indexes are not touched here.
            // With it off, the change is applied directly. Every write method below follows the
            // same pattern.
            if (CacheSynParameter.IsUseCacheSyn)
            {
                // The key names the operation, the kind and the ID; for a returned ID of 42 it
                // reads "Insert|FormulaSchemeDefine:42".
                string keys = "Insert|FormulaSchemeDefine:" + intResult;

                object[] validateParams = new object[2];

                validateParams[0] = intResult;
                validateParams[1] = formulaSchemeDefine;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "InsertFormulaSchemeDefineCache", flags), validateParams);
            }
            else
            {
                InsertFormulaSchemeDefineCache(intResult, formulaSchemeDefine);
            }

            return intResult;
        }

        /// <summary>
        /// Add throws if the ID is already cached, and in that case the task index is not changed.
        /// The scheme is appended to its task's list, and a list is created for a task that has
        /// none yet. Both indexes hold the same object.
        /// </summary>
        private void InsertFormulaSchemeDefineCache(int id, FormulaSchemeDefine formulaSchemeDefine)
        {
            m_FormulaSchemeDictById.Add(id, formulaSchemeDefine);
            List<FormulaSchemeDefine> definelist = null;
            if (m_FormulaSchemesByTask.TryGetValue(formulaSchemeDefine.TaskID, out definelist))
            {
                definelist.Add(formulaSchemeDefine);

            }
            else
            {
                m_FormulaSchemesByTask.Add(formulaSchemeDefine.TaskID, new List<FormulaSchemeDefine>() { formulaSchemeDefine });
            }
        }

        /// <summary>
        /// 修改公式方案定义
        /// </summary>
        /// <param name="formulaSchemeDefine">公式方案定义</param>
        public void UpdateFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine)
        {
            // Runs before any store write, so anything it throws leaves both stores and the caches
            // unchanged.
            formulaSchemeDefine.CheckAndComplete();

            IStepByStepWorker sw = this.Context.ForStepByStep();
            sw.DoStep(delegate(IContext ctx)
            {
                this.m_Dao.UpdateFormulaScheme(formulaSchemeDefine);
            });

            //修改设计期库
            this.m_DesignDao.UpdateFormulaScheme(formulaSchemeDefine);

            if (CacheSynParameter.IsUseCacheSyn)
            {
                // For a scheme with ID 42 the key reads "Update|FormulaSchemeDefine:42"; the
                // single parameter matches UpdateFormulaSchemeDefineCache.
                string keys = "Update|FormulaSchemeDefine:" + formulaSchemeDefine.ID;

                object[] validateParams = new object[1];
                validateParams[0] = formulaSchemeDefine;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "UpdateFormulaSchemeDefineCache", flags), validateParams);
            }
            else
            {
                UpdateFormulaSchemeDefineCache(formulaSchemeDefine);
            }
        }

        /// <summary>
        /// Requires the scheme's task to already have a list, otherwise the indexer throws
        /// KeyNotFoundException. The entry with the same ID is removed and the new object is
        /// appended, so an updated scheme moves to the end of its task list: updating 2 in [1,2,3]
        /// gives [1,3,2]. If no entry has the ID, temp stays a newly built object that was not
        /// taken from the list, and the new object is still appended.
        /// </summary>
        private void UpdateFormulaSchemeDefineCache(FormulaSchemeDefine formulaSchemeDefine)
        {
            m_FormulaSchemeDictById[formulaSchemeDefine.ID] = formulaSchemeDefine;

            List<FormulaSchemeDefine> definelist = m_FormulaSchemesByTask[formulaSchemeDefine.TaskID];

            FormulaSchemeDefine temp = new FormulaSchemeDefine();
            foreach (FormulaSchemeDefine ffdefine in definelist)
            {
                if (ffdefine.ID == formulaSchemeDefine.ID)
                {
                    temp = ffdefine;
                    break;
                }
            }

            definelist.Remove(temp);
            definelist.Add(formulaSchemeDefine);

            m_FormulaSchemesByTask[formulaSchemeDefine.TaskID] = definelist;
        }
        /// <summary>
        /// 删除公式方案定义
        /// </summary>
        /// <param name="formulaSchemeID">公式方案定义ID</param>
        public void DeleteFormulaSchemeDefine(int formulaSchemeID)
        {
            // Formulas are removed from the runtime store one by one before the scheme step. The
            // scheme row is removed afterwards, and the scheme and formula cache entries with it.
            FormulaSchemeDefine fsd = this.m_Dao.GetFormulaSchemeByID(formulaSchemeID);

            // The formulas are read from the runtime store before anything is deleted, because
            // this same list later drives the design-time deletes and the cache removals. The
            // scheme must exist: for an unknown ID, fsd is null and reading fsd.ID throws
            // NullReferenceException before anything is deleted.
            List<FormulaDefine> formulaDefineList = m_Dao.GetFormulasBySchemeID(fsd.ID);
            foreach (FormulaDefine sDefine in formulaDefineList)
            {
                // These formula rows are deleted directly through the DAO, outside the step worker
                // that removes the scheme row.
                this.m_Dao.DelFormula(sDefine);
            }

            IStepByStepWorker sw = this.Context.ForStepByStep();
            sw.DoStep(delegate(IContext ctx)
            {
                this.m_Dao.DelFormulaScheme(fsd);
            });

            //修改设计期库
            this.m_DesignDao.DelFormulaScheme(fsd);
            // The design-time scheme is removed first and then each of its formulas, using the
            // list read from the runtime store.
            foreach (FormulaDefine formula in formulaDefineList)
            {
                m_DesignDao.DelFormula(formula);
            }

            foreach (FormulaDefine formula in formulaDefineList)
            {
                // Formula cache entries are removed before the scheme's own entry.
                // DeleteFormulaDefineCache needs each formula to be in m_FormulaDictById and needs
                // its form, scheme and code lists to be present.
                if (CacheSynParameter.IsUseCacheSyn)
                {
                    string formulaKeys = "Delete|FormulaDefine:" + formula.ID;

                    object[] formulaParams = new object[1];
                    formulaParams[0] = formula.ID;

                    _cacheSyncManager.SwitchOnClusterNotifier(true);
                    _cacheSyncManager.NotifyDataChanged(formulaKeys,
                        new SyncMethodInfo(_strguid,
                            "DeleteFormulaDefineCache", flags), formulaParams);
                }
                else
                {
                    DeleteFormulaDefineCache(formula.ID);
                }
            }

            if (CacheSynParameter.IsUseCacheSyn)
            {
                string keys = "Delete|FormulaSchemeDefine:" + formulaSchemeID;

                object[] validateParams = new object[2];

                validateParams[0] = formulaSchemeID;
                // fsd is passed along so the cache method can find the scheme's task list after
                // the rows are gone.
                validateParams[1] = fsd;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "DeleteFormulaSchemeDefineCache", flags), validateParams);
            }
            else
            {
                DeleteFormulaSchemeDefineCache(formulaSchemeID, fsd);
            }

            fsd = null;
        }

        /// <summary>
        /// Removing an ID that is not in m_FormulaSchemeDictById does nothing, but fsd.TaskID must
        /// have a list, otherwise the indexer throws. The break is required: removing from
        /// definelist while the foreach is still running would make the enumerator throw
        /// InvalidOperationException on its next step.
        /// </summary>
        private void DeleteFormulaSchemeDefineCache(int formulaSchemeId, FormulaSchemeDefine fsd)
        {
            m_FormulaSchemeDictById.Remove(formulaSchemeId);

            List<FormulaSchemeDefine> definelist = m_FormulaSchemesByTask[fsd.TaskID];
            foreach (FormulaSchemeDefine f in definelist)
            {
                if (f.ID == fsd.ID)
                {
                    definelist.Remove(f);
                    break;
                }
            }

            m_FormulaSchemesByTask[fsd.TaskID] = definelist;
        }

        /// <summary>
        /// 交换公式方案定义顺序
        /// </summary>
        /// <param name="orinFormulaSchemeID">原公式方案</param>
        /// <param name="targetFormulaSchemeID">目标公式方案</param>
        public void ExchangeFormulaSchemeOrder(int orinFormulaSchemeID, int targetFormulaSchemeID)
        {
            // Both schemes are read from the runtime store, not the cache. A missing one comes
            // back null and is passed on to SwapFormulaScheme and the cache method.
            FormulaSchemeDefine orinFormula = m_Dao.GetFormulaSchemeByID(orinFormulaSchemeID);
            FormulaSchemeDefine targetFormula = m_Dao.GetFormulaSchemeByID(targetFormulaSchemeID);

            IStepByStepWorker sw = this.Context.ForStepByStep();
            // The store swap runs before the cache method, which overwrites Order on these same
            // objects. Running it afterwards would give the DAO orders that had already been
            // swapped.
            sw.DoStep(delegate(IContext ctx)
            {
                this.m_Dao.SwapFormulaScheme(orinFormula, targetFormula);
            });

            //修改设计期库
            m_DesignDao.SwapFormulaScheme(orinFormula, targetFormula);

            if (CacheSynParameter.IsUseCacheSyn)
            {
                string keys = "Exchange|FormulaSchemeDefine:" + orinFormulaSchemeID + ":" + targetFormulaSchemeID;

                object[] validateParams = new object[2];
                validateParams[0] = orinFormula;
                validateParams[1] = targetFormula;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "ExchangeFormulaSchemeOrderCache", flags), validateParams);
            }
            else
            {
                ExchangeFormulaSchemeOrderCache(orinFormula, targetFormula);
            }
        }

        /// <summary>
        /// Swaps the Order values on the two passed objects, so "A" and "B" become "B" and "A", and
        /// stores those objects in m_FormulaSchemeDictById in place of the cached instances. Only
        /// orinFormula's task list is searched, so a target scheme in another task keeps its old
        /// Order there. Entries matched by ID get the new Order explicitly, since they may be
        /// different instances from the passed ones.
        /// </summary>
        private void ExchangeFormulaSchemeOrderCache(FormulaSchemeDefine orinFormula, FormulaSchemeDefine targetFormula)
        {
            string order = orinFormula.Order;
            orinFormula.Order = targetFormula.Order;
            targetFormula.Order = order;
            m_FormulaSchemeDictById[orinFormula.ID] = orinFormula;
            m_FormulaSchemeDictById[targetFormula.ID] = targetFormula;

            List<FormulaSchemeDefine> definelist = m_FormulaSchemesByTask[orinFormula.TaskID];

            foreach (FormulaSchemeDefine f in definelist)
            {
                if (f.ID == orinFormula.ID)
                {
                    f.Order = orinFormula.Order;
                }
                if (f.ID == targetFormula.ID)
                {
                    f.Order = targetFormula.Order;
                }
            }
        }



        /// <summary>
        /// 获取所有公式方案定义
        /// </summary>
        /// <returns>公式方案定义集合</returns>
        public ICollection<FormulaSchemeDefine> GetAllFormulaScheme()
        {
            // Copies the values into a new list, so callers get a snapshot that later inserts or
            // removals do not change. The definition objects themselves are still the cached ones.
            return m_FormulaSchemeDictById.Values.ToList().AsReadOnly();
        }

        /// <summary>
        /// 查询公式ID的最大值
        /// </summary>
        /// <returns>公式ID的最大值</returns>
        public int QueryFormulaMaxSequenceValue()
        {
            // Asks the design-time store directly rather than any cache.
            return m_DesignDao.QueryFormulaMaxSequenceValue();
        }

        /// <summary>
        /// 创建公式定义，填充ID等基本属性
        /// </summary>
        /// <returns>公式方案定义</returns>
        public FormulaDefine CreateFormulaDefine()
        {
            FormulaDefine formulaDefine = new FormulaDefine();
            formulaDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.FormulaIdSeq);
            // Sets an ID from the formula sequence and a new string order from OrderGenerator.
            // Nothing is stored until InsertFormulaDefine is called.
            formulaDefine.Order = OrderGenerator.NewStringOrder();
            return formulaDefine;
        }

        /// <summary>
        /// 插入公式定义
        /// </summary>
        /// <param name="formulaDefine">公式定义</param>
        /// <returns></returns>
        public int InsertFormulaDefine(FormulaDefine formulaDefine)
        {
            formulaDefine.CheckAndComplete();
            // A duplicate ID is checked against the runtime store, whereas a scheme insert checks
            // only the cache.
            if (this.m_Dao.GetFormulaByID(formulaDefine.ID) != null)
                throw new FormulaInsertException(ResourceRefConst.formulaInsertExceptionIDExist);

            //相同方案下公式编码不允许重复
            FormulaDefine sameCodeFormula = this.Context.ForStepByStep().DoStep<FormulaDefine>(delegate(IContext ctx)
            {
                return this.m_Dao.GetFormulaByCode(formulaDefine.Code, formulaDefine.SchemeID);
            });

            // The code must be unique within the scheme in both stores. A match in either store
            // throws FormulaInsertException before any write. Only the runtime lookup runs through
            // the step worker.
            if (sameCodeFormula != null || this.m_DesignDao.GetFormulaByCode(formulaDefine.Code, formulaDefine.SchemeID) != null)
                throw new FormulaInsertException(ResourceRefConst.formulaInsertExceptionCodeExist);

            // The runtime store's return value becomes the cache key and this method's result.
            int intResult = Context.ForStepByStep().DoStep<int>(delegate(IContext ctx)
            {
                return this.m_Dao.AddFormula(formulaDefine);
            });
            //修改设计期库
            this.m_DesignDao.AddFormula(formulaDefine);

            if (CacheSynParameter.IsUseCacheSyn)
            {
                // The two parameters, the returned ID and the definition, follow
                // InsertFormulaDefineCache's parameter order.
                string keys = "Insert|FormulaDefine:" + intResult;

                object[] validateParams = new object[2];

                validateParams[0] = intResult;
                validateParams[1] = formulaDefine;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "InsertFormulaDefineCache", flags), validateParams);
            }
            else
            {
                InsertFormulaDefineCache(intResult, formulaDefine);
            }

            return intResult;
        }

        /// <summary>
        /// m_FormulaDictById.Add throws if the ID is already cached, before any other index
        /// changes. Unlike LoadData, this indexes the formula under its FormID and SchemeID even
        /// when that form or scheme is not cached, creating lists as needed. The same object goes
        /// into all four indexes.
        /// </summary>
        private void InsertFormulaDefineCache(int id, FormulaDefine formulaDefine)
        {
            m_FormulaDictById.Add(id, formulaDefine);

            List<FormulaDefine> list = null;
            if (m_FormulasByForm.TryGetValue(formulaDefine.FormID, out list))
            {
                list.Add(formulaDefine);
            }
            else
            {
                m_FormulasByForm.Add(formulaDefine.FormID, new List<FormulaDefine>() { formulaDefine });
            }

            list = null;
            if (m_FormulasByScheme.TryGetValue(formulaDefine.SchemeID, out list))
            {
                list.Add(formulaDefine);
            }
            else
            {
                m_FormulasByScheme.Add(formulaDefine.SchemeID, new List<FormulaDefine>() { formulaDefine });
            }

            list = null;
            if (m_FormulasDictByCode.TryGetValue(formulaDefine.Code, out list))
            {
                list.Add(formulaDefine);
            }
            else
            {
                m_FormulasDictByCode.Add(formulaDefine.Code, new List<FormulaDefine>() { formulaDefine });
            }


        }

        /// <summary>
        /// 修改公式定义
        /// </summary>
        /// <param name="formulaDefine">公式定义</param>
        public void UpdateFormulaDefine(FormulaDefine formulaDefine)
        {
            // Runs before the uniqueness check and any write, so anything it throws leaves the
            // stores unchanged.
            formulaDefine.CheckAndComplete();

            //相同方案下公式编码不允许重复
            FormulaDefine sameCodeFormula = this.m_Dao.GetFormulaByCode(formulaDefine.Code, formulaDefine.SchemeID);
            // A code match is allowed only when it is the formula being updated. This check uses
            // only the runtime store and throws a plain Exception.
            if (sameCodeFormula != null && sameCodeFormula.ID != formulaDefine.ID)
                throw new Exception("相同方案下公式编码不允许重复！");

            IStepByStepWorker sw = this.Context.ForStepByStep();
            sw.DoStep(delegate(IContext ctx)
            {
                this.m_Dao.UpdateFormula(formulaDefine);
            });
            //修改设计期库
            this.m_DesignDao.UpdateFormula(formulaDefine);

            if (CacheSynParameter.IsUseCacheSyn)
            {
                // For formula ID 42 the key reads "Update|FormulaDefine:42"; the single parameter
                // matches UpdateFormulaDefineCache.
                string keys = "Update|FormulaDefine:" + formulaDefine.ID;

                object[] validateParams = new object[1];
                validateParams[0] = formulaDefine;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "UpdateFormulaDefineCache", flags), validateParams);
            }
            else
            {
                UpdateFormulaDefineCache(formulaDefine);
            }

        }

        /// <summary>
        /// The formula must already be cached under its ID, otherwise the indexer throws
        /// KeyNotFoundException. The old instance is kept so that its entries in the form, code and
        /// scheme indexes can be found and removed before the new object takes their place.
        /// </summary>
        private void UpdateFormulaDefineCache(FormulaDefine formulaDefine)
        {
            FormulaDefine oldFormula = m_FormulaDictById[formulaDefine.ID];
            // The old code is read before the ID index is overwritten, because it names the code
            // list the formula has to leave.
            string oldFormulaCode = oldFormula.Code;
            m_FormulaDictById[formulaDefine.ID] = formulaDefine;

            //处理m_FormulaByFrom
            this.DealFormulasByFormCache(oldFormula, formulaDefine);

            //重置m_FormulaDictByCode
            FormulaDefine temp = m_FormulasDictByCode[oldFormulaCode].Find(
                                    delegate(FormulaDefine f) { return f.ID == formulaDefine.ID; });
            // If the code is unchanged, the formula is removed from and re-added to the same list,
            // which moves it to the end: updating b in [a,b,c] gives [a,c,b'].
            m_FormulasDictByCode[oldFormulaCode].Remove(temp);
            if (!m_FormulasDictByCode.ContainsKey(formulaDefine.Code))
            {
                m_FormulasDictByCode[formulaDefine.Code] = new List<FormulaDefine>();
            }
            m_FormulasDictByCode[formulaDefine.Code].Add(formulaDefine);

            //重置m_FormulaByScheme
            List<FormulaDefine> oldSchemeFormulas = null;
            // The formula is removed from the old scheme's list only when its scheme changed.
            // Removing by ID catches any instance with that ID.
            if (oldFormula.SchemeID != formulaDefine.SchemeID
                && m_FormulasByScheme.TryGetValue(oldFormula.SchemeID, out oldSchemeFormulas))
            {
                oldSchemeFormulas.RemoveAll(delegate(FormulaDefine f) { return f.ID == formulaDefine.ID; });
            }

            List<FormulaDefine> fdefines = null;
            if (!m_FormulasByScheme.TryGetValue(formulaDefine.SchemeID, out fdefines))
            {
                fdefines = new List<FormulaDefine>();
            }

            // Rebuilds the new scheme's list in order, either replacing the entry with the same ID
            // in place or appending. Example: if scheme 4 holds [10,11,12], updating 11 within
            // scheme 4 gives [10,11',12]. Moving 11 from scheme 3 to scheme 4 when scheme 4 held
            // [20] drops 11 from scheme 3 and gives [20,11'] for scheme 4.
            List<FormulaDefine> fdefieList = new List<FormulaDefine>();
            bool replaced = false;
            foreach (FormulaDefine ffdefine in fdefines)
            {
                if (ffdefine.ID == formulaDefine.ID)
                {
                    fdefieList.Add(formulaDefine);
                    replaced = true;
                }
                else
                {
                    fdefieList.Add(ffdefine);
                }
            }
            if (!replaced)
            {
                fdefieList.Add(formulaDefine);
            }

            // A new list object is stored, so read-only views returned earlier by
            // GetAllFormulasInScheme keep showing the old list.
            m_FormulasByScheme[formulaDefine.SchemeID] = fdefieList;
        }

        /// <summary>
        /// Keeps m_FormulasByForm in step with an update. If the form is unchanged, the old
        /// instance is replaced at the position IndexOf finds, so its position is kept; if it is
        /// not in the list, IndexOf gives -1 and the assignment throws ArgumentOutOfRangeException.
        /// If the form changed, the old instance leaves the old form's list and the new object is
        /// appended to the new form's list. That list must already exist, otherwise the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        private void DealFormulasByFormCache(FormulaDefine oldFormula, FormulaDefine updateFormula)
        {
            if (oldFormula.FormID == updateFormula.FormID)
            {
                List<FormulaDefine> fdefines = this.m_FormulasByForm[oldFormula.FormID];
                int fIndex = fdefines.IndexOf(oldFormula);

                fdefines[fIndex] = updateFormula;
            }
            else
            {
                List<FormulaDefine> oldFdefines = this.m_FormulasByForm[oldFormula.FormID];
                oldFdefines.Remove(oldFormula);

                List<FormulaDefine> newFdefines = this.m_FormulasByForm[updateFormula.FormID];
                newFdefines.Add(updateFormula);
            }
        }

        /// <summary>
        /// 删除公式定义
        /// </summary>
        /// <param name="formulaID">公式定义ID</param>
        public void DeleteFormulaDefine(int formulaID)
        {
            // The runtime row is removed through the step worker, then the design-time row is
            // removed directly, and only then the cache entries.
            IStepByStepWorker sw = this.Context.ForStepByStep();
            sw.DoStep(delegate(IContext ctx)
            {
                this.m_Dao.DelFormulaById(formulaID);
            });

            //修改设计期库
            this.m_DesignDao.DelFormulaById(formulaID);

            if (CacheSynParameter.IsUseCacheSyn)
            {
                string keys = "Delete|FormulaDefine:" + formulaID;

                object[] validateParams = new object[1];
                validateParams[0] = formulaID;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "DeleteFormulaDefineCache", flags), validateParams);
            }
            else
            {
                DeleteFormulaDefineCache(formulaID);
            }
        }

        /// <summary>
        /// The formula must be cached, and lists must exist for its FormID, SchemeID and Code; a
        /// missing key throws KeyNotFoundException. The ID entry is removed before the lists are
        /// touched.
        /// </summary>
        private void DeleteFormulaDefineCache(int formulaID)
        {
            FormulaDefine fd = m_FormulaDictById[formulaID];
            string code = (m_FormulaDictById[formulaID]).Code;
            int formid = m_FormulaDictById[formulaID].FormID;
            int schemeId = m_FormulaDictById[formulaID].SchemeID;
            m_FormulaDictById.Remove(formulaID);
            // Remove locates the entry with Equals. This finds the cached entry because every
            // index holds the same instance that LoadData or the insert and update cache methods
            // put in.
            m_FormulasByForm[formid].Remove(fd);
            m_FormulasByScheme[schemeId].Remove(fd);
            m_FormulasDictByCode[code].Remove(fd);

            fd = null;
        }

        /// <summary>
        /// 交换公式定义顺序
        /// </summary>
        /// <param name="orinFormulaID">原公式定义</param>
        /// <param name="targetFormulaID">目标公式定义</param>
        public void ExchangeFormulaOrder(int orinFormulaID, int targetFormulaID)
        {
            // Both formulas are read from the runtime store, not the cache. The cache method uses
            // them only to locate lists.
            FormulaDefine orinFormula = m_Dao.GetFormulaByID(orinFormulaID);
            FormulaDefine targetFormula = m_Dao.GetFormulaByID(targetFormulaID);

            IStepByStepWorker sw = this.Context.ForStepByStep();
            // The store swap runs before any cache change, on the orders the runtime store
            // currently holds.
            sw.DoStep(delegate(IContext ctx)
            {
                this.m_Dao.SwapFormula(orinFormula, targetFormula);
            });

            //修改设计期库
            m_DesignDao.SwapFormula(orinFormula, targetFormula);

            if (CacheSynParameter.IsUseCacheSyn)
            {
                string keys = "Exchange|FormulaDefine:" + orinFormulaID + ":" + targetFormulaID;

                // The four parameters follow ExchangeFormulaOrderCache's order: the two IDs, then
                // the two definitions.
                object[] validateParams = new object[4];
                validateParams[0] = orinFormulaID;
                validateParams[1] = targetFormulaID;
                validateParams[2] = orinFormula;
                validateParams[3] = targetFormula;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "ExchangeFormulaOrderCache", flags), validateParams);
            }
            else
            {
                ExchangeFormulaOrderCache(orinFormulaID, targetFormulaID, orinFormula, targetFormula);
            }
        }

        /// <summary>
        /// The orders come from the cached instances, not from the passed objects, and both are
        /// read before either is written. Writing first would let the second read see the value
        /// already swapped. Example: cached orders "A" for the original and "B" for the target
        /// become "B" and "A". The passed objects only supply FormID, SchemeID and Code to find the
        /// lists. If a list has no entry with the ID, Find returns null and setting Order on it
        /// throws NullReferenceException.
        /// </summary>
        private void ExchangeFormulaOrderCache(int orinFormulaID, int targetFormulaID, FormulaDefine orinFormula, FormulaDefine targetFormula)
        {
            string order = (m_FormulaDictById[orinFormulaID]).Order;
            string targetOrder = m_FormulaDictById[targetFormulaID].Order;

            //原m_FormulasDictById
            m_FormulaDictById[orinFormulaID].Order = targetOrder;

            //原m_FormulasbyForm
            m_FormulasByForm[orinFormula.FormID].Find(
                delegate(FormulaDefine f) { return f.ID == orinFormulaID; }).Order = targetOrder;

            //原m_FormulasbyScheme
            m_FormulasByScheme[orinFormula.SchemeID].Find(
                delegate(FormulaDefine f) { return f.ID == orinFormulaID; }).Order = targetOrder;

            //原m_FormulasByCode
            m_FormulasDictByCode[orinFormula.Code].Find(
                delegate(FormulaDefine f) { return f.ID == orinFormulaID; }).Order = targetOrder;

            //目标m_FormulasDictById
            m_FormulaDictById[targetFormulaID].Order = order;

            //目标m_FormulasbyForm
            m_FormulasByForm[targetFormula.FormID].Find(
                delegate(FormulaDefine f) { return f.ID == targetFormulaID; }).Order = order;

            //目标m_FormulasbyScheme
            m_FormulasByScheme[targetFormula.SchemeID].Find(
                delegate(FormulaDefine f) { return f.ID == targetFormulaID; }).Order = order;

            //目标m_FormulasByCode
            m_FormulasDictByCode[targetFormula.Code].Find(
                delegate(FormulaDefine f) { return f.ID == targetFormulaID; }).Order = order;
        }

        /// <summary>
        /// 公式方案定义是否已经存在
        /// </summary>
        /// <param name="formulaSchemeDefine">公式方案</param>
        private void FormulaSchemeIsExist(FormulaSchemeDefine formulaSchemeDefine)
        {
            // Checks only the cache, so an ID that exists in a store but not in the cache passes.
            if (m_FormulaSchemeDictById.ContainsKey(formulaSchemeDefine.ID))
            {
                throw new FormulaSchemeInsertException(ResourceRefConst.formulaSchemeInsertExceptionIdExist);
            }
        }

        /// <summary>
        /// 获取所有公式定义
        /// </summary>
        /// <returns></returns>
        public List<FormulaDefine> GetAllFormulas()
        {
            // Returns a new list of the cached formulas; changing the list does not affect the
            // cache, though the formula objects are shared.
            return m_FormulaDictById.Values.ToList();
        }

        /// <summary>
        /// 获取所有公式方案
        /// </summary>
        /// <returns></returns>
        public List<FormulaSchemeDefine> GetAllFormulaSchemes()
        {
            return m_FormulaSchemeDictById.Values.ToList();
        }

        /// <summary>
        /// 获取所有公式批定义
        /// </summary>
        /// <returns></returns>
        public List<FormulaScriptDefine> GetAllFormulaScriptDefines()
        {
            // Holds at most one script per task, since the index is keyed by TaskId.
            return m_FormulaScriptByTask.Values.ToList();
        }

        /// <summary>
        /// 根据任务ID获取公式批定义
        /// </summary>
        /// <param name="taskId">任务ID</param>
        public FormulaScriptDefine GetFormulaScriptDefineByTaskId(int taskId)
        {
            FormulaScriptDefine fsDefine = null;
            if (m_FormulaScriptByTask.TryGetValue(taskId, out fsDefine))
            {
                return fsDefine;
            }
            return null;
        }
        /// <summary>
        /// 插入公式批定义
        /// </summary>
        /// <param name="formulaScriptDefine">公式批定义</param>
        public bool InsertFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            // Any exception, whether from the runtime store or from the cache, becomes false. Only
            // the runtime store is written, not through the step worker and not the design-time
            // store.
            try
            {
                this.m_Dao.InsertFormulaEcriptDefine(formulaScriptDefine);

                // With cache synchronization on, true is returned once the notification is sent.
                // With it off, the cache method's result is returned.
                if (CacheSynParameter.IsUseCacheSyn)
                {
                    string keys = "Insert|FormulaScriptDefine:" + formulaScriptDefine.TaskId;

                    object[] validateParams = new object[1];
                    validateParams[0] = formulaScriptDefine;

                    _cacheSyncManager.SwitchOnClusterNotifier(true);
                    _cacheSyncManager.NotifyDataChanged(keys,
                        new SyncMethodInfo(_strguid,
                            "InsertFormulaScriptDefineCache", flags), validateParams);
                }
                else
                {
                    return InsertFormulaScriptDefineCache(formulaScriptDefine);
                }
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Add throws when the task already has a cached script. InsertFormulaScriptDefine catches
        /// that and returns false after the store insert has run.
        /// </summary>
        private bool InsertFormulaScriptDefineCache(FormulaScriptDefine formulaScriptDefine)
        {
            m_FormulaScriptByTask.Add(formulaScriptDefine.TaskId, formulaScriptDefine);
            return true;
        }

        /// <summary>
        /// 修改公式批定义
        /// </summary>
        /// <param name="formulaScriptDefine">公式批定义</param>
        public bool UpdateFormulaScriptDefine(FormulaScriptDefine formulaScriptDefine)
        {
            try
            {
                // Any exception becomes false. Only the runtime store is updated.
                this.m_Dao.UpdateFormulaScriptDefine(formulaScriptDefine);

                if (CacheSynParameter.IsUseCacheSyn)
                {
                    string keys = "Update|FormulaScriptDefine:" + formulaScriptDefine.TaskId;

                    object[] validateParams = new object[1];
                    validateParams[0] = formulaScriptDefine;

                    _cacheSyncManager.SwitchOnClusterNotifier(true);
                    _cacheSyncManager.NotifyDataChanged(keys,
                        new SyncMethodInfo(_strguid,
                            "UpdateFormulaScriptDefineCache", flags), validateParams);
                }
                else
                {
                      return UpdateFormulaScriptDefineCache(formulaScriptDefine);
                }
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts or replaces the script for its task, so it does not throw for a task that
        /// already has one.
        /// </summary>
        private bool UpdateFormulaScriptDefineCache(FormulaScriptDefine formulaScriptDefine)
        {
            if (m_FormulaScriptByTask.ContainsKey(formulaScriptDefine.TaskId))
            {
                m_FormulaScriptByTask[formulaScriptDefine.TaskId] = formulaScriptDefine;
            }
            else
            {
                m_FormulaScriptByTask.Add(formulaScriptDefine.TaskId, formulaScriptDefine);
            }
            return true;
        }

        /// <summary>
        /// 执行计算脚本
        /// </summary>
        /// <param name="formulaScriptDefine">脚本</param>
        public int SynchronousScript(FormulaScriptDefine formulaScriptDefine)
        {
            // Returns 0 on success and 9999 when a nonzero TaskId has no task in the runtime
            // store. It returns -1 when anything throws. TaskId 0 skips the task check.
            int result = 0;
            try
            {
                //输入参数任务必须有效
                if (formulaScriptDefine.TaskId != 0)
                {
                    TaskDefine task = m_tskDao.GetTaskByID(formulaScriptDefine.TaskId);
                    if (task == null)
                        return 9999;
                }

                // Inserts or updates in the runtime store, depending on whether a script already
                // exists for the task. The design-time store is not written.
                FormulaScriptDefine tempResult = this.m_Dao.GetFormulaScriptDefine(formulaScriptDefine.TaskId);
                if (tempResult != null)
                {
                    this.m_Dao.UpdateFormulaScriptDefine(formulaScriptDefine);
                }
                else
                {
                    this.m_Dao.InsertFormulaEcriptDefine(formulaScriptDefine);
                }

                if (CacheSynParameter.IsUseCacheSyn)
                {
                    string keys = "SynchronousScript|FormulaScriptDefine:" + formulaScriptDefine.TaskId;

                    object[] validateParams = new object[1];
                    validateParams[0] = formulaScriptDefine;

                    _cacheSyncManager.SwitchOnClusterNotifier(true);
                    _cacheSyncManager.NotifyDataChanged(keys,
                        new SyncMethodInfo(_strguid,
                            "SynchronousScriptCache", flags), validateParams);
                }
                else
                {
                    SynchronousScriptCache(formulaScriptDefine);
                }
            }
            catch (Exception e)
            {
                result = -1;
            }

            return result;
        }

        /// <summary>
        /// Inserts or replaces the task's cached script, the same way
        /// UpdateFormulaScriptDefineCache does.
        /// </summary>
        private void SynchronousScriptCache(FormulaScriptDefine formulaScriptDefine)
        {
            if (m_FormulaScriptByTask.ContainsKey(formulaScriptDefine.TaskId))
            {
                m_FormulaScriptByTask[formulaScriptDefine.TaskId] = formulaScriptDefine;

            }
            else
            {
                m_FormulaScriptByTask.Add(formulaScriptDefine.TaskId, formulaScriptDefine);
            }
        }

        /// <summary>
        /// Makes the same selection as the public GetAllFormulasInForm. Formulas chosen by the
        /// shared-form rule are also appended to pfomulas, while formulas chosen by the plain
        /// scheme match are not. The caller passes one list for all its forms, so shared matches
        /// from every form accumulate there.
        /// </summary>
        private ICollection<FormulaDefine> GetAllFormulasInForm(int formulaSchemeID, int formID,
            ref List<FormulaDefine> pfomulas)
        {
            List<FormulaDefine> allFormulas = null;
            List<FormulaDefine> farray = m_FormulasByForm.TryGetValue(formID, out allFormulas) ? allFormulas : new List<FormulaDefine>();

            FormDefine fdefine = null;
            m_FormById.TryGetValue(formID, out fdefine);

            FormulaSchemeDefine fsDefine = null;
            m_FormulaSchemeDictById.TryGetValue(formulaSchemeID, out fsDefine);

            List<FormulaDefine> rarray = new List<FormulaDefine>();

            Dictionary<int, FormulaSchemeDefine> locakDic = new Dictionary<int, FormulaSchemeDefine>();
            foreach (FormulaSchemeDefine scdefine in m_FormulaSchemeDictById.Values)
            {
                if (scdefine.AutoExecute)
                {
                    locakDic.Add(scdefine.ID, scdefine);
                }
            }

            foreach (FormulaDefine df in farray)
            {
                //任务下共享，方案是自动流转，窗体是任务的，窗体是共享的
                if (fdefine != null && fdefine.TaskId == 0 && fdefine.FormulaShare && fsDefine != null && fsDefine.AutoExecute)
                {
                    if (locakDic.ContainsKey(df.SchemeID) || df.SchemeID == 0)
                    {
                        rarray.Add(df);
                        // Formulas added here can belong to schemes other than formulaSchemeID,
                        // for example scheme 0 or another AutoExecute scheme.
                        pfomulas.Add(df);
                    }
                } //自动流转且非任务共享的/任务下，方案非自动流转（方案就是任务），所有公式都参与执行
                else if (df.SchemeID == formulaSchemeID)
                {
                    rarray.Add(df);
                }
            }

            return rarray.AsReadOnly();
        }

        /// <summary>
        /// 删除某方案下某些窗体下的公式定义
        /// </summary>
        /// <param name="formulaSchemeID"></param>
        /// <param name="formIds"></param>
        private void DeleteFormulaDefinesByFormInScheme(int formulaSchemeID, int[] formIds)
        {
            FormulaSchemeDefine fsDefine = null;
            m_FormulaSchemeDictById.TryGetValue(formulaSchemeID, out fsDefine);

            List<FormulaDefine> allFomulas = new List<FormulaDefine>();
            //要从备份库中删的公式，且这个公式仅存在于备份库要的公式方案中，不存在于运行期公式方案
            List<FormulaDefine> cformulas = new List<FormulaDefine>();
            //要清除的方案下所有窗体的公式
            foreach (int formId in formIds)
            {
                FormDefine fdefine = null;
                m_FormById.TryGetValue(formId, out fdefine);

                // Each form's selection goes into allFomulas, which drives the cache removals.
                // Shared-rule matches also collect in cformulas so they can be deleted from the
                // store by ID.
                ICollection<FormulaDefine> formulas = GetAllFormulasInForm(formulaSchemeID, formId, ref cformulas);
                if (formulas != null && formulas.Count > 0)
                {
                    allFomulas.AddRange(formulas);
                }
            }

            //删除这些公式
            IStepByStepWorker sw = this.Context.ForStepByStep();
            // All runtime deletes run in one step: first each form's formulas within the scheme
            // through the DAO, then each formula in cformulas by ID.
            sw.DoStep(delegate(IContext ctx)
            {
                foreach (int formId in formIds)
                {
                    this.m_Dao.DeleteFormulaDefinesByFormInScheme(formulaSchemeID, formId);
                }

                foreach (FormulaDefine formNeedToDel in cformulas)
                {
                    this.m_Dao.DelFormulaById(formNeedToDel.ID);
                }
            });


            // Cache removals iterate a copied array of the selected formulas. Each one must still
            // be cached: if formIds names a form twice, its formulas appear twice, and the second
            // DeleteFormulaDefineCache for the same ID throws KeyNotFoundException.
            int count = allFomulas.Count;
            FormulaDefine[] formulaAry = new FormulaDefine[count];
            allFomulas.CopyTo(formulaAry, 0);

            foreach (FormulaDefine fmdefine in formulaAry)
            {
                int id = fmdefine.ID;
                if (CacheSynParameter.IsUseCacheSyn)
                {
                    string keys = "Delete|FormulaDefine:" + id;

                    object[] validateParams = new object[1];
                    validateParams[0] = id;

                    _cacheSyncManager.SwitchOnClusterNotifier(true);
                    _cacheSyncManager.NotifyDataChanged(keys,
                        new SyncMethodInfo(_strguid,
                            "DeleteFormulaDefineCache", flags), validateParams);
                }
                else
                {
                    DeleteFormulaDefineCache(id);
                }
            }
        }


        /// <summary>
        /// 删除某方案下的所有公式定义
        /// </summary>
        /// <param name="formulas"></param>
        private void DeleteFormulaDefinesByScheme(List<FormulaDefine> formulas)
        {
            //删除公式定义
            IStepByStepWorker sw = this.Context.ForStepByStep();
            // Each formula is deleted by ID from the runtime store only, all within one step.
            sw.DoStep(delegate(IContext ctx)
            {
                foreach (FormulaDefine fmdefine in formulas)
                {
                    this.m_Dao.DelFormulaById(fmdefine.ID);
                }
            });


            // Cache removals iterate a copied array, and each ID must still be cached.
            int count = formulas.Count;
            FormulaDefine[] formulaAry = new FormulaDefine[count];
            formulas.CopyTo(formulaAry, 0);

            foreach (FormulaDefine fmdefine in formulaAry)
            {
                int id = fmdefine.ID;
                if (CacheSynParameter.IsUseCacheSyn)
                {
                    string keys = "Delete|FormulaDefine:" + id;

                    object[] validateParams = new object[1];
                    validateParams[0] = id;

                    _cacheSyncManager.SwitchOnClusterNotifier(true);
                    _cacheSyncManager.NotifyDataChanged(keys,
                        new SyncMethodInfo(_strguid,
                            "DeleteFormulaDefineCache", flags), validateParams);
                }
                else
                {
                    DeleteFormulaDefineCache(id);
                }
            }
        }

        /// <summary>
        /// 数据同步-方案
        /// </summary>
        /// <param name="formulaSchemeID">公式方案ID</param>
        private void SynDeleteFormulaScheme(int formulaSchemeID)
        {
            // Deletes only the scheme row and its cache entry, not its formulas and not the
            // design-time row. It returns without any change when the runtime store has no such
            // scheme.
            FormulaSchemeDefine fsd = this.m_Dao.GetFormulaSchemeByID(formulaSchemeID);
            if (fsd == null)
                return;

            IStepByStepWorker sw = this.Context.ForStepByStep();
            sw.DoStep(delegate(IContext ctx)
            {
                this.m_Dao.DelFormulaScheme(fsd);
            });

            if (CacheSynParameter.IsUseCacheSyn)
            {
                string keys = "Delete|FormulaSchemeDefine:" + formulaSchemeID;

                object[] validateParams = new object[2];

                validateParams[0] = formulaSchemeID;
                validateParams[1] = fsd;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "DeleteFormulaSchemeDefineCache", flags), validateParams);
            }
            else
            {
                DeleteFormulaSchemeDefineCache(formulaSchemeID, fsd);
            }

            fsd = null;
        }


        private void SynFormulaScheme(int formulaSchemeID, IFormulaDefinitionsDesignController fmlDesinCtrl)
        {
            try
            {
                // The scheme is read from the design-time controller. If it is absent there,
                // nothing changes.
                FormulaSchemeDefine fsd = fmlDesinCtrl.QueryFormulaSchemeDefine(formulaSchemeID);  

                if (fsd != null)
                {
                    // The delete has to come first: SynInsertFormulaSchemeDefine throws if the ID
                    // is still in m_FormulaSchemeDictById, and with cache synchronization off, the
                    // delete's cache step is what removes it. The scheme's formulas are left in
                    // place by this step.
                    SynDeleteFormulaScheme(formulaSchemeID);
                    SynInsertFormulaSchemeDefine(fsd);
                }
            }
            catch (Exception e)
            {
                // Any exception goes to Context.MarkException instead of being rethrown, so the
                // caller goes on to the formula step.
                Context.MarkException(e);
            }
            return;
        }

        /// <summary>
        /// 取得运行期有但设计期没有的窗体ID，不需要同步这些窗体下的所有公式
        /// </summary>
        /// <returns></returns>
        private IList<int> GetFormExistsInRuntimeNotInDesignTime()
        {
            // The result is the IDs of forms cached at runtime with no design-time counterpart.
            List<int> notSynForms = new List<int>();
            // Design-time forms are keyed with the indexer, so repeated IDs collapse into one
            // entry instead of throwing.
            List<FormDefine> designTimeForms = this.m_frmDesignDao.GetAllFormDefines();
            Dictionary<int, FormDefine> designForms = new Dictionary<int, FormDefine>();
            foreach (FormDefine df in designTimeForms)
            {
                designForms[df.ID] = df;
            }
            // Example: runtime forms 1, 2 and 3 with design-time forms 1 and 3 give [2].
            foreach (FormDefine df in this.m_FormById.Values)
            {
                if (!designForms.ContainsKey(df.ID))
                {
                    notSynForms.Add(df.ID);
                }
            }
            return notSynForms;
        }


        /// <summary>
        /// 插入公式定义
        /// </summary>
        /// <param name="formulaDefine">公式定义</param>
        /// <returns></returns>
        private void SynInsertFormulaDefine(FormulaDefine formulaDefine)
        {
            // Called outside the try, so anything it throws reaches the caller. Only the runtime
            // store is written.
            formulaDefine.CheckAndComplete();
            
            int intResult = -1;
            try
            {
                // Any failure of AddFormula is swallowed and the formula is skipped without a
                // cache change. A result of -1 is skipped the same way.
                intResult = this.m_Dao.AddFormula(formulaDefine);
            }
            catch
            {
                return;
            }

            if (intResult==-1)
            {
                return;
            }

            if (CacheSynParameter.IsUseCacheSyn)
            {
                string keys = "Insert|FormulaDefine:" + intResult;

                object[] validateParams = new object[2];

                validateParams[0] = intResult;
                validateParams[1] = formulaDefine;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "InsertFormulaDefineCache", flags), validateParams);
            }
            else
            {
                InsertFormulaDefineCache(intResult, formulaDefine);
            }

            return;
        }

        /// <summary>
        /// Writes only the runtime store. It throws FormulaSchemeInsertException if the ID is still
        /// cached.
        /// </summary>
        private int SynInsertFormulaSchemeDefine(FormulaSchemeDefine formulaSchemeDefine)
        {
            formulaSchemeDefine.CheckAndComplete();
            FormulaSchemeIsExist(formulaSchemeDefine);

            int intResult = AppUtils.CurrentContext.ForStepByStep().DoStep<int>(delegate(IContext ctx)
            {
                return m_Dao.AddFormulaScheme(formulaSchemeDefine);
            });

            if (CacheSynParameter.IsUseCacheSyn)
            {
                string keys = "Insert|FormulaSchemeDefine:" + intResult;

                object[] validateParams = new object[2];

                validateParams[0] = intResult;
                validateParams[1] = formulaSchemeDefine;

                _cacheSyncManager.SwitchOnClusterNotifier(true);
                _cacheSyncManager.NotifyDataChanged(keys,
                    new SyncMethodInfo(_strguid,
                        "InsertFormulaSchemeDefineCache", flags), validateParams);
            }
            else
            {
                InsertFormulaSchemeDefineCache(intResult, formulaSchemeDefine);
            }

            return intResult;
        }


        /// <summary>
        /// 数据同步-删除某方案下某些窗体下的公式定义，插入方案与窗体下的公式定义
        /// </summary>
        /// <param name="formulaSchemeID"></param>
        /// <param name="formIds"></param>
        public void SynFormulaDefinesByFormInScheme(int formulaSchemeID, int[] formIds)
        {
            // Supplies the design-time formulas that replace the runtime ones for each form.
            IFormulaDefinitionsDesignController fmlDesinCtrl = FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController();

            //检验所有公式所属的窗体是否都已经在备份库中
            foreach (int formId in formIds)
            {
                // FormID 0 is exempt, since formulas attached to no form need no runtime form.
                if (formId == 0)
                    continue;

                // Every other form must be cached at runtime, otherwise a plain Exception is
                // thrown before anything is deleted.
                bool exists = this.m_FormById.ContainsKey(formId);
                if (!exists)
                    //报错，提示窗体-公式方案-公式的数据不一致，要先执行同步运行
                    throw new Exception("公式所属的表单不存在于运行期，请执行参数发布操作！");
            }

            // Removes the runtime formulas and their cache entries before the design-time copies
            // are inserted.
            DeleteFormulaDefinesByFormInScheme(formulaSchemeID, formIds);

            // Spans all forms, so a formula returned for more than one form is inserted only once.
            // Each form's inserts run in their own step.
            Dictionary<int, FormulaDefine> formulasDic = new Dictionary<int, FormulaDefine>();  //确保不重复添加

            //重新挂载公式
            foreach (int formId in formIds)
            {
                List<FormulaDefine> fomulas = fmlDesinCtrl.GetAllFormulasInForm(formulaSchemeID, formId);
                this.Context.ForStepByStep().DoStep(delegate(IContext ctx)
                {
                    foreach (FormulaDefine f in fomulas)
                    {
                        if (formulasDic.ContainsKey(f.ID))
                            continue;
                        formulasDic.Add(f.ID, f);
                        // A formula whose store insert fails is skipped rather than aborting the
                        // loop.
                        this.SynInsertFormulaDefine(f);
                    }
                });
            }
        }

        // 数据同步-将设计期方案与公式覆盖运行期
        public void SynFormulaDefinesByScheme(int formulaSchemeID)
        {
            IFormulaDefinitionsDesignController fmlDesinCtrl = FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController();

            //检验所有公式方案所属的窗体是否都已经在备份库中
            IList<int> notSynForms = GetFormExistsInRuntimeNotInDesignTime();

            // notSynForms is computed once here and passed down, so its formulas are neither
            // deleted nor re-inserted.
            SynFormulaDefinesByScheme(formulaSchemeID, notSynForms,fmlDesinCtrl);
        }


        /// <summary>
        /// 数据同步-将设计期方案与公式覆盖运行期
        /// </summary>
        /// <param name="formulaSchemeID"></param>
        /// <param name="notSynForms"></param>
        private void SynFormulaDefinesByScheme(int formulaSchemeID,IList<int> notSynForms, 
            IFormulaDefinitionsDesignController fmlDesinCtrl)
        {
            // Replaces the runtime scheme row with the design-time copy first. Exceptions there
            // are not rethrown, so the formula step still runs.
            SynFormulaScheme(formulaSchemeID,fmlDesinCtrl);

            // This is a read-only view over the live cached scheme list, not a copy.
            ICollection<FormulaDefine> allFomulas = GetAllFormulasInScheme(formulaSchemeID);
            //要删除的公式，不包含notSynForms里面的公式，这些公式不需要被删除
            IEnumerable<FormulaDefine> synFomulas = 
                allFomulas.Where(fml => notSynForms.Contains(fml.FormID) == false);

            IStepByStepWorker sw = this.Context.ForStepByStep();
            sw.DoStep(delegate(IContext ctx)
            {
                // The Where is lazy. ToList copies its matches before DeleteFormulaDefinesByScheme
                // starts, because the cache removals edit the very list allFomulas wraps, and
                // enumerating it during those removals would throw InvalidOperationException.
                DeleteFormulaDefinesByScheme(synFomulas.ToList());

                List<FormulaDefine> formulas = fmlDesinCtrl.GetAllFormulasInScheme(formulaSchemeID);
                foreach (FormulaDefine f in formulas)
                {
                    // A design-time formula is inserted only if its FormID is 0, or if its form is
                    // cached at runtime and not in notSynForms. Example: runtime forms 1 and 2
                    // with notSynForms [2], and design formulas on forms 0, 1, 2 and 8: only those
                    // on 0 and 1 are inserted.
                    if (f.FormID == 0 || (m_FormById.ContainsKey(f.FormID) && notSynForms.Contains(f.FormID) == false))
                    {
                        this.SynInsertFormulaDefine(f);
                    }
                }
            });
        }

        // 数据同步-将当前任务中的方案以及公式同步到运行期
        public void SynFormulaDefinesByTask(int taskId)
        {
            IFormulaDefinitionsDesignController fmlDesinCtrl = FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController();

            // The schemes are read before the task check, but nothing is written until after it.
            ICollection<FormulaSchemeDefine> schemes = fmlDesinCtrl.GetAllFormulaSchemeDefines(taskId);

            //检验：公式任务ID不为0时,此任务是否存在于备份库中
            if (taskId != 0)
            {
                // Skipped for taskId 0. A missing task throws a plain Exception before any scheme
                // is synchronized.
                TaskDefine task = m_tskDao.GetTaskByID(taskId);
                if (task == null)
                    throw new Exception("公式所属任务不存在于运行期，请执行参数发布操作！");
            }

            //检验所有公式方案所属的窗体是否都已经在备份库中task[scheme(formula)]
            IList<int> notSynForms = GetFormExistsInRuntimeNotInDesignTime();

            // Only schemes that exist at design time for this task are synchronized, all with the
            // same notSynForms. Runtime schemes of the task with no design-time counterpart are
            // not touched here.
            foreach (FormulaSchemeDefine fsd in schemes)
            {
                SynFormulaDefinesByScheme(fsd.ID, notSynForms,fmlDesinCtrl);
            }


            //同步公式参数
            CaltaFen.ROL.Definitions.Formula.Variable.IFormulaVarRuntimeController rvarDao
                = CaltaFen.ROL.Definitions.Formula.Variable.FormulaVarManagerFactory.NewInstance().GetRuntimeController();

            CaltaFen.ROL.Definitions.Formula.Variable.IFormulaVarDesignController dvarDao
                = CaltaFen.ROL.Definitions.Formula.Variable.FormulaVarManagerFactory.NewInstance().GetDesignController();

            ICollection<CaltaFen.ROL.Definitions.Formula.Variable.FormulaVarDefine> vars = dvarDao.GetVarByTask(taskId);

            // The task's runtime variables are deleted before the insert, so the task ends up with
            // the design-time set; a null or empty design-time set leaves it with none.
            rvarDao.DeleteByTask(taskId);

            if (vars != null && vars.Count > 0)
            {              
                rvarDao.InsertFormulaVars(vars);
            }

            // Called only after the variable step completes, since an exception above skips it.
            CaltaFen.ROL.Definitions.Formula.Variable.FormulaVarManagerFactory.NewInstance().ReleaseRunController();
        }
    }
}
