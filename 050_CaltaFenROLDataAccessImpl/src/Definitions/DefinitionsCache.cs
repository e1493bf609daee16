/*
 * Parses and caches the formula expressions attached to field and data-link definitions, and
 * offers helpers that create parsers and inspect parsed node trees. The constructor fixes the
 * order: the QueryAllocator and definition caches come first, data-link query fields are reserved,
 * the compatible parser and main parser are created, functions are registered on the main syntax,
 * the data-link parser is built from it, and then calculations, default values and verifications
 * are parsed for every field. The build code shares the _buildingObjects stack, which nested
 * parses use to detect reference cycles, and the build entry points take lock(this). Every cached
 * expression goes through the same three steps: allocate query fields with the shared
 * QueryAllocator, collect shared dynamic fields, release parsing info.
 */
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.period;
using com.miletra.util;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Analyze;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex;
using CaltaFen.ROL.DataAccess.Impl.Script;
using CaltaFen.ROL.DataAccess.Impl.Var;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.Expression;
using System;
using System.Collections.Generic;
namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    public class DefinitionsCache
    {
        /// <summary>
        /// Sentinel cached in _builtCalculation for fields whose calculation failed or parsed to
        /// null, so they are not rebuilt; it is always compared by reference, and
        /// GetFieldCalculation and BuildFieldCalcRelations treat it as no calculation.
        /// </summary>
        public readonly Expression VoidExpression = new Expression(VoidNode.VOID);

        /// <summary>
        /// Main parser; its Syntax receives the functions registered in the constructor, and every
        /// parser CreateFormulaParser makes after this one exists is constructed from that Syntax.
        /// </summary>
        private readonly Parser _parser;
        /// <summary>
        /// Parser with an EBDA_Engine used for data-link expressions; on-demand builds in
        /// CreateDataLinkNode parse with a cloneSettings copy of it instead.
        /// </summary>
        private readonly Parser _dataLinkParser;
        /// <summary>
        /// Registered as the substitute parser on each parser CreateFormulaParser makes; it also
        /// holds the ROLInstance exposed by the Instance property.
        /// </summary>
        private readonly NBCompatibleParser _compatibleParser;
        /// <summary>
        /// Registers task scripts onto parser syntaxes in RegisterScript; it is created before the
        /// first CreateFormulaParser call in the constructor.
        /// </summary>
        private ScriptManager _scriptManger;
        /// <summary>
        /// Single cached result of CreateAnalParser together with the two task IDs it was made for;
        /// a call with any other pair replaces all three.
        /// </summary>
        private Parser _analParser;
        private int _analParserTaskId;
        private int _analParserBaseTaskId;

        /// <summary>
        /// Stack of field and data-link definitions whose expressions are being parsed right now.
        /// BuildCalculation and BuildExpressionDataLink push on entry and pop in finally, so nested
        /// builds stack on top; CreateFieldDefineNode, CreateDataLinkNode and GetDataLinkRunInfo
        /// look a definition up here to detect a cycle, and GetCyclePath reads it to describe one.
        /// </summary>
        private readonly List<BaseDefine> _buildingObjects = new List<BaseDefine>();

        /// <summary>
        /// Calculation expressions keyed by FieldDefine.ID; a field with an empty Calculation is
        /// never added, while a failed or null parse is stored as VoidExpression.
        /// </summary>
        private readonly Dictionary<int, Expression> _builtCalculation = new Dictionary<int, Expression>();
        /// <summary>
        /// Default-value and verification expressions keyed by FieldDefine.ID; only successfully
        /// parsed, non-empty expressions are stored, failed fields are just logged.
        /// </summary>
        private readonly Dictionary<int, Expression> _builtDefaultValues = new Dictionary<int, Expression>();
        private readonly Dictionary<int, Expression> _builtVerifications = new Dictionary<int, Expression>();

        /// <summary>
        /// Maps a query field UID read by a calculation to the calculation expressions that read
        /// it; filled by BuildFieldCalcRelations.
        /// </summary>
        private readonly Dictionary<int, List<Expression>> _fieldChangedCalculations = new Dictionary<int, List<Expression>>();

        /// <summary>
        /// Maps a query field UID to the data links sharing it: the list starts with the UID
        /// itself, followed by each link whose reserved query field received that UID instead of
        /// its own ID. Example: links 7 and 9 both receiving UID 5 give 5 → [5, 7, 9].
        /// </summary>
        private readonly Dictionary<int, List<int>> _uidSameLinks = new Dictionary<int, List<int>>();

        /// <summary>
        /// Per task ID, the task's links keyed by TaskLinkDefine.Code; filled lazily by
        /// GetLinkedTask under a lock on this dictionary.
        /// </summary>
        private Dictionary<int, Dictionary<int, TaskLinkInfo>> _taskLinks = new Dictionary<int, Dictionary<int, TaskLinkInfo>>();



        public DefinitionsCache(CaltaFen.Framework.ROLInstance instance)
        {

            // The allocator must exist before PreserveDataLinkUIDs below, which reserves query
            // fields through it.
            QueryAllocator = new QueryAllocator();

            var defManager = DataDefinitionsManagerFactory.NewInstance();
            DataDefinitions = new DataDefinitionsCache(defManager.GetRuntimeController(), defManager.GetEntityViewRuntimeController());
            ViewDefinitions = new ViewDefinitionsCache(ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController());

            //因特殊公式需强制队列查询字段保持一致，提前预留数据链接的field的查询项
            PreserveDataLinkUIDs();

            // The compatible parser must exist before CreateFormulaParser, which registers it as
            // substitute parser on every new parser.
            _compatibleParser = new NBCompatibleParser(this);
            _compatibleParser.Instance = instance;

            Parser.ReSetDefaultSyntax();
            //初始脚本管理器
            _scriptManger = new ScriptManager();
            // _parser is still null during this call, so CreateFormulaParser builds it on its own
            // default syntax with a null engine.
            _parser = CreateFormulaParser(0, true);
            var syntax = _parser.Syntax;
            // These functions go on the main syntax before _dataLinkParser is built from it and
            // before any field expression is parsed.
            syntax.registerFunction(new NewStringOrder());
            syntax.registerFunction(new Eval(QueryAllocator));
            syntax.registerFunction(new GetKey(this));
            syntax.registerFunction(new AppendKey(QueryAllocator));
            syntax.registerFunction(new DeleteIf(this));
            syntax.registerFunction(new Evaluate(QueryAllocator));
            syntax.registerFunction(new ComplexEval(QueryAllocator));
            syntax.registerFunction(new Caption(QueryAllocator));
            syntax.registerFunction(new ExistData(new RunTimeFormCacheGetter(this)));
            syntax.registerFunction(new CaltaFen.ROL.Definitions.Expression.Functions.GradeWarning());
            syntax.registerFunction(new UnitCount());
            syntax.registerFunction(new UnitExist());
            syntax.registerFunction(new Parents());
            syntax.registerFunction(new MyDW());
            syntax.registerFunction(new CheckRepeat());
            syntax.registerFunction(new DefaultPeriod());
            syntax.registerFunction(new DwParents());
            syntax.registerFunction(new Children());
            syntax.registerFunction(new DwChildren());
            syntax.registerFunction(new ChildLevel());
            syntax.registerFunction(new ChildrenCount());
            syntax.registerFunction(new Stat());
            syntax.registerFunction(new TreeStat());
            syntax.registerFunction(new IsLeaf());
            syntax.registerFunction(new InSameEg());
            syntax.registerFunction(new InEg());

            // Built from _parser.Syntax after the registrations above, with a new EBDA_Engine.
            _dataLinkParser = CreateFormulaParserEBDA(0, true);

            // The three passes run only after the functions above are registered, calculations
            // first.
            this.BuildAllCalculations();
            this.BuildAllDefaultValues();
            this.BuildAllVerifications();
            // GetRowNum(-1) is registered only after the three build passes have already parsed
            // with _parser.
            _parser.Syntax.registerFunction(new GetRowNum(-1));
        }

        /// <summary>
        /// DataDefinition缓存对象。提供各种数据定义的缓存访问。
        /// </summary>
        public DataDefinitionsCache DataDefinitions { get; private set; }

        /// <summary>
        /// ViewDefinitionCache缓存对象。
        /// </summary>
        public ViewDefinitionsCache ViewDefinitions { get; private set; }

        /// <summary>
        /// 查询字段分配器
        /// </summary>
        public QueryAllocator QueryAllocator { get; private set; }

        /// <summary>
        /// 公式改写parser
        /// </summary>
        public NBCompatibleParser CompatibleParser
        {
            get
            {
                return _compatibleParser;
            }
        }

        /// <summary>
        /// 公式脚本管理器
        /// </summary>
        public ScriptManager ScriptManager
        {
            get
            {
                return _scriptManger;
            }
        }

        /// <summary>
        /// Stored on the compatible parser rather than in a field here, so setting it changes the
        /// object every created parser has as its substitute parser.
        /// </summary>
        public CaltaFen.Framework.ROLInstance Instance
        {
            get
            {
                return _compatibleParser.Instance;
            }
            set
            {
                _compatibleParser.Instance = value;
            }
        }


        /// <summary>
        /// 创建标准解析器。此解析器可以解析任何表达式，并且被公式执行器之外的其它模块调用。
        /// </summary>
        /// <param name="taskId">解析器所属任务。</param>
        /// <param name="initDefaultVariables">是否初始化缺省环境变量。</param>
        /// <returns>解析器对象。</returns>
        public Parser CreateFormulaParser(int taskId, bool initDefaultVariables)
        {
            // Passes a null engine, unlike CreateFormulaParserEBDA, which passes a new
            // EBDA_Engine.
            return this.CreateFormulaParser(taskId, initDefaultVariables, null);
        }


        /// <summary>
        /// 创建标准解析器。此解析器可以解析任何表达式，并且被公式执行器之外的其它模块调用。
        /// </summary>
        /// <param name="taskId">解析器所属任务。</param>
        /// <param name="initDefaultVariables">是否初始化缺省环境变量。</param>
        /// <returns>解析器对象。</returns>
        internal Parser CreateFormulaParserEBDA(int taskId, bool initDefaultVariables)
        {
            return this.CreateFormulaParser(taskId, initDefaultVariables, new EBDA_Engine());
        }


        /// <summary>
        /// 判断是月任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        internal bool IsMonthTask(int taskId)
        {
            // Looks the task up through the view controller; true only when the task exists, has a
            // FromPeriod, and the code from PeriodConsts.typeToCode(4) occurs in it at an index
            // greater than 0, so a match at the very start does not count.
            TaskDefine task = this.ViewDefinitions.ViewController.QueryTaskDefine(taskId);
            return (task != null && task.FromPeriod != null && task.FromPeriod.IndexOf(PeriodConsts.typeToCode(4)) > 0);
        }

        public void RegisterScript(int taskId, ExpressionSyntax syntax)
        {
            // Without a script manager nothing is registered, not even task 0's scripts.
            if (_scriptManger == null) return;
            ScriptInstance scriptInstance = this._scriptManger.RegisterTaskScript(taskId);
            if (scriptInstance != null)
            {
                ScriptParser scriptParser = new ScriptParser(scriptInstance, syntax);
                scriptParser.RegisterFunction();
            }
            // Each non-zero task also gets task 0's scripts, registered after its own; the
            // recursion stops at task 0, so task 0 is registered once.
            if (taskId != 0)
            {
                this.RegisterScript(0, syntax);
            }
        }

        /// <summary>
        /// 创建标准解析器。此解析器可以解析任何表达式，并且被公式执行器之外的其它模块调用。
        /// </summary>
        /// <param name="taskId">解析器所属任务。</param>
        /// <param name="initDefaultVariables">是否初始化缺省环境变量。</param>
        /// <param name="engine">EBDA适配器</param>
        /// <returns>解析器对象。</returns>
        internal Parser CreateFormulaParser(int taskId, bool initDefaultVariables, IEBDA_Engine engine)
        {
            // _parser is null only during the constructor's first call; every later parser starts
            // from the main syntax so it sees the registered functions.
            EBDA_Parser parser = _parser == null
                ? new EBDA_Parser(engine)
                : new EBDA_Parser(engine, this._parser.Syntax);

            // The data finder is bound to this task ID, as is DefaultTaskId.
            parser.registerDataFinder(new ParserDataFinder(this, taskId));
            parser.registerSubstituteParser(_compatibleParser);
            parser.DefaultTaskId = taskId;

            //构造环境变量对象，确保公式解析时解析器能够通过语法而不是执行走通。
            if (initDefaultVariables)
            {
                //环境变量对象通过解析器优先搜索器超控原有环境变量
                com.miletra.expression.@var.VariableManagerContext env = new com.miletra.expression.@var.VariableManagerContext();
                //自定义环境变量
                CustomVariableManager inputger = new CustomVariableManager();
                // Custom variables for the task go into their own manager; empty environment
                // variables are always set up, month variables only for tasks IsMonthTask accepts.
                CustomVariableManagerEx.InitCustomVariables(inputger, taskId, false);
                EnvironmentVariables.InitEmptyVariables(env);
                if (IsMonthTask(taskId))
                {
                    EnvironmentVariables.InitMonthVariables(env);
                }
                // Both managers are registered as priority finders, the environment one first.
                parser.registerPriorityDataFinder(env);
                parser.registerPriorityDataFinder(inputger);
            }
            // Scripts are registered whether or not default variables were initialized.
            this.RegisterScript(taskId, parser.Syntax);
            return parser;
        }

        /// <summary>
        /// The parser is kept and reused while later calls pass the same task IDs. Different task
        /// IDs create a new parser.
        /// </summary>
        internal Parser CreateAnalParser(int analTaskId, int baseTaskId)
        {
            // Not locked; callers alternating between different task pairs get a freshly made
            // AnalParser on every switch.
            if (_analParser == null || _analParserTaskId != analTaskId || _analParserBaseTaskId != baseTaskId)
            {
                _analParser = new AnalParser(analTaskId, baseTaskId, this);
                _analParserTaskId = analTaskId;
                _analParserBaseTaskId = baseTaskId;
            }
            return _analParser;
        }

        #region 写异常日志
        /// <summary>
        /// 写解析异常日志
        /// </summary>
        /// <param name="logKind">日志类型</param>
        /// <param name="description">日志描述</param>
        /// <param name="detail">日志详细信息</param>
        internal void WriteLog(LogKind logKind, string description, string detail)
        {
            // The build methods report parse failures through here instead of throwing.
            AppUtils.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(logKind, description, detail, 0, "数据管理"));
        }
        #endregion

        #region 计算指标相关方法

        /// <summary>
        /// Holds lock(this) for the whole pass. The ContainsKey check skips fields already cached,
        /// including ones built earlier on demand by CreateFieldDefineNode; fields with an empty
        /// Calculation never enter the cache, so they are revisited on each call and return null at
        /// once.
        /// </summary>
        internal void BuildAllCalculations()
        {
            lock (this)
            {
                foreach (TableRunInfo tableInfo in DataDefinitions.TableInfos)
                {
                    foreach (FieldDefine fieldDefine in tableInfo.Fields)
                    {
                        if (!_builtCalculation.ContainsKey(fieldDefine.ID))
                        {
                            BuildCalculation(_parser, fieldDefine);
                        }
                    }
                }
                // Relations are derived only after every calculation is cached, since they invert
                // the whole set.
                BuildFieldCalcRelations();
            }
        }

        /// <summary>
        /// Inverts the calculations' read sets: each non-void expression is indexed by its
        /// WriteFieldUID, and each UID it reads gets the set of write UIDs depending on it; the
        /// sets then become expression lists in _fieldChangedCalculations. Example: if A's
        /// calculation reads B and C and D's reads B, then B maps to the expressions of A and D,
        /// and C to A's alone.
        /// </summary>
        private void BuildFieldCalcRelations()
        {
            Dictionary<int, Expression> exprMap = new Dictionary<int, Expression>();
            Dictionary<int, HashSet<int>> fieldMap = new Dictionary<int, HashSet<int>>();
            foreach (Expression expr in _builtCalculation.Values)
            {
                if (object.ReferenceEquals(expr, VoidExpression))
                {
                    continue;
                }
                int writeUID = expr.WriteFieldUID;
                exprMap.Add(writeUID, expr);
                // Calculations of temporary fields are indexed as writers but contribute no read
                // dependencies.
                if (expr.ExtraInfo is FieldDefine && !((FieldDefine)expr.ExtraInfo).Temporary)
                {
                    HashSet<int> useUIDs = expr.ReadFieldUIDs;
                    foreach (int useUID in useUIDs)
                    {
                        HashSet<int> writeUIDs;
                        if (!fieldMap.TryGetValue(useUID, out writeUIDs))
                        {
                            writeUIDs = new HashSet<int>();
                            fieldMap.Add(useUID, writeUIDs);
                        }
                        writeUIDs.Add(writeUID);
                    }
                }
            }
            foreach (KeyValuePair<int, HashSet<int>> kvp in fieldMap)
            {
                List<Expression> writeExprs = new List<Expression>();
                foreach (int writeUID in kvp.Value)
                {
                    writeExprs.Add(exprMap[writeUID]);
                }
                _fieldChangedCalculations.Add(kvp.Key, writeExprs);
            }
        }

        /// <summary>
        /// Returns null without caching for an empty Calculation; otherwise the result,
        /// VoidExpression included, is cached under the field ID so callers that check the cache do
        /// not parse it again.
        /// </summary>
        private Expression BuildCalculation(Parser parser, FieldDefine fieldDefine)
        {
            if (string.IsNullOrEmpty(fieldDefine.Calculation))
            {
                return null;
            }
            // Pushed before parsing so a reference back to this field during the parse is detected
            // as a cycle by CreateFieldDefineNode.
            _buildingObjects.Add(fieldDefine);
            try
            {
                // Sets the owning table's code as the default group name on the passed parser;
                // this mutates that parser, which is why the on-demand build passes a
                // cloneSettings copy.
                parser.DefaultGroupName = DataDefinitions.GetTableInfo(fieldDefine.TableName).TableDefine.Code;
                Expression calcExpr = parser.parseEvalExpression(fieldDefine.Calculation);
                if (calcExpr == null)
                {
                    // A null parse is cached as VoidExpression, the same as a failed one.
                    calcExpr = VoidExpression;
                }
                else
                {
                    calcExpr.AllocAllQueryFields(QueryAllocator);
                    calcExpr.GetSharedDynamicFields();
                    calcExpr.releaseParsingInfo();
                    // Records the field's own query field UID, obtained through GetFieldUID, as
                    // the target, and keeps the definition in ExtraInfo for
                    // BuildFieldCalcRelations.
                    calcExpr.WriteFieldUID = GetFieldUID(fieldDefine);
                    calcExpr.ExtraInfo = fieldDefine;
                    // Rejects statistics and period- or dimension-qualified references; these
                    // checks read QueryFields, so they run after allocation, and a throw here
                    // lands in the catch below.
                    if (calcExpr.ContainsStatisticData || calcExpr.QueryFields.HasSpecifiedField())
                    {
                        throw new ExpressionException("计算指标表达式不支持统计，不支持时期、维度等限定属性");
                    }
                    DimensionSet definedDims = DataDefinitions.GetTableDimensions(fieldDefine.TableName);
                    // The expression's data region dimensions must be a subset of the table's own
                    // dimensions.
                    if (!definedDims.ContainsAll(calcExpr.QueryFields.GetDataRegion().Dimensions))
                    {
                        throw new ExpressionException("计算指标维度集不能大于指标本身维度");
                    }
                }
                _builtCalculation.Add(fieldDefine.ID, calcExpr);
                return calcExpr;
            }
            catch (Exception e)
            {
                // Any exception, including the checks above, is logged and cached as
                // VoidExpression, so the caller gets the void sentinel rather than the exception.
                WriteLog(LogKind.UnKnow, "指标计算表达式语法错误", String.Format("指标[{0}]计算表达式错误：{1}", fieldDefine.Code, e.Message));
                _builtCalculation.Add(fieldDefine.ID, VoidExpression);
                return VoidExpression;
            }
            finally
            {
                // Pops the entry pushed above; pushes and pops pair up because nested builds
                // finish before this one.
                _buildingObjects.RemoveAt(_buildingObjects.Count - 1);
            }
        }




        #endregion

        #region 默认值相关方法

        /// <summary>
        /// Under lock(this), parses every non-empty DefaultValue on _parser with the table code as
        /// default group. Null or empty results are not stored; an ExpressionException, including
        /// the checks below, is logged and the field gets no default, while other exception types
        /// propagate out of this method.
        /// </summary>
        internal void BuildAllDefaultValues()
        {
            lock (this)
            {
                foreach (TableRunInfo tableInfo in DataDefinitions.TableInfos)
                {
                    foreach (FieldDefine fieldDefine in tableInfo.Fields)
                    {
                        if (!string.IsNullOrEmpty(fieldDefine.DefaultValue))
                        {
                            try
                            {
                                _parser.DefaultGroupName = DataDefinitions.GetTableInfo(fieldDefine.TableName).TableDefine.Code;
                                Expression defaultExpr = _parser.parseEvalExpression(fieldDefine.DefaultValue);
                                if (defaultExpr != null && !defaultExpr.IsEmpty)
                                {
                                    defaultExpr.AllocAllQueryFields(QueryAllocator);
                                    defaultExpr.GetSharedDynamicFields();
                                    defaultExpr.releaseParsingInfo();
                                    // Same restrictions as calculations; no WriteFieldUID is set
                                    // on default values.
                                    if (defaultExpr.ContainsStatisticData || defaultExpr.QueryFields.HasSpecifiedField())
                                    {
                                        throw new ExpressionException("默认值表达式不支持统计，不支持时期、维度等限定属性");
                                    }
                                    DimensionSet definedDims = DataDefinitions.GetTableDimensions(fieldDefine.TableName);
                                    if (!definedDims.ContainsAll(defaultExpr.QueryFields.GetDataRegion().Dimensions))
                                    {
                                        throw new ExpressionException("默认值表达式维度集不能大于指标本身维度");
                                    }
                                    _builtDefaultValues.Add(fieldDefine.ID, defaultExpr);
                                }
                            }
                            catch (ExpressionException ee)
                            {
                                WriteLog(LogKind.UnKnow, "指标默认值表达式语法错误", String.Format("指标[{0}]默认值表达式错误：{1}", fieldDefine.Code, ee.Message));
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region 值校验表达式相关方法

        /// <summary>
        /// Same pattern as default values, but Verification is parsed as a condition through
        /// parseCondExpression and WriteFieldUID is set to fieldDefine.ID.
        /// </summary>
        internal void BuildAllVerifications()
        {
            lock (this)
            {
                foreach (TableRunInfo tableInfo in DataDefinitions.TableInfos)
                {
                    foreach (FieldDefine fieldDefine in tableInfo.Fields)
                    {
                        if (!string.IsNullOrEmpty(fieldDefine.Verification))
                        {
                            try
                            {
                                _parser.DefaultGroupName = DataDefinitions.GetTableInfo(fieldDefine.TableName).TableDefine.Code;
                                Expression verifyExpr = _parser.parseCondExpression(fieldDefine.Verification);
                                if (verifyExpr != null && !verifyExpr.IsEmpty)
                                {
                                    verifyExpr.AllocAllQueryFields(QueryAllocator);
                                    verifyExpr.GetSharedDynamicFields();
                                    verifyExpr.releaseParsingInfo();
                                    verifyExpr.WriteFieldUID = fieldDefine.ID;
                                    if (verifyExpr.ContainsStatisticData || verifyExpr.QueryFields.HasSpecifiedField())
                                    {
                                        throw new ExpressionException("校验公式不支持统计，不支持时期、维度等限定属性");
                                    }
                                    DimensionSet definedDims = DataDefinitions.GetTableDimensions(fieldDefine.TableName);
                                    if (!definedDims.ContainsAll(verifyExpr.QueryFields.GetDataRegion().Dimensions))
                                    {
                                        throw new ExpressionException("校验公式维度集不能大于指标本身维度");
                                    }
                                    _builtVerifications.Add(fieldDefine.ID, verifyExpr);
                                }
                            }
                            catch (ExpressionException ee)
                            {
                                // Only ExpressionException is caught; the field then has no
                                // verification.
                                WriteLog(LogKind.UnKnow, "指标校验公式语法错误", String.Format("指标[{0}]校验公式错误：{1}", fieldDefine.Code, ee.Message));
                            }
                        }
                    }
                }
            }
        }

        #endregion
        #region 数据链接相关方法

        /// <summary>
        /// 获取某个数据链接的节点的查询字段UID。
        /// </summary>
        /// <param name="dataLink">数据链接。</param>
        /// <returns>查询字段UID。如果出了错，则返回值小于等于0。</returns>
        public int GetDataLinkUID(DataLinkDefine dataLink)
        {
            // GetDataLinkRunInfo builds the run info if needed. Links without a field (expression
            // or error links) give 0; otherwise the query field reserved in PreserveDataLinkUIDs
            // is used, or a fresh allocation with the same period modifier and restriction, which
            // is not stored on the run info.
            DataLinkRunInfo dataLinkInfo = this.GetDataLinkRunInfo(dataLink);
            if (dataLinkInfo.FieldDefine == null)
            {
                return 0;
            }
            if (dataLinkInfo.QueryField != null)
            {
                return dataLinkInfo.QueryField.UID;
            }

            FieldDefineNodeBuilder baseField = new FieldDefineNodeBuilder(this, dataLinkInfo.FieldDefine);
            baseField.CombinePeriodModifier(dataLinkInfo.PeriodModifier);
            // RemoveSignValue is applied here, in PreserveDataLinkUIDs and in
            // CreateFieldDefineNode(DataLinkRunInfo) alike, so all three combine the same
            // restriction.
            baseField.CombineRestriction(LaterBindingDimension.RemoveSignValue(dataLinkInfo.DimensionRestriction));
            QueryField queryField = QueryAllocator.AllocField(baseField);
            return queryField.UID;
        }

        /// <summary>
        /// 预分配关联配置的数据连接的查询字段，防止由于数据连接的查询字段情况为修改查询项
        /// </summary>
        private void PreserveDataLinkUIDs()
        {
            // Runs in the constructor before any parser exists, so only plain field links are
            // resolved; BuildSimpleDataLink gives every link fresh run info, and expression links
            // are left with FieldDefine and ExpressionNode both null for GetDataLinkRunInfo or
            // BuildAllDataLinks to finish.
            lock (this)
            {
                foreach (FormCache formCache in ViewDefinitions.FormCaches)
                {
                    foreach (DataLinkDefine dataLink in formCache.DataLinks)
                    {
                        this.BuildSimpleDataLink(dataLink);
                        DataLinkRunInfo dataLinkInfo = (DataLinkRunInfo)dataLink.RuntimeInfo;
                        if (dataLinkInfo.FieldDefine != null)
                        {
                            try
                            {
                                NameValueSet LinkWhere = LaterBindingDimension.RemoveSignValue(dataLinkInfo.DimensionRestriction);
                                FieldDefineNodeBuilder baseField = new FieldDefineNodeBuilder(this, dataLinkInfo.FieldDefine);
                                baseField.CombinePeriodModifier(dataLinkInfo.PeriodModifier);
                                baseField.CombineRestriction(LinkWhere);
                                // Asks the allocator to reserve the query field under the link's
                                // own ID; the query field actually returned is kept on the run
                                // info and its UID may differ.
                                dataLinkInfo.QueryField = QueryAllocator.PreserveField(baseField, dataLink.ID);
                                // When the UID differs, the link is recorded in _uidSameLinks
                                // under that UID so GetUidSameDataLinkIds can list every link
                                // reading it.
                                if (dataLinkInfo.QueryField.UID != dataLink.ID)
                                {
                                    List<int> sameIds;
                                    if (!this._uidSameLinks.TryGetValue(dataLinkInfo.QueryField.UID, out sameIds))
                                    {
                                        sameIds = new List<int>(2);
                                        sameIds.Add(dataLinkInfo.QueryField.UID);
                                        this._uidSameLinks.Add(dataLinkInfo.QueryField.UID, sameIds);
                                    }
                                    sameIds.Add(dataLink.ID);
                                }
                                // Only links with neither a period modifier nor a restriction are
                                // added to the form's parse search.
                                if (dataLinkInfo.PeriodModifier == null && LinkWhere == null)
                                {
                                    //该数据链接是简单的关键的指标域，添加到form的查询搜集器中
                                    formCache.AddToParseSearch(dataLinkInfo.FieldDefine);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure turns the link into an error link, which
                                // CreateDataLinkNode later reports by throwing.
                                this.SetDataLinkError(dataLinkInfo, String.Format("数据链接{0}UID预定失败：{1}", dataLink.ID, e.Message));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Under lock(this), finishes the expression links of every form with _dataLinkParser;
        /// already resolved links, field and error links included, return at once inside
        /// BuildExpressionDataLink.
        /// </summary>
        internal void BuildAllDataLinks()
        {
            lock (this)
            {
                foreach (FormCache formCache in ViewDefinitions.FormCaches)
                {
                    foreach (DataLinkDefine dataLink in formCache.DataLinks)
                    {
                        this.BuildExpressionDataLink(_dataLinkParser, dataLink);
                    }
                }
            }
        }

        /// <summary>
        /// 获取某个数据链接的运行时信息。
        /// </summary>
        /// <param name="dataLink">数据链接定义</param>
        /// <returns>数据链接的运行时信息。</returns>
        public DataLinkRunInfo GetDataLinkRunInfo(DataLinkDefine dataLink)
        {
            DataLinkRunInfo dataLinkInfo = (DataLinkRunInfo)dataLink.RuntimeInfo;
            // First access: the link is tried as a simple field link, and only when
            // BuildSimpleDataLink returns false is it parsed as an expression.
            if (dataLinkInfo == null)
            {
                lock (this)
                {
                    if (!this.BuildSimpleDataLink(dataLink))
                    {
                        this.BuildExpressionDataLink(_dataLinkParser, dataLink);
                    }
                    dataLinkInfo = (DataLinkRunInfo)dataLink.RuntimeInfo;
                }
            }
            else if (dataLinkInfo.FieldDefine == null && dataLinkInfo.ExpressionNode == null)
            {
                //数据链接创建过程中是通过引用的数据链接来调度数据链接创建的，易造成缓存不完整。
                lock (this)
                {
                    // Run info left empty by PreserveDataLinkUIDs is built now, unless this link
                    // is on the building stack; then the unfinished info is returned as is instead
                    // of re-entering its own parse.
                    if (_buildingObjects.IndexOf(dataLink) < 0)
                    {
                        this.BuildExpressionDataLink(_dataLinkParser, dataLink);
                    }
                    dataLinkInfo = (DataLinkRunInfo)dataLink.RuntimeInfo;
                }
            }
            // The returned info can still be unresolved when the link is mid-build.
            return dataLinkInfo;
        }

        /// <summary>
        /// Turns a link into an error link: logs, clears the field binding and stores an expression
        /// whose static node carries the message as token text and a void value. Setting
        /// ExpressionNode marks the link resolved so it is not rebuilt, and CreateDataLinkNode
        /// raises the message when the result type is Void.
        /// </summary>
        private void SetDataLinkError(DataLinkRunInfo dataLinkInfo, string errorMsg)
        {
            WriteLog(LogKind.UnKnow, "数据链接表达式语法错误", errorMsg);
            //错误日志中记下错误信息
            StaticDataNode errorDataNode = new StaticDataNode(new com.miletra.expression.token.Token(errorMsg), VoidData.VOID);
            dataLinkInfo.FieldDefine = null;
            dataLinkInfo.PeriodModifier = null;
            dataLinkInfo.DimensionRestriction = null;
            dataLinkInfo.ExpressionNode = new Expression(errorDataNode);
        }

        /// <summary>
        /// Always replaces dataLink.RuntimeInfo first. Returns false only when LinkExpression fails
        /// StringUtils.isAlphanumeric, leaving the fresh info unresolved for expression parsing;
        /// every other outcome, success or error, returns true.
        /// </summary>
        private bool BuildSimpleDataLink(DataLinkDefine dataLink)
        {
            DataLinkRunInfo dataLinkInfo = new DataLinkRunInfo();
            dataLink.RuntimeInfo = dataLinkInfo;
            string linkExpr = dataLink.LinkExpression;
            // A null or empty expression becomes a two-character quoted empty literal; otherwise
            // it is trimmed.
            linkExpr = string.IsNullOrEmpty(linkExpr) ? "\"\"" : linkExpr.Trim();
            if (!StringUtils.isAlphanumeric(dataLink.LinkExpression))
            {
                return false;
            }
            try
            {
                //判断是由ID指定的
                if (StringUtils.isNumeric(linkExpr))
                {
                    // Numeric text is taken as a field ID, other text is looked up as a field
                    // code; for example "1024" goes to FindField(1024).
                    dataLinkInfo.FieldDefine = DataDefinitions.FindField(int.Parse(linkExpr));
                }
                else
                {
                    dataLinkInfo.FieldDefine = DataDefinitions.FindFieldByCode(linkExpr);
                }
                // An unknown field makes this an error link but still returns true, so no
                // expression parse is attempted.
                if (dataLinkInfo.FieldDefine == null)
                {
                    this.SetDataLinkError(dataLinkInfo, String.Format("数据链接{0}关联指标无效", dataLink.ID));
                    return true;
                }
                if (!string.IsNullOrEmpty(dataLink.BindingExpression))
                {
                    PeriodModifier periodModifier;
                    NameValueSet dimensionRestriction;
                    // The binding expression supplies the period modifier and dimension
                    // restriction; without one both stay null.
                    BindingExpressionParser.DecodeBindingExpression(dataLink.BindingExpression, out periodModifier, out dimensionRestriction);
                    dataLinkInfo.PeriodModifier = periodModifier;
                    dataLinkInfo.DimensionRestriction = dimensionRestriction;
                }
            }
            catch (Exception e)
            {
                // Decode failures also become error links.
                this.SetDataLinkError(dataLinkInfo, String.Format("数据链接{0}维度绑定信息解析错误：{1}", dataLink.ID, e.Message));
            }
            return true;
        }

        /// <summary>
        /// Returns at once when the link is already resolved as a field or expression. Otherwise it
        /// pushes the link for cycle detection, parses LinkExpression with the given parser and
        /// stores the result; a null parse becomes a static empty-string expression. Parse errors
        /// are not thrown to the caller but turned into an error link.
        /// </summary>
        protected void BuildExpressionDataLink(Parser parser, DataLinkDefine dataLink)
        {
            DataLinkRunInfo dataLinkInfo = (DataLinkRunInfo)dataLink.RuntimeInfo;
            if (dataLinkInfo.FieldDefine != null || dataLinkInfo.ExpressionNode != null)
            {
                return;
            }
            _buildingObjects.Add(dataLink);
            try
            {
                // ExpressionNode is assigned only after parsing returns, so during the parse the
                // link still looks unresolved and only the building stack reveals a self
                // reference.
                dataLinkInfo.ExpressionNode = parser.parseEvalExpression(dataLink.LinkExpression);
                if (dataLinkInfo.ExpressionNode == null)
                {
                    StaticDataNode voidNode = new StaticDataNode(new com.miletra.expression.token.Token(""), AbstractData.valueOf(""));
                    dataLinkInfo.ExpressionNode = new Expression(voidNode);
                }
                dataLinkInfo.ExpressionNode.AllocAllQueryFields(QueryAllocator);
                dataLinkInfo.ExpressionNode.GetSharedDynamicFields();
                dataLinkInfo.ExpressionNode.releaseParsingInfo();
            }
            catch (Exception e)
            {
                this.SetDataLinkError(dataLinkInfo, String.Format("数据链接{0}表达式错误：{1}", dataLink.ID, e.Message));
            }
            finally
            {
                _buildingObjects.RemoveAt(_buildingObjects.Count - 1);
            }
        }

        #endregion

        /// <summary>
        /// Builds a readable cycle description: the definition's code (fields) or ID, followed by
        /// entries from the top of the building stack down to and including the definition.
        /// Example: stack [F1, L2, F3] with define F1 gives "F1;F3;" + L2's link expression +
        /// ";F1". Only fields and data links are pushed in this class, so every non-field entry is
        /// cast as a data link.
        /// </summary>
        private string GetCyclePath(BaseDefine define)
        {
            string path;
            if (define is FieldDefine)
            {
                path = ((FieldDefine)define).Code;
            }
            else
            {
                path = define.ID.ToString();
            }
            for (int i = _buildingObjects.Count - 1; i >= 0; i--)
            {
                BaseDefine bd = _buildingObjects[i];
                if (bd is FieldDefine)
                {
                    path += ";" + ((FieldDefine)bd).Code;
                }
                else
                {
                    path += ";" + ((DataLinkDefine)bd).LinkExpression;
                }
                if (bd == define)
                {
                    break;
                }
            }
            return path;
        }

        /// <summary>
        /// 获取某个指标的表达式承载体
        /// </summary>
        /// <param name="fieldID">指标的BaseDefine的ID值</param>
        /// <returns>指标的表达式承载体。如果该指标没有计算表达式，则返回null。</returns>
        public Expression GetFieldCalculation(int fieldID)
        {
            // Missing fields and void (failed) calculations both come back as null.
            Expression calc;
            _builtCalculation.TryGetValue(fieldID, out calc);
            if (object.ReferenceEquals(calc, VoidExpression))
            {
                calc = null;
            }
            return calc;
        }

        /// <summary>
        /// Keyed by the read query field UID, not by field ID; returns null, not an empty sequence,
        /// when no calculation reads it.
        /// </summary>
        public IEnumerable<Expression> GetFieldChangeCalculations(int uid)
        {
            List<Expression> results;
            this._fieldChangedCalculations.TryGetValue(uid, out results);
            return results;
        }

        /// <summary>
        /// 获取某个指标的默认值表达式承载体
        /// </summary>
        /// <param name="fieldID">指标的BaseDefine的ID值</param>
        /// <returns>指标的默认值表达式承载体。如果该指标没有默认值表达式，则返回null。</returns>
        public Expression GetFieldDefaultValue(int fieldID)
        {
            Expression defValue;
            _builtDefaultValues.TryGetValue(fieldID, out defValue);
            return defValue;
        }

        /// <summary>
        /// 获取某个指标的值校验表达式承载体
        /// </summary>
        /// <param name="fieldID">指标的BaseDefine的ID值</param>
        /// <returns>指标的值校验表达式承载体。如果该指标没有值校验表达式，则返回null。</returns>
        public Expression GetFieldVerification(int fieldID)
        {
            Expression verify;
            _builtVerifications.TryGetValue(fieldID, out verify);
            return verify;
        }

        /// <summary>
        /// 获取表达式中指标的UID。
        /// </summary>
        /// <param name="fieldDefine">指标定义实例。</param>
        /// <returns>指标的UID。通过Environment.QueryField进一步定位到具体查询子句。</returns>
        public int GetFieldUID(FieldDefine fieldDefine)
        {
            // Allocates the query field for the field's table column with the table's full
            // dimension set and the type converted by ROLConvert, then traces it with the
            // allocator.
            DimensionSet tableDims = DataDefinitions.GetTableDimensions(fieldDefine.TableName);
            QueryField queryField = QueryAllocator.AllocField(fieldDefine.TableName, fieldDefine.FieldName, ROLConvert.ToExprssionType(fieldDefine.Type), tableDims);
            QueryAllocator.TraceQueryField(queryField);
            return queryField.UID;
        }

        /// <summary>
        /// 根据指标创建一个动态节点
        /// </summary>
        /// <param name="fieldDefine">指标定义对象</param>
        /// <returns>指标动态节点</returns>
        public DynamicDataNode CreateFieldDefineNode(FieldDefine fieldDefine)
        {
            return this.CreateFieldDefineNode(fieldDefine, null, null);
        }

        /// <summary>
        /// 根据绑定信息创建指标引用
        /// </summary>
        /// <param name="dataLinkInfo">数据链接绑定信息</param>
        /// <returns>指标动态节点</returns>
        public DynamicDataNode CreateFieldDefineNode(DataLinkRunInfo dataLinkInfo)
        {
            // Same period and restriction combination as GetDataLinkUID.
            return this.CreateFieldDefineNode(dataLinkInfo.FieldDefine, dataLinkInfo.PeriodModifier, LaterBindingDimension.RemoveSignValue(dataLinkInfo.DimensionRestriction));
        }

        /// <summary>
        /// 创建指标引用
        /// </summary>
        /// <param name="fieldDefine">指标定义对象</param>
        /// <param name="periodModifier">时间限定对象</param>
        /// <param name="dimensionRestriction">维度限定对象</param>
        /// <returns>指标动态节点</returns>
        public DynamicDataNode CreateFieldDefineNode(FieldDefine fieldDefine, PeriodModifier periodModifier, NameValueSet dimensionRestriction)
        {
            // Non-temporary fields become FieldDefineNodes carrying the qualifiers, provided their
            // table loaded without an error message.
            if (!fieldDefine.Temporary)
            {
                TableRunInfo tableInfo = DataDefinitions.GetTableInfo(fieldDefine.TableName);
                if (tableInfo.ErrorMessage != null)
                {
                    throw new ExpressionException(tableInfo.ErrorMessage);
                }
                FieldDefineNode fieldDefNode = new FieldDefineNode(this, fieldDefine);
                fieldDefNode.setNodeSpecification(periodModifier, dimensionRestriction);
                return fieldDefNode;
            }

            // Temporary fields are replaced by their calculation expression.
            Expression valueExpr;
            _builtCalculation.TryGetValue(fieldDefine.ID, out valueExpr);
            if (valueExpr == null || object.ReferenceEquals(valueExpr, VoidExpression))
            {
                // Under lock: a field already on the building stack means its calculation refers
                // back to itself, directly or through other definitions. A field never built is
                // built now on a cloneSettings copy of _parser, so its DefaultGroupName change
                // leaves _parser alone. A cached void, or an empty Calculation, ends in the
                // cannot-parse exception; a void entry is not parsed again.
                lock (this)
                {
                    if (_buildingObjects.IndexOf(fieldDefine) >= 0)
                    {
                        throw new ExpressionException(String.Format("{0}的计算表达式循环引用：{1}", fieldDefine.ObjCaption, GetCyclePath(fieldDefine)));
                    }
                    if (valueExpr == null)
                    {
                        valueExpr = this.BuildCalculation(_parser.cloneSettings(), fieldDefine);
                    }
                    if (valueExpr == null || object.ReferenceEquals(valueExpr, VoidExpression))
                    {
                        throw new ExpressionException(String.Format("{0}的计算表达式无法解析", fieldDefine.ObjCaption));
                    }
                }
            }
            ExpressionDataNode dataLinkNode = new ExpressionDataNode(valueExpr);
            // Period and dimension qualifiers are rejected for temporary fields; an empty modifier
            // or an all-null restriction is accepted.
            if (periodModifier != null && !periodModifier.IsEmpty)
            {
                throw new ExpressionException(String.Format("{0}为计算表达式，不能设置时期限定属性", fieldDefine.ObjCaption));
            }
            if (dimensionRestriction != null && !dimensionRestriction.IsAllNull())
            {
                throw new ExpressionException(String.Format("{0}为计算表达式，不能设置维度限定属性", fieldDefine.ObjCaption));
            }
            return dataLinkNode;
        }

        /// <summary>
        /// 创建数据链接节点
        /// </summary>
        /// <param name="dataLink">数据链接定义</param>
        /// <returns>数据链接节点</returns>
        internal DynamicDataNode CreateDataLinkNode(DataLinkDefine dataLink)
        {
            // Uses the overload without forcing the reserved query field.
            bool unused = false;
            return this.CreateDataLinkNode(dataLink, false, ref unused);
        }

        /// <summary>
        /// 转为节点，并尝试分配查询
        /// </summary>
        /// <param name="dataLink">数据链接</param>
        /// <param name="allocQueryFieldNow"></param>
        /// <param name="queryFieldAlloced"></param>
        /// <returns></returns>
        internal DynamicDataNode CreateDataLinkNode(DataLinkDefine dataLink, bool allocQueryFieldNow, ref bool queryFieldAlloced)
        {
            // Field links become field nodes. With allocQueryFieldNow, a FieldDefineNode is given
            // the query field reserved in PreserveDataLinkUIDs so it keeps that UID, and
            // queryFieldAlloced is set true; otherwise the flag keeps the caller's value.
            DataLinkRunInfo dataLinkInfo = GetDataLinkRunInfo(dataLink);
            if (dataLinkInfo.FieldDefine != null)
            {
                DynamicDataNode fieldNode = this.CreateFieldDefineNode(dataLinkInfo);
                //试图强制分配查询字段完成一致性处理
                if (allocQueryFieldNow && fieldNode is FieldDefineNode)
                {
                    ((FieldDefineNode)fieldNode).SetQueryField(dataLinkInfo.QueryField);
                    queryFieldAlloced = true;
                }
                return fieldNode;
            }
            // Unresolved here when GetDataLinkRunInfo skipped the build because the link is on the
            // building stack; that is reported as a cycle, otherwise it is built with a
            // cloneSettings copy of _dataLinkParser.
            if (dataLinkInfo.ExpressionNode == null)
            {
                lock (this)
                {
                    if (_buildingObjects.IndexOf(dataLink) >= 0)
                    {
                        throw new ExpressionException(String.Format("{0}表达式循环引用：{1}", dataLink.ObjCaption, GetCyclePath(dataLink)));
                    }
                    this.BuildExpressionDataLink(_dataLinkParser.cloneSettings(), dataLink);
                }
            }
            // Result type Void marks the error expression set by SetDataLinkError. Its token holds
            // the message.
            if (dataLinkInfo.ExpressionNode.GetResultType() == GeneralResultType.Void)
            {
                throw new ExpressionException(dataLinkInfo.ExpressionNode.MainNode.Token.data);
            }
            // A valid expression link is wrapped so it can stand in a formula as a data node.
            ExpressionDataNode dataLinkNode = new ExpressionDataNode(dataLinkInfo.ExpressionNode);
            return dataLinkNode;
        }

        /// <summary>
        /// 验证节点引用的指标是否均有读取权限
        /// </summary>
        /// <param name="context">Nep交互对象</param>
        /// <param name="node">节点</param>
        /// <returns>是否可读</returns>
        public bool JudgeCanRead(IContext context, Node node)
        {
            // Walks the whole tree; null counts as readable. Plain dynamic nodes are checked
            // through the field behind their query field, statistic nodes through their condition
            // and value subtrees, and the related node and every child are walked too. The first
            // unreadable field ends the walk with false.
            if (node == null)
            {
                return true;
            }

            if (node is DynamicDataNode)
            {
                DynamicDataNode ddn = (DynamicDataNode)node;
                StatisticInfo info = ddn.StatisticInfo;
                if (info == null)
                {
                    QueryField qf = ddn.QueryField;
                    if (qf != null)
                    {
                        FieldDefine fd = DataDefinitions.GetFieldByColumnName(qf.TableName, qf.FieldName);
                        if (!ROL.DataAccess.DataAuthority.CanReadField(context, fd))
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (info.condNode != null && !JudgeCanRead(context, info.condNode))
                    {
                        return false;
                    }
                    if (info.valueNode != null && !JudgeCanRead(context, info.valueNode))
                    {
                        return false;
                    }
                }
                if (ddn.RelatedNode != null && !JudgeCanRead(context, ddn.RelatedNode))
                {
                    return false;
                }
            }

            for (int i = 0, n = node.ChildCount; i < n; i++)
            {
                Node child = node.GetChild(i);
                if (!JudgeCanRead(context, child))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 从节点中提取可以充当指标的成份(如果有)。
        /// </summary>
        /// <returns>指标定义。如果该节点无法用作指标，则返回null。</returns>
        public FieldDefine ExtractFieldDefine(Node node)
        {
            // Only the top node is unwrapped, so only a single dynamic data node at the top can
            // yield a field.
            if (node is Expression)
            {
                node = node.GetChild(0);
            }
            if (!(node is DynamicDataNode))
            {
                return null;
            }
            DynamicDataNode dataNode = (DynamicDataNode)node;
            if (dataNode.StatisticInfo == null)
            {
                // Related nodes are followed to the node they relate to.
                if (dataNode.RelatedNode != null)
                {
                    //递归包含是指会引起死循环，如果直在是的设计，需修改解析器。
                    return ExtractFieldDefine(dataNode.RelatedNode);
                }
                IQueryField qf = dataNode.QueryField;
                // A FieldDefineNode without an allocated query field falls back to its
                // FieldQueryInfo.
                if (qf == null)
                {
                    if (node is FieldDefineNode)
                    {
                        qf = ((FieldDefineNode)node).FieldQueryInfo;
                    }
                    if (qf == null)
                    {
                        return null;
                    }
                }
                return DataDefinitions.GetFieldByColumnName(qf.TableName, qf.FieldName);
            }
            // Statistic nodes give null.
            return null;
        }

        /// <summary>
        /// 从表达式字符串中提取可以充当指标的成份(如果有)。
        /// </summary>
        /// <param name="expression">表达式字符串</param>
        /// <param name="defaultTaskId">解析表达式缺省的任务Id值</param>
        /// <param name="defaultTableName">解析表达式的缺省表名参数。</param>
        /// <returns>指标定义。如果该节点无法用作指标，则返回null。</returns>
        public FieldDefine ExtractFieldDefine(string expression, int defaultTaskId, string defaultTableName)
        {
            // Parses without default variables, using defaultTableName as the default group, and
            // allocates query fields so the node's QueryField is set before extraction.
            Parser parser = this.CreateFormulaParser(defaultTaskId, false);
            parser.DefaultGroupName = defaultTableName;
            Expression expr = parser.parseEvalExpression(expression);
            expr.AllocAllQueryFields(QueryAllocator);
            return this.ExtractFieldDefine(expr);
        }

        /// <summary>
        /// 获取镜像指标的影子指标定义。
        /// </summary>
        /// <param name="mirrorField">镜像指标定义。</param>
        /// <returns>镜像指标的影子指标定义，如果此指标没有影子指标则返回null。</returns>
        public FieldDefine GetFieldShadowVersion(FieldDefine mirrorField)
        {
            // Returns a field only when the mirror field has a calculation, its table's single key
            // field refers to another field, and that field's table supports dated versions; the
            // shadow is then the field extracted from the mirror's calculation.
            Expression calc = this.GetFieldCalculation(mirrorField.ID);
            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(mirrorField.TableName);
            if (calc == null || tableInfo.SingleKeyField == null || tableInfo.SingleKeyField.ReferField <= 0)
            {
                return null;
            }
            if (tableInfo.SingleKeyField.ReferField > 0)
            {
                FieldDefine referField = DataDefinitions.FindField(tableInfo.SingleKeyField.ReferField);
                TableRunInfo referTable = referField == null ? null : DataDefinitions.GetTableInfo(referField.TableName);
                if (referTable != null && referTable.TableDefine.SupportDatedVersion)
                {
                    return this.ExtractFieldDefine(calc);
                }
            }
            return null;
        }

        /// <summary>
        /// 根据UID取全部引用节点ID
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public List<int> GetUidSameDataLinkIds(int uid)
        {
            // Returns the cached list itself, with the UID as first element, or null when no link
            // shared it.
            List<int> results;
            if (_uidSameLinks.TryGetValue(uid, out results))
            {
                return results;
            }
            return null;
        }

        /// <summary>
        /// 从节点中提取可以充当数据链接的成份(如果有)。
        /// </summary>
        /// <returns>数据链接定义。如果该节点无法用作数据链接，则返回null。</returns>
        public DataLinkDefine ExtractDataLink(Node node)
        {
            // Stricter than ExtractFieldDefine: nodes with a related node give null instead of
            // being followed.
            if (node is Expression)
            {
                node = node.GetChild(0);
            }
            if (!(node is DynamicDataNode))
            {
                return null;
            }
            DynamicDataNode dataNode = (DynamicDataNode)node;
            if (dataNode.StatisticInfo == null)
            {
                if (dataNode.RelatedNode != null)
                {
                    return null;
                }
                QueryField qf = dataNode.QueryField;
                // A FieldDefineNode without a query field gets one allocated from its
                // FieldQueryInfo so the UID can be matched.
                if (qf == null && node is FieldDefineNode)
                {
                    IQueryField iqf = ((FieldDefineNode)node).FieldQueryInfo;
                    qf = QueryAllocator.AllocField(iqf.TableName, iqf.FieldName, iqf.DataType, iqf.TableDimensions);
                }
                if (qf != null)
                {
                    // The link is looked up by query field UID, which PreserveDataLinkUIDs tried
                    // to make equal to the link's own ID.
                    return ViewDefinitions.FindDataLink(qf.UID);
                }
            }
            return null;
        }

        /// <summary>
        /// 从表达式字符串中提取可以充当数据链接的成份(如果有)。
        /// </summary>
        /// <returns>数据链接定义。如果该节点无法用作数据链接，则返回null。</returns>
        public DataLinkDefine ExtractDataLink(string expression, int defaultTaskId, string defaultFormName)
        {
            // The form name serves as the default group for the parse.
            Parser parser = this.CreateFormulaParser(defaultTaskId, false);
            parser.DefaultGroupName = defaultFormName;
            Expression expr = parser.parseEvalExpression(expression);
            expr.AllocAllQueryFields(QueryAllocator);
            return this.ExtractDataLink(expr);
        }

        /// <summary>
        /// 键值查找的键的UID。
        /// </summary>
        public static int GetLookupKeyUID(Node node)
        {
            // Returns the node's own query field UID only for a plain dynamic node that has a
            // related node, the key side of a lookup; everything else gives -1.
            if (node is Expression)
            {
                node = node.GetChild(0);
            }
            if (!(node is DynamicDataNode))
            {
                return -1;
            }
            DynamicDataNode dataNode = (DynamicDataNode)node;
            if (dataNode.StatisticInfo == null && dataNode.RelatedNode != null)
            {
                return dataNode.QueryField.UID;
            }
            return -1;
        }

        /// <summary>
        /// 从节点中提取查询字段的成份(如果有)。
        /// </summary>
        /// <returns>查询字段。如果该节点无法用作指标，则返回null。</returns>
        public static QueryField ExtractQueryField(Node node, bool allowRelated)
        {
            // With allowRelated, the related chain is followed to its last node and that node's
            // query field returned; without it, nodes with a related node give null. Statistic
            // nodes always give null.
            if (node is Expression)
            {
                node = node.GetChild(0);
            }
            if (!(node is DynamicDataNode))
            {
                return null;
            }
            DynamicDataNode dataNode = (DynamicDataNode)node;
            if (dataNode.StatisticInfo == null)
            {
                if (dataNode.RelatedNode != null)
                {
                    if (!allowRelated)
                    {
                        return null;
                    }
                    while (dataNode.RelatedNode != null)
                    {
                        dataNode = dataNode.RelatedNode;
                    }
                    return dataNode.QueryField;
                }
                return dataNode.QueryField;
            }
            return null;
        }

        /// <summary>
        /// Value-side counterpart of GetLookupKeyUID: for a related chain it returns the
        /// _lookupNodeUID of the last node when that is a FieldDefineNode or LookupValueNode, -1
        /// for other types; a plain node gives its query field UID, and statistic or non-dynamic
        /// nodes give -1.
        /// </summary>
        public static int ExtractValueUID(Node node)
        {
            if (node is Expression)
            {
                node = node.GetChild(0);
            }
            if (!(node is DynamicDataNode))
            {
                return -1;
            }
            DynamicDataNode dataNode = (DynamicDataNode)node;
            if (dataNode.StatisticInfo == null)
            {
                if (dataNode.RelatedNode != null)
                {
                    while (dataNode.RelatedNode != null)
                    {
                        dataNode = dataNode.RelatedNode;
                    }
                    if (dataNode is FieldDefineNode)
                    {
                        return ((FieldDefineNode)dataNode)._lookupNodeUID;
                    }
                    if (dataNode is LookupValueNode)
                    {
                        return ((LookupValueNode)dataNode)._lookupNodeUID;
                    }
                    return -1;
                }
                QueryField qf = dataNode.QueryField;
                if (qf != null)
                {
                    return qf.UID;
                }
            }
            return -1;
        }

        /// <summary>
        /// 获取表达式直接相关的条件指标。
        /// </summary>
        /// <param name="expression">表达式字符串</param>
        /// <param name="defaultTaskId"></param>
        /// <param name="defaultTableName"></param>
        /// <returns>直接相关指标列表</returns>
        public List<FieldDefine> GetRelatedFields(string expression, int defaultTaskId, string defaultTableName = null)
        {
            // Unlike the ExtractFieldDefine and ExtractDataLink string overloads, this parser gets
            // the default environment and custom variables.
            Parser parser = this.CreateFormulaParser(defaultTaskId, true);
            parser.DefaultGroupName = defaultTableName;
            Expression expr = parser.parseEvalExpression(expression);
            expr.AllocAllQueryFields(QueryAllocator);
            return this.GetRelatedFields(expr);
        }

        /// <summary>
        /// 获取一个节点中直接相关的条件指标。
        /// </summary>
        public List<FieldDefine> GetRelatedFields(Node node)
        {
            // The HashSet of IDs keeps each field once, in first-found order.
            List<FieldDefine> fieldDefines = new List<FieldDefine>();
            HashSet<int> addedFields = new HashSet<int>();
            this.RecursiveGetRelatedFields(node, fieldDefines, addedFields);
            return fieldDefines;
        }

        /// <summary>
        /// Same walk as JudgeCanRead but collecting instead of stopping: query-field nodes add
        /// their field, statistic nodes descend into condition and value, then the related node and
        /// every child are visited.
        /// </summary>
        private void RecursiveGetRelatedFields(Node node, List<FieldDefine> fieldDefines, HashSet<int> addedFields)
        {
            if (node == null)
            {
                return;
            }
            if (node is DynamicDataNode)
            {
                DynamicDataNode dataNode = (DynamicDataNode)node;
                StatisticInfo statInfo = dataNode.StatisticInfo;
                if (statInfo == null)
                {
                    QueryField qf = dataNode.QueryField;
                    if (qf != null)
                    {
                        FieldDefine relatedField = DataDefinitions.GetFieldByColumnName(qf.TableName, qf.FieldName);
                        if (!addedFields.Contains(relatedField.ID))
                        {
                            fieldDefines.Add(relatedField);
                            addedFields.Add(relatedField.ID);
                        }
                    }
                }
                else
                {
                    RecursiveGetRelatedFields(statInfo.condNode, fieldDefines, addedFields);
                    RecursiveGetRelatedFields(statInfo.valueNode, fieldDefines, addedFields);
                }
                RecursiveGetRelatedFields(dataNode.RelatedNode, fieldDefines, addedFields);
            }
            for (int i = 0, n = node.ChildCount; i < n; i++)
            {
                Node child = node.GetChild(i);
                RecursiveGetRelatedFields(child, fieldDefines, addedFields);
            }
        }

        /// <summary>
        /// Returns null on success or an error message. A positive task ID with a group (groupName,
        /// else defaultGroupName) is first searched on that task's form; a form error or a miss
        /// falls back to DataDefinitions, which gets the original groupName and defaultGroupName
        /// separately.
        /// </summary>
        public string ParseSearchField(int taskId, string groupName, string itemName, string defaultGroupName, out FieldDefine fieldDefine)
        {
            string groupToSearch = groupName ?? defaultGroupName;
            FormCache parser;
            if (taskId > 0 && groupToSearch != null)
            {
                string error = this.ViewDefinitions.ParseGetForm(taskId, groupToSearch, out parser);
                if (error == null)
                {
                    if (parser.ParseSearchField(itemName, out fieldDefine) && fieldDefine != null)
                    {
                        return null;
                    }
                }
            }
            return this.DataDefinitions.ParseSearchField(groupName, itemName, defaultGroupName, out fieldDefine);
        }

        public DynamicDataNode FindFieldNode(int taskId, string groupName, string itemName, string defaultGroupName)
        {
            FieldDefine fieldDefine;
            // A search error is raised as ExpressionException; success yields an unqualified field
            // node.
            string error = this.ParseSearchField(taskId, groupName, itemName, defaultGroupName, out fieldDefine);
            if (error != null)
            {
                throw new ExpressionException(error);
            }
            return this.CreateFieldDefineNode(fieldDefine, null, null);
        }

        /// <summary>
        /// 创建一个区域执行器。
        /// </summary>
        public RegionExecutor CreateRegionExecutor(ExprGlobalContext context, DimensionSet masterDimensions, DimensionSet openDimensions)
        {
            return new FormulaExecRegion(context, masterDimensions, openDimensions, this.DataDefinitions);
        }

        public RegionExecutor CreateAnalRegionExecutor(ExprGlobalContext context, DimensionSet masterDimensions, DimensionSet openDimensions)
        {
            FormulaExecRegion region = null;
            // With no open dimensions the plain FormulaExecRegion is used, otherwise
            // AnalExecRegion; both get UseStatResult, which CreateRegionExecutor does not set.
            if (openDimensions.Count == 0)
            {
                region = new FormulaExecRegion(context, masterDimensions, openDimensions, this.DataDefinitions);
            }
            else
            {
                region = new AnalExecRegion(context, masterDimensions, openDimensions, this.DataDefinitions);
            }
            region.UseStatResult = true;
            return region;
        }

        public TaskLinkInfo GetLinkedTask(int taskId, int linkTaskTag)
        {
            Dictionary<int, TaskLinkInfo> results;

            // Locked on _taskLinks rather than this, so it does not contend with the build locks.
            // A task's links are loaded once and cached even when there are none.
            lock (this._taskLinks)
            {
                if (!_taskLinks.TryGetValue(taskId, out results))
                {
                    var taskLinkControllers = TaskLinkManagerFactory.NewInstance().GetRuntimeController();
                    results = new Dictionary<int, TaskLinkInfo>();
                    IList<TaskLinkDefine> taskLinkDefines = taskLinkControllers.QueryLinksByTask(taskId);
                    if (taskLinkDefines != null)
                    {
                        foreach (TaskLinkDefine tld in taskLinkDefines)
                        {
                            TaskLinkInfo d = new TaskLinkInfo();
                            d.LinkTaskId = tld.LinkTaskId;
                            // An offset that parses to an empty modifier is stored as null.
                            if (!string.IsNullOrEmpty(tld.PeriodOffiset))
                            {
                                d.LinkPeriodModifier = new PeriodModifier();
                                d.LinkPeriodModifier.parsePeriodModifier(tld.PeriodOffiset);
                                if (d.LinkPeriodModifier.IsEmpty)
                                {
                                    d.LinkPeriodModifier = null;
                                }
                            }
                            // CurrentFormula is parsed through ExtractFieldDefine for this task
                            // without a default table, and the dimension of that field's owning
                            // table is kept alongside.
                            if (!string.IsNullOrEmpty(tld.CurrentFormula))
                            {
                                d.LinkTranslateField = ExtractFieldDefine(tld.CurrentFormula, taskId, null);
                                d.LinkTranslateDimension = DataDefinitions.GetTableDimension(d.LinkTranslateField.OwnerTableID);
                            }
                            // Keyed by Code; a later link with the same Code overwrites an earlier
                            // one.
                            results[tld.Code] = d;
                        }
                    }

                    _taskLinks.Add(taskId, results);
                }
            }


            TaskLinkInfo info;
            // The tag is matched against those Codes; an unknown tag yields null.
            if (!results.TryGetValue(linkTaskTag, out info))
            {
                info = null;
            }

            return info;
        }
    }
}
