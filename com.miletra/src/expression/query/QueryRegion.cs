/*
 * Collects the fields one execution region must read, grouped by QueryTable in first-seen order,
 * plus lookup items, SQL expression columns and per-alias writable flags. DivideSeperately splits
 * the region into sub-regions whose tables share the same open dimensions, routing each lookup and
 * SQL expression to the sub-region of its table. NeedDivide and NeedDivideIfLoop are derived from
 * that split. Tables are keyed by reference, since QueryTable does not override equality.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

using com.miletra.expression.common;

namespace com.miletra.expression.query
{
    /// <summary>
    /// 一个执行区域要查询的字段，按查询表分组；表按加入的先后排列。
    /// </summary>
    public class QueryRegion : IEnumerable<KeyValuePair<QueryTable, QueryFields>>
    {
        /// <summary>
        /// Preserves table order for enumeration and division, while _tableFields holds the fields
        /// of each table.
        /// </summary>
        private readonly List<QueryTable> _tables = new List<QueryTable>();
        private readonly List<QuerySqlExpr> _sqlExprs = new List<QuerySqlExpr>();
        private readonly Dictionary<QueryTable, QueryFields> _tableFields = new Dictionary<QueryTable, QueryFields>();
        /// <summary>
        /// Aliases are compared case-insensitively, matching the allocator's alias lookup.
        /// </summary>
        private readonly HashSet<string> _writableTables = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        public QueryRegion(DimensionSet dimensions)
        {
            Dimensions = dimensions ?? DimensionSet.Empty;
            LookupItems = new List<LookupItem>();
        }

        /// <summary>区域中要一并查询的关联取值</summary>
        public List<LookupItem> LookupItems { get; private set; }

        /// <summary>区域的维度</summary>
        public DimensionSet Dimensions { get; private set; }

        /// <summary>全部表的字段数</summary>
        public int FieldCount
        {
            get
            {
                int count = 0;
                // Sums per-table counts; each field counts once per table because QueryFields
                // deduplicates by UID.
                foreach (QueryFields fields in _tableFields.Values)
                    count += fields.Count;
                return count;
            }
        }

        public void AddQueryField(QueryField field)
        {
            if (field == null)
                return;
            QueryFields fields;
            // The first field of a table registers the table in both collections, fixing its
            // position in the order.
            if (!_tableFields.TryGetValue(field.Table, out fields))
            {
                fields = new QueryFields();
                _tableFields.Add(field.Table, fields);
                _tables.Add(field.Table);
            }
            fields.Add(field);
        }

        /// <summary>区域查询的各表的别名</summary>
        public NameSet GetTableAliases()
        {
            NameSet aliases = new NameSet();
            foreach (QueryTable table in _tables)
                aliases.Add(table.Alias);
            return aliases;
        }

        /// <summary>区域中一并查询的 SQL 表达式列</summary>
        public List<QuerySqlExpr> QuerySqlExprs
        {
            get { return _sqlExprs; }
        }

        /// <summary>加入 SQL 表达式列（同一列只加入一次）</summary>
        public void AddQuerySqlExpr(QuerySqlExpr sqlExpr)
        {
            // List.Contains uses reference equality, since QuerySqlExpr does not override Equals.
            // The allocator returns one instance per alias and SQL text, so repeats it issued are
            // caught.
            if (sqlExpr != null && !_sqlExprs.Contains(sqlExpr))
                _sqlExprs.Add(sqlExpr);
        }

        public void AddQueryFields(IEnumerable<QueryField> fields)
        {
            foreach (QueryField field in fields)
                AddQueryField(field);
        }

        /// <summary>表的字段，表不在区域中时为 null</summary>
        public QueryFields GetTableFields(QueryTable table)
        {
            QueryFields fields;
            _tableFields.TryGetValue(table, out fields);
            return fields;
        }

        /// <summary>标记别名为 tableAlias 的表在本区域中可写</summary>
        public void SetTableWritable(string tableAlias)
        {
            _writableTables.Add(tableAlias);
        }

        public bool IsTableWritable(string tableAlias)
        {
            return _writableTables.Contains(tableAlias);
        }

        /// <summary>
        /// 区域的表不能在一个查询中连接：各表逐行展开的维度（OpenDimensions）不全相同。
        /// </summary>
        public bool NeedDivide
        {
            // Runs a full division on each read. With no tables the division still returns one
            // region, so the result is false.
            get { return DivideSeperately().Count > 1; }
        }

        /// <summary>区域要逐行展开（有维度）且其表不能在一个查询中连接</summary>
        public bool NeedDivideIfLoop
        {
            get { return Dimensions.Count > 0 && NeedDivide; }
        }

        /// <summary>
        /// 按表逐行展开的维度把区域分为可以各自查询的子区域（维度相同的表在一起，保持表的先后）；
        /// 各子区域带上其表的字段、可写标记、关联取值与 SQL 表达式列。
        /// </summary>
        public List<QueryRegion> DivideSeperately()
        {
            // For example, T1 open {ORG}, T2 open {ORG, PROD} and T3 open {ORG} give [T1, T3] and
            // [T2]. Sub-regions follow the order in which their first table appeared.
            List<QueryRegion> regions = new List<QueryRegion>();
            Dictionary<DimensionSet, QueryRegion> byDimensions = new Dictionary<DimensionSet, QueryRegion>();
            Dictionary<QueryTable, QueryRegion> byTable = new Dictionary<QueryTable, QueryRegion>();
            foreach (QueryTable table in _tables)
            {
                QueryRegion region;
                // DimensionSet is the dictionary key, so grouping depends on its Equals and
                // GetHashCode.
                if (!byDimensions.TryGetValue(table.OpenDimensions, out region))
                {
                    // Each sub-region keeps the parent's Dimensions, not the tables' open
                    // dimensions.
                    region = new QueryRegion(Dimensions);
                    byDimensions.Add(table.OpenDimensions, region);
                    regions.Add(region);
                }
                // Fields are added in the table's existing order, and writable flags are copied
                // only for tables in this sub-region.
                region.AddQueryFields(_tableFields[table]);
                if (IsTableWritable(table.Alias))
                    region.SetTableWritable(table.Alias);
                byTable.Add(table, region);
            }
            // A region without tables still yields one empty sub-region, so the lookups and SQL
            // expressions below always have a destination.
            if (regions.Count == 0)
                regions.Add(new QueryRegion(Dimensions));
            foreach (LookupItem item in LookupItems)
            {
                QueryRegion region;
                // A lookup goes with its key field's table. With no key field, or with a key table
                // outside this region, it falls to the first sub-region.
                if (item.KeyField != null && byTable.TryGetValue(item.KeyField.Table, out region))
                    region.LookupItems.Add(item);
                else
                    regions[0].LookupItems.Add(item);
            }
            foreach (QuerySqlExpr sqlExpr in _sqlExprs)
            {
                QueryRegion region;
                // SQL expressions follow their own table in the same way, falling back to the
                // first sub-region.
                if (byTable.TryGetValue(sqlExpr.Table, out region))
                    region.AddQuerySqlExpr(sqlExpr);
                else
                    regions[0].AddQuerySqlExpr(sqlExpr);
            }
            // Sub-regions are new objects on each call, so changes to them do not reach this
            // region.
            return regions;
        }

        public IEnumerator<KeyValuePair<QueryTable, QueryFields>> GetEnumerator()
        {
            // Yields tables in insertion order together with their fields.
            foreach (QueryTable table in _tables)
                yield return new KeyValuePair<QueryTable, QueryFields>(table, _tableFields[table]);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            // Each table adds " name alias:fields", e.g. " sales T1:T1.AMOUNT#5,T1.QTY#6".
            StringBuilder buf = new StringBuilder("[").Append(Dimensions).Append(']');
            foreach (QueryTable table in _tables)
                buf.Append(' ').Append(table).Append(':').Append(_tableFields[table]);
            return buf.ToString();
        }
    }
}
