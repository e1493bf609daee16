/*
 * Resolves design-time definitions into expression-tree nodes for formula parsing. These
 * definitions are fields (指标), data links and task links. One instance is cached per IContext and
 * owns the shared QueryAllocator, the base formula syntax with its registered functions, and
 * caches of built calculations and task links. Parsers created here call back into the instance
 * through DesignParserDataFinder and CompatibleParser, so resolving one field or link can re-enter
 * CreateFieldDefineNode or CreateDataLinkNode while another build is in progress. The
 * _buildingObjects stack records those nested builds so that circular references raise an
 * ExpressionException with the cycle path instead of recursing without end.
 */
using System;
using TaskLinkInfo = CaltaFen.ROL.DataAccess.Impl.Definitions.TaskLinkInfo;
using System.Collections.Generic;
using System.Collections;

using CaltaFen.Library;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Definitions.DesignTime;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.FormulaParser;
using CaltaFen.Framework;

using CaltaFen.ROL.DataAccess.Impl.Definitions.DesignTime.Expressions;
using CaltaFen.ROL.Definitions.Expression;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex;
using CaltaFen.ROL.DataAccess.Impl.Var;

using com.miletra.expression.@var;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using com.miletra.expression.query;
using com.miletra.expression.token;
using com.miletra.expression.tools;
using com.miletra.expression.functions;
using com.miletra.period;
using com.miletra.util;
using CaltaFen.ROL.Definitions.Expression.Functions;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache
{
    /// <summary>
    /// 设计时定义解析器
    /// </summary>
    internal class DesignDefinitionsProvider
    {
        /// <summary>
        /// Private key object under which the single provider instance is stored in an IContext; no
        /// other code can build the same key, so the slot cannot collide with other context
        /// entries.
        /// </summary>
        private static readonly object DesignCacheKeyInContext = new object();
        /// <summary>
        /// Used only by GetRealTableName, which hands a TableNameInfo to this cache.
        /// </summary>
        private TableNameCache _tableNameCache;

        /// <summary>
        /// 数据链表达式解析器
        /// </summary>
        private readonly Parser _parser;

        /// <summary>
        /// 数据链接的解析器
        /// </summary>
        private readonly Parser _dataLinkParser;

        /// <summary>
        /// 兼容性解析器（于、集合中X 等表达式）
        /// </summary>
        internal readonly DesignNbCompatibleParser CompatibleParser;

        /// <summary>
        /// 专用于分析模型表达式计算的解析器
        /// </summary>
        private Parser _analParser;
        /// <summary>
        /// Task id that _analParser was built for; CreateAnalParser compares it with the requested
        /// id to decide whether the cached parser can be reused.
        /// </summary>
        private int _analParserTaskId;
        /// <summary>
        /// Base task id that _analParser was built for; it is checked together with
        /// _analParserTaskId, and a mismatch in either one forces a new DesignAnalParser.
        /// </summary>
        private int _analParserBaseTaskId;

        /// <summary>
        /// 获取指标定义的分解器
        /// </summary>        
        internal static DesignDefinitionsProvider GetInstance(IContext context)
        {
            // The provider is created lazily on the first request for a context and then reused,
            // so its caches and QueryAllocator live as long as that context does.
            object cache = context[DesignCacheKeyInContext];
            if (cache == null)
            {
                cache = new DesignDefinitionsProvider();
                context[DesignCacheKeyInContext] = cache;
            }
            return (DesignDefinitionsProvider)cache;
        }

       /// <summary>
        /// 数据定义提供者
        /// </summary>
        internal DesignDataDefinitionProvider DataDefinitionProvider { get; private set; }

        /// <summary>
        /// 视图定义提供者
        /// </summary>
        internal DesignViewDefinitionProvider ViewDefinitionProvider { get; private set; }

        /// <summary>
        /// Single allocator shared by every parser, expression and field node built here, so equal
        /// fields resolve to the same QueryField and UID across formulas.
        /// </summary>
        public QueryAllocator QueryAllocator { get; private set; }

        /// <summary>
        /// Cache of task links: task id maps to (link code maps to link info). An entry is added
        /// only after all links of that task were built successfully, so a failure leaves nothing
        /// cached and the next call retries.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, TaskLinkInfo>> _taskLinks = new Dictionary<int, Dictionary<int, TaskLinkInfo>>();
        /// <summary>
        /// Stack of the field definitions and data links whose expressions are being built right
        /// now. Builders push before parsing and pop in finally, so the top entry is always the
        /// innermost build; GetCyclePath walks it from the top.
        /// </summary>
        private readonly List<BaseDefine> _buildingObjects = new List<BaseDefine>();
        /// <summary>
        /// Cache of calculated-field expressions by field id. VoidExpression is stored for a
        /// calculation that failed to build, and CreateFieldDefineNode treats that entry as missing
        /// and tries again.
        /// </summary>
        private readonly Dictionary<int, Expression> _builtCalculation = new Dictionary<int, Expression>();
        /// <summary>
        /// Shared sentinel for "no usable expression"; code compares against it by reference, so it
        /// must never be replaced by an equal-looking new Expression.
        /// </summary>
        public readonly Expression VoidExpression = new Expression(VoidNode.VOID);

        /// <summary>
        /// 私有的构造函数
        /// </summary>
        private DesignDefinitionsProvider()
        {
            _tableNameCache = new TableNameCache();
            _builtCalculation = new Dictionary<int, Expression>();
            _buildingObjects = new List<BaseDefine>();
            _taskLinks = new Dictionary<int, Dictionary<int, TaskLinkInfo>>();

            // The data definition provider is created first because the field lookups used during
            // the first parser creation below go through it.
            DataDefinitionProvider = new DesignDataDefinitionProvider(DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController(),
                DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController());
            // The view provider receives BuildSimpleDataLink as a delegate, so it can fill in a
            // data link's RuntimeInfo with the same simple field-and-binding resolution used here.
            ViewDefinitionProvider = new DesignViewDefinitionProvider(ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController(),
                new BuildSimpleDataLink(BuildSimpleDataLink));

            // Must be assigned before the first CreateFormulaParser call, which registers
            // CompatibleParser as the substitute parser of every parser it creates.
            CompatibleParser = new DesignNbCompatibleParser(this);


            // Created before the functions below because Eval, Evaluate and ComplexEval are
            // constructed with this allocator.
            QueryAllocator = new com.miletra.expression.query.QueryAllocator();
            // _parser is still null here, so CreateFormulaParser builds a fresh ExpressionSyntax
            // with the default syntax; the functions registered afterwards extend that syntax
            // object.
            _parser = CreateFormulaParser(0, true);
            _parser.Syntax.registerFunction(new NewStringOrder());
            _parser.Syntax.registerFunction(new Eval(QueryAllocator));
            _parser.Syntax.registerFunction(new Evaluate(QueryAllocator));
            _parser.Syntax.registerFunction(new ComplexEval(QueryAllocator));
            _parser.Syntax.registerFunction(new ExistData(new DesignTimeFormCacheGetter(this)));
            _parser.Syntax.registerFunction(new GradeWarning());
            ExpressionSyntax syntax = _parser.Syntax;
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

            // Now that _parser exists, this data-link parser is built on _parser.Syntax and adds
            // an EBDA_Engine instance.
            _dataLinkParser = CreateFormulaParserEBDA(0, true);
            _parser.Syntax.registerFunction(new GetRowNum(-1));
        }

        /// <summary>
        /// Logging hook used by SetDataLinkError and BuildCalculation to report parse errors; the
        /// body does nothing.
        /// </summary>
        private void WriteLog(LogKind logKind, string desc, string detail)
        {
            // do nothing
        }

        /// <summary>
        /// Delegates to the table name cache held by this instance.
        /// </summary>
        internal string GetRealTableName(TableNameInfo tableNameInfo)
        {
            return _tableNameCache.GetRealTableName(tableNameInfo);
        }

        /// <summary>
        /// 获取指定任务关联任务的连接信息
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <param name="linkTaskTag">关联任务标记</param>
        /// <returns>关联任务连接信息：返回null表示不存在关联任务</returns>
        internal TaskLinkInfo GetLinkedTask(int taskId, int linkTaskTag)
        {
            // Filled either from the cache or by building all links of the task at once; it is
            // read after the lock, when the dictionary for this task is no longer modified.
            Dictionary<int, TaskLinkInfo> linkInfos;
            lock (_taskLinks)
            {
                // On the first request for a task, every link of that task is loaded and
                // converted, so later requests for other tags of the same task need no controller
                // query.
                if (!_taskLinks.TryGetValue(taskId, out linkInfos))
                {
                    // 解析任务关联任务的连接方法
                    ITaskLinkDesignController taskLinkController = TaskLinkManagerFactory.NewInstance().GetDesignTimeController();
                    linkInfos = new Dictionary<int, TaskLinkInfo>();
                    // A null result from the controller is treated like an empty list: an empty
                    // dictionary is cached and every tag lookup for that task returns null.
                    IList<TaskLinkDefine> links = taskLinkController.QueryLinksByTask(taskId);
                    if (links != null)
                    {
                        foreach (TaskLinkDefine link in links)
                        {
                            TaskLinkInfo linkInfo = new TaskLinkInfo()
                            {
                                LinkTaskId = link.LinkTaskId,
                            };
                            // A period offset that parses to an empty modifier is stored as null,
                            // so callers only have to check for null to know whether the period is
                            // shifted.
                            if ((!string.IsNullOrEmpty(link.PeriodOffiset)))
                            {
                                linkInfo.LinkPeriodModifier = new PeriodModifier();
                                linkInfo.LinkPeriodModifier.parsePeriodModifier(link.PeriodOffiset);

                                if (linkInfo.LinkPeriodModifier.IsEmpty)
                                    linkInfo.LinkPeriodModifier = null;
                            }

                            // The current formula names the field used to translate between the
                            // tasks; it is parsed with this task id and no default group, and the
                            // dimension set of that field's owner table is recorded with it.
                            if (!string.IsNullOrEmpty(link.CurrentFormula))
                            {
                                linkInfo.LinkTranslateField = ExtractFieldDefine(link.CurrentFormula, taskId, null);
                                linkInfo.LinkTranslateDimension = DataDefinitionProvider.GetTableDimension(linkInfo.LinkTranslateField.OwnerTableID);
                            }
                            // Links are keyed by their code; a repeated code overwrites the
                            // earlier link, so the last one in the list wins.
                            linkInfos[link.Code] = linkInfo;
                            
                        }
                    }

                    _taskLinks.Add(taskId, linkInfos);
                }
            }
            TaskLinkInfo result;
            // The tag is looked up among the task's link codes; an unknown tag gives null instead
            // of an exception.
            if (!linkInfos.TryGetValue(linkTaskTag, out result))
                result = null;
            return result;
        }

        /// <summary>
        /// 解析查找字段
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <param name="groupName">查找字段的组名称</param>
        /// <param name="itemName">查找字段的字段项名称</param>
        /// <param name="defaultGroupName">默认组名称</param>
        /// <returns></returns>
        internal DynamicDataNode FindFieldNode(int taskId, string groupName, string itemName, string defaultGroupName)
        {
            FieldDefine fieldDefine;
            // ParseSearchField signals failure by returning a message rather than throwing; here
            // that message becomes an ExpressionException and the field is turned into a node
            // without period or dimension restrictions.
            string errorMsg = ParseSearchField(taskId, groupName, itemName, defaultGroupName, out fieldDefine);
            if (errorMsg != null)
                throw new ExpressionException(errorMsg);
            return CreateFieldDefineNode(fieldDefine, null, null);
        }

        /// <summary>
        /// 解析查找指标
        /// </summary>
        /// <param name="taskId">任务标识，大于0表示使用视图优先的规则查找指标，等于0表示直接查看在分组定义中定义的指标</param>
        /// <param name="groupName">查找指标的组名称，可以为null，null时进入字段项查找</param>
        /// <param name="itemName">查找指标的字段项名称，不能为null</param>
        /// <param name="defaultGroupName">默认组名称</param>
        /// <returns>返回null表示查找成功，否则返回错误消息</returns>
        /// <remarks>
        /// 当taskId大于0且groupName不为null时，优先从视图中查找
        /// 否则从数据定义中查找
        /// </remarks>
        internal string ParseSearchField(int taskId, string groupName, string itemName, string defaultGroupName, out FieldDefine fieldDefine)
        {
            // groupName takes precedence; defaultGroupName is used only when no group is given.
            String realGroupName = groupName != null ? groupName : defaultGroupName;
            // View forms are consulted only for a real task (taskId > 0) and a known group;
            // otherwise the search goes straight to the data definitions.
            if (taskId > 0 && realGroupName != null)
            {
                FormCacheBase viewForm;

                // 是视图组，现按照视图优先的规则查找指标，如果没有在视图中找到，按照普通的分组查找规则
                if (ViewDefinitionProvider.ParseGetForm(taskId, realGroupName, out viewForm) == null && viewForm.ParseSearchField(itemName, out fieldDefine))
                {
                    if (fieldDefine != null)
                        return null;
                }
            }

            // The fallback receives the original groupName and defaultGroupName, not
            // realGroupName. Example: with groupName null and default "A", the view search uses
            // "A", and the data provider gets (null, "A") and applies its own default rule.
            return DataDefinitionProvider.ParseSearchField(groupName, itemName, defaultGroupName, out fieldDefine);
        }

        private bool BuildSimpleDataLink(DataLinkDefine dataLink)
        {
            // A fresh run info is attached before any checks, so even when this method returns
            // false the link has a RuntimeInfo with no field and no expression, which
            // BuildExpressionDataLink then fills.
            DataLinkRunInfo dataLinkInfo = new DataLinkRunInfo();
            dataLink.RuntimeInfo = dataLinkInfo;

            string linkExpression = dataLink.LinkExpression;
            if (string.IsNullOrEmpty(linkExpression))
            {
                // An empty link expression becomes the two-character literal of an empty string.
                linkExpression = "\"\"";
            }
            else
            {
                linkExpression = linkExpression.Trim();
            }

            // Only a link expression that passes the alphanumeric test is resolved here as a plain
            // field reference. Anything else returns false, and the caller builds it as a full
            // expression.
            bool isAlphabetic = com.miletra.util.StringUtils.isAlphanumeric(dataLink.LinkExpression);
            if (!isAlphabetic)
                return false;

            try
            {
                // 查找指标
                dataLinkInfo.FieldDefine = com.miletra.util.StringUtils.isNumeric(linkExpression)
                    ? DataDefinitionProvider.FindField(int.Parse(linkExpression))
                    : DataDefinitionProvider.FindFieldByCode(linkExpression);

                // An unknown field still counts as handled (true): the link records an error
                // expression instead of being parsed as a formula.
                if (dataLinkInfo.FieldDefine == null)
                {
                    SetDataLinkError(dataLinkInfo, string.Format("数据链接{0}关联指标无效", dataLink.ID));
                    return true;
                }

                // 解析时期和维度定义
                if (!string.IsNullOrEmpty(dataLink.BindingExpression))
                {
                    PeriodModifier modifier;
                    NameValueSet nameValues;

                    // The binding expression yields both the period modifier and the dimension
                    // name/value restrictions applied when the linked field is read.
                    BindingExpressionParser.DecodeBindingExpression(dataLink.BindingExpression, out modifier, out nameValues);
                    dataLinkInfo.PeriodModifier = modifier;
                    dataLinkInfo.DimensionRestriction = nameValues;
                }
            }
            catch (Exception ex)
            {
                // A failure in the lookup or in binding decoding is recorded on the run info, and
                // the method still returns true, so the caller does not try to parse the link as
                // an expression.
                SetDataLinkError(dataLinkInfo, String.Format("数据链接{0}维度绑定信息解析错误：{1}", dataLink.ID, ex.Message));
            }

            return true;
        }

        private void SetDataLinkError(DataLinkRunInfo dataLinkInfo, String errorMsg)
        {
            WriteLog(LogKind.Error, "数据链接表达式语法错误", errorMsg);
            // The error message is kept as the token of a static node whose data is VOID.
            // CreateDataLinkNode recognises the Void result type and throws an ExpressionException
            // carrying that token text.
            StaticDataNode dataNode = new StaticDataNode(new Token(errorMsg), VoidData.VOID);
            // The field and its restrictions are cleared so the run info is handled only through
            // its error expression.
            dataLinkInfo.FieldDefine = null;
            dataLinkInfo.PeriodModifier = null;
            dataLinkInfo.DimensionRestriction = null;
            dataLinkInfo.ExpressionNode = new Expression(dataNode);
        }

        /// <summary>
        /// 尝试获取指标定义的计算表达式求解对象
        /// </summary>
        /// <param name="fieldId">指标定义标识</param>
        /// <param name="expression">返回匹配的表达式对象</param>
        /// <returns>返回true表示指标定义存在，否则返回false表示指标不存在</returns>
        /// <remarks>注意：对于计算指标，语法分析的时候可能已经分析过了，只需要directGet即可，
        /// 否则返回的expression是一个Expression，mainNode是VoidNode，如果是非计算指标，本方法返回null</remarks>
        private bool TryGetFieldDefineCalcExpr(int fieldId, out Expression expression)
        {
            // Only a cache lookup: it gives false and null for a field whose calculation was never
            // built, and may yield VoidExpression for one whose build failed.
            return _builtCalculation.TryGetValue(fieldId, out expression);
        }
        
        /// <summary>
        /// 创建指定指标定义的节点，如果指定的指标定义是计算指标，不允许时期和维度的修饰，如果没有时期或维度修饰，那么creatDefineNode
        /// 就会调用这个方法。
        /// </summary>
        /// <param name="fieldDefine">指定指标定义</param>
        /// <returns>指标定义的语法节点</returns>
        /// <exception cref="ExpressionException">校验时期、维度、周报月以及合并类型等检查错误，维度集过大</exception>
        /// <seealso cref="ExpressionsProvider"/>
        internal DynamicDataNode CreateFieldDefineNode(FieldDefine fieldDefine)
        {
            // Convenience overload with no period or dimension restriction.
            return CreateFieldDefineNode(fieldDefine, null, null);
        }

        /// <summary>
        /// 创建指定指标定义的节点
        /// </summary>
        /// <param name="fieldDefine">指定指标定义</param>
        /// <returns>指标定义的语法节点</returns>
        /// <exception cref="ExpressionException">校验时期、维度、周报月以及合并类型等检查错误，维度集过大</exception>
        /// <seealso cref="ExpressionsProvider"/>
        internal DynamicDataNode CreateFieldDefineNode(FieldDefine fieldDefine, PeriodModifier periodModifier, NameValueSet dimensionRestriction)
        {
            // Non-temporary fields are stored table columns and become DesignFieldDefineNode
            // leaves; temporary fields are calculated and are replaced by their parsed calculation
            // expression.
            if (!fieldDefine.Temporary)
            {
                // 真实指标
                TableRunInfo tableInfo = DataDefinitionProvider.GetTableInfo(fieldDefine.TableName);
                // A table whose run info carries an error cannot be queried, so the error is
                // raised here instead of producing a node that fails later.
                if (tableInfo.ErrorMessage != null)
                    throw new ExpressionException(tableInfo.ErrorMessage);

                DesignFieldDefineNode node = new DesignFieldDefineNode(this, fieldDefine);
                node.setNodeSpecification(periodModifier, dimensionRestriction);

                // The query field is reserved by the field's id, with a builder that can create
                // the node later, and traced on the allocator before being attached to the node.
                QueryField field = QueryAllocator.PreserveField(new DesignFieldDefineNodeBuilder(this, fieldDefine), fieldDefine.ID);
                QueryAllocator.TraceQueryField(field);
                node.SetQueryField(field);
                return node;
            }


            // 解析标量表达式
            Expression expr;
            // The cached expression is reused when present; a VoidExpression from an earlier
            // failed build is treated as missing so the build is retried.
            TryGetFieldDefineCalcExpr(fieldDefine.ID, out expr);
            if (expr == null || object.ReferenceEquals(expr, VoidExpression))
            {
                // 没有构造过，分析并建立
                lock (this)
                {
                    // The field is already on the build stack, so its calculation refers back to
                    // itself through the fields being built; the message includes the path from
                    // GetCyclePath.
                    if (_buildingObjects.IndexOf(fieldDefine) >= 0)
                        throw new ExpressionException(String.Format("{0}的计算表达式循环引用：{1}", fieldDefine.ObjCaption, GetCyclePath(fieldDefine)));

                    // Settings are cloned from the base parser so each build gets its own parsing
                    // state, such as the DefaultGroupName set by BuildCalculation.
                    expr = BuildCalculation(_parser.cloneSettings(), fieldDefine);
                    // Null means the field has no calculation text; VoidExpression means parsing
                    // or validation failed, and the detailed reason was only passed to WriteLog.
                    if (expr == null || object.ReferenceEquals(expr, VoidExpression))
                        throw new ExpressionException(String.Format("{0}的计算表达式无法解析", fieldDefine.ObjCaption));
                }
            }

            ExpressionDataNode node2 = new ExpressionDataNode(expr);
            // Restrictions are checked only after the expression is obtained, so a calculated
            // field with restrictions still gets its calculation built and cached before this
            // error is thrown.
            if (periodModifier != null && !periodModifier.IsEmpty)
                throw new ExpressionException(String.Format("{0}为计算表达式，不能设置时期限定属性", fieldDefine.ObjCaption));

            if (dimensionRestriction != null && !dimensionRestriction.IsAllNull())
                throw new ExpressionException(String.Format("{0}为计算表达式，不能设置维度限定属性", fieldDefine.ObjCaption));
            
            return node2;
        }

        /// <summary>
        /// （经过了分析过程）创建指定数据链接定义的语法节点。
        /// 调用本地会调用CreateFieldDefineNode。
        /// </summary>
        /// <param name="dataLinkInfo">指定数据链接的运行信息</param>
        /// <returns>指定数据链接定义的语法节点</returns>
        /// <exception cref="ExpressionException">校验时期、维度、周报月以及合并类型等检查错误，
        /// 维度集过大，实际返回的维度集和项目指定维度集不符等</exception>
        /// <seealso cref="ExpressionsProvider"/>
        public DynamicDataNode CreateFieldDefineNode(DataLinkRunInfo dataLinkInfo)
        {
            // The dimension restriction goes through LaterBindingDimension.RemoveSignValue before
            // being applied to the field node.
            return CreateFieldDefineNode(dataLinkInfo.FieldDefine, dataLinkInfo.PeriodModifier,
                LaterBindingDimension.RemoveSignValue(dataLinkInfo.DimensionRestriction));
        }

        /// <summary>
        /// [已经过了分析过程] 创建指定数据链接定义的语法节点
        /// </summary>
        /// <param name="dataLink">指定数据链接定义</param>
        /// <returns>指定数据链接定义的语法节点</returns>
        /// <exception cref="ExpressionException">校验时期、维度、周报月以及合并类型等检查错误，维度集过大</exception>
        /// <seealso cref="ExpressionsProvider"/>
        internal DynamicDataNode CreateDataLinkNode(DataLinkDefine dataLink)
        {
            // Calls the full overload without requesting early query field allocation; the flag it
            // reports is discarded.
            bool queryFieldAlloced = false;
            return CreateDataLinkNode(dataLink, false, ref queryFieldAlloced);
        }

        /// <summary>
        /// [已经过了分析过程] 创建指定数据链接定义的语法节点
        /// </summary>
        /// <param name="dataLink">指定数据链接定义</param>
        /// <returns>指定数据链接定义的语法节点</returns>
        /// <exception cref="ExpressionException">校验时期、维度、周报月以及合并类型等检查错误，维度集过大</exception>
        /// <seealso cref="ExpressionsProvider"/>
        internal DynamicDataNode CreateDataLinkNode(DataLinkDefine dataLink, bool allocQueryFieldNow, ref bool queryFieldAlloced)
        {
            // Ensures the link has been resolved, either to a field or to an expression, before a
            // node is chosen.
            DataLinkRunInfo dataLinkInfo = GetDataLinkRunInfo(dataLink);

            if (dataLinkInfo.FieldDefine != null)
            {
                DynamicDataNode dataNode = CreateFieldDefineNode(dataLinkInfo);
                // When requested, the run info's QueryField replaces the one reserved in
                // CreateFieldDefineNode, and the caller learns of this through queryFieldAlloced.
                // A calculated field yields an ExpressionDataNode, so nothing is replaced and the
                // flag stays unchanged.
                if (allocQueryFieldNow && dataNode is DesignFieldDefineNode)
                {
                    ((DesignFieldDefineNode) dataNode).SetQueryField(dataLinkInfo.QueryField);
                    queryFieldAlloced = true;
                }
                
                return dataNode;
            }

            // 处理其他类型
            if (dataLinkInfo.ExpressionNode == null)
            {
                // Same re-entrant lock and cycle check as for calculated fields; an expression
                // link that refers back to itself is reported with its path.
                lock (this)
                {
                    if (_buildingObjects.IndexOf(dataLink) >= 0)
                        throw new ExpressionException(String.Format("{0}表达式循环引用：{1}", dataLink.ObjCaption, GetCyclePath(dataLink)));

                    // The data-link parser's settings are cloned for this build;
                    // BuildExpressionDataLink returns at once if the run info already has a field
                    // or an expression.
                    BuildExpressionDataLink(_dataLinkParser.cloneSettings(), dataLink);
                }
            }

            // A Void result means SetDataLinkError replaced the expression, so its main token
            // holds the error message that is thrown here.
            if (dataLinkInfo.ExpressionNode.GetResultType() == GeneralResultType.Void)
                throw new ExpressionException(dataLinkInfo.ExpressionNode.MainNode.Token.data);

            return new ExpressionDataNode(dataLinkInfo.ExpressionNode);
        }

        /// <summary>
        /// 取得指定结点用于数据的数据链接
        /// </summary>
        /// <param name="node">指定的节点</param>
        /// <returns>返回指定节点对应的数据链接</returns>
        /// <remarks>如果不是一个数据链接节点，返回null</remarks>
        internal DataLinkDefine ExtractDataLink(Node node)
        {
            // An Expression wrapper is unwrapped to its first child. Only a bare dynamic data node
            // without statistics and without a related node can map back to a single data link.
            if (node is Expression)
                node = ((Expression)node).GetChild(0);
            if (!(node is DynamicDataNode))
                return null;

            DynamicDataNode dataNode = (DynamicDataNode)node;
            if (dataNode.StatisticInfo == null)
            {
                if (dataNode.RelatedNode != null)
                    return null;

                QueryField queryInfo = dataNode.QueryField;

                // 查找是否有自身映射的数据链接
                if (queryInfo == null && node is DesignFieldDefineNode)
                {
                    IQueryField queryField = ((DesignFieldDefineNode)node).FieldQueryInfo;
                    queryInfo = QueryAllocator.AllocField(queryField.TableName, queryField.FieldName, queryField.DataType, queryField.TableDimensions);
                }

                if (queryInfo != null)
                {
                    // Data links are found by the UID of the query field. Because QueryAllocator
                    // is shared, the same table column allocated elsewhere resolves to the same
                    // link.
                    return ViewDefinitionProvider.FindDataLink(queryInfo.UID);
                }
            }
            return null;
        }

        /// <summary>
        /// 取得指定数据链接的run info
        /// </summary>
        /// <param name="dataLink">数据链接定义</param>
        /// <returns>返回指定数据链接的run info</returns>
        /// <exception cref="ExpressionException">数据链接对应指标定义和表达式均不存在、维度解析/检查错误等</exception>
        public DataLinkRunInfo GetDataLinkRunInfo(DataLinkDefine dataLink)
        {
            // RuntimeInfo is null until the link is first resolved; after that it holds the
            // result, including any recorded error.
            DataLinkRunInfo dataLinkInfo = (DataLinkRunInfo)dataLink.RuntimeInfo;
            if (dataLinkInfo == null)
            {
                lock (this)
                {
                    // The simple path is tried first. When it declines, it has already attached an
                    // empty run info, and the full parse then uses _dataLinkParser itself rather
                    // than a clone of its settings.
                    if (!BuildSimpleDataLink(dataLink))
                        BuildExpressionDataLink(_dataLinkParser, dataLink);
                    dataLinkInfo = (DataLinkRunInfo)dataLink.RuntimeInfo;
                }
            }
            else
            {
                // A run info with neither a field nor an expression was set up without being
                // built, so it is completed here.
                if (dataLinkInfo.FieldDefine == null && dataLinkInfo.ExpressionNode == null)
                {
                    //最大可用维度集形式设置数据链接的BindingExpression并未在分析时赋值，需要补充
                    lock (this)
                    {
                        BuildExpressionDataLink(_dataLinkParser, dataLink);                            
                        dataLinkInfo = (DataLinkRunInfo)dataLink.RuntimeInfo;
                    }
                }
            }
            return dataLinkInfo;
        }

        #region 对于数据链接

        /// <summary>
        /// 完全建立数据链接描述
        /// </summary>
        /// <param name="parser">解析器</param>
        /// <param name="dataLink">数据链接定义</param>
        protected void BuildExpressionDataLink(Parser parser, DataLinkDefine dataLink)
        {
            DataLinkRunInfo dataLinkInfo = (DataLinkRunInfo)dataLink.RuntimeInfo;
            // Guard so an already resolved link is not parsed again. It runs before the push
            // below, so the push and the pop in finally always stay paired.
            if (dataLinkInfo.FieldDefine != null || dataLinkInfo.ExpressionNode != null)
                return;

            // The link stays on the stack while it is parsed, so nested references to it can be
            // reported as a cycle.
            _buildingObjects.Add(dataLink);
            try
            {
                // 解析数据链接为Expression
                dataLinkInfo.ExpressionNode = parser.parseEvalExpression(dataLink.LinkExpression);

                // 替换空null为 ""
                if (dataLinkInfo.ExpressionNode == null)
                {
                    // A link expression that parses to nothing is treated as the constant empty
                    // string instead of an error.
                    StaticDataNode dataNode = new StaticDataNode(new Token(""), AbstractData.valueOf(""));
                    dataLinkInfo.ExpressionNode = new Expression(dataNode);
                }

                // 建立实际查询字段
                dataLinkInfo.ExpressionNode.AllocAllQueryFields(QueryAllocator);

                // 捕获共享动态数据节点
                dataLinkInfo.ExpressionNode.GetSharedDynamicFields();

                // 清除语法分析中产生的信息
                dataLinkInfo.ExpressionNode.releaseParsingInfo();
            }
            catch (Exception ex)
            {
                // Any failure replaces the expression with an error node, so callers see a Void
                // result rather than an exception; this includes a cycle error raised by nested
                // node creation, if it reaches this catch.
                SetDataLinkError(dataLinkInfo, string.Format("数据链接{0}表达式错误：{1}", dataLink.ID, ex.Message));
            }
            finally
            {
                // Removes the top entry, which is this link because nested builds push and pop in
                // strict order.
                _buildingObjects.RemoveAt(_buildingObjects.Count - 1);
            }
        }

        #endregion


        #region 指标计算表达式
        /// <summary>
        /// 创建指标计算表达式
        /// </summary>
        /// <param name="parser">带环境变量解析器</param>
        /// <param name="fieldDefine">指标定义</param>
        /// <returns>返回指标计算表达式</returns>
        private Expression BuildCalculation(Parser parser, FieldDefine fieldDefine)
        {
            // A field without calculation text returns null without touching the cache or the
            // build stack.
            if (string.IsNullOrEmpty(fieldDefine.Calculation))
            {
                return null;
            }

            // Pushed before parsing so references back to this field during parsing are detected
            // as cycles in CreateFieldDefineNode.
            _buildingObjects.Add(fieldDefine);
            try
            {
                // Unqualified field names in the calculation resolve against the code of the
                // field's own table.
                parser.DefaultGroupName = DataDefinitionProvider.GetTableInfo(fieldDefine.TableName).TableDefine.Code;
                Expression expression = parser.parseEvalExpression(fieldDefine.Calculation);
                // A null parse result is stored as VoidExpression, so the field counts as failed.
                if (expression == null)
                {
                    expression = VoidExpression;
                }
                else
                {
                    // 建立实际查询字段
                    expression.AllocAllQueryFields(QueryAllocator);

                    // 获取动态共享节点
                    expression.GetSharedDynamicFields();

                    // 清除语法分析中产生的信息
                    expression.releaseParsingInfo();

                    // 设置写字段
                    expression.WriteFieldUID = GetFieldUID(fieldDefine);

                    //计算指标表达式不能有统计和限定属性
                    if (expression.ContainsStatisticData || expression.QueryFields.HasSpecifiedField())
                    {
                        throw new ExpressionException("计算指标表达式不支持统计，不支持时期、维度等限定属性");
                    }
                    DimensionSet dims = DataDefinitionProvider.GetTableDimensions(fieldDefine.TableName);
                    // Every dimension the expression reads must be a dimension of the target
                    // field's table; for example, a table keyed by unit and period cannot hold a
                    // calculation that also reads a product-level field.
                    if (!dims.ContainsAll(expression.QueryFields.GetDataRegion().Dimensions))
                    {
                        throw new ExpressionException("计算指标维度集不能大于指标本身维度");
                    }
                }

                // The indexer replaces a VoidExpression left by an earlier failure, so a rebuild
                // of that id stores its new result.
                _builtCalculation[fieldDefine.ID] = expression;
                return expression;
            }
            catch (Exception ex)
            {
                // Validation errors thrown above land here too. The message only goes to WriteLog,
                // and the caller sees VoidExpression, which CreateFieldDefineNode reports as
                // "无法解析".
                WriteLog(LogKind.Error, "指标计算表达式语法错误", string.Format("指标[{0}]计算表达式错误：{1}",
                    fieldDefine.Code, ex.Message));
                // The failure is cached as VoidExpression; CreateFieldDefineNode treats that as
                // not built and retries on the next request.
                _builtCalculation[fieldDefine.ID] = VoidExpression;
                return VoidExpression;
            }
            finally
            {
                // Pops this field, which is on top because nested builds push and pop in order.
                _buildingObjects.RemoveAt(_buildingObjects.Count - 1);
            }
        }

        /// <summary>
        /// 获取指标对应的写字段代码(用于给物理表赋值)
        /// </summary>
        /// <param name="fieldDefine">指标</param>
        /// <returns>返回指标定义对应的写字段代码</returns>        
        public int GetFieldUID(FieldDefine fieldDefine)
        {
            // The UID comes from allocating the field's own table column with the table's full
            // dimension set on the shared allocator, then tracing it; the same column gets the
            // same UID in every expression.
            DimensionSet dims = DataDefinitionProvider.GetTableDimensions(fieldDefine.TableName);
            QueryField queryField = QueryAllocator.AllocField(fieldDefine.TableName, fieldDefine.FieldName, ROLConvert.ToExprssionType(fieldDefine.Type), dims);
            QueryAllocator.TraceQueryField(queryField);
            return queryField.UID;
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 输出路径(信息输出)
        /// </summary>
        /// <param name="define">定义</param>
        private string GetCyclePath(BaseDefine define)
        {

            string cyclePath;

            // Fields are named by code and data links by id. Items on the stack are cast to
            // DataLinkDefine when not fields, since only those two kinds are pushed here.
            if (define is FieldDefine)
                cyclePath = ((FieldDefine)define).Code;
            else
                cyclePath = define.ID.ToString();

            // Walks the stack from the innermost build outwards until it reaches the repeated
            // object. Example: with stack [A, B] and A requested again, the path is "A;B;A".
            for (int i = _buildingObjects.Count - 1; i >= 0; i--)
            {
                BaseDefine item = (BaseDefine)_buildingObjects[i];
                if (item is FieldDefine)
                    cyclePath += ";" + ((FieldDefine)item).Code;
                else
                    cyclePath += ";" + ((DataLinkDefine)item).LinkExpression;

                if (item == define)//到了头
                {
                    break;
                }
            }

            return cyclePath;
        }

        #endregion

        #region 创建公式解析器

        /// <summary>
        /// 创建公式解析器
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <param name="initDefaultVariables">是否初始化环境变量</param>
        /// <returns></returns>
        public Parser CreateFormulaParser(int taskId, bool initDefaultVariables)
        {
            // Plain parser without an EBDA engine.
            return CreateFormulaParser(taskId, initDefaultVariables, null);
        }

        /// <summary>
        /// 创建带有环境变量的解析器
        /// </summary>
        /// <param name="taskId">环境变量设置</param>
        /// <param name="initDefaultVariables"></param>
        /// <returns></returns>
        internal Parser CreateFormulaParserEBDA(int taskId, bool initDefaultVariables)
        {
            // Same as CreateFormulaParser but with a new EBDA_Engine attached; used for the
            // data-link parser.
            return CreateFormulaParser(taskId, initDefaultVariables, new EBDA_Engine());
        }

        internal Parser CreateAnalParser(int analTaskId, int baseTaskId)
        {
            // Only one analysis parser is kept. Calling with (5, 2) twice returns the same
            // instance, while a later call with (5, 3) builds a new one and drops the old one.
            if (_analParser == null || _analParserTaskId != analTaskId || _analParserBaseTaskId != baseTaskId)
            {
                _analParser = new DesignAnalParser(analTaskId, baseTaskId, this);
                _analParserTaskId = analTaskId;
                _analParserBaseTaskId = baseTaskId;
            }
            return _analParser;
        }

        internal Parser CreateFormulaParser(int taskId, bool initDefaultVariables, IEBDA_Engine engine)
        {
            Parser parser;

            // True only during construction, when the base parser itself is created; afterwards
            // every parser shares the base parser's syntax and its registered functions.
            if (_parser == null)
            {
                // 带环境变量的解析器
                ExpressionSyntax syntax = new ExpressionSyntax();
                Parser.initDefaultSyntax(syntax);

                parser = new EBDA_Parser(engine, syntax);
            }
            else
            {
                // 构造解析器
                parser = new EBDA_Parser(engine, _parser.Syntax);
            }

            // Each parser resolves names through this provider, bound to the given task id, and
            // falls back to CompatibleParser for compatibility expressions.
            parser.registerDataFinder(new DesignParserDataFinder(taskId, this));
            parser.registerSubstituteParser(CompatibleParser);

            parser.DefaultTaskId = taskId;
            // Environment and custom variables are registered as priority data finders, so they
            // are consulted ahead of field lookup.
            if (initDefaultVariables)
            {
                // 构造环境变量
                VariableManagerContext environmentVariables = new VariableManagerContext();
                DesignCustomVariableManager customManager = new DesignCustomVariableManager();

                CustomVariableManagerEx.InitCustomVariables(customManager, taskId, true);
                EnvironmentVariables.InitEmptyVariables(environmentVariables);
                // Month-specific environment variables are added only for tasks whose starting
                // period uses the month type.
                if (IsMonthTask(taskId))
                {
                    EnvironmentVariables.InitMonthVariables(environmentVariables);
                }
                // 变量优先
                parser.registerPriorityDataFinder(environmentVariables);

                //自定义变量优先
                parser.registerPriorityDataFinder(customManager);
            }


            FormulaScriptDefine formulaScriptDefine = FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController().GetFormulaScriptDefineByTaskId(taskId);
            if (formulaScriptDefine != null && formulaScriptDefine.Script != null)
            {
                formulaScriptDefine.Script.ToString();
            }


            return parser;
        }

        #endregion

        #region 内部解析器调用
        /// <summary>
        /// 判断指定任务是否为月报任务
        /// </summary>
        internal bool IsMonthTask(int taskId)
        {
            TaskDefine task = ViewDefinitionProvider.QueryTaskDefine(taskId);

            // A missing task or an empty FromPeriod counts as not monthly. IndexOf must be above
            // 0, so a month code at the very first character does not count.
            return task != null && task.FromPeriod != null &&  task.FromPeriod.IndexOf(PeriodConsts.typeToCode(PeriodType.MONTH)) > 0;
        }
        #endregion

        #region 表达式指标抽取

        /// <summary>
        /// 从指定节点抽取出指标(用于检查计算指标是否允许做为输出指标)
        /// </summary>
        /// <param name="node">表达式节点</param>
        /// <returns></returns>
        public FieldDefine ExtractFieldDefine(Node node)
        {
            // Same unwrapping as ExtractDataLink, but a related node is followed recursively, and
            // the result is the field behind the column.
            if (node is Expression)
                node = ((Expression)node).GetChild(0);
            if (!(node is DynamicDataNode))
                return null;

            DynamicDataNode dataNode = (DynamicDataNode)node;
            if (dataNode.StatisticInfo == null)
            {
                if (dataNode.RelatedNode != null)
                    return ExtractFieldDefine(dataNode.RelatedNode);

                IQueryField queryInfo = dataNode.QueryField;
                if (queryInfo == null && node is DesignFieldDefineNode)
                {
                    queryInfo = ((DesignFieldDefineNode)node).FieldQueryInfo;
                }

                // The field is resolved by table and column name; a column with no field
                // definition gives null.
                if (queryInfo != null)
                    return DataDefinitionProvider.GetFieldByColumnName(queryInfo.TableName, queryInfo.FieldName);
            }

            return null;
        }

        /// <summary>
        /// 表达式中的所有指标
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public ICollection<FieldDefine> ExtractFieldDefines(Node node)
        {
            // The set keeps each field only once, however often it appears in the expression.
            HashSet<FieldDefine> fieldDefines = new HashSet<FieldDefine>();
            ExtractFieldDefines(node, fieldDefines);
            return fieldDefines;
        }

        private void ExtractFieldDefines(Node node, HashSet<FieldDefine> fieldDefines)
        {
            // Dynamic data nodes are leaves here: their children are never visited, and statistic
            // nodes and unresolved data links contribute no fields.
            if (node is DynamicDataNode)
            {
                DynamicDataNode dataNode = (DynamicDataNode)node;
                if (dataNode.StatisticInfo == null)
                {
                    // A related node stands in for this node, so only the fields reachable from it
                    // are collected.
                    if (dataNode.RelatedNode != null)
                    {
                        // 处理关联字段
                        ExtractFieldDefines(dataNode.RelatedNode, fieldDefines);
                        return;
                    }

                    FieldDefine fieldDefine = ExtractDesignFieldDefineNode(dataNode);
                    if (fieldDefine != null)
                    {
                        // 自身指标
                        if (!fieldDefines.Contains(fieldDefine))
                        {
                            fieldDefines.Add(fieldDefine);
                        }
                        return;
                    }

                    // 如果是数据链节点，不解析数据链内部的指标
                }
            }
            else
            {
                // 处理子节点
                int childCount = node.ChildCount;
                // Non-data nodes are walked child by child, with null children skipped.
                for (int i = 0; i < childCount; i++)
                {
                    Node childNode = node.GetChild(i);
                    if (childNode != null)
                    {
                        ExtractFieldDefines(childNode, fieldDefines);
                    }
                }
            }
        }

        private FieldDefine ExtractDesignFieldDefineNode(DynamicDataNode dataNode)
        {
            IQueryField queryInfo = dataNode.QueryField;
            // Falls back to the design node's own query info when no query field has been
            // allocated; a node with neither yields null.
            if (queryInfo == null)
            {
                // 查找是否有自身映射的数据链接
                if (dataNode is DesignFieldDefineNode)
                {
                    queryInfo = ((DesignFieldDefineNode)dataNode).FieldQueryInfo;
                }

                if (queryInfo == null)
                    return null;
            }

            return DataDefinitionProvider.GetFieldByColumnName(queryInfo.TableName, queryInfo.FieldName);
        }

        /// <summary>
        /// 从指定表达式抽取出所有指标定义
        /// </summary>
        /// <param name="expression">表达式</param>
        /// <param name="defaultTaskId">指定了任务标识类指标解析的任务标识</param>
        /// <param name="defaultTableName">指定了表名类指标解析的表名代码</param>
        /// <returns></returns>
        public ICollection<FieldDefine> ExtractFieldDefins(String expression, int defaultTaskId, String defaultTableName)
        {
            // A fresh parser without default variables is used, so environment and custom variable
            // names are not added as priority finders.
            Parser parser = CreateFormulaParser(defaultTaskId, false);
            parser.DefaultGroupName = defaultTableName;

            Expression expr = (Expression)parser.parseEvalExpression(expression);
            // Query fields are allocated so that each data node carries the table and column that
            // ExtractFieldDefines resolves.
            expr.AllocAllQueryFields(QueryAllocator);

            return ExtractFieldDefines(expr);
        }

        /// <summary>
        /// 从指定表达式抽取出所有指标定义
        /// </summary>
        /// <param name="expression">表达式</param>
        /// <param name="defaultTaskId">指定了任务标识类指标解析的任务标识</param>
        /// <param name="defaultTableName">指定了表名类指标解析的表名代码</param>
        /// <returns></returns>
        public FieldDefine ExtractFieldDefine(String expression, int defaultTaskId, String defaultTableName)
        {
            // Same preparation as ExtractFieldDefins, but only the expression's first node is
            // examined; GetLinkedTask uses this to resolve a link's translate field.
            Parser parser = CreateFormulaParser(defaultTaskId, false);
            parser.DefaultGroupName = defaultTableName;

            Expression expr = (Expression)parser.parseEvalExpression(expression);
            expr.AllocAllQueryFields(QueryAllocator);

            // Returns null unless the expression's first child is a single plain field reference,
            // possibly through related nodes.
            return ExtractFieldDefine(expr);
        }
        #endregion 表达式指标抽取
    }
}
