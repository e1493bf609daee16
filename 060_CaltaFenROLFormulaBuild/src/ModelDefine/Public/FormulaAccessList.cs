/*
 * Holds a group of formulas plus the context for editing them in one string-keyed dictionary that
 * converts implicitly to and from Dictionary<string, object>. That context is the task id or ids,
 * the form list per task, the default form ids, an identity flag, a scheme id and the expression
 * type. The constructors, SetMultiTaskInfo, the Set methods and Add write values under fixed keys,
 * using ArrayList and string-keyed dictionaries so the data keeps plain collection shapes. The
 * getters read these values back and convert their types. TaskId, EType, DefaultShowFormId,
 * ShowFormList and FormulaList cache their first result, but only Add and SetShowFormList clear a
 * cache. So task id, type and default form should be written before they are first read. Each
 * formula is stored as its FormulaAccess dictionary and rewrapped on read.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CaltaFen.ROL.DataAccess;
using CaltaFen.JavaLib;
using CaltaFen.ROL.Query;
namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Public
{
    /// <summary>
    /// 公式组,由公式列表组成，第一个为默认
    /// </summary>
    public class FormulaAccessList
    {
        #region 静态名称
        /// <summary>
        ///  默认的编辑Form
        /// </summary>
        const string DefaultShowFormIdName = "DefaultShowFormId";
        /// <summary>
        /// 用以编辑的任务Id
        /// </summary>
        internal const string TaskIdName = "TaskId";
        /// <summary>
        /// 是否多任务
        /// </summary>
        const string IsMultiName = "IsMulti";
        /// <summary>
        /// 是否允许新增加公式
        /// </summary>
        const string CreateNewFormulaName = "CreateNewFormula";
        /// <summary>
        /// 表达式类型
        /// </summary>
        const string ETypeName = "EtypeName";
        /// <summary>
        /// 可打开的Form列表
        /// </summary>
        const string ShowFormListName = "ShowFormList";
        /// <summary>
        /// 公式列表
        /// </summary>
        const string FormulaListName = "FormulaList";
        /// <summary>
        /// 标志
        /// </summary>
        const string IdentityName = "IdentifyName";
        /// <summary>
        /// 多任务时当前显示的Form
        /// </summary>
        const string FmlFormIdName = "FmlFormIdName";
        /// <summary>
        /// 当期公式方案
        /// </summary>
        const string FmlSchemeIdName = "FmlSchemeIdName";

        /// <summary>
        /// These keys hold the per-task data that SetMultiTaskInfo writes. Their single-value
        /// counterparts (TaskIdName, DefaultShowFormIdName, ShowFormListName) get the first entry
        /// of each.
        /// </summary>
        internal const string TaskIdListName = "TaskIds";
        const string DefaultShowFormIdListName = "DefaultShowFormIds";
        const string ShowFormListsName = "ShowFormLists";
        #endregion
        /// <summary>
        /// This dictionary is the only real state; every property reads from it and the implicit
        /// conversion hands it out.
        /// </summary>
        Dictionary<string, object> _jsonData;

        /// <summary>
        /// These fields cache converted getter results. The int caches use -1 to mean "not read
        /// yet".
        /// </summary>
        List<int> _ShowFormList;
        List<FormulaAccess> _FormulaList;
        int _TaskId = -1;
        int _EType = -1;
        int _DefaultShowFormId = -1;


        #region 构造

        /// <summary>
        /// Wraps an existing dictionary as is, with no copy and no validation.
        /// </summary>
        internal FormulaAccessList(Dictionary<string, object> jsonData)
        {
            _jsonData = jsonData;
        }

        /// <summary>
        /// ETypeName and IsMultiName are not written, so EType throws and IsMulti returns true
        /// until those keys are put into the dictionary.
        /// </summary>
        internal FormulaAccessList(List<FormulaAccess> formulaAccesses, string identify = null)
        {
            _jsonData = new Dictionary<string, object>();
            if (formulaAccesses != null && formulaAccesses.Count != 0)
            {
                foreach (FormulaAccess fa in formulaAccesses)
                {
                    Add(fa);
                }
            }


            // The key is written even when identify is null.
            _jsonData[IdentityName] = identify;
        }

        /// <summary>
        /// 保存多行表达式
        /// </summary>
        /// <param name="formulaAccesses"></param>
        /// <param name="eType"></param>
        /// <param name="identify"></param>
        public FormulaAccessList(List<FormulaAccess> formulaAccesses, ExprType eType, string identify)
        {
            _jsonData = new Dictionary<string, object>();

            if (formulaAccesses != null && formulaAccesses.Count != 0)
            {
                foreach (FormulaAccess fa in formulaAccesses)
                {
                    Add(fa);
                }
            }
            // The type is stored as an int; EType converts it back through Convert.ToInt32.
            _jsonData[ETypeName] = (int)eType;

            // This group is always treated as multi-task and open to new formulas.
            _jsonData[IsMultiName] = true;
            _jsonData[CreateNewFormulaName] = true;

            _jsonData[IdentityName] = identify;
        }

        /// <summary>
        /// 多任务
        /// </summary>
        internal FormulaAccessList()
        {
            // Starts with an empty dictionary; SetMultiTaskInfo is meant to fill it.
            _jsonData = new Dictionary<string, object>(12);
        }
        /// <summary>
        /// 编辑表达式
        /// </summary>
        /// <param name="formulaAccesses">表达式备份列表,当选择单任务时，只有一条记录，可以为Null</param>
        /// <param name="taskId">多任务状态下，当期任务Id</param>
        /// <param name="isMulti">是否为多任务</param>
        /// <param name="isCreateNew">是否允许新建表达式，当选择单任务时，当不存在公式列表(公式列表为null)时，此参数必需为true</param>
        /// <param name="defaultShowFormId">表达式默认显示的Form</param>
        /// <param name="eType">业务类型</param>
        public FormulaAccessList( List<FormulaAccess> formulaAccesses,  int taskId, bool isMulti,bool isCreateNew, int defaultShowFormId = -1, ExprType eType = ExprType.DEFAULT)
        {
            // Null and empty formula lists are treated alike. Either one throws when isCreateNew
            // is false; for example, an empty list with isCreateNew true is accepted.
            if (formulaAccesses == null)
            {
                if (!isCreateNew)
                {
                    throw new ApplicationException("参数输入错误，isCreateNew为false同时公式列表formulaAccesses为空");
                }
            }
            else
            {
                if (formulaAccesses.Count == 0 && !isCreateNew)
                {
                    throw new ApplicationException("参数输入错误，isCreateNew为false同时公式列表formulaAccesses为空");
                }
            }

            // The dictionary is created only after the arguments are checked, so a rejected call
            // leaves no half-built state.
            _jsonData = new Dictionary<string, object>();
            _jsonData[DefaultShowFormIdName] = defaultShowFormId;
            _jsonData[IsMultiName] = isMulti;
            _jsonData[TaskIdName] = taskId;
            _jsonData[CreateNewFormulaName] = isCreateNew;
            _jsonData[ETypeName] = (int)eType;
            if (formulaAccesses != null && formulaAccesses.Count != 0)
            {
                foreach (FormulaAccess fa in formulaAccesses)
                {
                    Add(fa);
                }
            }
        }
        #endregion

        /// <summary>
        /// Formulas are appended to any already in the group, not swapped in. For each per-task
        /// collection, the first element (or the first entry enumerated) also becomes the
        /// single-task value.
        /// </summary>
        public void SetMultiTaskInfo(List<FormulaAccess> formulaAccesses, List<int> taskIds, Dictionary<int, List<int>> showFormLists, Dictionary<int, object> defaultShowFormIds, bool isMulti, bool isCreateNew)
        {
            // Covers an instance wrapped around a null dictionary.
            if (_jsonData == null)
            {
                _jsonData = new Dictionary<string, object>();
            }
            _jsonData[IsMultiName] = isMulti;
            _jsonData[CreateNewFormulaName] = isCreateNew;
            if (formulaAccesses != null)
            {
                foreach (FormulaAccess fa in formulaAccesses)
                {
                    Add(fa);
                }
            }
            if (taskIds != null)
            {
                if (taskIds.Count > 0)
                {
                    // An empty taskIds list writes an empty id list but leaves TaskId as it was.
                    _jsonData[TaskIdName] = taskIds[0];
                }
                _jsonData[TaskIdListName] = new ArrayList(taskIds.Count);
                foreach (int i in taskIds)
                {
                    ((ArrayList)_jsonData[TaskIdListName]).Add(i);
                }
            }
            if (showFormLists != null)
            {
                // The int keys are stored as strings, and ShowFormLists turns them back with
                // Convert.ToInt32. For example, task 5 is stored under "5".
                _jsonData[ShowFormListsName] = new Dictionary<string, IList>(showFormLists.Count);
                // as1 is true only for the first entry enumerated, which is copied to
                // ShowFormListName.
                bool as1 = true;
                foreach (var item in showFormLists)
                {
                    ((Dictionary<string, IList>)_jsonData[ShowFormListsName])[item.Key.ToString()] = new ArrayList(item.Value.Count);
                    foreach (int i in item.Value)
                    {
                        ((Dictionary<string, IList>)_jsonData[ShowFormListsName])[item.Key.ToString()].Add(i);
                    }
                    if (as1)
                    {
                        // ShowFormListName points at the same ArrayList as the first task's entry,
                        // not at a copy.
                        _jsonData[ShowFormListName] = ((Dictionary<string, IList>)_jsonData[ShowFormListsName])[item.Key.ToString()];
                        as1 = false;
                    }
                }
            }
            if (defaultShowFormIds != null)
            {
                // Keys are again stored as strings. The values are kept as given, so
                // DefaultShowFormIds can unbox them only if they are boxed ints.
                _jsonData[DefaultShowFormIdListName] = new Dictionary<string, object>(defaultShowFormIds.Count);
                bool as1 = true;
                foreach (var item in defaultShowFormIds)
                {

                    ((Dictionary<string, object>)_jsonData[DefaultShowFormIdListName])[item.Key.ToString()] = item.Value;
                    if (as1)
                    {
                        // This also sets DefaultShowFormId. If that getter has already cached a
                        // value, it keeps returning the cached one.
                        _jsonData[DefaultShowFormIdName] = item.Value;
                        as1 = false;
                    }

                }
            }
        }

        /// <summary>
        /// 准备编辑时所使用的多任务Id
        /// </summary>
        public List<int> TaskIds
        {
            get
            {
                object lstTasks = null;
                if (!_jsonData.TryGetValue(TaskIdListName, out lstTasks) || lstTasks == null)
                {
                    return null;
                }
                // Each element is unboxed with (int), so the stored list must hold boxed ints.
                // Other numeric types throw InvalidCastException.
                IList le1 = (IList)lstTasks;
                List<int> as1 = new List<int>(le1.Count);
                foreach (object i in le1)
                {
                    as1.Add((int)i);
                }
                return as1;
            }
            set
            {
                // An existing TaskId other than -1 is kept. If TaskIdName was never set, the
                // first value is used; a null value throws.
                if (value.Count > 0)
                {
                    object currentTaskId;
                    // For example, with TaskId stored as -1 and value [7, 8], TaskId becomes 7;
                    // with TaskId stored as 3 it stays 3. The _TaskId cache is not cleared here.
                    _jsonData[TaskIdName] = _jsonData.TryGetValue(TaskIdName, out currentTaskId) && currentTaskId.ToString() != "-1" ? currentTaskId : value[0];
                }
                // The list is copied into a fresh ArrayList, so later changes to value do not
                // reach the stored data.
                ArrayList as1 = new ArrayList(value.Count);
                foreach (int i in value)
                {
                    as1.Add(i);
                }
                _jsonData[TaskIdListName] = as1;
            }
        }

        /// <summary>
        /// 多任务时，所显示的Form列表与任务的对应关系
        /// </summary>
        public Dictionary<int, List<int>> ShowFormLists
        {
            get
            {
                object lstTasks = null;
                if (!_jsonData.TryGetValue(ShowFormListsName, out lstTasks) || lstTasks == null)
                {
                    return null;
                }
                // The value is either the deserialized Dictionary<string, object> holding ArrayList
                // values or the Dictionary<string, IList> that SetMultiTaskInfo stores.
                IDictionary d1 = (IDictionary)lstTasks;
                Dictionary<int, List<int>> as1 = new Dictionary<int, List<int>>(d1.Count);
                foreach (DictionaryEntry item in d1)
                {
                    IList dd2 = item.Value as IList;
                    List<int> le1 = new List<int>(dd2.Count);
                    foreach (object i in dd2)
                    {
                        // Like TaskIds, each element must be a boxed int for this unboxing cast.
                        le1.Add((int)i);
                    }
                    // Example: a stored key "5" with values [10, 11] is returned as 5 -> [10, 11].
                    as1[Convert.ToInt32(item.Key)] = le1;
                }
                return as1;
            }
        }
        /// <summary>
        /// 多任务公式是每个任务中默认显示的FormId
        /// </summary>
        public Dictionary<int, int> DefaultShowFormIds
        {
            get
            {
                object lstTasks = null;
                if (!_jsonData.TryGetValue(DefaultShowFormIdListName, out lstTasks) || lstTasks == null)
                {
                    return null;
                }
                // This exact-type cast accepts the Dictionary<string, object> that
                // SetMultiTaskInfo stores. Each value must be a boxed int.
                Dictionary<string, object> d1 = (Dictionary<string, object>)lstTasks;
                Dictionary<int, int> as1 = new Dictionary<int, int>(d1.Count);
                foreach (KeyValuePair<string, object> item in d1)
                {
                    as1[Convert.ToInt32(item.Key)] = (int)item.Value;
                }
                return as1;
            }
        }


        public void SetIdentify(string identify)
        {
            // Writes the identity flag that IdentifyFlag reads back.
            _jsonData[IdentityName] = identify;
        }
        public void SetShowFormList(List<int> formId)
        {
            ArrayList list = new ArrayList();
            // Clears the cache so that the next ShowFormList read rebuilds it from the new
            // ArrayList.
            _ShowFormList = null;
            foreach (int i in formId)
            {
                list.Add(i);
            }
            _jsonData[ShowFormListName] = list;
        }




        /// <summary>
        /// 公式标志
        /// </summary>
        public string IdentifyFlag
        {
            get
            {
                object identifyFlag;
                if (!_jsonData.TryGetValue(IdentityName, out identifyFlag))
                {
                    // An empty string is returned only when the key is missing.
                    return "";
                }
                return identifyFlag.ToString();
            }
        }
        /// <summary>
        /// 此参数可以通公式存在时，使用公式组中的，FhisFormId替代
        /// </summary>
        public int FmlFormId
        {
            get
            {
                object fmlFormId;
                if (!_jsonData.TryGetValue(FmlFormIdName, out fmlFormId))
                {
                    // 0 means no form was set through SetFmlFormId.
                    return 0;
                }
                return Convert.ToInt32(fmlFormId);
            }
        }

        public void SetFmlFormId(int fmlFormId)
        {
            _jsonData[FmlFormIdName] = fmlFormId;
        }

        public void SetFmlScheme(int fmlSchemeId)
        {
            _jsonData[FmlSchemeIdName] = fmlSchemeId;
        }

        internal bool HasFmlSchemeId
        {
            get
            {
                // A scheme id of 0 is treated the same as having no scheme, since FmlSchemeId
                // returns 0 when the key is missing.
                return FmlSchemeId != 0;
            }
        }
        /// <summary>
        /// 公式方案Id
        /// </summary>
        internal int FmlSchemeId
        {
            get
            {
                object fmlSchemeId;
                if (!_jsonData.TryGetValue(FmlSchemeIdName, out fmlSchemeId))
                {
                    return 0;
                }
                return Convert.ToInt32(fmlSchemeId);
            }
        }
        /// <summary>
        /// 可用的表样列表
        /// </summary>
        public List<int> ShowFormList
        {
            get
            {
                object showFormList;
                if (!_jsonData.TryGetValue(ShowFormListName, out showFormList))
                {
                    return null;
                }
                // The list is built once and cached; only SetShowFormList clears the cache.
                // Convert.ToInt32 accepts any numeric element type, unlike the (int) casts in
                // TaskIds.
                if (_ShowFormList == null)
                {
                    _ShowFormList = new List<int>();
                    IList sl = (IList)showFormList;
                    foreach (object i in sl)
                    {
                        _ShowFormList.Add(Convert.ToInt32(i));
                    }
                }
                return _ShowFormList;
            }
        }

        public void Add( FormulaAccess formulaAccess)
        {
            // The formula list is created when the first formula is added.
            if (!_jsonData.ContainsKey(FormulaListName))
            {
                _jsonData[FormulaListName] = new ArrayList();
            }
            ((IList)_jsonData[FormulaListName]).Add((Dictionary<string, object>)formulaAccess);
            // The stored entry is the formula's own dictionary, so later SetTaskId calls on that
            // FormulaAccess change the entry in this list. Clearing the cache makes FormulaList
            // rewrap the entries on the next read.
            _FormulaList = null;


        }

        /// <summary>
        /// 公式列表
        /// </summary>
        public List<FormulaAccess> FormulaList
        {
            get
            {
                object formulas;
                if (!_jsonData.TryGetValue(FormulaListName, out formulas))
                {
                    // This new list is not stored, so adding to it does not add a formula to the
                    // group; use Add for that.
                    return new List<FormulaAccess>();
                }
                // The cache is rebuilt when it is null or empty; Add clears it, so formulas added
                // after the first read appear.
                if (_FormulaList == null || _FormulaList.Count == 0)
                {

                    _FormulaList = new List<FormulaAccess>();
                    IList le = (IList)formulas;
                    foreach (object i in le)
                    {
                        _FormulaList.Add((FormulaAccess)((Dictionary<string, object>)i));
                    }
                }

                return _FormulaList;
            }
        }

        public bool IsMulti
        {
            get
            {
                object isMulti;
                if (!_jsonData.TryGetValue(IsMultiName, out isMulti))
                {
                    // A group without the flag counts as multi-task.
                    return true;
                }
                return Convert.ToBoolean(isMulti);
            }
        }


        /// <summary>
        /// 如果是多任务公式此参数无效，请使用TaskIds，
        /// </summary>
        public int TaskId
        {
            get
            {
                object taskId;
                if (!_jsonData.TryGetValue(TaskIdName, out taskId))
                {
                    return -1;
                }
                // The value is converted once and cached. Writes made later through
                // SetMultiTaskInfo or the TaskIds setter are not seen after the first read.
                if (_TaskId == -1)
                {
                    _TaskId = Convert.ToInt32(taskId);
                }
                return _TaskId;
            }
        }
        /// <summary>
        /// 公式类型
        /// </summary>
        public ExprType EType
        {
            get
            {
                object eType;
                if (!_jsonData.TryGetValue(ETypeName, out eType))
                {
                    // Like FormulaAccess.EType, a missing type throws. The value is stored as an
                    // int and cast through byte.
                    throw new ApplicationException("没有给公式赋值类型");
                }
                if (_EType == -1)
                {
                    _EType = Convert.ToInt32(eType);
                }
                return (ExprType)(byte)_EType;
            }
        }

        /// <summary>
        /// 默认的表样
        /// </summary>
        public int DefaultShowFormId
        {
            get
            {
                object showFormId;
                if (!_jsonData.TryGetValue(DefaultShowFormIdName, out showFormId))
                {
                    return -1;
                }

                // This is cached the same way as TaskId, so it should be set before it is first
                // read.
                if (_DefaultShowFormId == -1)
                {
                    _DefaultShowFormId = Convert.ToInt32(showFormId);
                }
                return _DefaultShowFormId;
            }
        }

        /// <summary>
        /// 是否需要新建公式，如果设置为false，当公式列表为空时，公式不能添加任何内容，请不要使用此参数，只用客户端函数内部调用
        /// </summary>

        public bool NeedCreateNewFormula
        {
            get
            {
                object needCreatNew;
                if (!_jsonData.TryGetValue(CreateNewFormulaName, out needCreatNew))
                {
                    // A missing flag means new formulas are not allowed.
                    return false;
                }
                return Convert.ToBoolean(needCreatNew);
            }
        }

        #region 隐式转换
        /// <summary>
        /// Returns the backing dictionary itself; nested formula dictionaries are shared as well.
        /// </summary>
        public static implicit operator Dictionary<string, object>(FormulaAccessList formulaAccess)
        {
            if (formulaAccess == null) return null;
            return formulaAccess._jsonData;
        }

        /// <summary>
        /// Wraps the given dictionary without copying it or checking its contents.
        /// </summary>
        public static implicit operator FormulaAccessList(Dictionary<string, object> jsonData)
        {
            if (jsonData == null) return null;
            return new FormulaAccessList(jsonData);
        }
        #endregion
    }
}
