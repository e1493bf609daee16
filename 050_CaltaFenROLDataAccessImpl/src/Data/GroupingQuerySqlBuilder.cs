/*
 * Generates SQL for a grouped (aggregating) query on top of the base query builder. Non-grouped
 * fields are wrapped in aggregate functions, and the GROUP BY clause and optional ORDER BY entries
 * come from walking the grouping-column definition with two visitors. A grouping flag column named
 * f__gf is added to the select list. BuildGroupBy fills the per-column alias and SQL-text maps
 * that BuildOrderBy and ConnectSqlParts read later, so it must run before them. When detail rows
 * are wanted, ConnectSqlParts builds a second, ungrouped query with a plain QuerySqlBuilder, joins
 * both with UNION ALL and marks the detail rows with f__gf = -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.extend.expression;
using com.miletra.extend.expression.db;
using CaltaFen.Framework.Logging;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// Overrides the base builder's select, order, group and assembly hooks; IsGroupingQuery is
    /// true for every instance.
    /// </summary>
    public class GroupingQuerySqlBuilder : QuerySqlBuilder
    {
        /// <summary>
        /// Grouping-column definition. It must implement IGrpByColumnsSqlPart or BuildGroupBy and
        /// BuildOrderBy throw ApplicationException, and its DoVisit drives the two visitors below.
        /// </summary>
        internal GrpByColumnsDef GrpByColumns;
        /// <summary>值为需要参与构造分组语句的分组表达式节点。</summary>
        internal SortedList<int, Node> GrpByColIndex2Node;
        /// <summary>
        /// Indexes of the grouping columns whose SQL forms the f__gf value in ConnectSqlParts; each
        /// needs an entry in _grpByColIndex2Expr by then, or the dictionary lookup throws
        /// KeyNotFoundException.
        /// </summary>
        internal IList<int> GrpByColsEffectiveInGroupingId;
        /// <summary>
        /// When true, ConnectSqlParts appends the ungrouped detail rows with UNION ALL; when false
        /// on Informix, BuildOrderBy writes no ORDER BY at all.
        /// </summary>
        internal bool _wantDetail;
        /// <summary>
        /// When true and grouping columns exist, BuildOrderBy sorts by the grouping columns and
        /// then by f__gf descending, ahead of the base ordering.
        /// </summary>
        internal bool _sortGroupingAndDetailRows;
        /// <summary>
        /// Explicit aggregate per field UID. A UID listed here with Sum, Count, Average, Min or Max
        /// gets that function even if the field is a grouping member, because this lookup comes
        /// first.
        /// </summary>
        internal Dictionary<int, FieldGatherType> _uidGatherTypes;
        /// <summary>
        /// Grouping column index to its generated a_q_gbf_N select alias. It holds only columns
        /// emitted as converted SQL expressions and is set by BuildGroupBy.
        /// </summary>
        private Dictionary<int, string> _grpByColIndex2Alias;
        /// <summary>
        /// Grouping column index to that column's SQL text, set by BuildGroupBy; ConnectSqlParts
        /// reads it for f__gf and for repeating expression columns in the detail query.
        /// </summary>
        private Dictionary<int, string> _grpByColIndex2Expr;

        public GroupingQuerySqlBuilder(DataDefinitionsCache dataDefinitions, IDao dao) : base(dataDefinitions, dao) { }

        protected override bool IsGroupingQuery
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the opening of the aggregate call that wraps field uid in the select list, or
        /// null to leave it unwrapped. It checks the explicit gather type first, then membership in
        /// a grouping expression (null, since the field is grouped on), then falls back to a
        /// default by data type. Example: a field with no gather type that no grouping node uses
        /// gets "sum(" with dataType 3 and "min(" with dataType 7.
        /// </summary>
        protected override string GetFieldGatherFunc(int uid, int dataType)
        {
            // With no gather-type map every field comes back unwrapped, and the
            // grouping-membership check is not reached.
            if (this._uidGatherTypes == null) return null;

            FieldGatherType fieldGatherType;
            // A gather type outside the five cases falls out of the switch and continues to the
            // grouping-membership check.
            if (this._uidGatherTypes.TryGetValue(uid, out fieldGatherType))
            {
                switch (fieldGatherType)
                {
                    case FieldGatherType.Sum:
                        return "sum(";
                    case FieldGatherType.Count:
                        return "count(";
                    case FieldGatherType.Average:
                        return "avg(";
                    case FieldGatherType.Min:
                        return "min(";
                    case FieldGatherType.Max:
                        return "max(";
                }
            }

            //检查当前字段是否是分组表达式中的成员字段
            IList<Node> grpByNodes = GrpByColIndex2Node.Values;
            // GrpByColIndex2Node must be non-null once _uidGatherTypes is set, since its Values
            // are read here without a check.
            for (int i = 0, j = grpByNodes.Count; i < j; i++)
            {
                Node node = grpByNodes[i];

                // A plain field reference yields its QueryField; that field is grouped on
                // directly, so it must not be aggregated.
                QueryField qf = DefinitionsCache.ExtractQueryField(node, false);
                if (qf != null && uid == qf.UID)
                {
                    return null;
                }

                // A dynamic data node groups on the value fields of its lookup items, so a field
                // used as any item's value field is also left unaggregated.
                if (node is DynamicDataNode)
                {
                    // The region only serves as a collector: CollectQueryDetails fills its
                    // LookupItems, which are then scanned for uid.
                    QueryRegion lookupItemRegion = new QueryRegion(DimensionSet.Empty);
                    ((NodeContainer)node).CollectQueryDetails(null, lookupItemRegion);

                    foreach (LookupItem item in lookupItemRegion.LookupItems)
                    {
                        if (uid == item.ValueNodeUID)
                        {
                            return null;
                        }
                    }
                }
            }

            //未被分组表达式使用到的字段，只能做聚合操作
            if (dataType == 3 || dataType == 1 || dataType == 14)
                return "sum(";
            // Data types 3, 1 and 14 are summed by the check above; every other unused field takes
            // min(, which returns one value from the group.
            return "min(";
        }

        /// <summary>
        /// Writes ORDER BY entries into _orderByClause, each followed by a comma that
        /// ConnectSqlParts trims. The Informix early return also skips the base ordering.
        /// </summary>
        protected override void BuildOrderBy()
        {
            // 对于Informix，如果是只取得合计行，则不需要ORDER BY子句，
            // 因为Informix如果SELECT的列为表达式，则没有办法为OrderBy子句添加列名做为排序列。
            if (Dao.DatabaseType == DatabaseType.Informix && !_wantDetail)
                return;

            // 构建分组ID、分组列列表、预算分组列列表
            if (this._sortGroupingAndDetailRows && GrpByColIndex2Node != null && GrpByColIndex2Node.Count > 0)
            {
                // Grouping columns are listed only when the definition allows it, but f__gf desc
                // is appended either way. Detail rows carry -1, so they sort after grouped rows
                // that tie with them on earlier keys.
                if (this.GrpByColumns.SupportOrderByColumn)
                {
                    IGrpByColumnsSqlPart visitable = this.GrpByColumns as IGrpByColumnsSqlPart;
                    if (visitable == null)
                        throw new ApplicationException("程序实现错误。");
                    // The visitor reads _grpByColIndex2Alias, so BuildGroupBy must already have
                    // run; it writes straight into _orderByClause.
                    OrderByBuilder visitor = new OrderByBuilder(Dao.DatabaseType, GrpByColIndex2Node, _orderByAliases, this._grpByColIndex2Alias, this._orderByClause);
                    visitable.DoVisit(visitor);
                }
                _orderByClause.Append("f__gf desc,");
            }

            // Base ordering entries follow the grouping ones.
            base.BuildOrderBy();
        }

        /// <summary>
        /// Builds the GROUP BY clause and the extra select columns for grouping expressions by
        /// letting the grouping definition drive a GroupByBuilder. With no grouping nodes both
        /// clauses stay untouched and the alias and expression maps stay null.
        /// </summary>
        protected override void BuildGroupBy()
        {
            if (GrpByColIndex2Node == null || GrpByColIndex2Node.Count <= 0)
                return;

            _groupByClause.Append(" group by ");

            GrpByColumnsDef grpByColumns = this.GrpByColumns;

            IGrpByColumnsSqlPart visitable = grpByColumns as IGrpByColumnsSqlPart;
            if (visitable == null)
                throw new ApplicationException("程序实现错误。");

            // The capacities are only sizing hints; the visitor fills all three maps.
            Dictionary<int, string> grpByColIndex2Alias = new Dictionary<int, string>(grpByColumns.ColumnsCount);
            Dictionary<int, int> groupByNodeIndex2SelectColumnIndex = new Dictionary<int, int>(grpByColumns.ColumnsCount);
            Dictionary<int, string> grpByColIndex2Expr = new Dictionary<int, string>(grpByColumns.CountOfColumnsEffectiveInGroupingId);
            // The visitor appends expression columns to _selectFields starting at _nextColIndex,
            // so select-column numbering continues from the columns already written.
            GroupByBuilder visitor = new GroupByBuilder(
                Dao.DatabaseType,
                grpByColumns,
                _selectFields,
                _groupByClause,
                GrpByColIndex2Node,
                GetLookupAlias,
                grpByColIndex2Alias,
                groupByNodeIndex2SelectColumnIndex,
                grpByColIndex2Expr,
                _nextColIndex);

            visitable.DoVisit(visitor);

            // Reads back the advanced counter so that f__gf and any later columns get the right
            // positions.
            _nextColIndex = visitor.NextSelectColIndex;
            this._grpByColIndex2Alias = grpByColIndex2Alias;
            this._grpByColIndex2Expr = grpByColIndex2Expr;
            // Grouping column index to select column index, for expression columns only;
            // ConnectSqlParts uses it to order the repeated detail columns.
            ResultTable._groupByNodeIndex2SelectColumnIndex = groupByNodeIndex2SelectColumnIndex;
            ResultTable.GrpByColumns = grpByColumns;
        }

        /// <summary>
        /// Adds f__gf as the last select column. When detail rows are wanted, it writes the whole
        /// UNION ALL statement and its count query itself; otherwise the base class assembles the
        /// SQL.
        /// </summary>
        protected override void ConnectSqlParts()
        {
            IList<int> effectiveCols = GrpByColsEffectiveInGroupingId;
            int effectiveCount;
            // effectiveCount is assigned inside the condition, and only when the list is non-null.
            if (effectiveCols != null && (effectiveCount = effectiveCols.Count) > 0)
            {
                Dictionary<int, string> grpByColIndex2Expr = _grpByColIndex2Expr;
                StringBuilder selectFields = _selectFields;
                if (Dao.DatabaseType == DatabaseType.Oracle)
                {
                    // Oracle computes the flag with grouping_id over each effective column's
                    // stored SQL, in list order; columns with texts t.a and t.b give "
                    // grouping_id(t.a,t.b) as f__gf,".
                    selectFields.Append(" grouping_id(");
                    selectFields.Append(grpByColIndex2Expr[effectiveCols[0]]);
                    for (int i = 1; i < effectiveCount; i++)
                    {
                        selectFields.Append(",");
                        selectFields.Append(grpByColIndex2Expr[effectiveCols[i]]);
                    }
                    selectFields.Append(") as f__gf,");
                }
                else if (Dao.DatabaseType == DatabaseType.Informix)
                {
                    // Informix wraps each effective column's SQL in IsNull, concatenates the
                    // results and passes them to CONV with 2 and 10; t.a and t.b give "
                    // CONV(concat(IsNull(t.a),IsNull(t.b)),2,10) as f__gf,".
                    selectFields.Append(" CONV(concat(IsNull(");
                    selectFields.Append(grpByColIndex2Expr[effectiveCols[0]]);
                    for (int i = 1; i < effectiveCount; i++)
                    {
                        selectFields.Append("),IsNull(");
                        selectFields.Append(grpByColIndex2Expr[effectiveCols[i]]);
                    }
                    selectFields.Append(")),2,10) as f__gf,");
                }
                else
                {
                    // Other databases get a constant flag of 1 on every grouped row.
                    selectFields.Append("1 as f__gf,");
                }
                // The flag takes the next select position; its trailing comma is trimmed when the
                // statement is assembled.
                ResultTable._groupingFlagColIndex = _nextColIndex++;
            }
            else
            {
                // With no effective columns, grouped rows carry -1, the same value detail rows
                // get.
                _selectFields.Append("-1 as f__gf,");
                ResultTable._groupingFlagColIndex = _nextColIndex++;
            }

            if (_wantDetail)
            {
                // A separate plain builder produces the detail select list from the same
                // dimensions, tables, filters and primary table. It is given its own new
                // DataTableWrapper rather than this ResultTable.
                QuerySqlBuilder detailBuilder = new QuerySqlBuilder(DataDefinitions, Dao);
                detailBuilder.MasterDimensions = MasterDimensions;
                detailBuilder.QueryTableFields = QueryTableFields;
                detailBuilder.ColValueFilters = ColValueFilters;
                detailBuilder.ForUpdateOnly = false;
                detailBuilder.PrimaryQueryTableName = PrimaryQueryTableName;
                detailBuilder.ResultTable = new DataTableWrapper(ResultTable._execContext.GlobalContext);
                detailBuilder.BuildSql();

                // Trailing commas are cut from the select and order lists, and dimension
                // placeholders are substituted in every part.
                string selectPart = ReplaceDimensionValues(_selectFields.ToString(0, _selectFields.Length - 1));
                string fromPart = ReplaceDimensionValues(_fromJoinsTables.ToString());
                string wherePart = ReplaceDimensionValues(WhereData());
                string orderByPart = ReplaceDimensionValues(_orderByClause.Length > 0 ? _orderByClause.ToString(0, _orderByClause.Length - 1) : "");
                StringBuilder detailGrpByCols = new StringBuilder();
                // UNION ALL needs both branches to have the same columns in the same order, so the
                // detail list repeats each expression grouping column that BuildGroupBy added to
                // the grouped select list.
                if (_grpByColIndex2Alias != null && ResultTable._groupByNodeIndex2SelectColumnIndex != null)
                {
                    // Expression grouping columns are repeated in the detail list in the same order.
                    SortedList<int, int> selectIndex2ColIndex = new SortedList<int, int>();
                    // Inverting the map to select index → grouping index sorts the expression
                    // columns by select position; {4→7, 2→5} becomes 5→2, 7→4, so column 2 is
                    // emitted before column 4.
                    foreach (KeyValuePair<int, int> pair in ResultTable._groupByNodeIndex2SelectColumnIndex)
                        selectIndex2ColIndex.Add(pair.Value, pair.Key);
                    foreach (int colIndex in selectIndex2ColIndex.Values)
                        detailGrpByCols.Append(",(").Append(_grpByColIndex2Expr[colIndex]).Append(") as ").Append(_grpByColIndex2Alias[colIndex]);
                }
                // Detail rows end with -1 as f__gf, lining up with the flag column that closes the
                // grouped list.
                string detailSelectPart = ReplaceDimensionValues(detailBuilder.SelectFields + detailGrpByCols.ToString() + ",-1 as f__gf");
                string whereKeyword = string.IsNullOrEmpty(wherePart) ? "" : "where";
                string orderByKeyword = string.IsNullOrEmpty(orderByPart) ? "" : "order by";

                // Both branches share the FROM and WHERE text. GROUP BY ({4}) applies only to the
                // first branch, and ORDER BY ({5} {6}) applies to the union result.
                ResultTable._sqlString = string.Format(
                    "select {0} from {1} {2} {3} {4} union all select {7} from {1} {2} {3} {5} {6}",
                    new object[]
                    {
                        selectPart,
                        fromPart,
                        whereKeyword,
                        wherePart,
                        ReplaceDimensionValues(_groupByClause.ToString()),
                        orderByKeyword,
                        RemoveTableAlias(orderByPart),
                        detailSelectPart
                    });
                // The count query wraps the union with its ORDER BY removed.
                ResultTable._sqlCountString = string.Format("select count(*) from ({0}) tmain", RemoveOrderBy(ResultTable._sqlString));
                return;
            }

            base.ConnectSqlParts();
        }

        /// <summary>
        /// Drops everything up to the first dot in each comma-separated entry, because an ORDER BY
        /// after UNION ALL names result columns; "t1.code nulls first,f__gf desc" becomes "code
        /// nulls first,f__gf desc". An empty input gives an empty string.
        /// </summary>
        private string RemoveTableAlias(string orderByFields)
        {
            StringBuilder result = new StringBuilder(orderByFields.Length);
            string[] fields = orderByFields.Split(new char[] { ',' });
            foreach (string field in fields)
            {
                int dotIndex = field.IndexOf('.');
                string name = dotIndex >= 0 ? field.Substring(dotIndex + 1) : field;
                result.Append(name);
                result.Append(',');
            }
            if (result.Length > 0)
                result.Length = result.Length - 1;
            return result.ToString();
        }

        /// <summary>
        /// Cuts the SQL at the first "order by". This is done only when ORDER BY entries exist,
        /// since that is when ConnectSqlParts wrote the keyword.
        /// </summary>
        private string RemoveOrderBy(string sql)
        {
            if (_orderByClause.Length > 0)
            {
                int index = sql.IndexOf("order by");
                sql = sql.Substring(0, index);
            }
            return sql;
        }

        /// <summary>
        /// Signature of GetLookupAlias, which BuildGroupBy passes in to supply the table alias for
        /// a lookup item.
        /// </summary>
        private delegate string LookupAliasGetter(LookupItem lookupItem);

        /// <summary>
        /// Visitor that turns grouping columns into ORDER BY entries in the shared builder. It
        /// ignores the literal SQL pieces and emits each column at most once.
        /// </summary>
        private sealed class OrderByBuilder : IGrpByColumnsSqlPartVisitor
        {
            public DatabaseType DbType { get; private set; }
            private readonly SortedList<int, Node> _grpByColIndex2Node;
            private readonly Dictionary<int, string> _orderByAliases;
            private readonly Dictionary<int, string> _grpByColIndex2Alias;
            private readonly StringBuilder _orderByPart;
            private readonly HashSet<int> _already = new HashSet<int>();

            internal OrderByBuilder(
                DatabaseType dbType,
                SortedList<int, Node> grpByColIndex2Node,
                Dictionary<int, string> orderByAliases,
                Dictionary<int, string> grpByColIndex2Alias,
                StringBuilder orderByPart)
            {
                this.DbType = dbType;
                _grpByColIndex2Node = grpByColIndex2Node;
                _orderByAliases = orderByAliases;
                _grpByColIndex2Alias = grpByColIndex2Alias;
                _orderByPart = orderByPart;
            }

            public void AppendSql(string sqlPart)
            {
            }

            public void AppendColumn(int columnIndex)
            {
                // A column that is visited again is skipped; it is marked as seen even when
                // nothing gets written for it.
                if (_already.Contains(columnIndex))
                    return;
                _already.Add(columnIndex);

                var orderByPart = _orderByPart;
                Dictionary<int, string> orderByAliases = _orderByAliases;
                var grpByColIndex2Node = _grpByColIndex2Node;

                // The indexer throws if the definition visits a column index that has no node.
                var node = grpByColIndex2Node[columnIndex];
                var qf = DefinitionsCache.ExtractQueryField(node, false);
                if (qf != null)
                {
                    var table = qf.Table;
                    string alias;
                    // A field with an alias in _orderByAliases is sorted by that alias; otherwise
                    // it is sorted by table alias and field name.
                    if (orderByAliases.TryGetValue(qf.UID, out alias))
                    {
                        orderByPart.Append(alias);
                    }
                    else
                    {
                        orderByPart.Append(table.Alias);
                        orderByPart.Append('.');
                        orderByPart.Append(qf.FieldName);
                    }
                }
                else
                {
                    // Non-field nodes that carry a value UID sort by the lf__ column for that UID;
                    // UID 42 gives lf__42.
                    int valueUID = DefinitionsCache.ExtractValueUID(node);
                    if (valueUID > 0)
                    {
                        orderByPart.Append("lf__");
                        orderByPart.Append(valueUID);
                    }
                    else if (node.canConvertToSQL(ToJavaDatabaseType(this.DbType)))
                    {
                        // Converted expressions sort by the a_q_gbf_N alias that GroupByBuilder
                        // assigned.
                        orderByPart.Append(_grpByColIndex2Alias[columnIndex]);
                    }
                    else
                        return;
                }

                // Oracle puts nulls last in ascending order by default; nulls first moves null
                // grouping values to the front.
                if (DbType == DatabaseType.Oracle)
                {
                    orderByPart.Append(" nulls first");
                }
                orderByPart.Append(",");
            }
        }

        /// <summary>
        /// Visitor that writes the GROUP BY text and adds select columns for expression grouping
        /// columns. For each column it records the alias, select position and SQL text into maps
        /// shared with the outer builder.
        /// </summary>
        private sealed class GroupByBuilder : IGrpByColumnsSqlPartVisitor
        {
            public DatabaseType DbType { get; private set; }
            private readonly GrpByColumnsDef _grpByColumns;
            private readonly StringBuilder _selectPart;
            private readonly StringBuilder _grpByPart;
            private readonly SortedList<int, Node> _grpByColIndex2Node;
            private readonly LookupAliasGetter _getLookupAlias;
            private readonly Dictionary<int, string> _grpByColIndex2Alias = new Dictionary<int, string>();
            private readonly Dictionary<int, int> _grpByColIndex2SelectColumnIndex = new Dictionary<int, int>();
            private readonly Dictionary<int, string> _grpByColIndex2Expr = new Dictionary<int, string>();
            /// <summary>
            /// Scratch buffer for one column's SQL, emptied at the end of AppendColumn once its
            /// text has been saved.
            /// </summary>
            private readonly StringBuilder _tempFieldSql = new StringBuilder(32);
            private int _nextSelectColIndex;

            internal GroupByBuilder(
                DatabaseType dbType,
                GrpByColumnsDef grpByColumns,
                StringBuilder selectPart,
                StringBuilder grpByPart,
                SortedList<int, Node> grpByColIndex2Node,
                LookupAliasGetter getLookupAlias,
                Dictionary<int, string> grpByColIndex2Alias,
                Dictionary<int, int> grpByColIndex2SelectColumnIndex,
                Dictionary<int, string> grpByColIndex2Expr,
                int nextSelectColIndex)
            {
                this.DbType = dbType;
                _grpByColumns = grpByColumns;
                _selectPart = selectPart;
                _grpByPart = grpByPart;
                _grpByColIndex2Node = grpByColIndex2Node;
                _getLookupAlias = getLookupAlias;
                _grpByColIndex2Alias = grpByColIndex2Alias;
                _grpByColIndex2SelectColumnIndex = grpByColIndex2SelectColumnIndex;
                _grpByColIndex2Expr = grpByColIndex2Expr;
                _nextSelectColIndex = nextSelectColIndex;
            }

            internal int NextSelectColIndex
            {
                get { return _nextSelectColIndex; }
            }

            /// <summary>
            /// Literal SQL pieces supplied by the definition go into the GROUP BY clause unchanged.
            /// </summary>
            public void AppendSql(string sqlPart)
            {
                _grpByPart.Append(sqlPart);
            }

            /// <summary>
            /// Appends one grouping column to GROUP BY. A field node becomes alias.field, a
            /// convertible expression gets a select column on its first visit, and a dynamic data
            /// node expands to every lookup value field, comma-separated.
            /// </summary>
            public void AppendColumn(int columnIndex)
            {
                Node grpByNode;
                if (!_grpByColIndex2Node.TryGetValue(columnIndex, out grpByNode))
                    throw new NotSupportedException("不支持的分组表达式：" + grpByNode);

                StringBuilder selectPart = _selectPart;
                StringBuilder grpByPart = _grpByPart;
                StringBuilder tempFieldSql = _tempFieldSql;
                // Plain and lookup fields keep their SQL only when they count toward the grouping
                // id, while converted expressions always keep it.
                bool effectiveInGroupingId = _grpByColumns.IsEffectiveInGroupingId(columnIndex);

                QueryField qf = DefinitionsCache.ExtractQueryField(grpByNode, false);
                if (qf != null)
                {
                    grpByPart.Append(qf.Table.Alias);
                    grpByPart.Append('.');
                    grpByPart.Append(qf.FieldName);

                    if (effectiveInGroupingId)
                    {
                        tempFieldSql.Append(qf.Table.Alias);
                        tempFieldSql.Append('.');
                        tempFieldSql.Append(qf.FieldName);
                    }
                }
                else
                {
                    if (grpByNode.canConvertToSQL(QuerySqlBuilder.ToJavaDatabaseType(this.DbType)))
                    {
                        string alias;
                        // A stored entry means this column was converted on an earlier visit. Its
                        // stored SQL text, held in alias here, is reused in GROUP BY, and no
                        // second select column is added.
                        bool hasExpr = _grpByColIndex2Expr.TryGetValue(columnIndex, out alias);
                        if (!hasExpr)
                        {
                            // Column 3 with _nextSelectColIndex 6 gets "(expr) as a_q_gbf_3," in
                            // the select list and map entries 3→a_q_gbf_3 and 3→6, and the counter
                            // moves to 7.
                            alias = string.Concat("a_q_gbf_", columnIndex);
                            _grpByColIndex2Alias.Add(columnIndex, alias);
                            grpByNode.generateSQLExpression(QuerySqlBuilder.ToJavaDatabaseType(this.DbType), tempFieldSql, false, false);
                            selectPart.Append("(");
                            selectPart.Append(tempFieldSql);
                            selectPart.Append(") as ");
                            selectPart.Append(alias);
                            selectPart.Append(',');
                            _grpByColIndex2SelectColumnIndex.Add(columnIndex, _nextSelectColIndex++);
                        }

                        // GROUP BY repeats the expression text rather than the select alias.
                        if (hasExpr)
                            grpByPart.Append(alias);
                        else
                            grpByPart.Append(tempFieldSql);
                    }
                    else if (grpByNode is DynamicDataNode)
                    {
                        // Lookup items are collected the same way as in GetFieldGatherFunc, and
                        // each item's table alias comes from the getter.
                        QueryRegion lookupItemRegion = new QueryRegion(DimensionSet.Empty);
                        ((NodeContainer)grpByNode).CollectQueryDetails(null, lookupItemRegion);

                        LookupAliasGetter getLookupAlias = this._getLookupAlias;

                        // There are two flags because GROUP BY lists every item, while
                        // tempFieldSql lists them only when the column counts toward the grouping
                        // id.
                        bool appendedOne = false, appendedEffective = false;
                        foreach (LookupItem item in lookupItemRegion.LookupItems)
                        {
                            if (appendedOne)
                            {
                                grpByPart.Append(",");
                            }
                            else appendedOne = true;

                            string lookupAlias = getLookupAlias(item);

                            grpByPart.Append(lookupAlias);
                            grpByPart.Append('.');
                            grpByPart.Append(item.ValueField.FieldName);

                            if (effectiveInGroupingId)
                            {
                                if (appendedEffective)
                                {
                                    tempFieldSql.Append(",");
                                }
                                else appendedEffective = true;

                                tempFieldSql.Append(lookupAlias);
                                tempFieldSql.Append('.');
                                tempFieldSql.Append(item.ValueField.FieldName);
                            }
                        }
                    }
                    else
                    {
                        throw new NotSupportedException("不支持的分组表达式：" + grpByNode);
                    }
                }

                // 保存所有GroupBy的SQL表达式
                if (tempFieldSql.Length > 0)
                {
                    // Only non-empty text is saved. A repeat visit of a converted expression
                    // leaves tempFieldSql empty, so the entry from the first visit stays.
                    _grpByColIndex2Expr[columnIndex] = tempFieldSql.ToString();
                    tempFieldSql.Length = 0;
                }
            }
        }

    }
}
