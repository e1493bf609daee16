/*
 * Builds a query over a result table and prepares the expression network that runs it.
 * BuildFieldsRelation sets read and write access for each queried field through CheckFieldsAccess.
 * It then collects the calculation and verification expressions that fit the queried dimensions.
 * SetupRunner turns the query nodes into order-by items, row filters and column filters on the SQL
 * builder. It maps each select position to a result column or an evaluated node, and hands the
 * expressions and indexes to the table wrapper. `_table`, `_queryNodes`, `_calcExprs`,
 * `_verifyExprs` and `_colValueFilters` are shared across these steps, so BuildFieldsRelation is
 * expected to run before QueryFields is first read and before SetupRunner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using com.miletra.expression.impl;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Formula;
using CaltaFen.ROL.DataAccess.Impl.Functions;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// The children are `_queryNodes`, laid out as select nodes first, then the row filter node
    /// (when present) just before `_orderByIndex`, then order-by nodes from `_orderByIndex` to the
    /// end; the first `_table._fieldsInfo.FieldCount` nodes line up with the table's field slots.
    /// </summary>
    public class QueryBuilderBase : NodeContainer
    {
        /// <summary>
        /// Source of field definitions, calculations, verifications, change calculations and the
        /// query allocator used throughout.
        /// </summary>
        public readonly DefinitionsCache Cache;
        public QueryBuilderBase(DefinitionsCache cache)
        {
            this.Cache = cache;
            _calcExprs = new List<Expression>();
            _verifyExprs = new List<Expression>();
        }

        public string DataAreaCode { get; set; }

        public bool DesignTimeData { get; set; }

        /// <summary>
        /// When true and DataAreaCode is non-empty, CheckFieldsAccess throws without read
        /// permission on the data area and takes data-area write permission from authority;
        /// otherwise data-area writing is treated as allowed.
        /// </summary>
        public bool FilterRowByAuthority = false;

        /// <summary>
        /// Passed as the last argument of every IsFieldWritable call in CheckFieldsAccess.
        /// </summary>
        public bool WriteDictionary { get; set; }
        public VersionCollection Versions { get; set; }
        public string CurrentWorkPeriod { get; set; }
        /// <summary>
        /// Result table whose field access flags, value indexes and wrapper are filled in by the
        /// methods below; it must be set before they run.
        /// </summary>
        protected ReadonlyTableImpl _table;

        protected readonly List<Node> _queryNodes = new List<Node>();


        /// <summary>
        /// SetupRunner first offers this node to the SQL builder; only if the builder rejects it is
        /// it handed to the table wrapper to filter rows after the query.
        /// </summary>
        protected Node _rowFilterNode;

        /// <summary>
        /// 索引的数据从OrderByIndex开始
        /// </summary>
        protected int _orderByIndex = -1;

        /// <summary>
        /// OrderByIndex-1
        /// </summary>
        protected int _singleOrderByFieldIndex = -1;
        /// <summary>
        /// Indexed by position after `_orderByIndex`; positions beyond the list's length sort
        /// ascending.
        /// </summary>
        protected List<bool> _orderByIsDescending;

        /// <summary>
        /// 0:对结果集可写状态进行判断, 对ROW过滤条件进行个性编译;
        /// 1:不读取结果集可写状态的数据, 对ROW过滤条件进行个性编译;
        /// 2:不读取结果集可写状态的数据, 不进行个性编译;
        /// </summary>
        internal QueryOpenMode _queryOpenMode;

        /// <summary>
        /// Forwarded unchanged to the wrapper's SetPageingInfo.
        /// </summary>
        internal int _ignoreFirstCubeRow;

        /// <summary>
        /// RowKeyDataList is filled by ConvertCheckErrorFilterList and the whole object goes to the
        /// SQL builder; EvalColFilterValues is also copied to the wrapper when non-empty.
        /// </summary>
        protected QueryFilterValueClassify _colValueFilters = new QueryFilterValueClassify();

        public override int ChildCount
        {
            get
            {
                return _queryNodes.Count;
            }
        }

        public override Node GetChild(int index)
        {
            return _queryNodes[index];
        }

        private QueryFields _queryFields;
        /// <summary>
        /// Computed once and cached, so fields read by calculation or verification expressions
        /// appear only if BuildFieldsRelation has filled those lists before the first read.
        /// </summary>
        public override QueryFields QueryFields
        {
            get
            {
                if (_queryFields == null)
                {
                    QueryAllocator allocator = Cache.QueryAllocator;
                    _queryFields = base.QueryFields;

                    // The table set is taken from the base fields only, so an expression field
                    // from a table not already queried is skipped rather than pulling a new table
                    // into the query.
                    HashSet<QueryTable> queryTables = new HashSet<QueryTable>();
                    foreach (QueryField @field in _queryFields)
                    {
                        queryTables.Add(@field.Table);
                    }

                    QueryFields us;
                    QueryField lik;
                    foreach (Expression calcExpr in _calcExprs)
                    {
                        us = calcExpr.QueryFields;
                        foreach (QueryField @field in us)
                        {
                            if (queryTables.Contains(@field.Table))
                            {
                                _queryFields.Add(@field);
                            }
                        }
                        // Also adds the traced field the calculation writes to, under the same
                        // table rule.
                        lik = allocator.GetTracedQueryField(calcExpr.WriteFieldUID);
                        if (lik != null && queryTables.Contains(lik.Table))
                        {
                            _queryFields.Add(lik);
                        }
                    }

                    foreach (Expression verifyExpr in _verifyExprs)
                    {
                        us = verifyExpr.QueryFields;
                        foreach (QueryField @field in us)
                        {
                            if (queryTables.Contains(@field.Table))
                            {
                                _queryFields.Add(@field);
                            }
                        }
                    }
                }
                return _queryFields;
            }
        }

        // 检查有权限读取的字段
        // 建立字段与计算公式之间的依赖关系
        protected void BuildFieldsRelation(IContext context, bool ignoreExprs)
        {
            // Row dimensions come from the execution region of the plain query fields; access is
            // checked before the early return, so read-only tables and ignoreExprs still get their
            // access flags.
            QueryFields fds = base.QueryFields;
            DimensionSet queryDs = fds.GetExecRegion(_table.MasterDimensions).Dimensions;
            CheckFieldsAccess(context, queryDs);
            if (_table.IsReadOnly || ignoreExprs)
            {
                return;
            }

            // An expression is kept only if every dimension of its data region lies in the query
            // dimensions plus master dimensions; e.g. with query {A} and master {B}, an expression
            // over {A,B} is kept and one over {A,C} is dropped.
            DimensionSet dimensions = queryDs.Combine(_table.MasterDimensions);
            FieldDefine fd;
            Node qn;
            Expression calcExpr;
            Expression verifyExpr;
            QueryField qf;
            for (int i = 0, l = _table._fieldsInfo.FieldCount; i < l; i++)
            {
                // Reads the write flag CheckFieldsAccess just stored; verifications are collected
                // only for writable fields.
                bool canWrite = _table._fieldsInfo.GetCanWrite(i, true);
                qn = _queryNodes[i];
                fd = Cache.ExtractFieldDefine(qn);
                if (fd != null)
                {
                    if (canWrite)
                    {
                        verifyExpr = Cache.GetFieldVerification(fd.ID);
                        if (verifyExpr != null && dimensions.ContainsAll(verifyExpr.QueryFields.GetDataRegion().Dimensions))
                        {
                            _verifyExprs.Add(verifyExpr);
                        }
                    }
                    // A field's own calculation is added at most once; if the field is a dimension
                    // column of its table, `_hasKeyCalc` marks that a key can be calculated.
                    qf = DefinitionsCache.ExtractQueryField(qn, false);
                    if (qf != null)
                    {
                        calcExpr = Cache.GetFieldCalculation(fd.ID);
                        if (calcExpr != null && dimensions.ContainsAll(calcExpr.QueryFields.GetDataRegion().Dimensions))
                        {
                            if (_calcExprs.IndexOf(calcExpr) < 0)
                            {
                                _calcExprs.Add(calcExpr);
                            }
                            if (Cache.DataDefinitions.GetTableInfo(fd.TableName).GetDimensionName(fd.FieldName) != null)
                            {
                                _hasKeyCalc = true;
                            }
                        }

                        // Change calculations triggered by this field are collected only when the
                        // field can be written, since only then can its value change.
                        if (canWrite)
                        {
                            IEnumerable<Expression> changeCalcExprs = Cache.GetFieldChangeCalculations(qf.UID);
                            if (changeCalcExprs != null)
                            {
                                foreach (Expression changeCalcExpr in changeCalcExprs)
                                {
                                    if (dimensions.ContainsAll(changeCalcExpr.QueryFields.GetDataRegion().Dimensions) && _calcExprs.IndexOf(changeCalcExpr) < 0)
                                    {
                                        _calcExprs.Add(changeCalcExpr);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Pulls in change calculations triggered by calculated fields, then orders the full
            // list with Expression.SortExpressions.
            RecursiveAddCalcNode(dimensions);
            Expression.SortExpressions(null, _calcExprs);
        }

        private void RecursiveAddCalcNode(DimensionSet fullDimensions)
        {
            // Worklist: each pass scans only expressions added by the previous pass (from s to l).
            // With 2 seeds, pass one scans 0..1 and adds one, pass two scans index 2 and adds
            // none, and pass three scans nothing so s equals l and the loop ends; the IndexOf
            // check keeps the list finite.
            int s = 0;
            while (true)
            {
                int l = _calcExprs.Count;
                Expression calcExpr;
                for (int i = s; i < l; i++)
                {
                    calcExpr = _calcExprs[i];
                    IEnumerable<Expression> changeCalcExprs = Cache.GetFieldChangeCalculations(calcExpr.WriteFieldUID);
                    if (changeCalcExprs != null)
                    {
                        foreach (Expression changeCalcExpr in changeCalcExprs)
                        {
                            if (fullDimensions.ContainsAll(changeCalcExpr.QueryFields.GetDataRegion().Dimensions) && _calcExprs.IndexOf(changeCalcExpr) < 0)
                            {
                                _calcExprs.Add(changeCalcExpr);
                            }
                        }
                    }
                }
                if (s == l)
                {
                    break;
                }
                s = l;
            }
        }

        /// <summary>
        /// 把错误链接点过滤基准ID转换成对应的行主键
        /// </summary>
        /// <param name="formulaIds"></param>
        /// <param name="rowKeyDataList"></param>
        protected void ConvertCheckErrorFilterList(IContext context, List<int> formulaIds, List<string> rowKeyDataList)
        {
            // With either list null, the row keys are stored as given (possibly null) and no
            // formula matching is done.
            if (formulaIds == null || rowKeyDataList == null)
            {
                _colValueFilters.RowKeyDataList = rowKeyDataList;
                return;
            }
            FormulaCacheManager fcm = (FormulaCacheManager)Nep.Context.GetRolContext(context).Instance.FormulaCache;
            IFormulaDefinitionsController fdc = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            HashSet<int> queryFieldUIDs = new HashSet<int>();
            foreach (QueryField queryField in this.QueryFields)
            {
                queryFieldUIDs.Add(queryField.UID);
            }
            _colValueFilters.RowKeyDataList = new List<string>();
            // Pairs the lists by index up to the shorter length; a non-positive formula id keeps
            // its row key unconditionally, an unknown formula or one without expressions drops it,
            // and otherwise the key is kept only if some expression reads a field of this query.
            for (int index = Math.Min(formulaIds.Count, rowKeyDataList.Count), i = 0; i < index; i++)
            {
                int formulaId = formulaIds[i];
                if (formulaId <= 0)
                {
                    _colValueFilters.RowKeyDataList.Add(rowKeyDataList[i]);
                    continue;
                }
                FormulaDefine fd = fdc.QueryFormulaDefine(formulaId);
                if (fd == null)
                {
                    continue;
                }
                List<Expression> exprs = fcm.GetFormulaExpressions(context, this._table.DefaultTaskId, fd.SchemeID, fd.FormID, formulaId, false);
                if (exprs == null || exprs.Count == 0)
                {
                    continue;
                }
                for (int j = 0, l = exprs.Count; j < l; j++)
                {
                    if (queryFieldUIDs.Overlaps(exprs[j].ReadFieldUIDs))
                    {
                        _colValueFilters.RowKeyDataList.Add(rowKeyDataList[i]);
                        break;
                    }
                }
            }
            // An empty result is stored as null rather than an empty list.
            if (_colValueFilters.RowKeyDataList.Count == 0)
            {
                _colValueFilters.RowKeyDataList = null;
            }
        }

        private void CheckFieldsAccess(IContext context, DimensionSet rowDimensions)
        {
            // Per field: defined fields take read rights from authority; writing needs data-area
            // write, a writable table and definition, a query field from a table without sum merge
            // that is fully joined to the row dimensions, and field write permission. Nodes
            // without a field definition are judged by the cache for reading and are never
            // writable.
            bool canWriteDa = true;
            if (!string.IsNullOrEmpty(DataAreaCode) && FilterRowByAuthority)
            {
                if (!DataAuthority.CanReadDataArea(context, DataAreaCode))
                {
                    throw new ROLDataException("没有权限读取数据分区" + DataAreaCode);
                }
                canWriteDa = DataAuthority.CanWriteDataArea(context, DataAreaCode);
            }
            DimensionSet masterDimensions = _table._masterKeys.Dimensions;

            for (int i = 0, l = _table._fieldsInfo.FieldCount; i < l; i++)
            {
                bool canRead = true, canWrite = false, constrainWrite = false;
                Node qn = _queryNodes[i];
                FieldDefine fd = Cache.ExtractFieldDefine(qn);
                if (fd != null)
                {
                    canRead = DataAuthority.CanReadField(context, fd);
                    if (canWriteDa && !_table.IsReadOnly && Cache.DataDefinitions.IsFieldWritable(fd, true, true, WriteDictionary))
                    {
                        QueryField qf = DefinitionsCache.ExtractQueryField(qn, false);
                        if (qf != null && !qf.Table.HasSumMerge() && QuerySqlBuilder.IsFullJoinTable(qf.Table, masterDimensions, rowDimensions))
                        {
                            if (DataAuthority.CanWriteField(context, fd))
                            {
                                canWrite = true;
                                // constrainWrite repeats the writability test with the second
                                // argument false and the third depending on whether the open mode
                                // is other than NormalOpen.
                                constrainWrite = Cache.DataDefinitions.IsFieldWritable(fd, false, _queryOpenMode != QueryOpenMode.NormalOpen, WriteDictionary);
                            }
                        }
                    }
                }
                else
                {
                    canRead = Cache.JudgeCanRead(context, qn);
                }
                _table._fieldsInfo.SetAccess(i, canRead, canWrite, constrainWrite);
            }
        }

        /// <summary>
        /// Override point for supplying a different region executor for this container.
        /// </summary>
        protected virtual FormulaExecRegion CreateQueryRegionExecutor(ExprExecNetwork network)
        {
            return (FormulaExecRegion)network.CreateExecutorFor(this);
        }

        /// <summary>
        /// Applies the row filter (through SQL or the wrapper).
        /// </summary>
        public ExprExecNetwork SetupRunner(IContext context, int rowsPerPage, int pageIndex)
        {
            return SetupRunner(context, rowsPerPage, pageIndex, false);
        }

        public ExprExecNetwork SetupRunner(IContext context, int rowsPerPage, int pageIndex, bool ignoreRowFilter)
        {
            ROLExecContext runCtx = new ROLExecContext(context);
            runCtx.TaskId = _table.DefaultTaskId;
            runCtx.Versions = _table.Versions;
            runCtx.SetMasterKeys(_table.MasterKeys);
            runCtx.DataAreaCode = DataAreaCode;
            runCtx.DesignTimeData = DesignTimeData;
            // Rows start at rowsPerPage × pageIndex, e.g. 50 rows on page 2 start at row 100.
            runCtx.QueryRowStart = rowsPerPage * pageIndex;
            FunctionNode.InitNodeContext(this, this, runCtx);
            ExprExecNetwork network = new ExprExecNetwork(runCtx, _table.MasterDimensions, Cache.CreateRegionExecutor);
            network.CurrentWorkPeriod = CurrentWorkPeriod;
            network.QueryAllocator = ((DefinitionsCache)Nep.Context.GetRolContext(context).Instance.CompiledCache).QueryAllocator;
            FormulaExecRegion region = this.CreateQueryRegionExecutor(network);

            // Number of select nodes: the slot before `_orderByIndex` holds the row filter when
            // one exists, e.g. `_orderByIndex` 6 with a filter gives 5 select nodes.
            int orderByCount = _orderByIndex - (_rowFilterNode == null ? 0 : 1);
            Dictionary<int, Node> innerExprIndex = new Dictionary<int, Node>();
            Dictionary<int, QueryField> ljFieldIndex = new Dictionary<int, QueryField>();
            Node qn;
            int fieldUID;
            QueryField qf;
            // Plain value fields map position to field UID (replaced by a column index later); LJ
            // fields are also evaluated as nodes and remembered for linking; nodes without a value
            // UID are evaluated as expressions.
            for (int i = 0; i < orderByCount; i++)
            {
                qn = _queryNodes[i];
                fieldUID = DefinitionsCache.ExtractValueUID(qn);
                if (fieldUID > 0)
                {
                    qf = DefinitionsCache.ExtractQueryField(qn, true);
                    if (qf.IsLj)
                    {
                        ljFieldIndex.Add(i, qf);
                        innerExprIndex.Add(i, qn);
                    }
                    else
                    {
                        _table._fieldsValueIndex.Add(i, fieldUID);
                    }
                }
                else
                {
                    innerExprIndex.Add(i, qn);
                }
            }

            QuerySqlBuilder sqlBuilder = region._sqlBuilder;
            // Order-by nodes that are not fields become SQL text when the node can be converted
            // for the current database type, otherwise they sort by their lookup UID.
            for (int i = _orderByIndex, l = _queryNodes.Count; i < l; i++)
            {
                qf = DefinitionsCache.ExtractQueryField( _queryNodes[i], false);
                int fi = i - _orderByIndex;
                bool des = fi < _orderByIsDescending.Count ? _orderByIsDescending[fi] : false;
                var obii = new OrderByItem
                {
                    Descending = des,
                    Field = qf,
                };
                if (qf == null)
                {
                    int dbType = QuerySqlBuilder.ToJavaDatabaseType(context.Dao.DatabaseType);
                    if (!_queryNodes[i].canConvertToSQL(dbType))
                    {
                        obii.LookupUID = DefinitionsCache.ExtractValueUID(_queryNodes[i]);
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder();
                        _queryNodes[i].generateSQLExpression(dbType, sb, false, false);
                        obii.SqlExpr = sb.ToString();
                    }
                }
                sqlBuilder.OrderByItems.Add(obii);
            }
            // The builder's default ordering is used only when there are no order-by nodes.
            sqlBuilder.UseDefaultOrderBy = sqlBuilder.OrderByItems.Count == 0;
            sqlBuilder.ForUpdateOnly = _queryOpenMode == QueryOpenMode.OpenUpdateOnly;
            sqlBuilder.QueryVersionDate = this._table.QueryVersionDate;
            sqlBuilder.QueryVersionStartDate = this._table.QueryVersionStartDate;
            sqlBuilder.ColValueFilters = _colValueFilters;

            // Starts true so that with ignoreRowFilter neither the SQL nor the wrapper applies the
            // row filter.
            bool rowFilterOnQuery = true;
            if (!ignoreRowFilter)
            {
                rowFilterOnQuery = sqlBuilder.TrySetRowFilterNode(_rowFilterNode);
            }

            // Writable tables are marked on the region before the network is initialized.
            this.SetQueryTableWritable(region.QueryRegion);

            // 增加一个输出目标，输出合并后查询到的值
            region.AddExternalExecutor(null, SaveResultTableRecord);
            region._forbidRegionDivide = true;

            // Initialization must come before reading the region's dimensions and LocalContext,
            // which the following lines cast to the table wrapper.
            network.initialize(null);

            _table.RowDimensions = region.QueryRegion.Dimensions;
            _table.TableWrapper = (DataTableWrapper)region.ExecContext.LocalContext;
            _table.TableWrapper._singleOrderByFieldIndex = _singleOrderByFieldIndex;
            _table.TableWrapper._keepTableAsQueryResult = true;
            if (region.QueryRegion.LookupItems.Count > 0)
            {
                _table.TableWrapper._lookupItems = region.QueryRegion.LookupItems;
            }
            _table.TableWrapper._hasKeyCalc = _hasKeyCalc;
            _table.TableWrapper._calcExprs = _calcExprs;
            _table.TableWrapper._verifyExprs = _verifyExprs;
            if (!rowFilterOnQuery)
            {
                _table.TableWrapper._rowFilterNode = _rowFilterNode;
            }
            _table.TableWrapper.SetPageingInfo(rowsPerPage, pageIndex, _ignoreFirstCubeRow);

            // 如果列值过滤字段变量没有计算将不返回符合条件的行数据
            if (_colValueFilters.EvalColFilterValues.Count > 0)
            {
                _table.TableWrapper._evalColFilterValues = _colValueFilters.EvalColFilterValues;
            }

            // 考虑到顺序的影响, 需后处理
            Dictionary<int, int> _fieldsValueIndex2 = new Dictionary<int, int>(_table._fieldsValueIndex.Count);
            foreach (KeyValuePair<int, int> p in _table._fieldsValueIndex)
            {
                _fieldsValueIndex2.Add(p.Key, _table.TableWrapper._fieldColumnIndex[p.Value]);
            }
            foreach (KeyValuePair<int, int> p in _fieldsValueIndex2)
            {
                _table._fieldsValueIndex[p.Key] = p.Value;
            }
            // LJ字段特征处理
            FieldDefine fd;
            List<QueryField> subFields;
            List<int> queryFieldIndexes;
            foreach (KeyValuePair<int, QueryField> ljField in ljFieldIndex)
            {
                // Each LJ field is expanded into sub-fields for the current work period, and their
                // result column indexes are stored under the node's select position.
                fd = Cache.DataDefinitions.GetFieldByColumnName(ljField.Value.TableName, ljField.Value.FieldName);
                subFields = network.QueryAllocator.ExpandLjQueryField(ljField.Value, this.CurrentWorkPeriod, fd.ValueType == FieldValueType.String);
                queryFieldIndexes = new List<int>(subFields.Count);
                foreach (QueryField subField in subFields)
                {
                    queryFieldIndexes.Add(_table.TableWrapper._fieldColumnIndex[subField.UID]);
                }
                _table.TableWrapper._ljFieldValueLinks.Add(ljField.Key, queryFieldIndexes);
            }
            // 非字段查询项修改字段索引信息
            Dictionary<int, int> groupByIndexes = _table.TableWrapper._groupByNodeIndex2SelectColumnIndex;
            // Group-by nodes get their select column index directly and are dropped from the nodes
            // evaluated per row.
            if (groupByIndexes != null)
            {
                foreach (KeyValuePair<int, int> p in groupByIndexes)
                {
                    int key = p.Key;
                    _table._fieldsValueIndex[key] = p.Value;
                    innerExprIndex.Remove(key);
                }
            }
            // 非字段查询项在ResultTable中插入结果集列
            List<Node> innerExprs = new List<Node>(innerExprIndex.Count);
            // Remaining nodes get negative indexes: the first is -1, the second -2, so -k points
            // to `innerExprs[k-1]`; the last node holding a row-number call sets
            // `_rowNumEvalIndex`.
            foreach (KeyValuePair<int, Node> p in innerExprIndex)
            {
                innerExprs.Add(p.Value);
                _table._fieldsValueIndex.Add(p.Key, -innerExprs.Count);
                if (p.Value.FindNode(typeof(GetRowNumNode)) != null)
                {
                    _table.TableWrapper._rowNumEvalIndex = innerExprs.Count - 1;
                }
            }
            _table.TableWrapper._evalNodes = innerExprs;
            return network;
        }

        /// <summary>
        /// Marks the table of each writable field as writable; this relies on CheckFieldsAccess
        /// granting write only when the node has a query field.
        /// </summary>
        private void SetQueryTableWritable(QueryRegion queryRegion)
        {
            for (int i = 0, l = this._table._fieldsInfo.FieldCount; i < l; i++)
            {
                if (this._table._fieldsInfo.GetCanWrite(i, true))
                {
                    Node qn = this._queryNodes[i];
                    QueryField qf = DefinitionsCache.ExtractQueryField(qn, false);
                    queryRegion.SetTableWritable(qf.Table.Alias);
                }
            }
        }

        /// <summary>
        /// Each output record arrives as taskInfo and is cast to INameValueProvider before being
        /// stored as a table row.
        /// </summary>
        public void SaveResultTableRecord(ExecutorContext context, object taskInfo)
        {
            this._table.SaveTableRow((INameValueProvider)taskInfo);
        }

        public ReadonlyTableImpl ResultTable
        {
            get
            {
                return this._table;
            }
        }

        /// <summary>
        /// Filled by BuildFieldsRelation and passed to the table wrapper as the same list in
        /// SetupRunner.
        /// </summary>
        internal List<Expression> _calcExprs;
        internal List<Expression> _verifyExprs;
        /// <summary>
        /// True when any collected calculation writes a dimension column.
        /// </summary>
        internal bool _hasKeyCalc;
    }
}
