/*
 * Caches parsed formula expressions for one task, scheme and form so that checks and calculations
 * can reuse them without parsing again. BuildCache loads the form's formulas and parses each one
 * as a calculation or a check expression. It allocates their query fields and stores the results
 * in three index-aligned lists, then adds check formulas generated from the form's data links
 * through BuildEnumFormulaCache and QueryEnumFormulas. ListFormulas, GetFormulaExpressions,
 * GetFormulaWriteUIds and HasGradeWarning only read those lists, so they see content only after
 * BuildCache has set Initialized. ResetCache empties the lists and clears that flag so that the
 * next BuildCache rebuilds them. BuildFormula runs the same parse steps for a single formula
 * without touching the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.expression;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using com.miletra.ebda;
using com.miletra.ebda.parsing;
using CaltaFen.ROL.DataAccess.Impl.Functions;
using CaltaFen.JavaLib.text;
using System.Collections.Specialized;
using CaltaFen.ROL.Definitions.Intf;
using CaltaFen.ROL.Definitions.Expression.Functions;
using exNodes = CaltaFen.ROL.Definitions.Expression.Nodes;
using com.miletra.ebda.driver.syntax;

namespace CaltaFen.ROL.DataAccess.Impl.Formula
{
    /// <summary>
    /// The three private lists _formulas, _expressions and _isGradeWarning are always appended
    /// together, so index i in each refers to the same formula. Every lookup method depends on that
    /// alignment.
    /// </summary>
    internal class FormFormulaCache
    {
        /// <summary>
        /// Separator placed between task sign, form code and field code when building keys for the
        /// NoEnumFields ini section, giving keys such as TaskSign「FormCode「FieldCode.
        /// </summary>
        private const string _splitChart = "「";
        /// <summary>
        /// Runtime formula controller taken from the factory when the object is created; the
        /// constructor uses it to read the maximum formula sequence value.
        /// </summary>
        private IFormulaDefinitionsController formulaController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
        private bool _initialized;
        /// <summary>
        /// Holds the maximum formula sequence value read once at construction time.
        /// </summary>
        private int cache_formulaId;
        /// <summary>
        /// Ini section whose keys are task「form「field strings and whose values are extra conditions
        /// for the generated checks on that field.
        /// </summary>
        private const string Key_NoEnumFields = "NoEnumFields";
        /// <summary>
        /// Ini section whose "Forms" entry lists, separated by semicolons, the form codes that get
        /// no generated enum checks.
        /// </summary>
        private const string Key_NoEnumForms = "NoEnumForms";
        /// <summary>
        /// Ini file under the application base directory that both ini sections above are read
        /// from; the path is fixed when the instance is created.
        /// </summary>
        private readonly string _path = AppDomain.CurrentDomain.BaseDirectory + "WebConfig\\EnumCheckCondition.ini";

        /// <summary>
        /// 使用公式列表。
        /// </summary>
        private readonly List<FormulaDefine> _formulas = new List<FormulaDefine>();

        /// <summary>
        /// 公式以公式方式表达的表达式\
        /// 其长度和_formulas的长度相同，index与之一一对应。
        /// </summary>
        private readonly List<List<Expression>> _expressions = new List<List<Expression>>();

        /// <summary>
        /// 公式存在提示信息标示
        /// </summary>
        private readonly List<bool> _isGradeWarning = new List<bool>();

        /// <summary>
        /// Stores the task, scheme and form this cache serves; the lists stay empty until
        /// BuildCache runs.
        /// </summary>
        public FormFormulaCache(int taskId, int schemeId, int formId)
        {
            this.TaskId = taskId;
            this.SchemeId = schemeId;
            this.FormId = formId;
            // Reads the current maximum formula sequence value once, when the cache is created.
            this.cache_formulaId = this.formulaController.QueryFormulaMaxSequenceValue();
        }

        #region 属性

        public int TaskId { get; private set; }
        public int SchemeId { get; private set; }
        public int FormId { get; private set; }

        /// <summary>
        /// Becomes true only at the very end of a BuildCache run that finishes without an
        /// exception; ResetCache sets it back to false.
        /// </summary>
        public bool Initialized
        {
            get { return _initialized; }
        }

        #endregion

        #region 缓存公式表达式相关。

        /// <summary>
        /// Takes the same lock as BuildCache, so a reset cannot interleave with a build that is
        /// filling the lists.
        /// </summary>
        public void ResetCache()
        {
            lock (this)
            {
                _formulas.Clear();
                _expressions.Clear();
                _isGradeWarning.Clear();
                _initialized = false;
            }
        }

        /// <summary>
        /// 判断一个公式是否只存在关于实体表的访问&lt;br/&gt;
        /// 考虑到同一个表达式树里访问同一个表的情况较为常见，&lt;br/&gt;
        /// 可以通过传入表别名来判别。
        /// </summary>
        public static bool IsEntityFormulaOnly(DefinitionsCache cache, Expression expr, ref string lastAlias)
        {
            // Walks every table alias the expression reads; lastAlias is passed by ref so that
            // callers can share it across all expressions of a build.
            INameCollection aliasNames = expr.QueryFields.GetDataRegion().TableAliases;
            for (int i = 0, n = aliasNames.Count; i < n; ++i)
            {
                string tableAlias = aliasNames[i];
                // An alias equal to the last one checked is skipped, so consecutive repeats cost
                // no lookup. For aliases [A, A, B], A is checked, the second A is skipped and B is
                // checked. With lastAlias null the first alias is always checked.
                if (!tableAlias.Equals(lastAlias))
                {
                    // lastAlias is updated before the kind test, so it also holds the alias that
                    // caused a false result.
                    lastAlias = tableAlias;
                    QueryTable queryTable = cache.QueryAllocator.GetTableByAlias(tableAlias);
                    TableDefine table = cache.DataDefinitions.GetTableByTableName(queryTable.TableName);
                    // Only the two entity table kinds count; any other kind makes the whole
                    // expression non-entity at once.
                    if (table.Kind != TableKind.TABLE_KIND_ENTITY && table.Kind != TableKind.TABLE_KIND_ENTITY_1)
                    {
                        return false;
                    }
                }
            }
            // Reached when no alias names a non-entity table, including when the expression reads
            // no tables at all.
            return true;
        }

        /// <summary>
        /// 判断节点树中是否包含ExistData函数。
        /// </summary>
        public static bool ContainsExistData(Node node)
        {
            // Depth-first search that stops at the first ExistDataNode found; a leaf that is not
            // one returns false after an empty child loop.
            if (node is ExistDataNode)
            {
                return true;
            }
            for (int i = 0, n = node.ChildCount; i < n; ++i)
            {
                Node child = node.GetChild(i);
                if (ContainsExistData(child))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 根据窗体的任务和窗体ID生成表达式缓存。
        /// </summary>
        public void BuildCache(IContext context, Parser parser,
            bool isForCalc, SystemFormulaCache sysFmlCache)
        {
            // lastAlias and allEntityTable carry state across every expression of this build, so
            // the alias skip in IsEntityFormulaOnly also works between formulas.
            string lastAlias = null;
            bool allEntityTable = true;     // 表达式都只是关于实体表的吗？
            // The compiled definitions cache supplies the query allocator, the table definitions
            // and the form definition used below.
            DefinitionsCache defCache = (DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
            QueryAllocator queryAllocator = defCache.QueryAllocator;
            // FormId 0 means no form, so formDefine stays null and later form-based steps, such as
            // the FMDM wrapping and the default group name, are skipped.
            FormDefine formDefine = FormId != 0 ? defCache.ViewDefinitions.GetForm(FormId) : null;

            DataAssistImpl dataAssist = new DataAssistImpl(context);
            DimensionSet masterDimensions = dataAssist.GetMasterDimensions(TaskId);
            // The judger is given the task's master dimensions and is fed every expression's query
            // fields below.
            SingleTableJudger sti = new SingleTableJudger(defCache.DataDefinitions, masterDimensions);

            // Created only for final-account business; when it is null the CheckModify step is
            // skipped for every expression.
            OrderSumMergeModifyPack orderSumPack = null;
            if (OrderSumMergeModifyPack.IsFinalAccountBusiness())
            {
                orderSumPack = new OrderSumMergeModifyPack(queryAllocator, isForCalc);
            }

            // Everything above runs outside the lock; only list changes and the initialized check
            // are guarded.
            lock (this)
            {
                // If another caller finished a build first, this one returns and leaves the
                // existing lists untouched.
                if (_initialized)
                {
                    return;
                }

                _formulas.Clear();
                _expressions.Clear();
                _isGradeWarning.Clear();

                // A parser is created for the task only when the caller passes none.
                parser = parser ?? defCache.CreateFormulaParserEBDA(TaskId, true);
                //  用来缓存时，必须设置，否则OrderData(r,c)可以得到错误的查询字段。
                parser.DefaultGroupName = formDefine?.Code;

                IFormulaDefinitionsController controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
                // Both branches below walk this same formula collection; isForCalc picks which
                // flag (UseCalculate or UseCheck) admits a formula.
                ICollection<FormulaDefine> formulas = controller.GetAllFormulasInForm(this.SchemeId, FormId);

                if (isForCalc)
                {
                    foreach (FormulaDefine formula in formulas)
                    {
                        if (formula.UseCalculate)
                        {
                            try
                            {
                                // One formula's text may yield several expressions, which are kept
                                // together as one list entry.
                                List<Expression> exprs = parser.parseCalcExpression(formula.Expression);

                                // Walks backwards so that RemoveAt on empty expressions does not
                                // shift indexes that are still to be visited.
                                for (int i = exprs.Count - 1; i >= 0; --i)
                                {
                                    Expression expr = exprs[i];
                                    if (expr.IsEmpty)
                                    {
                                        exprs.RemoveAt(i);
                                    }
                                    else
                                    {
                                        // CheckModify runs before AllocAllQueryFields, so any
                                        // change it makes to the expression is in place before
                                        // query fields are allocated.
                                        if (orderSumPack != null)
                                        {
                                            orderSumPack.CheckModify(expr);
                                        }
                                        expr.AllocAllQueryFields(queryAllocator);   //后分配query字段。
                                        expr.ExpandReadFieldUIDs(queryAllocator);   //查询全部维度
                                        expr.releaseParsingInfo();
                                        // Only calculation expressions take this step; the check
                                        // branch has no counterpart.
                                        expr.RetriveWriteUID();

                                        // Calculation expressions carry the bare formula ID as
                                        // ExtraInfo, whereas check expressions carry a FormulaInfo
                                        // object.
                                        expr.ExtraInfo = formula.ID;
                                        // Once one expression is found non-entity, the &&
                                        // short-circuits and no later expression is checked.
                                        if (allEntityTable && !IsEntityFormulaOnly(defCache, expr, ref lastAlias))
                                        {
                                            allEntityTable = false;
                                        }
                                        sti.JudgeSingleTableAlias(expr.QueryFields, FormId > 0);
                                    }
                                }

                                // A formula whose expressions are all empty is not cached, so all
                                // three lists stay in step.
                                if (exprs.Count > 0)
                                {
                                    _formulas.Add(formula);
                                    _expressions.Add(exprs);
                                    _isGradeWarning.Add(false);
                                }

                            }
                            catch (ExpressionException e)
                            {
                                // A syntax error only drops this formula: it is logged outside the
                                // current transaction and the loop continues with the next
                                // formula.
                                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.OTHER_CAUSE, "运算公式语法错误", string.Format("公式{0}：{1}", formula.Code, e.Message), Context.GetRolContext(context).UserID, "公式", TaskId);
                                context.LogOutsideTransaction(logInfo);
                            }
                        }
                    }
                }
                else
                {
                    // Built only for the form coded FMDM, and only when GenerateHzFmdmCondition
                    // finds the BBLX field; otherwise it stays null and no check is wrapped.
                    Node hzFmdmCondition = null;
                    if (formDefine != null && "FMDM".Equals(formDefine.Code))
                    {
                        hzFmdmCondition = GenerateHzFmdmCondition(defCache, parser);
                    }
                    foreach (FormulaDefine formula in formulas)
                    {
                        if (formula.UseCheck)
                        {
                            try
                            {
                                FormulaInfo info = new FormulaInfo(formula);
                                List<Expression> exprs = parser.parseCheckExpression(formula.Expression, formula.DataItems);

                                // Because the loop runs backwards, "first" marks the last
                                // non-empty expression in the list. For [e0, e1, e2] with e2
                                // empty, e1 decides the grade-warning flag and ContainsExistData.
                                bool first = true;
                                bool containsGradeWarning = false;
                                for (int i = exprs.Count - 1; i >= 0; --i)
                                {
                                    CheckExpression expr = (CheckExpression)exprs[i];
                                    if (expr.IsEmpty)
                                    {
                                        exprs.RemoveAt(i);
                                    }
                                    else
                                    {
                                        if (orderSumPack != null)
                                        {
                                            orderSumPack.CheckModify(expr);
                                        }
                                        expr.AllocAllQueryFields(queryAllocator);   //后分配query字段。
                                        expr.ExpandReadFieldUIDs(queryAllocator);   //查询全部维度
                                        expr.releaseParsingInfo();

                                        // The formula's own description overrides; a description
                                        // built from the expression is used only when that one is
                                        // empty.
                                        expr.Description = formula.Description;
                                        if (string.IsNullOrEmpty(expr.Description))
                                        {
                                            //  如果作为审核公式时，注释如果为空，则用公式的描述来填补。
                                            expr.Description = expr.GetDescription(defCache);
                                        }

                                        if (first)
                                        {
                                            first = false;
                                            containsGradeWarning = GradeWarningNode.IsGradeWarningNode(expr.MainNode);
                                            // Recorded on the FormulaInfo shared by every
                                            // expression of this formula, since the same info
                                            // object is set as ExtraInfo below.
                                            info.ContainsExistData = ContainsExistData(expr.MainNode);
                                        }

                                        expr.ExtraInfo = info;
                                        // The original main node is passed as the third argument
                                        // of the new IfThenElseNode, so the check is nested under
                                        // the FMDM condition.
                                        if (hzFmdmCondition != null)
                                        {
                                            IfThenElseNode ite = new IfThenElseNode(null);
                                            ite.setIfThenElse(hzFmdmCondition, null, expr.MainNode);
                                            expr.MainNode = ite;
                                        }
                                        if (allEntityTable && !IsEntityFormulaOnly(defCache, expr, ref lastAlias))
                                        {
                                            allEntityTable = false;
                                        }
                                        sti.JudgeSingleTableAlias(expr.QueryFields, FormId > 0);
                                    }
                                }

                                if (exprs.Count > 0)
                                {
                                    _formulas.Add(formula);
                                    _expressions.Add(exprs);
                                    // The flag from the examined expression is stored at the same
                                    // index as the formula; ListFormulas uses it to split normal
                                    // and grade-warning checks.
                                    _isGradeWarning.Add(containsGradeWarning);

                                }

                            }
                            catch (ExpressionException e)
                            {
                                // Logged with the check-formula caption; the formula is skipped
                                // and the rest still build.
                                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.OTHER_CAUSE, "审核公式语法错误", string.Format("公式{0}：{1}", formula.Code, e.Message), Context.GetRolContext(context).UserID, "公式", TaskId);
                                context.LogOutsideTransaction(logInfo);
                            }
                        }
                    }
                }
                // Generated enum formulas are appended after the form's own formulas, inside the
                // same lock and before the alias-suffix pass, so that pass also reaches them.
                BuildEnumFormulaCache(context, parser, isForCalc, defCache, formDefine, allEntityTable, lastAlias, sysFmlCache);

                // The shared "_" alias suffix is applied only when every expression examined in
                // this build touched entity tables alone.
                if (allEntityTable)
                {
                    foreach (List<Expression> exprs in _expressions)
                    {
                        foreach (Expression expr in exprs)
                        {
                            QueryFields qf = expr.QueryFields;
                            qf.AliasSuffix = "_";
                        }
                    }
                }



                // Frees spare capacity once the lists will not grow again; _isGradeWarning is left
                // as it is.
                _formulas.TrimExcess();
                _expressions.TrimExcess();
                // Set last, so an exception anywhere above leaves the cache uninitialized and a
                // later call rebuilds it from scratch.
                _initialized = true;
            }
        }

        /// <summary>
        /// 生成指定公式的表达式
        /// </summary>
        public static List<Expression> BuildFormula(IContext context, Parser parser, DimensionSet masterDimensions, 
            FormulaDefine formula, bool isForCalc)
        {
            // Static counterpart of BuildCache for a single formula: same parse and allocation
            // steps, but nothing is stored in any cache list.
            DefinitionsCache defCache = (DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
            FormDefine formDefine = formula.FormID != 0 ? defCache.ViewDefinitions.GetForm(formula.FormID) : null;
            //  若返回null，则不影响缺省行为
            parser.DefaultGroupName = formDefine?.Code;
            QueryAllocator queryAllocator = defCache.QueryAllocator;
            SingleTableJudger sti = new SingleTableJudger(defCache.DataDefinitions, masterDimensions);

            OrderSumMergeModifyPack orderSumPack = null;
            if (OrderSumMergeModifyPack.IsFinalAccountBusiness())
            {
                orderSumPack = new OrderSumMergeModifyPack(queryAllocator, isForCalc);
            }

            // Stays null if parsing throws, which the return statement turns into an empty list.
            List<Expression> exprs = null;

            try
            {
                string lastAlias = null;
                bool allEntityTable = true;     // 表达式都只是关于实体表的吗？
                // The calculation branch mirrors BuildCache, and its ExtraInfo is again the
                // formula ID.
                if (isForCalc)
                {
                    exprs = parser.parseCalcExpression(formula.Expression);
                    for (int i = exprs.Count - 1; i >= 0; --i)
                    {
                        Expression expr = exprs[i];
                        if (expr.IsEmpty)
                        {
                            exprs.RemoveAt(i);
                        }
                        else
                        {
                            if (orderSumPack != null)
                            {
                                orderSumPack.CheckModify(expr);
                            }
                            expr.AllocAllQueryFields(queryAllocator);   //后分配query字段。
                            expr.ExpandReadFieldUIDs(queryAllocator);   //查询全部维度
                            expr.releaseParsingInfo();
                            expr.RetriveWriteUID();
                            expr.ExtraInfo = formula.ID;
                            if (allEntityTable && !IsEntityFormulaOnly(defCache, expr, ref lastAlias))
                            {
                                allEntityTable = false;
                            }
                            sti.JudgeSingleTableAlias(expr.QueryFields, formula.FormID > 0);
                        }
                    }
                }
                else
                {
                    FormulaInfo info = new FormulaInfo(formula);
                    // Parses against the formula's data items, exactly as BuildCache does for
                    // check formulas.
                    exprs = parser.parseCheckExpression(formula.Expression, formula.DataItems);

                    bool first = true;
                    for (int i = exprs.Count - 1; i >= 0; --i)
                    {
                        CheckExpression expr = (CheckExpression)exprs[i];
                        if (expr.IsEmpty)
                        {
                            exprs.RemoveAt(i);
                        }
                        else
                        {
                            if (orderSumPack != null)
                            {
                                orderSumPack.CheckModify(expr);
                            }
                            expr.AllocAllQueryFields(queryAllocator);   //后分配query字段。
                            expr.ExpandReadFieldUIDs(queryAllocator);   //查询全部维度
                            expr.releaseParsingInfo();

                            expr.Description = formula.Description;
                            if (string.IsNullOrEmpty(expr.Description))
                            {
                                //  如果作为审核公式时，注释如果为空，则用公式的描述来填补。
                                expr.Description = expr.GetDescription(defCache);
                            }

                            // Only ContainsExistData is stored here; no grade-warning list exists
                            // for a single formula.
                            if (first)
                            {
                                first = false;
                                GradeWarningNode.IsGradeWarningNode(expr.MainNode);
                                info.ContainsExistData = ContainsExistData(expr.MainNode);
                            }

                            expr.ExtraInfo = info;
                            if (allEntityTable && !IsEntityFormulaOnly(defCache, expr, ref lastAlias))
                            {
                                allEntityTable = false;
                            }

                            sti.JudgeSingleTableAlias(expr.QueryFields, formula.FormID > 0);
                        }
                    }

                    // The suffix pass sits inside the check branch, so calculation expressions
                    // returned by this method keep their aliases unchanged.
                    if (allEntityTable)
                    {
                        foreach (Expression expr in exprs)
                        {
                            QueryFields qf = expr.QueryFields;
                            qf.AliasSuffix = "_";
                        }
                    }
                }
            }
            catch (ExpressionException e)
            {
                // Logged with task ID 0, as this static method has no task of its own.
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.OTHER_CAUSE, "运算公式语法错误",
                    string.Format("公式{0}：{1}", formula.Code, e.Message), Context.GetRolContext(context).UserID, "公式", 0);
                context.LogOutsideTransaction(logInfo);
            }
            // Callers always get a list, never null.
            return exprs ?? new List<Expression>();
        }

        private int GetSystemFormulaId(int datalinkId) {
            // Builds the ID of a generated formula by negating the data link ID through its text,
            // so link 25 gives formula ID -25 and link 0 gives 0.
            return int.Parse("-" + datalinkId);
        }

        /// <summary>
        /// 指标校验配置
        /// </summary>
        private IDictionary<string, string> _enumFormulaConditions;
        /// <summary>
        /// Read lazily from the NoEnumFields section of the ini file, into a map from
        /// task「form「field keys to condition strings.
        /// </summary>
        private IDictionary<string, string> EnumFormulaConditions
        {
            get
            {
                // When the section has no keys the field stays null, so the getter returns null
                // and the file is read again on the next access; callers therefore test for null
                // as well as for Count.
                if (this._enumFormulaConditions == null)
                {
                    try
                    {
                        IniFiles ini = new IniFiles(this._path);
                        StringCollection colKeys = new StringCollection();
                        ini.ReadSection(Key_NoEnumFields, colKeys);
                        if (colKeys.Count > 0)
                        {
                            Dictionary<string, string> keys = new Dictionary<string, string>();
                            foreach (string key in colKeys)
                            {
                                string strValue = ini.ReadString(Key_NoEnumFields, key, string.Empty);
                                // Duplicate keys keep the last value read.
                                keys[key] = strValue;
                            }
                            this._enumFormulaConditions = keys;
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure to read the file yields a fresh empty map that is not
                        // stored, so the next access tries the file again.
                        return new Dictionary<string, string>();
                    }
                }
                return this._enumFormulaConditions;
            }
        }

        private IList<string> _noEnumFormulaForms;
        /// <summary>
        /// 忽略指标枚举校验的报表
        /// </summary>
        private IList<string> NoEnumFormulaForms {
            // Parsed lazily from the "Forms" entry of the NoEnumForms section.
            get {
                if (this._noEnumFormulaForms == null)
                {
                    IniFiles ini = new IniFiles(this._path);
                    string strValue = ini.ReadString(Key_NoEnumForms, "Forms", string.Empty);
                    // An empty entry returns a new empty list without caching it, so the file is
                    // read again on each access.
                    if (string.IsNullOrEmpty(strValue))
                    {
                        return new List<string>();
                    }
                    // Empty pieces are dropped, so "A;;B;" gives ["A", "B"].
                    this._noEnumFormulaForms = strValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                }
                return this._noEnumFormulaForms;
            }
        }
        

        /// <summary>
        /// 根据配置动态计算校验公式
        /// </summary>
        /// <param name="cache"></param>
        /// <param name="taskDimensions"></param>
        /// <param name="schemeId"></param>
        /// <param name="formDefine"></param>
        /// <param name="sysFmlCache"></param>
        /// <returns></returns>
        private List<FormulaDefine> QueryEnumFormulas(DefinitionsCache cache, NameSet taskDimensions, int schemeId, FormDefine formDefine, SystemFormulaCache sysFmlCache)
        {
            // Produces the generated check formulas for the form's data links; each one is also
            // handed to sysFmlCache before it is returned.
            List<FormulaDefine> fmlList = new List<FormulaDefine>();

            // Forms listed in the ini file get no generated formulas at all.
            if (formDefine != null && NoEnumFormulaForms.Contains(formDefine.Code))
            {
                return fmlList;
            }
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            IDataDefinitionsRuntimeController dataController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            IEntityViewRuntimeController entityController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            // The task ID is taken from the formula scheme, not from the instance's TaskId.
            FormulaSchemeDefine scheme = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().QueryFormulaSchemeDefine(schemeId);
            int taskId = scheme.TaskID;
            TaskDefine taskDefine = null;
            // The task definition is needed only to build config keys, so it is queried only when
            // the ini holds conditions.
            if (EnumFormulaConditions != null && EnumFormulaConditions.Count > 0)
            {
                taskDefine = viewController.QueryTaskDefine(taskId);
            }
            DataOptions options = new DataOptions(taskId);
            // When enum checking is off for the task, only the non-null rule below can produce a
            // formula.
            bool enumCheck = options.UseEnumCheck;

            string activeCondition = "";
            // A non-empty ActiveCondition on the form guards every generated formula of that form.
            bool isActiveCondition = false;
            int formId = 0;
            if (formDefine != null)
            {
                if (!string.IsNullOrEmpty(formDefine.ActiveCondition))
                {
                    activeCondition = formDefine.ActiveCondition;
                    isActiveCondition = true;
                }
                formId = formDefine.ID;
            }

            // 取报表中的全部数据关联(即指标)
            IList<DataLinkDefine> links = viewController.GetAllLinksInForm(formId);
            foreach (DataLinkDefine link in links)
            {
                // Links with either position equal to 0 are skipped.
                if (link.PosX != 0 && link.PosY != 0)
                {
                    bool isEntityCondition = false;
                    int fieldId;
                    // The link expression must be a plain positive integer field ID; when TryParse
                    // fails fieldId is 0 and the link is skipped.
                    int.TryParse(link.LinkExpression, out fieldId);
                    if (fieldId > 0)
                    {
                        FieldDefine fieldDefine = dataController.QueryFieldDefine(fieldId);
                        if (fieldDefine != null)
                        {
                            string condition = "";
                            string conditionStr = "";
                            bool isConfigConditon = false;
                            // All four parts must be present before the ini is consulted;
                            // otherwise conditionStr stays empty.
                            if (formDefine != null && EnumFormulaConditions != null && EnumFormulaConditions.Count > 0 && taskDefine != null)
                            {
                                string key = taskDefine.TaskSign + _splitChart + formDefine.Code + _splitChart + fieldDefine.Code;
                                // A missing key leaves conditionStr null, which IsNullOrEmpty
                                // treats as no config condition.
                                EnumFormulaConditions.TryGetValue(key, out conditionStr);
                                isConfigConditon = !string.IsNullOrEmpty(conditionStr);
                            }
                            if (isActiveCondition || isConfigConditon)
                            {
                                // The condition joins the form's active condition and the
                                // configured condition with "and" only when both conditions
                                // are present. If only one of them is set, the text carries extra
                                // spaces but no dangling "and". For example, with active "A>0" and
                                // config "B=1" the result reads "A>0  and  B=1".
                                condition = $@"{activeCondition} {(isActiveCondition && isConfigConditon ? " and " : "")} {conditionStr}";
                            }
                            string fml = "";
                            string desc = "";
                            bool isEntity = true;

                            // floatKey is the field itself when that field is a dimension of its
                            // own table; in that case the reference comparisons below rule out the
                            // non-null rules.
                            FieldDefine floatKey = GetFloatKey(cache, taskDimensions, fieldDefine);
                            TableDefine table = dataController.QueryTableDefine(fieldDefine.OwnerTableID);
                            // The non-null rule applies only when the global
                            // ImportNullToNonEmptyField option is set, the field is not nullable
                            // and it is not the table's float key.
                            if (table != null && DataOptions.ImportNullToNonEmptyField && !fieldDefine.Nullable && floatKey != fieldDefine)
                            {
                                fml = $@"NOT ISNULL({table.Code}[{fieldDefine.Code}])";
                                desc = $@"指标{fieldDefine.ObjCaption}不能为空 ";
                                // isEntityCondition marks that the non-null rule was already
                                // applied, so the enum branch does not add it again; isEntity
                                // false means fml now has content.
                                isEntityCondition = true;
                                isEntity = false;
                            }
                            if (enumCheck)
                            {
                                // Only pop-up and tree pop-up reference links get enum checks.
                                if (link.EditMode == DataLinkEditMode.DATALINK_EDIT_MODE_POP_REFER || link.EditMode == DataLinkEditMode.DATALINK_EDIT_MODE_TREE_POP_REFER)
                                {
                                    EntityViewDefine selector = entityController.QueryEntityView(link.SelectorViewID);
                                    if (selector != null)
                                    {
                                        TableDefine selectTable = dataController.QueryTableDefine(selector.TableID);
                                        if (!isEntityCondition && !fieldDefine.AllowNotLeafNodeRefer && selectTable != null && floatKey != fieldDefine)
                                        {
                                            // Passes when the field is fixed size or not nullable.
                                            if (fieldDefine.FixedSize || !fieldDefine.FixedSize && !fieldDefine.Nullable)
                                            {
                                                if (table != null)
                                                {
                                                    // This sets fml instead of appending to it, and then
                                                    // marks fml as non-empty.
                                                    fml = $" (NOT ISNULL({table.Code}[{fieldDefine.Code}])) ";
                                                    desc = string.Format("指标{0}不能为空 ", fieldDefine.ObjCaption);
                                                    isEntity = false;
                                                }
                                            }
                                        }
                                        // When a float key exists, the guard condition also
                                        // requires that key to be non-null, joined with "and" only
                                        // if a condition already exists.
                                        if (floatKey != null)
                                        {
                                            condition = $" {condition} {(isConfigConditon || isActiveCondition ? " and " : "")} NOT ISNULL({table.Code}[{floatKey.Code}]) ";
                                        }

                                        //增加枚举校验
                                        if (!fieldDefine.AllowUndDeineCode && !fieldDefine.AllowMultSelect && selectTable != null && table != null)
                                        {
                                            // Requires the stored value to appear in the
                                            // selector's table.
                                            var inlist = $"InList({table.Code}[{fieldDefine.Code}],{selectTable.Code})";
                                            // isEntity true means fml is still empty, so no " and
                                            // " is added. From an empty fml this gives
                                            // "InList(T[F],E)".
                                            fml = fml + (isEntity ? "" : " and ") + inlist;
                                            desc = desc + (isEntity ? "" : " 且 ") + string.Format("{0}对应的枚举值必须在枚举表“{1} {2}”中", fieldDefine.ObjCaption, selectTable.Code, selectTable.Title);
                                            isEntity = false;
                                        }

                                        //增加叶子结点校验
                                        if (!fieldDefine.AllowNotLeafNodeRefer && table != null && selectTable != null)
                                        {
                                            // Continuing that example, the leaf rule makes fml
                                            // "InList(T[F],E) and  ISLEAF([F],E)", with the
                                            // descriptions joined by " 且 " in the same way.
                                            var isLeaf = $" ISLEAF([{fieldDefine.Code}],{selectTable.Code})";
                                            fml = fml + (isEntity ? "" : " and ") + isLeaf;
                                            desc = desc + (isEntity ? "" : " 且 ") + string.Format("{0}对应的枚举值必须为叶子节点", fieldDefine.ObjCaption);
                                        }
                                    }
                                }
                            }
                            // A link that produced no rule yields no formula.
                            if (!string.IsNullOrEmpty(fml))
                            {
                                if (!string.IsNullOrEmpty(condition))
                                {
                                    // With condition "A>0" and fml "X", the formula text becomes "
                                    // IF (A>0) THEN (X)".
                                    fml = $@" IF ({condition}) THEN ({fml})";
                                }
                                FormulaDefine formula = new FormulaDefine();
                                // Generated IDs are the negated link IDs from GetSystemFormulaId.
                                formula.ID = GetSystemFormulaId(link.ID);
                                formula.FormID = formId;
                                formula.SchemeID = schemeId;
                                formula.Expression = fml;
                                formula.Description = desc;
                                formula.CheckType = FormulaCheckKind.FORMULA_CHECK_XML;
                                // The formula is passed to the system formula cache before it is
                                // parsed, and even if parsing later fails.
                                sysFmlCache.SetSystemFormulaCache(formula);
                                fmlList.Add(formula);
                            }
                        }
                    }
                }
            }
            return fmlList;
        }

        /// <summary>
        /// 查询浮动行或最小维度字段
        /// </summary>
        /// <param name="cache"></param>
        /// <param name="taskDimensions"></param>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        private FieldDefine GetFloatKey(DefinitionsCache cache, NameSet taskDimensions, FieldDefine fieldDefine)
        {
            // Returns the field whose non-null value marks an existing row: the field itself, the
            // table's only extra dimension, or null.
            TableRunInfo tableRunInfo = cache.DataDefinitions.GetTableInfo(fieldDefine.TableName);
            // A field that is itself a dimension of its table counts as the floating key.
            if (tableRunInfo.GetDimensionName(fieldDefine.FieldName) != null)
            {
                //浮动表
                return fieldDefine;
            }
            // Starts from the table's dimensions and removes the task's master dimensions and
            // "版本".
            NameSet infoDimensions = new NameSet();
            infoDimensions.AddAll(tableRunInfo.Dimensions);
            infoDimensions.RemoveAll(taskDimensions);
            infoDimensions.Remove("版本");
            // "序号" is dropped only when another dimension remains. Table dimensions {unit, period,
            // 序号, row} with task dimensions {unit, period} leave {序号, row}, and then row is
            // returned.
            if (infoDimensions.Count > 1)
            {
                infoDimensions.Remove("序号");
            }
            if (infoDimensions.Count != 0)
            {
                // When several dimensions remain, the first one in the set's order is used.
                return tableRunInfo.GetDimensionField(infoDimensions[0]);
            }
            return null;
        }


        /// <summary>
        /// 声明在对象初始化代码中， 在使用前生成一次缓存  
        /// </summary>
        public void BuildEnumFormulaCache(IContext context,
            Parser parser, bool isForCalc, DefinitionsCache cache, FormDefine formDefine,
            bool allEntityTable, string lastAlias, SystemFormulaCache sysFmlCache)
        {
            // Follows the same steps as BuildCache but skips CheckModify, ExpandReadFieldUIDs and
            // JudgeSingleTableAlias, and does not record ContainsExistData.
            QueryAllocator queryAllocator = cache.QueryAllocator;

            DataAssistImpl dataAssist = new DataAssistImpl(context);
            NameSet taskDimensions = new NameSet();
            taskDimensions.AddAll(dataAssist.GetMasterDimensions(TaskId));
            // QueryEnumFormulas uses the master dimensions here to locate each field's float key.
            List<FormulaDefine> enumFormulas = QueryEnumFormulas(cache, taskDimensions, SchemeId, formDefine, sysFmlCache);
            // Generated formulas enter a branch only if UseCalculate or UseCheck is set on them,
            // because each branch tests that flag first.
            if (isForCalc)
            {
                foreach (FormulaDefine formula in enumFormulas)
                {
                    if (formula.UseCalculate)
                    {
                        try
                        {
                            List<Expression> exprs = parser.parseCalcExpression(formula.Expression);

                            for (int i = exprs.Count - 1; i >= 0; --i)
                            {
                                Expression expr = exprs[i];
                                if (expr.IsEmpty)
                                {
                                    exprs.RemoveAt(i);
                                }
                                else
                                {
                                    // Query fields are allocated here as in BuildCache, but read
                                    // field UIDs are not expanded.
                                    expr.AllocAllQueryFields(queryAllocator);   //后分配query字段。
                                    expr.releaseParsingInfo();
                                    expr.RetriveWriteUID();
                                    expr.ExtraInfo = formula.ID;
                                    if (allEntityTable && !IsEntityFormulaOnly(cache, expr, ref lastAlias))
                                        allEntityTable = false;
                                }
                            }

                            if (exprs.Count > 0)
                            {
                                // Appended to the same aligned lists as the form's own formulas,
                                // so ListFormulas and the lookups treat them alike.
                                _formulas.Add(formula);
                                _expressions.Add(exprs);
                                _isGradeWarning.Add(false);
                            }

                        }
                        catch (ExpressionException e)
                        {
                            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.OTHER_CAUSE, "运算公式语法错误", string.Format("公式{0}：{1}", formula.Code, e.Message), Context.GetRolContext(context).UserID, "公式", TaskId);
                            context.LogOutsideTransaction(logInfo);
                        }
                    }
                }
            }
            else
            {
                // The same FMDM wrapping as in BuildCache applies to the generated check formulas.
                Node hzFmdmCondition = null;
                if (formDefine != null && "FMDM".Equals(formDefine.Code))
                {
                    hzFmdmCondition = GenerateHzFmdmCondition(cache, parser);
                }
                foreach (FormulaDefine formula in enumFormulas)
                {
                    if (formula.UseCheck)
                    {
                        try
                        {
                            FormulaInfo info = new FormulaInfo(formula);
                            List<Expression> exprs = parser.parseCheckExpression(formula.Expression, formula.DataItems);

                            bool first = true;
                            bool containsGradeWarning = false;
                            for (int i = exprs.Count - 1; i >= 0; --i)
                            {
                                CheckExpression expr = (CheckExpression)exprs[i];
                                if (expr.IsEmpty)
                                {
                                    exprs.RemoveAt(i);
                                }
                                else
                                {
                                    expr.AllocAllQueryFields(queryAllocator);   //后分配query字段。
                                    expr.releaseParsingInfo();

                                    expr.Description = formula.Description;
                                    if (string.IsNullOrEmpty(expr.Description))
                                    {
                                        //  如果作为审核公式时，注释如果为空，则用公式的描述来填补。
                                        expr.Description = expr.GetDescription(cache);
                                    }

                                    // As in BuildCache, the backward loop means the last non-empty
                                    // expression sets the grade-warning flag.
                                    if (first)
                                    {
                                        first = false;
                                        containsGradeWarning = GradeWarningNode.IsGradeWarningNode(expr.MainNode);
                                    }

                                    expr.ExtraInfo = info;
                                    if (hzFmdmCondition != null)
                                    {
                                        IfThenElseNode ite = new IfThenElseNode(null);
                                        ite.setIfThenElse(hzFmdmCondition, null, expr.MainNode);
                                        expr.MainNode = ite;
                                    }
                                    if (allEntityTable && !IsEntityFormulaOnly(cache, expr, ref lastAlias))
                                        allEntityTable = false;
                                }
                            }

                            if (exprs.Count > 0)
                            {
                                _formulas.Add(formula);
                                _expressions.Add(exprs);
                                _isGradeWarning.Add(containsGradeWarning);

                            }

                        }
                        catch (ExpressionException e)
                        {
                            LogInfo logInfo = LogUtils.NewLogInfo(LogKind.OTHER_CAUSE, "审核公式语法错误", string.Format("公式{0}：{1}", formula.Code, e.Message), Context.GetRolContext(context).UserID, "公式", TaskId);
                            context.LogOutsideTransaction(logInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a parsed and allocated condition node, or null when the FMDM table has no BBLX
        /// field.
        /// </summary>
        private Node GenerateHzFmdmCondition(DefinitionsCache cache, Parser parser)
        {
            Node hzFmdmNode = null;
            FieldDefine fieldDefine;
            // Looks up three fields of the FMDM table for this task; any of them may come back
            // null.
            cache.ParseSearchField(TaskId, "FMDM", "BBLX", null, out fieldDefine);
            FieldDefine yslcyField;
            cache.ParseSearchField(TaskId, "FMDM", "YSDM", null, out yslcyField);
            FieldDefine yslcjField;
            cache.ParseSearchField(TaskId, "FMDM", "YSGLJC", null, out yslcjField);
            if (fieldDefine != null)
            {
                // When both YSDM and YSGLJC exist, only BBLX equal to "H" passes; otherwise BBLX
                // may be "7" or "H".
                if (yslcyField != null && yslcjField != null)
                {
                    hzFmdmNode = parser.parseEvalExpression("FMDM[BBLX]=\"H\"");
                }
                else
                {
                    hzFmdmNode = parser.parseEvalExpression("InList(FMDM[BBLX], \"7\", \"H\")");
                }
                // Allocated and released just like the expressions that this node will guard.
                hzFmdmNode.AllocAllQueryFields(cache.QueryAllocator);
                hzFmdmNode.releaseParsingInfo();
            }
            return hzFmdmNode;
        }

        /// <summary>
        ///  列出符合条件的公式。
        /// </summary>
        /// <param name="fmlTypeFilter"></param>
        /// <param name="listMethod"></param>
        public void ListFormulas(FormulaSelector.IFormulaFilter fmlTypeFilter, FormulaListor listMethod)
        {
            // Filters that do not also implement ICheckJobKindQuery get the Normal job kind.
            CheckJobKind jobKind = CheckJobKind.Normal;
            FormulaSelector.ICheckJobKindQuery jobKindQuery = fmlTypeFilter as FormulaSelector.ICheckJobKindQuery;
            if (jobKindQuery != null)
            {
                jobKind = jobKindQuery.RunJobKind;
            }
            // Any job kind not matched by a case lists nothing.
            switch (jobKind)
            {
                // Normal lists the selected formulas that do not carry the grade-warning flag.
                case CheckJobKind.Normal:
                    for (int i = 0, j = _formulas.Count; i < j; ++i)
                    {
                        FormulaDefine formula = _formulas[i];
                        if (fmlTypeFilter.IsSelected(formula))
                        {
                            if (!_isGradeWarning[i])
                            {
                                listMethod(formula, _expressions[i]);
                            }
                        }
                    }
                    break;
                // GradeWarning lists only the flagged formulas that pass the filter.
                case CheckJobKind.GradeWarning:
                    for (int i = 0, j = _formulas.Count; i < j; ++i)
                    {
                        FormulaDefine formula = _formulas[i];
                        if (fmlTypeFilter.IsSelected(formula))
                        {
                            if (_isGradeWarning[i])
                            {
                                listMethod(formula, _expressions[i]);
                            }
                        }
                    }
                    break;
                // All ignores the flag and lists every selected formula.
                case CheckJobKind.All:
                    for (int i = 0, j = _formulas.Count; i < j; ++i)
                    {
                        FormulaDefine formula = _formulas[i];
                        if (fmlTypeFilter.IsSelected(formula))
                        {
                            listMethod(formula, _expressions[i]);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 根据公式ID取得所有该公式被写入的字段的ID。
        /// </summary>
        public List<int> GetFormulaWriteUIds(int formulaId)
        {
            // Every cached entry with this ID contributes one write field UID per expression, so
            // the list may hold repeats; an unknown ID gives an empty list.
            List<int> ids = new List<int>();
            for (int i = 0, j = _formulas.Count; i < j; ++i)
            {
                FormulaDefine formula = _formulas[i];
                if (formula.ID == formulaId)
                {
                    List<Expression> exprs = _expressions[i];
                    foreach (Expression expr in exprs)
                    {
                        ids.Add(expr.WriteFieldUID);
                    }
                }
            }
            return ids;
        }

        /// <summary>
        ///  根据公式id取得缓存的公式的表达式。
        /// </summary>
        /// <param name="formulaId">公式的ID</param>
        /// <returns>公式的表达式的列表</returns>
        public List<Expression> GetFormulaExpressions(int formulaId)
        {
            // Linear search that returns the first entry with this ID, or null when none matches.
            for (int i = 0, j = _formulas.Count; i < j; ++i)
            {
                FormulaDefine formula = _formulas[i];
                if (formula.ID == formulaId)
                {
                    // Returns the cached list itself, so changes made by the caller also change
                    // the cache.
                    return _expressions[i];
                }
            }
            return null;
        }

        /// <summary>
        ///  取得缓存的全部公式的表达式。
        /// </summary>
        /// <returns>公式的表达式的列表</returns>
        public List<Expression> GetAllFormulaExpressions()
        {
            // Flattens the cached lists in cache order into a new list.
            List<Expression> ret = new List<Expression>();
            foreach (List<Expression> expressions in _expressions)
            {
                ret.AddRange(expressions);
            }
            return ret;
        }

        /// <summary>
        /// 返回是否存在报错公式 
        /// </summary>
        /// <returns></returns>
        public bool HasGradeWarning()
        {
            // True as soon as any cached formula carries the grade-warning flag; an empty cache
            // returns false.
            for (int i = 0, j = _formulas.Count; i < j; ++i)
            {
                if (_isGradeWarning[i])
                {
                    return true; 
                }
            }
            return false;
        }
        #endregion
    }
}
