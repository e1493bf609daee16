/*
 * Turns an analysis form's fetch formulas and condition definitions into executors in two
 * expression networks, one for analysis data and one for base data. The constructor loads the
 * form's analysis definition and builds the parsers and condition holders. LoadConditions first
 * parses the group-filter, form-filter, caliber and float-region conditions into the base network,
 * then the fetch formulas. Fixed-cell formulas are wired into statistic regions at once;
 * float-region formulas are grouped per region and wired after all formulas are read. Per-formula
 * and per-region state lives in fields, so the private methods must run in the order shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.@var;
using com.miletra.expression.query;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using CaltaFen.Nep;
using com.miletra.expression.executors;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.View;
using CaltaFen.Framework;

namespace CaltaFen.ROL.DataAccess.Impl.Analyze
{
    //封装对取数公式的条件定义部分解析
    internal class FormAnalyzeConditonLoader
    {
        //对应的表单
        private readonly FormDefine _analForm;
        //取数公式所在的表单
        private readonly FormAnalDefine _formAnalDefine;

        //分析任务Id
        private readonly int _analTaskId;
        //基础任务Id
        private readonly int _baseTaskId;
        //缓存
        private readonly DefinitionsCache _cache;

        /// <summary>
        /// The four condition holders are parsed into the base network by ParserConditions. Later
        /// steps read their current eval items and executors; the caliber and float-region
        /// conditions are first positioned on a cell, row direction or float number.
        /// </summary>
        private readonly FormGroupFliterCondition _formGroupFliterCondition;
        private readonly FormFliterCondition _formFliterCondition;
        private readonly CaliberCondition _caliberCondition;
        private readonly FloatRegionConditions _floatRegionConditions;
        //取数公式分组，一个浮动行对应一个组
        private readonly FloatDataRegionFetchFormulas _floatDataRegionFetchFormulas;

        /// <summary>
        /// _ifCondition holds the condition of the IF node currently being split. _valueExecutor
        /// keeps, per statistic item of a fixed analysis function node, the float flag, eval item
        /// and region executor of its value source.
        /// </summary>
        private readonly IfCondition _ifCondition;
        private readonly ValueExecutor _valueExecutor;

        /// <summary>
        /// Fetch formulas are parsed with _analParser, which is bound to both task ids. Conditions
        /// are parsed with _baseParser, which the cache creates for the base task.
        /// </summary>
        private readonly AnalParser _analParser;
        private readonly Parser _baseParser;

        //用来确定基础数据维度
        private readonly DimValueSet _baseTempDimValues;
        //用来确定分析数据维度
        private readonly DimValueSet _analTempDimValues;

        //分组上下文
        private readonly IContext _context;

        //条件是否被处理过
        private bool _conditionHasLoaded;

        /// <summary>
        /// Set only while ParserFetchFormulas runs so that ArrangeExpression can reach both
        /// networks, then cleared to null.
        /// </summary>
        private ExprExecNetwork _analNetwork;
        private ExprExecNetwork _baseNetwork;

        //当前解析的浮动区域的序号
        private int _floatNum;
        /// <summary>
        /// True when the current float region is a row-list region. It picks between column and row
        /// caliber conditions in SetFetchFormulas and decides whether the float number is PosY or
        /// PosX.
        /// </summary>
        private bool _isListRow;

        //当前解析的取数公式
        private string _curFormula;

        // 多个校准、任务过滤条件引用的执行域
        private ArrayList _regionPrecursors;
        //固定取数情况下，时间过滤条件引用的执行域
        private ArrayList _fixRollbackRegions;
        //固定取数情况下，各个指标的条件执行域
        private Dictionary<int, List<RegionExecutor>> _fixConditionRegions;
        //当前分析函数节点包含的固定指标数
        private int _analNodeStatItemCount;

        //当前解析函数涉及基础数据用到的实体组构造器查询器，这样做主要是为了提高性能，在InitEntityGroupQuery方法中初始化
        private IEntityGroupQuery _entityGroupQuery;

        //基础工作区名称
        public string BaseDataAreaCode { get; set; }
        //当前日期
        public string Period { get; set; }

        public IParserErrorHandler ParserErrorHandler { get; set; }//错误处理
        /// <summary>
        /// A nonzero value gives each float region an EntityGrouper built from the lazily created
        /// entity group query.
        /// </summary>
        public int EntityGroupId { get; set; }//单位树ID--可以为0
        public bool NeedEntityGroupPlusRow { get; set; }//需要置顶单位树汇总行吗

        /// <summary>
        /// Throws AnalParseException when the runtime view controller has no form with this id. The
        /// analysis parser gets a fresh variable context holding empty environment variables as its
        /// priority data finder, and the form code as its default group name. Master dimensions are
        /// read for a task only when its id is nonzero; a zero id gives DimensionSet.Empty.
        /// </summary>
        public FormAnalyzeConditonLoader(int formId, int analTaskId, int baseTaskId, DefinitionsCache cache, IContext context)
        {
            IRunTimeViewController viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            FormDefine formDefine = viewController.QueryFormById(formId);
            if (formDefine == null)
            {
                throw new AnalParseException("指定的分析表单不存在。");
            }

            // The analysis definition can come back null; LoadConditions checks for that and then
            // skips all parsing.
            _formAnalDefine = FormAnalDefine.ToAnalDefine(formDefine.AnalData);
            _analForm = formDefine;
            _analTaskId = analTaskId;
            _baseTaskId = baseTaskId;
            _analParser = new AnalParser(analTaskId, baseTaskId, cache);
            VariableManagerContext variableContext = new VariableManagerContext();
            EnvironmentVariables.InitEmptyVariables(variableContext);
            _analParser.registerPriorityDataFinder(variableContext);
            _analParser.DefaultGroupName = _analForm.Code;
            _baseParser = cache.CreateFormulaParser(_baseTaskId, true);
            _cache = cache;

            _formGroupFliterCondition = new FormGroupFliterCondition(formId);
            _formFliterCondition = new FormFliterCondition(formId);
            _caliberCondition = new CaliberCondition(_formAnalDefine);
            _floatRegionConditions = new FloatRegionConditions(_formAnalDefine);
            _floatDataRegionFetchFormulas = new FloatDataRegionFetchFormulas();
            _ifCondition = new IfCondition();
            _valueExecutor = new ValueExecutor();

            DataAssistImpl dataAssist = new DataAssistImpl(context);
            DimensionSet baseDims = baseTaskId != 0
                ? dataAssist.GetMasterDimensions(baseTaskId) : DimensionSet.Empty;
            _baseTempDimValues = new DimValueSet(baseDims);
            DimensionSet analDims = analTaskId != 0
                ? dataAssist.GetMasterDimensions(analTaskId) : DimensionSet.Empty;
            _analTempDimValues = new DimValueSet(analDims);

            // Computed with isPeriodEntity false, so the key comes from the base task's non-period
            // master entity. It is later handed to every EntityGrouper.
            _dwzdmFieldKey = GetEntityFieldKey(context, baseTaskId, false);
            _context = context;
        }

        /// <summary>
        /// Runs at most once per instance, because the flag is set only after both steps finish. If
        /// the form has no analysis definition the flag stays false and nothing is parsed.
        /// Conditions must go first: arranging fetch formulas reads the eval items and executors
        /// that the condition objects created in the base network.
        /// </summary>
        public void LoadConditions(ExprExecNetwork analNetwork, ExprExecNetwork baseNetwork)
        {
            if (!_conditionHasLoaded && _formAnalDefine != null)
            {
                ParserConditions(baseNetwork);
                ParserFetchFormulas(analNetwork, baseNetwork);

                _conditionHasLoaded = true;
            }
        }

        private void ParserConditions(ExprExecNetwork baseNetwork)
        {
            // Each condition object parses its own formulas with the base parser into the base
            // network, using the cache's query allocator and the current error handler.
            _formGroupFliterCondition.ParserFormulas(_baseParser, baseNetwork, ParserErrorHandler, _cache.QueryAllocator);
            _formFliterCondition.ParserFormulas(_baseParser, baseNetwork, ParserErrorHandler, _cache.QueryAllocator);
            _caliberCondition.ParserFormulas(_baseParser, baseNetwork, ParserErrorHandler, _cache.QueryAllocator);
            _floatRegionConditions.ParserFormulas(_baseParser, baseNetwork, ParserErrorHandler, _cache.QueryAllocator);
        }

        private void ParserFetchFormulas(ExprExecNetwork analNetwork, ExprExecNetwork baseNetwork)
        {
            // The networks are kept in fields for the duration of this call so the nested
            // ArrangeExpression calls can use them.
            _analNetwork = analNetwork;
            _baseNetwork = baseNetwork;

            List<Expression> expressions;
            foreach (string fetchFormula in _formAnalDefine.FetchFormulas)
            {
                // One formula string can yield several expressions. Each is arranged at once;
                // fixed-cell ones are wired immediately, and float ones are collected by data
                // region.
                expressions = Util.ParserCaclExpression(fetchFormula, _analParser, ParserErrorHandler);
                ArrangeExpression(fetchFormula, expressions);
            }

            // Float regions are wired only after every formula has been read, because one region's
            // setup needs all of the formulas grouped under it.
            ArrangeFloatFetchExpression(analNetwork, baseNetwork);

            _analNetwork = null;
            _baseNetwork = null;
        }

        private void ArrangeExpression(FormulaDefine formulaDefine, List<Expression> expressions)
        {
            ArrangeExpression(formulaDefine.Expression, expressions);
        }

        private void ArrangeExpression(string formula, List<Expression> expressions)
        {
            // Kept so error messages raised deeper in the call chain can name the formula being
            // parsed.
            _curFormula = formula;
            foreach (Expression expression in expressions)
            {
                // Every expression is tagged with its formula text. The target data link decides
                // the path: fixed cells go to ArrangeFixFetchExpression; float cells are grouped
                // by data region, and their IF is split when the formula holds list functions.
                expression.ExtraInfo = formula;
                Node node = expression.MainNode;
                // When the whole expression is an IF, the then branch is inspected instead. The
                // data link is resolved from the first operand of that operator node.
                if (node is IfThenElseNode)
                {
                    node = ((IfThenElseNode)node).ThenNode;
                }

                DataLinkDefine dataLink = _cache.ExtractDataLink(((OperatorNode)node).Operand1);
                // A link that exists but belongs to another task stops parsing with
                // AnalParseException; a null link passes this check.
                if (dataLink != null && !Util.DataLinkIsInTask(dataLink, _analTaskId))
                {
                    throw new AnalParseException(String.Format("取数公式{0}解析错误", formula));
                }
                bool isFloat = Util.DataLinkIsFloat(dataLink);

                //remove surplus GETBASE node & corresponding expressions
                Util.PorcessSurplusAnalNodes(expression.MainNode, isFloat, false);
                if (isFloat)
                {
                    List<IfThenElseNode> ifThenElseNodes = new List<IfThenElseNode>(1);
                    Util.FindIfThenElseNode(expression.MainNode, ifThenElseNodes);
                    int ifThenElseNodeCount = ifThenElseNodes.Count;
                    // With no IF node, the expression is grouped unchanged under its data region,
                    // keyed by the cell's PosX and PosY.
                    if (ifThenElseNodeCount <= 0)
                    {
                        _floatDataRegionFetchFormulas.AddFormula(dataLink.DataRegionID,
                            new FetchFormulaInfo(expression, dataLink.PosX, dataLink.PosY));
                    }
                    else if (ifThenElseNodeCount > 2)
                    {
                        // Three or more IF nodes are reported through the error handler and this
                        // expression is not arranged. With one or two, only the first IF found is
                        // used below.
                        HandleError(_curFormula, "取数公式解析错误：不支持多IF条件嵌套。");
                    }
                    else
                    {
                        List<AnalFunctionNode> listNodes = new List<AnalFunctionNode>(10);
                        Util.FindListNode(expression.MainNode, listNodes);
                        // Without list functions, the IF is computed as an ordinary calculation in
                        // the analysis network. The expression is still grouped for its float
                        // region.
                        if (listNodes.Count <= 0)
                        {
                            expression.MainNode.AllocAllQueryFields(_cache.QueryAllocator);
                            expression.RetriveWriteUID();
                            _analNetwork.ArrangeCalcExpression(expression);

                            _floatDataRegionFetchFormulas.AddFormula(dataLink.DataRegionID,
                                new FetchFormulaInfo(expression, dataLink.PosX, dataLink.PosY));
                        }
                        else
                        {
                            // With list functions, the condition's dimensions decide where it can
                            // be evaluated. Example: condition dims {D1, D2} and base master dims
                            // {D1, D2, D3} take the base path. If only the analysis master dims
                            // cover it, the whole IF is computed in the analysis network.
                            // Otherwise the storage table behind the target region is tried.
                            Node conditionNode = ifThenElseNodes[0].IfNode;
                            conditionNode.AllocAllQueryFields(_cache.QueryAllocator);
                            DimensionSet condDims = conditionNode.QueryFields.GetDataRegion().Dimensions;
                            if (_baseTempDimValues.Dimensions.ContainsAll(condDims))
                            {
                                Node thenNode = ifThenElseNodes[0].ThenNode;
                                Node elseNode = ifThenElseNodes[0].ElseNode;
                                // The condition is registered in the base network. Each non-static
                                // branch then becomes its own grouped expression carrying that
                                // condition.
                                _ifCondition.SetCondition(ifThenElseNodes[0], _baseNetwork, _cache.QueryAllocator);
                                if (!(thenNode is StaticDataNode))
                                {
                                    Expression thenExpression = new Expression(thenNode);
                                    thenExpression.AllocAllQueryFields(_cache.QueryAllocator);
                                    thenExpression.RetriveWriteUID();
                                    // PositionConditon(true) must come before
                                    // AddFloatFetchExpression. That method copies the if
                                    // condition's current eval item, float flag and executor into
                                    // the new FetchFormulaInfo.
                                    _ifCondition.PositionConditon(true);
                                    AddFloatFetchExpression(dataLink, thenExpression);
                                }
                                // Static branches are skipped, so no grouped expression is created
                                // for them.
                                if (!(elseNode is StaticDataNode))
                                {
                                    Expression elseExpression = new Expression(elseNode);
                                    elseExpression.AllocAllQueryFields(_cache.QueryAllocator);
                                    elseExpression.RetriveWriteUID();
                                    _ifCondition.PositionConditon(false);
                                    AddFloatFetchExpression(dataLink, elseExpression);
                                }
                            }
                            else if (_analTempDimValues.Dimensions.ContainsAll(condDims))
                            {
                                // Here the full IF, list functions included, is arranged as a
                                // calculation in the analysis network. It is not added to the
                                // float-region group.
                                expression.MainNode.AllocAllQueryFields(_cache.QueryAllocator);
                                expression.RetriveWriteUID();
                                _analNetwork.ArrangeCalcExpression(expression);
                            }
                            else
                            {
                                // Last resort: the condition's dimensions are compared with the
                                // dimensions of the single storage table behind the target data
                                // region. A missing region or table is reported through the error
                                // handler.
                                DataRegionDefine dataRegion = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().
                                    QueryDataRegionDefine(dataLink.DataRegionID);
                                if (dataRegion == null)
                                {
                                    HandleError(_curFormula, "数据区域不存在，区域ID：。" + dataLink.DataRegionID);
                                }
                                else
                                {
                                    TableDefine table = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().
                                        QueryTableDefine(dataRegion.SingleTableID);
                                    if (table == null)
                                    {
                                        HandleError(_curFormula, "存储表不存在，表ID：。" + dataRegion.SingleTableID);
                                    }
                                    else if (_cache.DataDefinitions.GetTableDimensions(table).ContainsAll(condDims))
                                    {
                                        // Same branch split as in the base-dimension case above,
                                        // with the then and else conditions positioned in the same
                                        // order.
                                        Node thenNode = ifThenElseNodes[0].ThenNode;
                                        Node elseNode = ifThenElseNodes[0].ElseNode;
                                        _ifCondition.SetCondition(ifThenElseNodes[0], _baseNetwork, _cache.QueryAllocator);
                                        if (!(thenNode is StaticDataNode))
                                        {
                                            Expression thenExpression = new Expression(thenNode);
                                            thenExpression.AllocAllQueryFields(_cache.QueryAllocator);
                                            thenExpression.RetriveWriteUID();
                                            _ifCondition.PositionConditon(true);
                                            AddFloatFetchExpression(dataLink, thenExpression);
                                        }
                                        if (!(elseNode is StaticDataNode))
                                        {
                                            Expression elseExpression = new Expression(elseNode);
                                            elseExpression.AllocAllQueryFields(_cache.QueryAllocator);
                                            elseExpression.RetriveWriteUID();
                                            _ifCondition.PositionConditon(false);
                                            AddFloatFetchExpression(dataLink, elseExpression);
                                        }
                                    }
                                    else
                                    {
                                        // Reached when neither master dimension set nor the
                                        // region's table covers the condition; the case is
                                        // reported through the error handler.
                                        HandleError(_curFormula, "不支持同时包含基础数据和分析数据的IF条件。");
                                    }
                                }
                            }
                        }
                    }
                }
                else // fix fetch value
                {
                    // Links that are not float are fetched into fixed cells and wired into
                    // statistic regions right away.
                    ArrangeFixFetchExpression(dataLink, expression, _analNetwork, _baseNetwork);
                }
            }
        }

        /// <summary>
        /// Handles each float-region group in turn. It builds one analysis region computing the
        /// grouped expressions, attaches caliber, float-region, IF and filter conditions, and sets
        /// up a matching base-network region that calls the analysis region's AddRow. Order
        /// matters: conditions are positioned before expressions are collected, the precursor lists
        /// are reset before SetFetchFormulas and CollectRegionExectuors fill them, and the flag
        /// from AppendFetchFormulas steers rollback handling in ArrangeExecutors.
        /// </summary>
        private void ArrangeFloatFetchExpression(ExprExecNetwork analNetwork, ExprExecNetwork baseNetwork)
        {
            for (int i = 0, len = _floatDataRegionFetchFormulas.Count; i < len; i++)
            {
                List<FetchFormulaInfo> fetchFormulaInfos = _floatDataRegionFetchFormulas[i];
                // Each group's region id must resolve to a data region; otherwise parsing stops
                // with AnalParseException.
                DataRegionDefine region = Util.GetDataRegionById(_floatDataRegionFetchFormulas.GetDataRegionId(i));
                if (region == null)
                {
                    throw new AnalParseException("取数公式解析错误，未能获取分析表数据区域");
                }
                Util.CheckAnalInfoInFloatDataRegion(fetchFormulaInfos);
                // All grouped main nodes share one analysis region. A null result means the
                // analysis network did not return an AnalExecRegion.
                AnalExecRegion statRegion = GetAnalRegion(analNetwork, fetchFormulaInfos);
                if (statRegion == null)
                {
                    throw new AnalParseException("分析表罗列区域提取公式错误");
                }

                _isListRow = region.RegionKind == DataRegionKind.DATAREGION_ROWLIST;
                // The float number is taken from the first formula of the group. For a row list
                // whose first formula is at PosX 3, PosY 5 it is 5; for other region kinds it
                // would be 3. It selects the row-list properties and the float-region condition.
                _floatNum = _isListRow ? fetchFormulaInfos[0].PosY : fetchFormulaInfos[0].PosX;
                statRegion.SetListProp(_formAnalDefine.GetRowListProp(_floatNum));
                _floatRegionConditions.PositionCondition(_floatNum);
                // Caliber is positioned on the first formula's cell for collecting region
                // expressions; SetFetchFormulas repositions it per formula afterwards.
                _caliberCondition.PositionCondition(fetchFormulaInfos[0].PosX, fetchFormulaInfos[0].PosY);
                _caliberCondition.PositionListCondition(_isListRow);

                CollectRegionExpressions(statRegion);
                // Fresh lists per region keep one float region's executors from being linked into
                // the next region's base setup.
                _regionPrecursors = new ArrayList();
                _fixRollbackRegions = new ArrayList();
                SetFetchFormulas(statRegion, fetchFormulaInfos);
                bool listSourceIsFloat = AppendFetchFormulas(statRegion, fetchFormulaInfos);
                CollectRegionExectuors(statRegion, listSourceIsFloat);

                // Grouping applies only when a unit tree id is set. The query is created on the
                // first region that needs it and then reused, so BaseDataAreaCode and Period must
                // be set before LoadConditions.
                if (EntityGroupId != 0)
                {
                    if (_entityGroupQuery == null)
                        InitEntityGroupQuery();
                    EntityGrouper entityGrouper = new EntityGrouper(EntityGroupId, _dwzdmFieldKey, _entityGroupQuery);
                    entityGrouper.NeedEntityGroupPlusRow = NeedEntityGroupPlusRow;
                    statRegion.EntityGrouper = entityGrouper;
                }

                ArrangeExecutors(baseNetwork, statRegion, listSourceIsFloat);
            }
        }

        private void ArrangeFixFetchExpression(DataLinkDefine dataLink, Expression expression,
            ExprExecNetwork analNetwork, ExprExecNetwork baseNetwork)
        {
            // Caliber is positioned on the target cell first, so both the IF path and the plain
            // path read this cell's row and column conditions.
            _caliberCondition.PositionCondition(dataLink);
            if (!ArrangeIfThenElseNodes(expression, analNetwork, baseNetwork))
            {
                // Reached when the expression has no IF node. The whole expression is computed in
                // the analysis network, and each analysis function in it gets its statistics wired
                // into the base network.
                expression.MainNode.AllocAllQueryFields(_cache.QueryAllocator);
                expression.RetriveWriteUID();
                analNetwork.ArrangeCalcExpression(expression);

                ArrangeFixFetchNode(expression.MainNode, baseNetwork);
            }
        }

        /// <summary>
        /// Returns true whenever the expression contains an IF node, even after the nesting error
        /// was reported, so the caller skips its plain path. With no analysis functions, the whole
        /// IF is computed in the analysis network. Otherwise only the first IF is split: its
        /// condition is set in the base network, and each non-static branch is computed on its own,
        /// with the if condition positioned on that branch before its analysis functions are wired.
        /// </summary>
        private bool ArrangeIfThenElseNodes(Expression expression, ExprExecNetwork analNetwork, ExprExecNetwork baseNetwork)
        {
            List<IfThenElseNode> ifThenElseNodes = new List<IfThenElseNode>();
            Util.FindIfThenElseNode(expression.MainNode, ifThenElseNodes);
            if (ifThenElseNodes.Count > 0)
            {
                if (ifThenElseNodes.Count > 2)
                {
                    HandleError(_curFormula, "取数公式解析错误：不支持多IF条件嵌套。");
                }
                else
                {
                    List<AnalFunctionNode> analNodes = Util.GetAllAnalNode(expression.MainNode);
                    if (analNodes.Count <= 0)
                    {
                        expression.MainNode.AllocAllQueryFields(_cache.QueryAllocator);
                        expression.RetriveWriteUID();
                        analNetwork.ArrangeCalcExpression(expression);

                        return true;
                    }

                    IfThenElseNode node0 = ifThenElseNodes[0];
                    Node thenNode = node0.ThenNode;
                    Node elseNode = node0.ElseNode;
                    _ifCondition.SetCondition(node0, baseNetwork, _cache.QueryAllocator);
                    if (!(thenNode is StaticDataNode))
                    {
                        Expression thenExpression = new Expression(thenNode);
                        thenExpression.AllocAllQueryFields(_cache.QueryAllocator);
                        thenExpression.RetriveWriteUID();
                        analNetwork.ArrangeCalcExpression(thenExpression);
                        // Positioning before ArrangeFixFetchNode lets SetStatItem,
                        // FindMaxRegionExecutor and SortRegionExecutor read this branch's eval
                        // item and executor.
                        _ifCondition.PositionConditon(true);

                        ArrangeFixFetchNode(thenNode, baseNetwork);
                    }
                    if (!(elseNode is StaticDataNode))
                    {
                        Expression elseExpression = new Expression(elseNode);
                        elseExpression.AllocAllQueryFields(_cache.QueryAllocator);
                        elseExpression.RetriveWriteUID();
                        analNetwork.ArrangeCalcExpression(elseExpression);
                        _ifCondition.PositionConditon(false);

                        ArrangeFixFetchNode(elseNode, baseNetwork);
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Handles each analysis function node in turn. Its value sources are registered in the
        /// base network, lower stat items filtered by float conditions are built where needed, and
        /// a region executor covering every involved executor is chosen. All involved executors are
        /// linked with that region before the stat items are placed. When no candidate covers the
        /// others, AnalParseException is thrown.
        /// </summary>
        private void ArrangeFixFetchNode(Node node, ExprExecNetwork baseNetwork)
        {
            List<AnalFunctionNode> analNodes = Util.GetAllAnalNode(node);
            for (int i = 0; i < analNodes.Count; i++)
            {
                AnalFunctionNode analNode = analNodes[i];

                _analNodeStatItemCount = analNode.StatItems.Count;
                // One slot per stat item, pre-filled with null so SetStatItem can assign by index
                // and non-float items keep null.
                _fixConditionRegions = new Dictionary<int, List<RegionExecutor>>(_analNodeStatItemCount);
                for (int j = 0; j < _analNodeStatItemCount; j++)
                {
                    _fixConditionRegions.Add(j, null);
                }
                // Must run before SetStatItem and FindMaxRegionExecutor, which read the float
                // flags, eval items and region executors recorded here.
                _valueExecutor.AppandNode(analNode, baseNetwork, _cache.QueryAllocator);

                StatItem[] lowerStatItems = SetStatItem(analNode);
                RegionExecutor statRegionExecutor = FindMaxRegionExecutor();
                // When the chosen region has no dimensions, a base-network region fetched by code
                // for the same empty dimension set is used instead. It is marked to use the
                // statistic result.
                if (statRegionExecutor.RegionDimensions.Count == 0)
                {
                    statRegionExecutor = baseNetwork.GetRegionByCode(statRegionExecutor.RegionDimensions, "分析固定统计");
                    statRegionExecutor.UseStatResult = true;
                }

                // FindMaxRegionExecutor picks greedily, so its pick is checked against every
                // executor. A failure means no single candidate's dimensions cover all the others.
                if (!IsMaxRegionExecutor(statRegionExecutor))
                {
                    throw new AnalParseException(String.Format("取数公式{0}解析错误，执行域冲突",
                        _curFormula));
                }

                SortRegionExecutor(statRegionExecutor);
                AddStatItem(statRegionExecutor, lowerStatItems, analNode);
            }
        }

        private void AddFloatFetchExpression(DataLinkDefine dataLinkDefine, Expression expression)
        {
            // Copies the if condition's current eval item, float flag and executor. The caller
            // must position the if condition on the right branch first.
            FetchFormulaInfo fetchFormulaInfo = new FetchFormulaInfo(expression, dataLinkDefine.PosX, dataLinkDefine.PosY);
            fetchFormulaInfo.SetIfCondition(
                _ifCondition.CurrentEvalItem, _ifCondition.CurrentConditionIsFloat, _ifCondition.CurrentExecutor);
            _floatDataRegionFetchFormulas.AddFormula(dataLinkDefine.DataRegionID, fetchFormulaInfo);
        }

        private AnalExecRegion GetAnalRegion(ExprExecNetwork analNetwork, List<FetchFormulaInfo> fetchFormulaInfos)
        {
            // All main nodes of a float group go into one node set. Query fields are allocated on
            // the whole set so the analysis network sets them up, with their stat items, as a
            // single region.
            NodeSet nodes = new NodeSet(null);
            foreach (FetchFormulaInfo fetchFormulaInfo in fetchFormulaInfos)
            {
                nodes.Add(fetchFormulaInfo.FetchExpression.MainNode);
            }

            nodes.AllocAllQueryFields(_cache.QueryAllocator);
            RegionExecutor region = analNetwork.SetupExepression(nodes, analNetwork.CreateStatItems(nodes));

            // The "as" cast yields null for any other region type; the caller treats null as an
            // error.
            return region as AnalExecRegion;
        }

        /// <summary>
        /// For each formula's list functions, appends two conditions to the first stat item: the
        /// caliber condition for the cross direction (column condition on row lists, row condition
        /// otherwise) and the formula's own IF condition. Float conditions have their executor
        /// queued as a precursor of the base region. Non-float ones are evaluated inside the base
        /// region by adding their node to AllExpressions.
        /// </summary>
        private void SetFetchFormulas(AnalExecRegion analRegion, List<FetchFormulaInfo> fetchFormulaInfos)
        {
            List<AnalFunctionNode> listNodes;
            //SetConditionAndResult
            foreach (FetchFormulaInfo fetchFormulaInfo in fetchFormulaInfos)
            {
                _caliberCondition.PositionCondition(fetchFormulaInfo.PosX, fetchFormulaInfo.PosY);

                listNodes = new List<AnalFunctionNode>(1);
                Util.FindListNode(fetchFormulaInfo.FetchExpression.MainNode, listNodes);
                foreach (AnalFunctionNode lisNode in listNodes)
                {
                    if (_isListRow)
                    {
                        if (_caliberCondition.CurrentColEvalItem != null)
                        {
                            lisNode.StatItems[0].AppendCondition(_caliberCondition.CurrentColEvalItem);
                            if (_caliberCondition.CurrentColConditionIsFloat)
                            {
                                _regionPrecursors.Add(_caliberCondition.CurrentColExecutor);
                            }
                            else
                            {
                                analRegion.AllExpressions.Add(_caliberCondition.CurrentColEvalItem.EvalNode);
                                // The item is appended only if adding the node grew the node set
                                // past the item list. With 3 nodes and 3 items, a ChildCount of 4
                                // appends the item; a ChildCount still at 3 adds nothing. This
                                // keeps AllExpressions and AllExpressionItems index-aligned for
                                // ArrangeExecutors.
                                if (analRegion.AllExpressions.ChildCount > analRegion.AllExpressionItems.Count)
                                {
                                    analRegion.AllExpressionItems.Add(_caliberCondition.CurrentColEvalItem);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (_caliberCondition.CurrentRowEvalItem != null)
                        {
                            lisNode.StatItems[0].AppendCondition(_caliberCondition.CurrentRowEvalItem);
                            if (_caliberCondition.CurrentRowConditionIsFloat)
                            {
                                _regionPrecursors.Add(_caliberCondition.CurrentRowExecutor);
                            }
                            else
                            {
                                analRegion.AllExpressions.Add(_caliberCondition.CurrentRowEvalItem.EvalNode);
                                if (analRegion.AllExpressions.ChildCount > analRegion.AllExpressionItems.Count)
                                {
                                    analRegion.AllExpressionItems.Add(_caliberCondition.CurrentRowEvalItem);
                                }
                            }
                        }
                    }

                    if (fetchFormulaInfo.IfConditionEvalItem != null)
                    {
                        lisNode.StatItems[0].AppendCondition(fetchFormulaInfo.IfConditionEvalItem);
                        if (fetchFormulaInfo.IfConditionIsFloat)
                        {
                            _regionPrecursors.Add(fetchFormulaInfo.IfConditionExecutor);
                        }
                        else
                        {
                            analRegion.AllExpressions.Add(fetchFormulaInfo.IfConditionEvalItem.EvalNode);
                            if (analRegion.AllExpressions.ChildCount > analRegion.AllExpressionItems.Count)
                            {
                                analRegion.AllExpressionItems.Add(fetchFormulaInfo.IfConditionEvalItem);
                            }
                        }
                    }
                }
            }
        }

        //返回取数公式，内部指标的条件中，是否包含未映射的维度
        private bool AppendFetchFormulas(AnalExecRegion analRegion, List<FetchFormulaInfo> fetchFormulaInfos)
        {
            // Every fetch expression goes into the region's calc executor, and those without list
            // functions also go into FormInnerCalcExecutor. For each list function, its first
            // analysis source node becomes the first stat item's data source and is evaluated in
            // the base region.
            bool listSourceIsFloat = false;
            List<AnalFunctionNode> listNodes;
            Node sourceNode;
            QueryFields queryFields;
            EvalItem evalItem;
            foreach (FetchFormulaInfo fetchFormulaInfo in fetchFormulaInfos)
            {
                fetchFormulaInfo.FetchExpression.RetriveWriteUID();
                analRegion.CalcExecutor.add(fetchFormulaInfo.FetchExpression);

                listNodes = new List<AnalFunctionNode>(10);
                Util.FindListNode(fetchFormulaInfo.FetchExpression.MainNode, listNodes);
                if (listNodes.Count == 0)
                {
                    analRegion.FormInnerCalcExecutor.add(fetchFormulaInfo.FetchExpression);
                }
                foreach (AnalFunctionNode listNode in listNodes)
                {
                    sourceNode = listNode.GetAnalSourceNodes()[0];
                    sourceNode.AllocAllQueryFields(_cache.QueryAllocator);
                    queryFields = sourceNode.QueryFields;
                    // The result flag is set when the base master dimensions do not cover the
                    // source's data region dimensions. Example: a source over {D1, D4} with base
                    // dims {D1, D2} sets it.
                    if (!_baseTempDimValues.Dimensions.ContainsAll(queryFields.GetDataRegion().Dimensions))
                    {
                        listSourceIsFloat = true;
                    }

                    evalItem = new EvalItem(sourceNode);
                    analRegion.AllExpressions.Add(sourceNode);
                    // Same growth check as in SetFetchFormulas, keeping nodes and eval items
                    // aligned by index.
                    if (analRegion.AllExpressions.ChildCount > analRegion.AllExpressionItems.Count)
                    {
                        analRegion.AllExpressionItems.Add(evalItem);
                    }
                    listNode.StatItems[0].setDataSource(evalItem);
                }
            }

            return listSourceIsFloat;
        }

        private void CollectRegionExpressions(AnalExecRegion analRegion)
        {
            // Runs after positioning, so the caliber and float-region conditions contribute the
            // expressions for the current float number.
            _caliberCondition.CollectFloatExpressions(analRegion);
            _floatRegionConditions.CollectFloatExpressions(analRegion);
            _formGroupFliterCondition.CollectFloatExpressions(analRegion);
            _formFliterCondition.CollectFloatExpressions(analRegion);
        }

        private void CollectRegionExectuors(AnalExecRegion analRegion, bool listSourceIsFloat)
        {
            // Each condition adds its executors to the shared rollback and precursor lists,
            // choosing by listSourceIsFloat. The lists are created fresh per region just before.
            _formGroupFliterCondition.CollectFloatExecutor(analRegion, _fixRollbackRegions, _regionPrecursors, listSourceIsFloat);
            _formFliterCondition.CollectFloatExecutor(analRegion, _fixRollbackRegions, _regionPrecursors, listSourceIsFloat);
            _caliberCondition.CollectFloatExecutor(analRegion, _fixRollbackRegions, _regionPrecursors, listSourceIsFloat);
            _floatRegionConditions.CollectFloatExecutor(analRegion, _fixRollbackRegions, _regionPrecursors, listSourceIsFloat);
        }

        /// <summary>
        /// Sets up one base-network region over all collected expressions with the queued
        /// precursors, feeds it every eval item by index, and attaches an external executor calling
        /// AddRow. When the list source is float, the rollback regions are handled in one of two
        /// ways. Either all become precursors of this region, and the rollback conditions move into
        /// the do-list conditions. Or, when any cannot, they are all joined at one region that
        /// commits rows.
        /// </summary>
        private void ArrangeExecutors(ExprExecNetwork baseNetwork, AnalExecRegion analRegion, bool listSourceIsFloat)
        {
            //Arrange Instance
            baseNetwork.CreateStatItems(analRegion.AllExpressions, _regionPrecursors);
            RegionExecutor region = baseNetwork.SetupExepression(analRegion.AllExpressions, _regionPrecursors);
            int length = analRegion.AllExpressionItems.Count;
            for (int i = 0; i < length; i++)
            {
                region.EvalExecutor.add(analRegion.AllExpressionItems[i]);
            }

            ExternalExecutor exec0 = region.AddExternalExecutor(null, analRegion.AddRow);
            // The link is skipped when the two executors are already connected in either
            // direction.
            if (!HasLinked(region.EvalExecutor, exec0))
            {
                ExecutorBase.createLink(region.EvalExecutor, exec0);
            }

            //For List Rollback
            if (listSourceIsFloat)
            {
                // One rollback region that cannot become a precursor switches to the joining
                // strategy. An empty rollback list keeps the flag true.
                bool doListConditionIsInAllRegion = true;
                foreach (RegionExecutor regionExecutor in _fixRollbackRegions)
                {
                    if (!region.canAddPrecursor(regionExecutor))
                    {
                        doListConditionIsInAllRegion = false;
                        break;
                    }
                }

                if (doListConditionIsInAllRegion)
                {
                    analRegion.DoListConditions.AddRange(analRegion.RollBackConditions);
                    analRegion.RollBackConditions.Clear();
                    foreach (RegionExecutor regionExecutor in _fixRollbackRegions)
                    {
                        if (!HasLinked(regionExecutor, region))
                        {
                            ExecutorBase.createLink(regionExecutor, region);
                        }
                    }
                }
                else
                {//最小区域定界
                    // Picks the rollback region whose table alias set ranks highest under
                    // NameSet.CompareTo; a later set replaces the held one when the held one
                    // compares lower. With no rollback regions, a region for a void expression is
                    // created so rows still have a place to be committed.
                    RegionExecutor minRegion = null;
                    NameSet minRegionNameSet = null;
                    foreach (RegionExecutor regionExecutor in _fixRollbackRegions)
                    {
                        NameSet otherRegionNameSet = regionExecutor.QueryRegion.GetTableAliases();
                        if (minRegionNameSet == null || (minRegionNameSet.CompareTo(otherRegionNameSet) < 0))
                        {
                            minRegionNameSet = otherRegionNameSet;
                            minRegion = regionExecutor;
                        }
                    }
                    if (minRegion == null)
                    {
                        minRegion = baseNetwork.ArrangeEvalExpressionForRegion(Expression.VoidExpression);
                    }
                    // CommitRows runs from this region, which is then linked with every rollback
                    // region and with the base region.
                    minRegion.AddExternalExecutor(null, analRegion.CommitRows);

                    foreach (RegionExecutor regionExecutor in _fixRollbackRegions)
                    {
                        if (!HasLinked(regionExecutor, minRegion))
                        {
                            ExecutorBase.createLink(regionExecutor, minRegion);
                        }
                    }
                    if (!HasLinked(region, minRegion))
                    {
                        ExecutorBase.createLink(region, minRegion);
                    }
                }
            }
        }

        /// <summary>
        /// For each stat item index, the path depends on whether the value source is float. If it
        /// is, a lower stat item of the same kind and data type reads the eval item and receives
        /// the caliber, group-filter, form-filter and IF conditions, which report the region
        /// executors they need. If any were reported, the original item reads from the lower item;
        /// otherwise it reads the eval item with the row caliber. Non-float sources get all
        /// conditions appended straight onto the original item. Returns the lower items by index,
        /// null where none was kept.
        /// </summary>
        private StatItem[] SetStatItem(AnalFunctionNode analNode)
        {
            StatItem[] lowerStatItems = new StatItem[_analNodeStatItemCount];
            for (int i = 0; i < _analNodeStatItemCount; i++)
            {
                if (_valueExecutor.IsFloat[i])
                {
                    List<RegionExecutor> regionExecutors = new List<RegionExecutor>();
                    StatItem lowerStatItem = new StatItem(analNode.StatItems[i].StatKind, analNode.StatItems[i].DataType);
                    lowerStatItem.setDataSource(_valueExecutor.EvalItems[i], null);
                    _caliberCondition.AppandToStatItem(analNode, lowerStatItem, regionExecutors);
                    _formGroupFliterCondition.AppandToStatItem(analNode, lowerStatItem, regionExecutors);
                    _formFliterCondition.AppandToStatItem(analNode, lowerStatItem, regionExecutors);
                    _ifCondition.AppandToStatItem(analNode, lowerStatItem, regionExecutors);
                    _fixConditionRegions[i] = regionExecutors;
                    if (regionExecutors.Count > 0)
                    {
                        lowerStatItems[i] = lowerStatItem;
                        analNode.StatItems[i].setDataSource(lowerStatItem, null);
                    }
                    else
                    {
                        analNode.StatItems[i].setDataSource(_valueExecutor.EvalItems[i], _caliberCondition.CurrentRowEvalItem);
                    }
                }
                else
                {
                    analNode.StatItems[i].setDataSource(_valueExecutor.EvalItems[i], _caliberCondition.CurrentRowEvalItem);

                    analNode.StatItems[i].AppendCondition(_caliberCondition.CurrentColEvalItem);
                    for (int j = 0, count = _formGroupFliterCondition.Count; j < count; j++)
                    {
                        analNode.StatItems[i].AppendCondition(_formGroupFliterCondition.EvalItems[j]);
                    }
                    analNode.StatItems[i].AppendCondition(_formFliterCondition.EvalItem);
                    analNode.StatItems[i].AppendCondition(_ifCondition.CurrentEvalItem);
                }
            }

            return lowerStatItems;
        }

        /// <summary>
        /// Greedy pick: starting from the first value executor, a candidate replaces the current
        /// pick when its dimensions contain the pick's. Example: value executors {A} and {A,B}, row
        /// caliber {A,B,C}, IF {B}. The pick becomes {A,B}, then {A,B,C}, and the IF executor,
        /// which does not contain it, is passed over.
        /// </summary>
        private RegionExecutor FindMaxRegionExecutor()
        {
            RegionExecutor regionExecutor = _valueExecutor.RegionExecutors[0];
            for (int i = 1, len = _valueExecutor.Count; i < len; i++)
            {
                if (_valueExecutor.RegionExecutors[i] != null &&
                    _valueExecutor.RegionExecutors[i].RegionDimensions.ContainsAll(regionExecutor.RegionDimensions))
                {
                    regionExecutor = _valueExecutor.RegionExecutors[i];
                }
            }

            if (_caliberCondition.CurrentRowExecutor != null &&
                _caliberCondition.CurrentRowExecutor.RegionDimensions.ContainsAll(regionExecutor.RegionDimensions))
            {
                regionExecutor = _caliberCondition.CurrentRowExecutor;
            }
            if (_caliberCondition.CurrentColExecutor != null &&
                _caliberCondition.CurrentColExecutor.RegionDimensions.ContainsAll(regionExecutor.RegionDimensions))
            {
                regionExecutor = _caliberCondition.CurrentColExecutor;
            }
            for (int i = 0, len = _formGroupFliterCondition.Count; i < len; i++)
            {
                RegionExecutor executor = _formGroupFliterCondition.Executors[i];
                if (executor != null && executor.RegionDimensions.ContainsAll(regionExecutor.RegionDimensions))
                {
                    regionExecutor = executor;
                }
            }
            if (_formFliterCondition.Executor != null &&
                _formFliterCondition.Executor.RegionDimensions.ContainsAll(regionExecutor.RegionDimensions))
            {
                regionExecutor = _formFliterCondition.Executor;
            }
            if (_ifCondition.CurrentExecutor != null &&
                _ifCondition.CurrentExecutor.RegionDimensions.ContainsAll(regionExecutor.RegionDimensions))
            {
                regionExecutor = _ifCondition.CurrentExecutor;
            }

            return regionExecutor;
        }

        /// <summary>
        /// Returns false if any non-null executor has dimensions outside the pick. Because
        /// &amp;&amp; binds tighter than ||, each pair in the first test reads "exists and is not
        /// covered".
        /// </summary>
        private bool IsMaxRegionExecutor(RegionExecutor statRegionExecutor)
        {
            if (_caliberCondition.CurrentRowExecutor != null &&
               !statRegionExecutor.RegionDimensions.ContainsAll(_caliberCondition.CurrentRowExecutor.RegionDimensions) ||
               _caliberCondition.CurrentColExecutor != null &&
               !statRegionExecutor.RegionDimensions.ContainsAll(_caliberCondition.CurrentColExecutor.RegionDimensions) ||
               _formFliterCondition.Executor != null &&
               !statRegionExecutor.RegionDimensions.ContainsAll(_formFliterCondition.Executor.RegionDimensions) ||
               _ifCondition.CurrentExecutor != null &&
               !statRegionExecutor.RegionDimensions.ContainsAll(_ifCondition.CurrentExecutor.RegionDimensions))
            {
                return false;
            }

            for (int i = 0, len = _valueExecutor.Count; i < len; i++)
            {
                RegionExecutor regionExecutor = _valueExecutor.RegionExecutors[i];
                if (regionExecutor != null &&
                    !statRegionExecutor.RegionDimensions.ContainsAll(regionExecutor.RegionDimensions))
                {
                    return false;
                }
            }
            for (int i = 0, len = _formGroupFliterCondition.Count; i < len; i++)
            {
                RegionExecutor executor = _formGroupFliterCondition.Executors[i];
                if (executor != null && !statRegionExecutor.RegionDimensions.ContainsAll(executor.RegionDimensions))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Links every involved executor with the statistic region. HasLinked treats null and
        /// identical executors as linked, so absent conditions are skipped without separate checks.
        /// </summary>
        private void SortRegionExecutor(RegionExecutor statRegionExecutor)
        {
            for (int i = 0, len = _valueExecutor.Count; i < len; i++)
            {
                if (!HasLinked(_valueExecutor.RegionExecutors[i], statRegionExecutor))
                {
                    ExecutorBase.createLink(_valueExecutor.RegionExecutors[i], statRegionExecutor);
                }
            }
            if (!HasLinked(_caliberCondition.CurrentRowExecutor, statRegionExecutor))
            {
                ExecutorBase.createLink(_caliberCondition.CurrentRowExecutor, statRegionExecutor);
            }
            if (!HasLinked(_caliberCondition.CurrentColExecutor, statRegionExecutor))
            {
                ExecutorBase.createLink(_caliberCondition.CurrentColExecutor, statRegionExecutor);
            }
            for (int i = 0, len = _formGroupFliterCondition.Count; i < len; i++)
            {
                if (!HasLinked(_formGroupFliterCondition.Executors[i], statRegionExecutor))
                {
                    ExecutorBase.createLink(_formGroupFliterCondition.Executors[i], statRegionExecutor);
                }
            }
            if (!HasLinked(_formFliterCondition.Executor, statRegionExecutor))
            {
                ExecutorBase.createLink(_formFliterCondition.Executor, statRegionExecutor);
            }
            if (!HasLinked(_ifCondition.CurrentExecutor, statRegionExecutor))
            {
                ExecutorBase.createLink(_ifCondition.CurrentExecutor, statRegionExecutor);
            }
        }

        /// <summary>
        /// Items without a lower stat item go straight into the statistic region. When a lower item
        /// exists, it is counted in the statistic region, while the original item goes into the
        /// condition region whose table-alias set ranks highest. That region is then linked from
        /// the statistic region and from each condition region.
        /// </summary>
        private void AddStatItem(RegionExecutor statRegionExecutor, StatItem[] lowerStatItems, AnalFunctionNode analNode)
        {
            for (int i = 0; i < _analNodeStatItemCount; i++)
            {
                StatItem statItem = lowerStatItems[i];
                if (statItem != null)
                {
                    List<RegionExecutor> regionExecutors = _fixConditionRegions[i];
                    statRegionExecutor.StatExecutor.add(statItem);
                    if (regionExecutors == null || regionExecutors.Count == 0)
                    {
                        statRegionExecutor.StatExecutor.add(analNode.StatItems[i]);
                    }
                    else
                    {
                        NameSet minTableAliases = null;
                        RegionExecutor minRegionExecutor = null;
                        for (int j = 0, count = regionExecutors.Count; j < count; j++)
                        {
                            NameSet tableAliases = regionExecutors[j].QueryRegion.GetTableAliases();
                            if (minTableAliases == null || minTableAliases.CompareTo(tableAliases) < 0)
                            {
                                minTableAliases = tableAliases;
                                minRegionExecutor = regionExecutors[j];
                            }
                        }
                        minRegionExecutor.StatExecutor.add(analNode.StatItems[i]);
                        if (!HasLinked(statRegionExecutor, minRegionExecutor))
                        {
                            ExecutorBase.createLink(statRegionExecutor, minRegionExecutor);
                        }
                        // 再加上条件上一次处理的执行域
                        for (int j = 0, count = regionExecutors.Count; j < count; j++)
                        {
                            if (!HasLinked(regionExecutors[j], minRegionExecutor))
                            {
                                ExecutorBase.createLink(regionExecutors[j], minRegionExecutor);
                            }
                        }
                    }
                }
                else
                {
                    statRegionExecutor.StatExecutor.add(analNode.StatItems[i]);
                }
            }
        }

        /// <summary>
        /// Treats null, identical or already ordered executors, in either direction, as linked. A
        /// new link is therefore created only between two distinct executors with no existing
        /// successor relation.
        /// </summary>
        private bool HasLinked(ExecutorBase executorA, ExecutorBase executorB)
        {
            if (executorA == null || executorB == null || executorA == executorB)
            {
                return true;
            }
            if (executorA.isSuccessorOf(executorB) || executorB.isSuccessorOf(executorA))
            {
                return true;
            }

            return false;
        }

        //根据任务ID，查询主实体的行标识字段
        #region 代码不用改成封装的接口了。
        private readonly String _dwzdmFieldKey;

        //根据任务ID和是否期间实体，查找出实体的行标识字段
        private String GetEntityFieldKey(IContext context, int taskId, Boolean isPeriodEntity)
        {
            // Each master entity is checked, and a match overwrites the result. The last matching
            // entity wins, and an empty string comes back when none match. Example: entities E1
            // (non-period) and E2 (period) give E1's dimension name when isPeriodEntity is false,
            // and E2's when it is true.
            String dwzdmFieldKey = "";

            IRunTimeViewController runTime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            CaltaFen.ROL.DataAccess.ISimpleAccess simpleAccess = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewSimpleAccess(context);

            TaskDefine taskDefine = runTime.QueryTaskDefine(taskId);
            int len = taskDefine.MasterEntitiesID.Length;
            for (int i = 0; i < len; i++)
            {
                EntityViewDefine entityViewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().
                    QueryEntityView(taskDefine.MasterEntitiesID[i]);
                //DATA-2079分析表平时和期初取数不一致，因为平时返回的是主维度单位为草稿单位所以需要同时判断是否期间实体。
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID) && !isPeriodEntity)
                {
                    dwzdmFieldKey = simpleAccess.GetMasterDimensionName(taskDefine.MasterEntitiesID[i]);
                }
                //DATA-2079分析表平时和期初取数不一致，因为平时返回的是主维度单位为草稿单位所以需要同时判断是否期间实体。
                if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    if (isPeriodEntity)
                    {
                        dwzdmFieldKey = simpleAccess.GetMasterDimensionName(taskDefine.MasterEntitiesID[i]);
                    }
                }
            }
            return dwzdmFieldKey;
        }

        //根据任务ID和是否期间实体，查找出实体的IDimTable视图
        private EntityViewDefine GetEntityView(IContext context, int taskId, Boolean isPeriodEntity)
        {

            // Unlike GetEntityFieldKey, returns the first matching entity view, or null when none
            // matches.
            IRunTimeViewController runTime = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            CaltaFen.ROL.DataAccess.ISimpleAccess simpleAccess = CaltaFen.ROL.DataAccess.DefaultDataAccessProvider.NewSimpleAccess(context);
            TaskDefine taskDefine = runTime.QueryTaskDefine(taskId);
            int len = taskDefine.MasterEntitiesID.Length;
            for (int i = 0; i < len; i++)
            {
                EntityViewDefine entityViewDefine = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController()
                    .QueryEntityView(taskDefine.MasterEntitiesID[i]);
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID) && !isPeriodEntity)
                {
                    return entityViewDefine;
                }
                if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    if (isPeriodEntity)
                    {
                        return entityViewDefine;
                    }
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Builds the shared entity group query once. It takes the data area, period, base task and
        /// context, turns on both caches, and uses the base task's non-period master entity view.
        /// </summary>
        private void InitEntityGroupQuery()
        {
            if (_entityGroupQuery == null)
            {
                _entityGroupQuery = _entityGroupQuery = EntityGroupFactory.GetEntityGroupQueryInstance();
                _entityGroupQuery.DataArea = BaseDataAreaCode;
                _entityGroupQuery.PeriodData = Period;
                _entityGroupQuery.DefaultTaskId = _baseTaskId;
                _entityGroupQuery.Context = _context;
                _entityGroupQuery.IsUseNormalCache = true;
                _entityGroupQuery.IsUseFilterCache = true;
                //查找出主实体
                _entityGroupQuery.EntityView = GetEntityView(_context, _baseTaskId, false);
            }
        }

        private void HandleError(String formulaExpreesion, String errorMsg)
        {
            // Passes the current ParserErrorHandler with the formula text, so reported errors name
            // the formula being parsed.
            Util.HandleError(formulaExpreesion, errorMsg, ParserErrorHandler);
        }
    }
}
