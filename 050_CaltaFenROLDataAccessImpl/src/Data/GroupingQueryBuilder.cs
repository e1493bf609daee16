/*
 * Builds grouped queries. BuildGroupingQuery creates the result table and parses the query, then
 * CheckFieldsGatherType checks every column, settles how it is aggregated and stores the grouping
 * settings in the builder's fields. CreateQueryRegionExecutor later copies those fields into a
 * GroupingQuerySqlBuilder, which replaces the region's default SQL builder. It therefore relies on
 * BuildGroupingQuery having run first; before that the copied fields are still false or null.
 * Group-by columns are keyed by their index in the query column list, and the columns that take
 * part in the grouping id get bit masks, with the first such column on the highest bit.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Authority;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using com.miletra.expression;
using com.miletra.expression.executors;
using com.miletra.expression.data;
using com.miletra.expression.compute;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// 分组统计查询构建
    /// </summary>
    public class GroupingQueryBuilder : DataQueryBuilder
    {
        /// <summary>
        /// 是否查询出明细
        /// </summary>
        private bool _wantDetail;

        /// <summary>
        /// 分组数据和明细数据是否需要在同一级别进行排序（否则默认在分组数据上一级别排序）
        /// </summary>
        private bool _sortGroupingAndDetailRows;

        /// <summary>
        /// 每个字段所采用的结果类型转换方式（固定类型IntegerType、NumberType、CurrencyType）。
        /// </summary>
        private Dictionary<int, FieldGatherType> _uidGatherTypes;
        /// <summary>
        /// 分组列定义（包括哪些列参与分组，是否作为组Id等）
        /// </summary>
        private GrpByColumnsDef _grpByColumns;

        /// <summary>
        /// 参与分组的列在查询列中的序号和节点的映射
        /// </summary>
        private SortedList<int, com.miletra.expression.nodes.Node> _grpByColIndex2Node;

        /// <summary>
        /// 参与组Id计算的分组列序号
        /// </summary>
        private IList<int> _grpByColIndexEffectiveInGroupingId;

        /// <summary>
        /// 逻辑映射对象构造方法
        /// </summary>
        /// <param name="cache">数据对象的缓存信息</param>
        public GroupingQueryBuilder(DefinitionsCache cache)
            : base(cache)
        {
        }

        /// <summary>
        /// 获取一个公式执行区域，可有继承类按需改写
        /// </summary>
        protected override FormulaExecRegion CreateQueryRegionExecutor(com.miletra.expression.executors.ExprExecNetwork network)
        {
            // The network builds the default region first, and only its SQL builder's
            // MasterDimensions is carried over before that builder is replaced below.
            var region = (FormulaExecRegion)network.CreateExecutorFor(this);
            // The context is cast to ROLExecContext to reach the DAO, so a network whose Context
            // has another type makes this cast throw InvalidCastException.
            var sqlBuilder = new GroupingQuerySqlBuilder(this.Cache.DataDefinitions, ((ROLExecContext)network.Context).Context.Dao);

            sqlBuilder.MasterDimensions = region._sqlBuilder.MasterDimensions;
            // These values are set by CheckFieldsGatherType, and the dictionary and lists are
            // handed over by reference, not copied.
            sqlBuilder._wantDetail = this._wantDetail;
            sqlBuilder._sortGroupingAndDetailRows = this._sortGroupingAndDetailRows;
            sqlBuilder.GrpByColumns = this._grpByColumns;
            sqlBuilder.GrpByColIndex2Node = this._grpByColIndex2Node;
            sqlBuilder.GrpByColsEffectiveInGroupingId = _grpByColIndexEffectiveInGroupingId;
            sqlBuilder._uidGatherTypes = this._uidGatherTypes;
            region._sqlBuilder = sqlBuilder;
            return region;
        }

        public void BuildGroupingQuery(IContext context, GroupingQueryImpl queryInfo)
        {
            // This overload always produces a read-only table, and unlike the three-argument
            // overload it does not copy Versions onto it.
            this._table = new ReadonlyTableImpl(context, queryInfo.MasterKeys, queryInfo._columnObjects.Count);
            // CheckFieldsGatherType reads _queryNodes and _table._fieldsInfo, so it comes after
            // the table is created and after ParseQuery, and row authority is applied last.
            ParseQuery(context, queryInfo);
            CheckFieldsGatherType(queryInfo);
            this.QueryFields.CheckConsistency(this._table.MasterDimensions);
            ConvertCheckErrorFilterList(context, queryInfo._checkErrorFilterFormulas, queryInfo._checkErrorFilterRowKeys);
            releaseParsingInfo();
            ApplyRowAuthority(context, queryInfo.QueryVersionDate, queryInfo.QueryVersionStartDate);
        }

        public void BuildGroupingQuery(IContext context, GroupingQueryImpl queryInfo, bool resultReadOnly)
        {
            // resultReadOnly picks ReadonlyTableImpl; otherwise a DataTableImpl is built with the
            // same master keys and column count.
            if (resultReadOnly)
            {
                this._table = new ReadonlyTableImpl(context, queryInfo.MasterKeys, queryInfo._columnObjects.Count);
            }
            else
            {
                this._table = new DataTableImpl(context, queryInfo.MasterKeys, queryInfo._columnObjects.Count);
            }
            // Versions is copied only in this overload, and the remaining steps match the
            // two-argument overload in the same order.
            this._table.Versions = this.Versions;

            ParseQuery(context, queryInfo);
            CheckFieldsGatherType(queryInfo);
            this.QueryFields.CheckConsistency(this._table.MasterDimensions);
            ConvertCheckErrorFilterList(context, queryInfo._checkErrorFilterFormulas, queryInfo._checkErrorFilterRowKeys);
            releaseParsingInfo();
            ApplyRowAuthority(context, queryInfo.QueryVersionDate, queryInfo.QueryVersionStartDate);
        }

        /// <summary>
        /// Walks every result column once, with index i addressing _queryNodes, _columnObjects and
        /// _gatherTypes alike, and rewrites queryInfo._gatherTypes in place. Group-by columns are
        /// type-checked and forced to EACH_ROW, while other columns get an aggregation chosen from
        /// their field definition and result type.
        /// </summary>
        private void CheckFieldsGatherType(GroupingQueryImpl queryInfo)
        {
            this._wantDetail = queryInfo.WantDetail;
            this._sortGroupingAndDetailRows = queryInfo.SortGroupingAndDetailRows;
            _uidGatherTypes = new Dictionary<int, FieldGatherType>();
            GrpByColumnsDef grpByColumns = _grpByColumns = queryInfo.InternalGrpByColumns;
            var col2Node = _grpByColIndex2Node = new SortedList<int, com.miletra.expression.nodes.Node>(grpByColumns.ColumnsCount);

            int effectiveColCount = grpByColumns.CountOfColumnsEffectiveInGroupingId;
            // The map is keyed by column index, and because i only grows, each Add appends, so
            // Count equals the number of effective columns already seen.
            var bitMask2IndexMap = new SortedList<int, BitMaskAndNullValue>(effectiveColCount);

            for (int i = 0, end = _table._fieldsInfo.FieldCount; i < end; i++)
            {
                Node expr = _queryNodes[i];
                FieldDefine field = this.Cache.ExtractFieldDefine(expr);
                if (grpByColumns.ContainsColumn(i))
                {
                    // Only columns with a field definition are type-checked, so a computed column
                    // with no definition passes whatever its type.
                    if (field != null && (field.Type != FieldType.STRING && field.Type != FieldType.DATE
                        && field.Type != FieldType.BOOLEAN && field.Type != FieldType.NUMBER
                        && field.Type != FieldType.MD_ALONE
                        ))
                    {
                        throw new ExpressionException(GetQueryItemDesc(queryInfo._columnObjects[i]) + "数据类型不支持分组");
                    }
                    queryInfo._gatherTypes[i] = FieldGatherType.EACH_ROW;
                    if (expr is Expression)
                    {
                        // An Expression wrapper is replaced by its MainNode, so both the map and
                        // the null-value type below use the inner node.
                        expr = ((Expression)expr).MainNode;
                    }
                    col2Node.Add(i, expr);

                    if (grpByColumns.IsEffectiveInGroupingId(i))
                    {
                        // Masks run from the highest bit down: with three effective columns the
                        // first gets 1 << 2 = 4, the second 1 << 1 = 2 and the third 1 << 0 = 1.
                        int bitMask = 1 << (effectiveColCount - bitMask2IndexMap.Count - 1);
                        var nullValue = com.miletra.expression.data.AbstractData.getNullValue(expr.GetResultType());
                        bitMask2IndexMap.Add(i, new BitMaskAndNullValue(bitMask, nullValue));
                    }

                }
                else
                {
                    int resultType = expr.GetResultType();
                    // A column whose result type is EXPRESSION cannot be aggregated and is
                    // rejected outright.
                    if (resultType == ValueType.EXPRESSION)
                    {
                        throw new ExpressionException(GetQueryItemDesc(queryInfo._columnObjects[i]) + "数据类型无法进行合计，不能用于分组查询");
                    }

                    //如果是公式动态计算，只能是重新计算
                    if (field == null)
                    {
                        // A column without a field definition accepts only EACH_ROW or SQL_GATHER,
                        // and in both cases it ends up as SQL_GATHER.
                        if (queryInfo._gatherTypes[i] != FieldGatherType.EACH_ROW
                            && queryInfo._gatherTypes[i] != FieldGatherType.SQL_GATHER)
                        {
                            throw new ExpressionException(GetQueryItemDesc(queryInfo._columnObjects[i]) + "由公式计算而来，合计方式只能是重新计算");
                        }
                        queryInfo._gatherTypes[i] = FieldGatherType.SQL_GATHER;
                    }
                    else
                    {
                        //如果是数值类型的，直接求和
                        switch (resultType)
                        {
                            case ValueType.INTEGER:
                            case ValueType.NUMBER:
                            case ValueType.CURRENCY:
                                // Numeric columns turn EACH_ROW or SQL_GATHER into SUM, and any
                                // other requested type, such as AVG, is kept.
                                if (queryInfo._gatherTypes[i] == FieldGatherType.EACH_ROW //不能请求每行原始记录值
                                    || queryInfo._gatherTypes[i] == FieldGatherType.SQL_GATHER)//也不能请求在sql级重新统计
                                {
                                    queryInfo._gatherTypes[i] = FieldGatherType.SUM; //需要重新计算，直接求和
                                }
                                break;
                            default:

                                if (queryInfo._gatherTypes[i] == FieldGatherType.SUM
                                    || queryInfo._gatherTypes[i] == FieldGatherType.AVG)
                                {
                                    // For a non-numeric type AVG always fails, while SUM fails
                                    // only for STRING; SUM on any other non-numeric type is left
                                    // as requested.
                                    if (queryInfo._gatherTypes[i] != FieldGatherType.SUM || resultType == ValueType.STRING)
                                    {
                                        //非数值类型，求和、求平均值给予提示
                                        throw new ExpressionException(GetQueryItemDesc(queryInfo._columnObjects[i]) + "不是数值类型，不能求和、求平均值");
                                    }
                                }
                                else
                                {
                                    //非数值类型，不是计算重新求和，那么只能是任选一
                                    if (queryInfo._gatherTypes[i] == FieldGatherType.EACH_ROW
                                        || queryInfo._gatherTypes[i] == FieldGatherType.SQL_GATHER)
                                    {
                                        // EACH_ROW and SQL_GATHER become ANY, and any other
                                        // requested type is left as it is.
                                        queryInfo._gatherTypes[i] = FieldGatherType.ANY;
                                    }
                                }
                                break;
                        }
                    }
                    //记录相关的UID
                    int uid = DefinitionsCache.ExtractValueUID(expr);
                    // Only positive UIDs are recorded, and when two columns share a UID the later
                    // column's gather type overwrites the earlier one.
                    if (uid > 0)
                    {
                        _uidGatherTypes[uid] = queryInfo._gatherTypes[i];
                    }

                }
            }
            // When no column is effective in the grouping id, neither the table's
            // _grpByColsInGroupingId nor _grpByColIndexEffectiveInGroupingId is assigned here.
            if (bitMask2IndexMap.Count > 0)
            {
                _table._grpByColsInGroupingId = bitMask2IndexMap;
                // Keys of a SortedList is a live view of the column indices in ascending order, so
                // this list runs in the same order in which the masks descend.
                _grpByColIndexEffectiveInGroupingId = bitMask2IndexMap.Keys;
            }
        }

    }
}
