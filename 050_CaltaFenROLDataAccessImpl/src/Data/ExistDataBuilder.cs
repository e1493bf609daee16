/*
 * Builds the parts of one SQL statement over a set of query tables and passes them to the result
 * table; the base ConnectSqlParts fixes the select list to Count(*) and, on Oracle, adds a ROWNUM
 * <= 1 limit to a non-empty where clause. BuildSql runs a fixed sequence: reset state, sort the
 * tables into full-outer, left-outer and dimensionless join groups, decide which tables are read
 * through inline subqueries, then emit each group's FROM/JOIN text, conditions and extra key
 * columns, followed by lookup joins and dimension filters. Loop-dimension columns of full-joined
 * tables are merged into nested Coalesce expressions that later joins and filters compare against.
 * Each condition goes either into the WHERE buffer or into a join's ON text, and a needAnd flag
 * passed by reference decides when " and " must be written first. Column positions, master
 * parameters and update metadata are recorded into ResultTable, which must be set before building.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.operators;
using com.miletra.expression.tosql;
using com.miletra.expression.query;

using CaltaFen.Nep.DA;
using CaltaFen.Nep.DA.Expressions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Security;
using CaltaFen.ROL.SystemOption;
using CaltaFen.Library;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// Holds per-build state in protected fields, so one instance builds one statement at a time;
    /// Initialize resets that state at the start of each BuildSql call. Subclasses customise
    /// ordering, grouping and aggregation through the virtual hooks near the end of the class.
    /// </summary>
    public class ExistDataBuilder
    {
        /// <summary>
        /// Compared with a field's or dimension's DataType to choose unquoted numeric formatting
        /// over quoted string formatting in IN lists.
        /// </summary>
        private const int IntDataType = 3;

        /// <summary>
        /// OrderByItems starts empty, and QueryVersionDate defaults to today, so dated-version
        /// tables are filtered to the rows valid today unless a caller changes it.
        /// </summary>
        public ExistDataBuilder(DataDefinitionsCache dataDefinitions, IDao dao)
        {
            this.Dao = dao;
            this.DataDefinitions = dataDefinitions;
            this.OrderByItems = new List<OrderByItem>(2);
            this.QueryVersionDate = DateTime.Today;
        }

        /// <summary>
        /// Keyed only by the logical table name and never cleared, so each name resolves once per
        /// builder, using whatever ResultTable holds at its first lookup.
        /// </summary>
        private Dictionary<string, string> _tableNameCache = new Dictionary<string, string>();
        /// <summary>
        /// Resolves a logical table name to the physical name written into SQL. Design-time data
        /// prefixes dimension-like tables with DES_, and a data area code swaps in the
        /// area-specific name from the area manager. For example, a Dimension table named DIMX in
        /// design-time mode resolves to DES_DIMX before any area lookup.
        /// </summary>
        private string GetRealTableName(string tableName)
        {
            string realTableName;
            if (_tableNameCache.TryGetValue(tableName, out realTableName)) return realTableName;
            realTableName = tableName;
            TableDefine table = DataDefinitions.GetTableByTableName(tableName);
            // Needs ResultTable to be set; the DES_ prefix applies only to EnterpriseDimField,
            // EnterpriseDimValue and Dimension tables.
            if (this.ResultTable.DesignTimeData)
            {
				if (table.Kind == TableKind.EnterpriseDimField || table.Kind == TableKind.EnterpriseDimValue || table.Kind == TableKind.Dimension)
				{
					realTableName = "DES_" + realTableName;
				}
            }
			// The area manager gets the upper-cased area code and the name already prefixed above;
			// an empty answer keeps that name.
			if (!string.IsNullOrEmpty(this.ResultTable.DataAreaCode) && table.UseDataAreas)
			{
				IAreaManager areaManager = AreaManagerFactory.NewInstance();
				string areaRealTableName = areaManager.GetFullName(this.ResultTable.DataAreaCode.ToUpper(), realTableName);
				if (!string.IsNullOrEmpty(areaRealTableName)) realTableName = areaRealTableName;
			}
            _tableNameCache[tableName] = realTableName;
            return realTableName;
        }

        public IDao Dao { get; private set; }
        public DataDefinitionsCache DataDefinitions { get; private set; }

        /// <summary>
        /// The three join groups filled by ClassifyTables: the first full-join table becomes the
        /// FROM table and the rest are full outer joins, the second group becomes left outer joins,
        /// and the third holds tables that open none of the loop dimensions and are also
        /// left-joined.
        /// </summary>
        protected List<QueryTable> _fullJoinTables;
        protected List<QueryTable> _leftJoinTables;
        protected List<QueryTable> _emptyJoinTables;
        /// <summary>
        /// True when the 序号 loop dimension has to be aligned by a rank() column named f__order
        /// instead of by the table's own field.
        /// </summary>
        protected bool _hasOrderJoin;

        /// <summary>
        /// Maps a table alias to the inline subquery that replaces the physical table for that
        /// alias; only tables for which NeedSubQuery answers true get an entry.
        /// </summary>
        protected Dictionary<string, SubQueryInfo> _subQueryInfos;
        protected HashSet<string> _builtTableAliases;
        /// <summary>
        /// Column names and expressions already in the outer select list; a repeated name gets a
        /// tf__ alias so the names stay distinct.
        /// </summary>
        protected HashSet<string> _userFields;
        /// <summary>
        /// Order-by field UIDs mapped to the select alias that carries them; Initialize seeds each
        /// key with null and BuildDimensionFields fills in d__ aliases for later-bound dimension
        /// fields.
        /// </summary>
        protected Dictionary<int, string> _orderByAliases;
        protected StringBuilder _selectFields;
        protected StringBuilder _fromJoinsTables;
        protected StringBuilder _whereCondition;
        /// <summary>
        /// Shared with every method that appends to _whereCondition, so " and " is written only
        /// after the first condition.
        /// </summary>
        protected bool _whereNeedAnd;

        protected StringBuilder _orderByClause;
        protected StringBuilder _groupByClause;
        /// <summary>
        /// Loop dimension name to the SQL expression that yields its value across the full-joined
        /// tables, built up by CoalesceLoopDimensionField.
        /// </summary>
        protected Dictionary<string, string> _loopDimensionCoalesce;
        /// <summary>
        /// Optional aggregate prefix such as "min(" per loop dimension, used by
        /// BuildDimensionFields; the base class never adds entries.
        /// </summary>
        protected Dictionary<string, string> _dimensionGatherTypes;

        /// <summary>
        /// Next free result column position; each column appended to the outer select list takes
        /// this value and increments it.
        /// </summary>
        protected int _nextColIndex;

        public DimensionSet MasterDimensions { get; set; }
        public QueryRegion QueryTableFields { get; set; }

        public bool ForUpdateOnly { get; set; }
        public string PrimaryQueryTableName { get; set; }
        public List<OrderByItem> OrderByItems { get; set; }
        public DateTime QueryVersionDate { get; set; }
        public QueryFilterValueClassify ColValueFilters { get; set; }
        public DataTableWrapper ResultTable { get; set; }

        /// <summary>
        /// Set by ClassifyTables from QueryTableFields.Dimensions and read by nearly every build
        /// step afterwards.
        /// </summary>
        public DimensionSet LoopDimensions { get; private set; }

        protected Node ExternalRowFilterNode { get; private set; }
        /// <summary>
        /// Accepts the node only when it is non-null and can be written as SQL for the current
        /// database type; otherwise the previous filter stays and false is returned.
        /// </summary>
        internal bool TrySetRowFilterNode(Node node)
        {
            if (node != null && node.canConvertToSQL(this.ToJavaDatabaseType()))
            {
                this.ExternalRowFilterNode = node;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the DAO's database type to the code the expression library's SQL writers
        /// expect.
        /// </summary>
        protected int ToJavaDatabaseType()
        {
            return QuerySqlBuilder.ToJavaDatabaseType(Dao.DatabaseType);
        }

        /// <summary>
        /// Runs the whole build and returns whether any full-join table exists. The call order
        /// matters: ClassifyTables must fill the join groups and _hasOrderJoin before
        /// InitSubQuerys, because NeedSubQuery reads both, and loop-dimension Coalesce expressions
        /// must exist before joins and dimension filters use them.
        /// </summary>
        public bool BuildSql()
        {
            Initialize();
            ClassifyTables();
            OptimizeTableOrders();
            InitSubQuerys();
            // With no full-join table the query degenerates to a constant select over DUAL and
            // returns false; ConnectSqlParts still hands the result table a statement.
            if (_fullJoinTables.Count <= 0)
            {
                _selectFields.Append('1');
                _fromJoinsTables.Append(",DUAL");
                ConnectSqlParts();
                return false;
            }
            // needAnd starts true so the first table, written by BuildFromTable, which does not
            // touch the flag, does not trigger the "1=1" filler below.
            bool isFirstFullJoin = true, needAnd = true;
            SubQueryInfo subQuery;
            foreach (QueryTable table in _fullJoinTables)
            {
                QueryFields tableFields = QueryTableFields.GetTableFields(table);
                // A table read through a subquery gets its column list written into the subquery
                // buffer by the following calls, and FinishSubQuery closes it before the join text
                // copies it.
                if (!_subQueryInfos.TryGetValue(table.Alias, out subQuery)) subQuery = null;

                BuildLoopDimensionFields(table, tableFields, subQuery);
                BuildSelectFields(table, tableFields, subQuery, true);
                BuildUpdateTableAndKeyFields(table, tableFields, subQuery);
                // Must run after every column is added to the subquery select list and before
                // BuildFromTable or BuildJoinTable copies the buffer into the FROM text.
                if (subQuery != null) FinishSubQuery(table, subQuery);

                if (isFirstFullJoin)
                {
                    isFirstFullJoin = false;
                    BuildFromTable(table, subQuery, true);
                }
                else
                {
                    BuildJoinTable(table, subQuery, true, ref needAnd);
                }
                // BuildJoinTable leaves needAnd false when the table shares no loop dimension with
                // earlier tables; "1=1" keeps the written " on " clause valid.
                if (!needAnd)
                {
                    _fromJoinsTables.Append("1=1");
                }
                // For a plain table the filters go into WHERE here; for a subquery table
                // FinishSubQuery has already put them inside the subquery.
                if (subQuery == null)
                {
                    BuildMasterDimValues(table, _whereCondition, true, ref _whereNeedAnd);
                    BuildDimensionRestriction(table, _whereCondition, true, ref _whereNeedAnd);
                    BuildTableColFilterValues(table, _whereCondition, true, ref _whereNeedAnd);
                }
            }

            // Left-joined tables put their master and restriction filters into the ON clause
            // instead of WHERE, so a missing match still yields a row with nulls; column value
            // filters stay in WHERE.
            foreach (QueryTable table in _leftJoinTables)
            {
                QueryFields tableFields = QueryTableFields.GetTableFields(table);
                if (!_subQueryInfos.TryGetValue(table.Alias, out subQuery)) subQuery = null;
                BuildLoopDimensionFields(table, tableFields, subQuery);
                BuildSelectFields(table, tableFields, subQuery, false);
                if (subQuery != null) FinishSubQuery(table, subQuery);
                BuildJoinTable(table, subQuery, false, ref needAnd);
                if (subQuery == null)
                {
                    // Version filters of tables that count as full joins are still routed to WHERE
                    // inside BuildMasterDimValues, even though this call writes the other filters
                    // into the ON text.
                    BuildMasterDimValues(table, _fromJoinsTables, true, ref needAnd);
                    BuildDimensionRestriction(table, _fromJoinsTables, true, ref needAnd);
                    BuildTableColFilterValues(table, _whereCondition, true, ref _whereNeedAnd);
                }
                // Checked after the filters, because they can set needAnd and make the filler
                // unnecessary.
                if (!needAnd)
                {
                    _fromJoinsTables.Append("1=1");
                }
            }
            // Tables opening no loop dimension are joined the same way, but
            // BuildLoopDimensionFields is skipped; BuildJoinTable then writes no key comparison
            // and the filler or the filters form the ON clause.
            foreach (QueryTable table in _emptyJoinTables)
            {
                QueryFields tableFields = QueryTableFields.GetTableFields(table);
                if (!_subQueryInfos.TryGetValue(table.Alias, out subQuery)) subQuery = null;
                BuildSelectFields(table, tableFields, subQuery, false);
                if (subQuery != null) FinishSubQuery(table, subQuery);
                BuildJoinTable(table, subQuery, false, ref needAnd);
                if (subQuery == null)
                {
                    BuildMasterDimValues(table, _fromJoinsTables, true, ref needAnd);
                    BuildDimensionRestriction(table, _fromJoinsTables, true, ref needAnd);
                    BuildTableColFilterValues(table, _whereCondition, true, ref _whereNeedAnd);
                }
                if (!needAnd)
                {
                    _fromJoinsTables.Append("1=1");
                }
            }

            // Runs after all tables because BuildTableColFilterValues moves filters on open
            // dimensions into DimensionFilterValues; they are then applied once to the coalesced
            // dimension expression.
            BuildDimensionFilterValues(_whereCondition, ref _whereNeedAnd);
            // Lookup joins are added only when some filter targets a lookup column, and the
            // aliases they create must exist before BuildLookupColFilterValues refers to them.
            if (ColValueFilters != null && ColValueFilters.LookupColFilterValues.Count > 0)
            {
                BuildLookupItems();
                BuildLookupColFilterValues(_whereCondition, true, ref _whereNeedAnd);
            }
            BuildGroupBy();
            ConnectSqlParts();

            return true;
        }
        /// <summary>
        /// Rebuilds every buffer and collection so BuildSql can run again on the same instance;
        /// _nextColIndex and the table-name cache are not reset here.
        /// </summary>
        protected void Initialize()
        {
            _fullJoinTables = new List<QueryTable>();
            _leftJoinTables = new List<QueryTable>();
            _emptyJoinTables = new List<QueryTable>();
            _subQueryInfos = new Dictionary<string, SubQueryInfo>();
            _builtTableAliases = new HashSet<string>();
            _userFields = new HashSet<string>();
            _orderByAliases = new Dictionary<int, string>();
            _selectFields = new StringBuilder(512);
            _fromJoinsTables = new StringBuilder(256);
            _whereCondition = new StringBuilder(256);
            _whereNeedAnd = false;
            _orderByClause = new StringBuilder(64);
            _groupByClause = new StringBuilder(64);
            _loopDimensionCoalesce = new Dictionary<string, string>();
            _dimensionGatherTypes = new Dictionary<string, string>();
            // Order items without a field are skipped; every field UID gets a null alias that
            // BuildDimensionFields may replace.
            foreach (OrderByItem item in OrderByItems)
            {
                if (item.Field != null)
                {
                    _orderByAliases[item.Field.UID] = null;
                }
            }
        }

        /// <summary>
        /// Sorts every query table into the full, left or empty join group, then narrows the full
        /// group by table kind and by PrimaryQueryTableName, sets _hasOrderJoin and records the
        /// authorisation table ID.
        /// </summary>
        protected void ClassifyTables()
        {
            LoopDimensions = QueryTableFields.Dimensions;
            DimensionCollection openMasterDimensions = null;
            foreach (KeyValuePair<QueryTable, QueryFields> item in QueryTableFields)
            {
                var table = item.Key;
                // With loop dimensions present, a table opening none of them cannot be matched on
                // any dimension and goes to the empty group; with no loop dimensions this check is
                // skipped.
                if (LoopDimensions.Count > 0 && !table.OpenDimensions.ContainsAny(LoopDimensions))
                {
                    _emptyJoinTables.Add(table);
                }
                else
                {
                    // openMasterDimensions is built by the first call and reused for every later
                    // table.
                    bool isFullJoin = IsFullJoinTable(table, MasterDimensions, LoopDimensions, ref openMasterDimensions);
                    if (isFullJoin)
                    {
                        _fullJoinTables.Add(table);
                    }
                    else
                    {
                        _leftJoinTables.Add(table);
                    }
                }
            }
            // When an EnterpriseTable is full-joined together with EnterpriseDimValue or
            // EnterpriseDimField tables, the latter (except the primary table) are demoted so only
            // the enterprise table keeps driving the rows.
            if (_fullJoinTables.Count > 1)
            {
                bool enterpriseTable = false, otherTable = false;
                foreach (QueryTable table in _fullJoinTables)
                {
                    var tbl = DataDefinitions.GetTableByCode(table.TableName);
                    switch (tbl.Kind)
                    {
                        case TableKind.EnterpriseTable:
                            enterpriseTable = true;
                            break;
                        case TableKind.EnterpriseDimValue:
                        case TableKind.EnterpriseDimField:
                            otherTable = true;
                            break;
                    }
                }
                if (enterpriseTable)
                {
                    if (otherTable)
                    {
                        // Iterates backwards so RemoveAt does not shift entries still to be
                        // visited.
                        for (var i = _fullJoinTables.Count - 1; i >= 0; i--)
                        {
                            var table = _fullJoinTables[i];
                            if (!table.TableName.Equals(this.PrimaryQueryTableName))
                            {
                                var tbl = DataDefinitions.GetTableByCode(table.TableName);
                                if (tbl.Kind == TableKind.EnterpriseDimField || tbl.Kind == TableKind.EnterpriseDimValue)
                                {
                                    _fullJoinTables.RemoveAt(i);
                                    if (LoopDimensions.Count > 0)
                                    {
                                        _leftJoinTables.Add(table);
                                    }
                                    else
                                    {
                                        _emptyJoinTables.Add(table);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // With a primary table name, exactly one full-join table survives: the first one with
            // that name that has no period modifier and no dimension restriction. Every other
            // full-join table is demoted to the empty group when there are no loop dimensions,
            // otherwise to the left group.
            if (!string.IsNullOrEmpty(this.PrimaryQueryTableName))
            {
                QueryTable primaryTable = null;
                foreach (var table in _fullJoinTables)
                {
                    if (primaryTable == null && this.PrimaryQueryTableName.Equals(table.TableName)
                        && table.PeriodModifier == null && table.DimensionRestriction == null)
                    {
                        primaryTable = table;
                    }
                    else if (LoopDimensions.Count == 0)
                    {
                        _emptyJoinTables.Add(table);
                    }
                    else
                    {
                        _leftJoinTables.Add(table);
                    }
                }
                // No qualifying table aborts the build with IncorrectQueryException.
                if (primaryTable == null)
                {
                    throw new IncorrectQueryException("实体查询主表设置错误");
                }
                _fullJoinTables.Clear();
                _fullJoinTables.Add(primaryTable);
            }

            // The loop stops at the first left-join table opening 序号, so the flag means "any
            // left-join table opens it".
            bool hasOpenSequence = false;
            foreach (QueryTable table in _leftJoinTables)
            {
                hasOpenSequence = table.OpenDimensions.Contains("序号");
                if (hasOpenSequence) break;
            }
            // Rank alignment is needed only when 序号 is a loop dimension and it must be matched
            // across tables: several full joins, or a left join that opens it.
            _hasOrderJoin = LoopDimensions.IndexOf("序号") >= 0
                && (_fullJoinTables.Count > 1 || hasOpenSequence);
            if (_fullJoinTables.Count > 0)
            {
                // The first full-join table's definition ID is stored on the result table as its
                // authorisation table.
                ResultTable._authTableId = DataDefinitions.GetTableByTableName(_fullJoinTables[0].TableName).ID;
            }
        }

        /// <summary>
        /// Hook for subclasses to reorder the join groups before subqueries are planned; the base
        /// keeps classification order.
        /// </summary>
        protected virtual void OptimizeTableOrders()
        {
        }

        /// <summary>
        /// Starts a "select " buffer for each table that NeedSubQuery selects; the buffer capacity
        /// is estimated from the table's field count, for example 5 fields give 5 * 8 + 64 = 104
        /// characters.
        /// </summary>
        protected void InitSubQuerys()
        {
            foreach (KeyValuePair<QueryTable, QueryFields> item in QueryTableFields)
            {
                var table = item.Key;
                if (NeedSubQuery(table))
                {
                    SubQueryInfo subQuery = new SubQueryInfo();
                    subQuery.UseTempTable = false;
                    subQuery.SqlBuffer = new StringBuilder(item.Value.Count * 8 + 64);
                    subQuery.SqlBuffer.Append("select ");
                    _subQueryInfos.Add(table.Alias, subQuery);
                }
            }
        }

        /// <summary>
        /// Adds to a table's subquery the loop-dimension columns the table opens that the query
        /// fields do not already select, and, when rank alignment applies, a rank() column named
        /// f__order. Tables without a subquery are skipped.
        /// </summary>
        protected void BuildLoopDimensionFields(QueryTable table, QueryFields tableFields, SubQueryInfo subQuery)
        {
            if (subQuery == null) return;
            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            StringBuilder rankColumn = null;
            // The rank column is built only when order alignment is on, the table has an order
            // field and it opens 序号.
            if (_hasOrderJoin && tableInfo.OrderField != null && table.OpenDimensions.Contains("序号"))
            {
                rankColumn = new StringBuilder(64);
            }
            for (int i = 0, n = LoopDimensions.Count; i < n; i++)
            {
                string dimName = LoopDimensions[i];
                if (table.OpenDimensions.Contains(dimName))
                {
                    string fieldName = tableInfo.GetDimensionField(dimName).FieldName;
                    // Fields already among the query fields are added later by BuildSelectFields,
                    // so each column appears once.
                    if (tableFields.IndexOfFieldName(fieldName) < 0)
                    {
                        subQuery.SqlBuffer.Append(fieldName);
                        subQuery.SqlBuffer.Append(',');
                    }
                    // Every open loop dimension except 序号 becomes a partition key, so ranks
                    // restart for each combination of the other dimension values.
                    if (rankColumn != null && !"序号".Equals(dimName))
                    {
                        rankColumn.Append(fieldName).Append(',');
                    }
                }
            }
            // For loop dimensions A and 序号 with order field ORD this writes "rank ()
            // over(partition by FA order by ORD) f__order,"; with no other dimension the partition
            // clause is omitted.
            if (rankColumn != null)
            {
                subQuery.SqlBuffer.Append("rank () over(");
                if (rankColumn.Length > 0)
                {
                    // Drops the trailing comma of the partition list.
                    rankColumn.Length--;
                    subQuery.SqlBuffer.Append("partition by ");
                    subQuery.SqlBuffer.Append(rankColumn);
                }
                subQuery.SqlBuffer.Append(" order by ");
                subQuery.SqlBuffer.Append(tableInfo.OrderField.FieldName);
                subQuery.SqlBuffer.Append(") f__order,");
            }
        }

        /// <summary>
        /// Extends the merged expression for a dimension with one more table's column. The first
        /// table gives "t1.F", the second "Coalesce(t1.F, t2.F)", the third
        /// "Coalesce(Coalesce(t1.F, t2.F), t3.F)", so the value comes from the first joined table
        /// that has a row.
        /// </summary>
        protected void CoalesceLoopDimensionField(string dimension, string tableAlias, string fieldName)
        {
            if (!_loopDimensionCoalesce.ContainsKey(dimension))
            {
                _loopDimensionCoalesce[dimension] = string.Format("{0}.{1}", tableAlias, fieldName);
            }
            else
            {
                _loopDimensionCoalesce[dimension] = string.Format("Coalesce({0}, {1}.{2})", _loopDimensionCoalesce[dimension], tableAlias, fieldName);
            }
        }

        /// <summary>
        /// Adds to a table's subquery the loop-dimension columns the query fields already contain,
        /// complementing BuildLoopDimensionFields; tables without a subquery are skipped.
        /// </summary>
        protected void BuildSelectFields(QueryTable table, QueryFields tableFields, SubQueryInfo subQuery, bool isFullJoin)
        {
            if (subQuery == null) return;
            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            for (int i = 0, n = LoopDimensions.Count; i < n; i++)
            {
                string dimName = LoopDimensions[i];
                if (table.OpenDimensions.Contains(dimName))
                {
                    string fieldName = tableInfo.GetDimensionField(dimName).FieldName;
                    if (tableFields.IndexOfFieldName(fieldName) >= 0)
                    {
                        subQuery.SqlBuffer.Append(fieldName);
                        subQuery.SqlBuffer.Append(',');
                    }
                }
            }
        }

        /// <summary>
        /// An expression column is written to the outer select list and recorded in _userFields; in
        /// subquery mode nothing is written.
        /// </summary>
        private void AppendSelectSql(QuerySqlExpr queryField, string gather, StringBuilder sqlBuffer, bool isSubQuery)
        {
            if (!isSubQuery)
            {
                sqlBuffer.Append(queryField.SqlExpr);
                _userFields.Add(queryField.SqlExpr);
            }
        }

        /// <summary>
        /// The outer form is alias.field, optionally wrapped in the gather prefix and a closing
        /// parenthesis, with no trailing comma; the subquery form is the bare field name followed
        /// by a comma.
        /// </summary>
        private void AppendSelectSql(QueryField queryField, string gather, StringBuilder sqlBuffer, bool isSubQuery)
        {
            if (!isSubQuery)
            {
                if (gather != null)
                {
                    sqlBuffer.Append(gather);
                }
                sqlBuffer.Append(queryField.Table.Alias);
                sqlBuffer.Append('.');
                sqlBuffer.Append(queryField.FieldName);
                if (gather != null)
                {
                    sqlBuffer.Append(')');
                }
            }
            else
            {
                sqlBuffer.Append(queryField.FieldName);
                sqlBuffer.Append(',');
            }
        }

        /// <summary>
        /// Returns the result column of a field the query already selects, or appends alias.field
        /// to the outer select list, and to the subquery if there is one, and returns the new
        /// column position.
        /// </summary>
        private int AppendExtraField(QueryTable table, QueryFields tableFields, SubQueryInfo subQuery, string fieldName)
        {
            int colIndex = FindFieldColumnIndex(tableFields, fieldName);
            if (colIndex >= 0) return colIndex;

            // In a grouping query the extra column is wrapped in min( ) so it stays valid
            // alongside the GROUP BY.
            string fieldGather = IsGroupingQuery ? "min(" : null;
            if (fieldGather != null)
            {
                _selectFields.Append(fieldGather);
            }
            _selectFields.Append(table.Alias);
            _selectFields.Append('.');
            _selectFields.Append(fieldName);
            if (fieldGather != null)
            {
                _selectFields.Append(')');
            }
            if (!_userFields.Contains(fieldName))
            {
                _userFields.Add(fieldName);
            }
            else
            {
                // A repeated name gets tf__ plus the current name count; with three names
                // recorded, the column is written "t2.CODE as tf__3".
                _selectFields.Append(" as tf__").Append(_userFields.Count);
            }
            _selectFields.Append(',');
            if (subQuery != null)
            {
                subQuery.SqlBuffer.Append(fieldName);
                subQuery.SqlBuffer.Append(',');
            }
            return _nextColIndex++;
        }

        /// <summary>
        /// For writable tables only, records where the row ID, version dates and every dimension
        /// key of the table sit in the result row, adding missing columns, so the result table can
        /// update those rows. The TableUpdateInfo is appended to ResultTable.
        /// </summary>
        protected void BuildUpdateTableAndKeyFields(QueryTable table, QueryFields tableFields, SubQueryInfo subQuery)
        {
            if (!QueryTableFields.IsTableWritable(table.Alias)) return;
            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            TableUpdateInfo updateTable = new TableUpdateInfo(tableInfo, table, tableFields);
            if (tableInfo.RowIDField != null)
            {
                updateTable.RowIDColIndex = AppendExtraField(table, tableFields, subQuery, tableInfo.RowIDField.FieldName);
            }
            if (tableInfo.TableDefine.SupportDatedVersion)
            {
                updateTable.BeginDateColIndex = AppendExtraField(table, tableFields, subQuery, "SYS_VER_BEGIN");
                updateTable.EndDateColIndex = AppendExtraField(table, tableFields, subQuery, "SYS_VER_END");
            }
            int dimColIndex = 0;
            // dimColIndex walks DimFields in definition order, so DimFieldsColIndexes[k] is the
            // result column of the k-th dimension field.
            foreach (FieldDefine field in tableInfo.DimFields)
            {
                string dimName = tableInfo.GetDimensionName(field.FieldName);
                int colIndex = FindFieldColumnIndex(tableFields, field.FieldName);
                // A dimension field that is also the row ID reuses the column found or added for
                // the row ID.
                if (object.ReferenceEquals(field, tableInfo.RowIDField))
                {
                    colIndex = updateTable.RowIDColIndex;
                }
                if (colIndex >= 0)
                {
                    updateTable.DimFieldsColIndexes[dimColIndex] = colIndex;
                }
                else
                {
                    _selectFields.Append(table.Alias);
                    _selectFields.Append('.');
                    _selectFields.Append(field.FieldName);
                    if (!_userFields.Contains(field.FieldName))
                    {
                        _userFields.Add(field.FieldName);
                    }
                    else
                    {
                        _selectFields.Append(" as tf__").Append(_userFields.Count);
                    }
                    _selectFields.Append(',');
                    updateTable.DimFieldsColIndexes[dimColIndex] = _nextColIndex++;
                    // Loop-dimension columns are already in the subquery from
                    // BuildLoopDimensionFields or BuildSelectFields, so only the other dimension
                    // keys are added to it here.
                    if (subQuery != null && !LoopDimensions.Contains(dimName))
                    {
                        subQuery.SqlBuffer.Append(field.FieldName);
                        subQuery.SqlBuffer.Append(',');
                    }
                }
                dimColIndex++;
            }
            ResultTable._tableUpdateInfos.Add(updateTable);
        }

        /// <summary>
        /// Finds the first query field of the table with this column name and returns its result
        /// column from ResultTable._fieldColumnIndex, or -1 when the name or the UID mapping is
        /// absent.
        /// </summary>
        private int FindFieldColumnIndex(QueryFields tableFields, string fieldName)
        {
            foreach (QueryField field in tableFields)
            {
                if (fieldName.Equals(field.FieldName))
                {
                    int colIndex;
                    if (!ResultTable._fieldColumnIndex.TryGetValue(field.UID, out colIndex))
                        colIndex = -1;
                    return colIndex;
                }
            }
            return -1;
        }

        /// <summary>
        /// Registers a result column and data type for each loop dimension and, when there is
        /// neither grouping nor explicit ordering, orders rows by those columns with nulls first.
        /// It relies on _loopDimensionCoalesce already built by the FROM and JOIN steps.
        /// </summary>
        protected void BuildDimensionFields()
        {
            bool needSortDimsInSQL = !IsGroupingQuery && (OrderByItems == null || OrderByItems.Count == 0);
            // With one full-join table and one update table, the dimension key columns already
            // selected by BuildUpdateTableAndKeyFields are reused instead of selecting the
            // dimensions again.
            if (_fullJoinTables.Count == 1 && ResultTable._tableUpdateInfos.Count == 1)
            {
                TableUpdateInfo updateInfo = ResultTable._tableUpdateInfos[0];
                TableRunInfo tableInfo = DataDefinitions.GetTableInfo(updateInfo.QueryTable.TableName);
                int dimColIndex = 0;
                foreach (FieldDefine field in tableInfo.DimFields)
                {
                    string dimName = tableInfo.GetDimensionName(field.FieldName);
                    if (LoopDimensions.Contains(dimName))
                    {
                        DimensionInfo dimInfo = new DimensionInfo();
                        dimInfo.ColIndex = updateInfo.DimFieldsColIndexes[dimColIndex];
                        dimInfo.DataType = tableInfo.DimensionDataTypes[dimName];
                        ResultTable._loopDimensionInfos.Add(dimName, dimInfo);
                        if (needSortDimsInSQL)
                        {
                            _orderByClause.Append(updateInfo.QueryTable.Alias);
                            _orderByClause.Append('.');
                            _orderByClause.Append(field.FieldName);
                            _orderByClause.Append(" nulls first,");
                        }
                    }
                    dimColIndex++;
                }
            }
            else
            {
                // Otherwise each loop dimension is selected through its coalesced expression under
                // alias d__i, so loop dimensions A and B give "... as d__0" and "... as d__1"; the
                // data type comes from the first full-join table.
                var table = _fullJoinTables[0];
                var tableInfo = DataDefinitions.GetTableInfo(table.TableName);
                for (int i = 0, n = LoopDimensions.Count; i < n; i++)
                {
                    string dimName = LoopDimensions[i];
                    string dimGather;
                    // A missing entry leaves dimGather null; grouping queries then fall back to
                    // min( so the column is aggregated.
                    _dimensionGatherTypes.TryGetValue(dimName, out dimGather);
                    if (IsGroupingQuery && dimGather == null)
                    {
                        dimGather = "min(";
                    }
                    if (dimGather != null)
                    {
                        _selectFields.Append(dimGather);
                    }
                    _selectFields.Append(_loopDimensionCoalesce[dimName]);
                    if (dimGather != null)
                    {
                        _selectFields.Append(')');
                    }
                    string dimAlias = "d__" + i;
                    _selectFields.Append(" as ");
                    _selectFields.Append(dimAlias);
                    if (needSortDimsInSQL)
                    {
                        _orderByClause.Append(dimAlias);
                        _orderByClause.Append(" nulls first,");
                    }
                    // Order-by fields bound later to this dimension are pointed at its d__ alias,
                    // provided they were seeded by Initialize.
                    foreach (var olditem in ResultTable._laterBindDimensionFields)
                    {
                        if (dimName == olditem.Value && _orderByAliases.ContainsKey(olditem.Key))
                        {
                            _orderByAliases[olditem.Key] = dimAlias;
                        }
                    }

                    _selectFields.Append(',');
                    DimensionInfo dimInfo = new DimensionInfo();
                    dimInfo.ColIndex = _nextColIndex++;
                    dimInfo.DataType = tableInfo.DimensionDataTypes[dimName];
                    ResultTable._loopDimensionInfos.Add(dimName, dimInfo);
                }
            }
        }

        /// <summary>
        /// Sets the result table's row-ID and version-date columns, but only when a single table
        /// drives the rows. One update table already holds these indexes; otherwise the columns are
        /// appended to the outer select list only.
        /// </summary>
        protected void BuildRowIDField()
        {
            if (_fullJoinTables.Count != 1) return;
            if (ResultTable._tableUpdateInfos.Count == 1)
            {
                var updateInfo = ResultTable._tableUpdateInfos[0];
                ResultTable._rowIDColIndex = updateInfo.RowIDColIndex;
				ResultTable._beginDateColIndex = updateInfo.BeginDateColIndex;
				ResultTable._endDateColIndex = updateInfo.EndDateColIndex;
                return;
            }
            var table = _fullJoinTables[0];
            var tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            var tableFields = QueryTableFields.GetTableFields(table);
            if (tableInfo.RowIDField != null)
            {
                ResultTable._rowIDColIndex = this.AppendExtraField(table, tableFields, null, tableInfo.RowIDField.FieldName);
            }
            if (tableInfo.TableDefine.SupportDatedVersion)
            {
				ResultTable._beginDateColIndex = this.AppendExtraField(table, tableFields, null, "SYS_VER_BEGIN");
				ResultTable._endDateColIndex = this.AppendExtraField(table, tableFields, null, "SYS_VER_END");
            }
        }

        /// <summary>
        /// Writes the first FROM entry, either the physical table or the parenthesised subquery,
        /// followed by its alias, and seeds each loop dimension's merged expression from this
        /// table.
        /// </summary>
        protected void BuildFromTable(QueryTable table, SubQueryInfo subQuery, bool isFullJoin)
        {
            _builtTableAliases.Add(table.Alias);
            if (subQuery == null)
            {
                _fromJoinsTables.Append(GetRealTableName(table.TableName));
            }
            else
            {
                _fromJoinsTables.Append('(');
                _fromJoinsTables.Append(subQuery.SqlBuffer.ToString());
                _fromJoinsTables.Append(')');
            }
            _fromJoinsTables.Append(' ');
            _fromJoinsTables.Append(table.Alias);

            if (isFullJoin)
            {
                TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
                for (int i = 0, n = LoopDimensions.Count; i < n; i++)
                {
                    string dimName = LoopDimensions[i];
                    if (table.OpenDimensions.Contains(dimName))
                    {
                        // Under rank alignment, 序号 is matched by the subquery's f__order column
                        // instead of the table's own field.
                        if (_hasOrderJoin && "序号".Equals(dimName))
                        {
                            CoalesceLoopDimensionField(dimName, table.Alias, "f__order");
                        }
                        else
                        {
                            string fieldName = tableInfo.GetDimensionField(dimName).FieldName;
                            CoalesceLoopDimensionField(
                                dimName,
                                table.Alias,
                                fieldName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends a full or left outer join for the table and an ON clause comparing each open
        /// loop-dimension column with the merged expression built so far. needAnd ends false when
        /// no comparison was written, so the caller can add a filler.
        /// </summary>
        protected void BuildJoinTable(QueryTable table, SubQueryInfo subQuery, bool isFullJoin, ref bool needAnd)
        {
            _builtTableAliases.Add(table.Alias);
            _fromJoinsTables.Append(isFullJoin ? " full outer join " : " left outer join ");
            if (subQuery == null)
            {
                _fromJoinsTables.Append(GetRealTableName(table.TableName));
            }
            else
            {
                _fromJoinsTables.Append('(');
                _fromJoinsTables.Append(subQuery.SqlBuffer.ToString());
                _fromJoinsTables.Append(')');
            }
            _fromJoinsTables.Append(' ');
            _fromJoinsTables.Append(table.Alias);
            _fromJoinsTables.Append(" on ");
            needAnd = false;

            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            for (int i = 0, n = LoopDimensions.Count; i < n; i++)
            {
                string dimName = LoopDimensions[i];
                if (table.OpenDimensions.Contains(dimName))
                {
                    string fieldName = tableInfo.GetDimensionField(dimName).FieldName;
                    if (_hasOrderJoin && dimName.Equals("序号")) fieldName = "f__order";
                    // Read before this table is folded in, so the table is compared only with the
                    // tables joined earlier.
                    string dimColumn = _loopDimensionCoalesce[dimName];
                    if (needAnd)
                    {
                        _fromJoinsTables.Append(" and ");
                    }
                    _fromJoinsTables.Append(table.Alias);
                    _fromJoinsTables.Append('.');
                    _fromJoinsTables.Append(fieldName);
                    _fromJoinsTables.Append('=');
                    _fromJoinsTables.Append(dimColumn);
                    // Only full joins extend the merged expression; a left-joined table never
                    // supplies dimension values of its own.
                    if (isFullJoin)
                    {
                        if (_hasOrderJoin && "序号".Equals(dimName))
                        {
                            CoalesceLoopDimensionField(dimName, table.Alias, "f__order");
                        }
                        else
                        {
                            CoalesceLoopDimensionField(dimName, table.Alias, fieldName);
                        }
                    }
                    needAnd = true;
                }
            }
        }

        /// <summary>
        /// Adds a validity filter for dated-version tables according to QueryVersionDate: nothing
        /// for AllVersionsDate, the newest version per key for DateVersionForAll, or else the
        /// version whose interval contains the date.
        /// </summary>
        public void BuildVersionFilterClause(StringBuilder sqlBuffer, QueryTable table, string aliasWithDot, string keyFieldName, ref bool needAnd)
        {
            if (QueryVersionDate == TableDefine.AllVersionsDate) return;
            if (QueryVersionDate == TableDefine.DateVersionForAll)
            {
                // An empty prefix means the filter runs inside a subquery, whose table
                // FinishSubQuery aliases as tss.
                if (aliasWithDot.Length == 0) aliasWithDot = "tss.";
                if (needAnd) sqlBuffer.Append(" and ");
                // Keeps a row only when no row of the same table with the same key has a later
                // SYS_VER_BEGIN, that is, the newest version of each key.
                sqlBuffer.Append(" not exists(select 1 from ");
                sqlBuffer.Append(GetRealTableName(table.TableName));
                sqlBuffer.Append(" where ");
                sqlBuffer.Append(keyFieldName);
                sqlBuffer.Append('=');
                sqlBuffer.Append(aliasWithDot);
                sqlBuffer.Append(keyFieldName);
                sqlBuffer.Append(" and ");
                sqlBuffer.Append("SYS_VER_BEGIN");
                sqlBuffer.Append('>');
                sqlBuffer.Append(aliasWithDot);
                sqlBuffer.Append("SYS_VER_BEGIN");
                sqlBuffer.Append(") ");
                needAnd = true;
            }
            else
            {
                // For a date D this writes "t1.SYS_VER_BEGIN<=D and D<t1.SYS_VER_END", so the
                // interval includes its start and excludes its end.
                string sqlDate = QuerySqlBuilder.GetSqlDate(this.Dao.DatabaseType, QueryVersionDate);
                if (needAnd) sqlBuffer.Append(" and ");
                needAnd = true;
                sqlBuffer.Append(aliasWithDot);
                sqlBuffer.Append("SYS_VER_BEGIN");
                sqlBuffer.Append("<=");
                sqlBuffer.Append(sqlDate);
                sqlBuffer.Append(" and ");
                sqlBuffer.Append(sqlDate);
                sqlBuffer.Append("<");
                sqlBuffer.Append(aliasWithDot);
                sqlBuffer.Append("SYS_VER_END");
            }
        }

        /// <summary>
        /// Adds the version filter and one "field = parameter" condition for each master dimension
        /// the table opens and does not leave unrestricted or sum-merged. It creates or reuses the
        /// named parameters in ResultTable._masterArguments.
        /// </summary>
        protected void BuildMasterDimValues(QueryTable table, StringBuilder sqlBuffer, bool needAlias, ref bool needAnd)
        {
            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            if (tableInfo.TableDefine.SupportDatedVersion)
            {
                // Version filters of full-join tables, and of tables that a full-join table's key
                // refers to, always go to WHERE, even when the caller passes an ON-clause buffer.
                if (needAlias && this.IsFullJoinTable(table))
                {
                    BuildVersionFilterClause(_whereCondition, table, table.Alias + ".", tableInfo.SingleKeyField.FieldName, ref _whereNeedAnd);
                }
                else
                {
                    BuildVersionFilterClause(sqlBuffer, table, needAlias ? (table.Alias + ".") : "", tableInfo.SingleKeyField.FieldName, ref needAnd);
                }
            }

            for (int i = 0, n = MasterDimensions.Count; i < n; i++)
            {
                string dimName = MasterDimensions[i];
                if (table.OpenDimensions.Contains(dimName))
                {
                    // A missing restriction entry reads as null, which matches neither sentinel,
                    // so the dimension is still bound to a parameter.
                    if (table.DimensionRestriction == null
                        || !object.ReferenceEquals(
                            DimValueSet.NoStrictDimValue,
                            table.DimensionRestriction[dimName])
                        && !object.ReferenceEquals(
                            table.DimensionRestriction[dimName],
                            DimValueSet.SumMergeDimValue))
                    {
                        ArgumentItem arg = null;
                        // Ordinary master dimensions share one parameter per dimension name: the
                        // first table opening a dimension creates P0 and later tables reuse P0.
                        if (!dimName.Equals("时期") || table.PeriodModifier == null)
                        {
                            if (!ResultTable._masterArguments.TryGetValue(dimName, out arg))
                            {
                                arg = new ArgumentItem();
                                arg.DataType = tableInfo.GetDimensionField(dimName).Type;
                                arg.Index = ResultTable._masterArguments.Count;
                                arg.Name = "P" + arg.Index;
                                arg.PeriodSign = null;
                                ResultTable._masterArguments.Add(dimName, arg);
                            }
                        }
                        else
                        {
                            // A 时期 dimension under a period modifier always gets its own Int32
                            // parameter carrying the modifier, stored under "__" plus its name, so
                            // with one parameter already present it becomes P1 under key "__P1".
                            arg = new ArgumentItem();
                            arg.DataType = FieldType.Int32;
                            arg.Index = ResultTable._masterArguments.Count;
                            arg.Name = "P" + arg.Index;
                            arg.PeriodSign = table.PeriodModifier;
                            ResultTable._masterArguments.Add("__" + arg.Name, arg);
                        }
                        if (needAnd) sqlBuffer.Append(" and ");
                        needAnd = true;
                        if (needAlias)
                        {
                            sqlBuffer.Append(table.Alias);
                            sqlBuffer.Append('.');
                        }
                        sqlBuffer.Append(tableInfo.GetDimensionField(dimName).FieldName);
                        sqlBuffer.Append('=');
                        sqlBuffer.Append(Dao.DatabaseParameterToken);
                        sqlBuffer.Append(arg.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one "field = constant" condition for each dimension the table's restriction pins
        /// to a concrete value; null, NoStrictDimValue and SumMergeDimValue entries add nothing.
        /// </summary>
        protected void BuildDimensionRestriction(QueryTable table, StringBuilder sqlBuffer, bool needAlias, ref bool needAnd)
        {
            if (table.DimensionRestriction == null) return;
            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            for (int i = 0, n = table.DimensionRestriction.Dimensions.Count; i < n; i++)
            {
                object dimValue = table.DimensionRestriction[i];
                if (dimValue != null
                    && !object.ReferenceEquals(dimValue, DimValueSet.NoStrictDimValue)
                    && !object.ReferenceEquals(dimValue, DimValueSet.SumMergeDimValue))
                {
                    string dimName = table.DimensionRestriction.Dimensions[i];
                    if (needAnd) sqlBuffer.Append(" and ");
                    needAnd = true;
                    if (needAlias)
                    {
                        sqlBuffer.Append(table.Alias);
                        sqlBuffer.Append('.');
                    }
                    sqlBuffer.Append(tableInfo.GetDimensionField(dimName).FieldName);
                    sqlBuffer.Append('=');
                    // The value is written as a SQL literal by the expression library for the
                    // current database type.
                    StaticDataNode.WriteSQLConstValue(ToJavaDatabaseType(), sqlBuffer, AbstractData.valueOf(dimValue));
                }
            }
        }

        /// <summary>
        /// Writes the contents of an IN list. Integers are written as they are; other values are
        /// quoted, with the library escaping each string. For example, [1, 2] gives "1,2" and ["a"]
        /// gives "'a'".
        /// </summary>
        private void BuildColFilterValues(StringBuilder sqlBuffer, bool isIntType, IList filterValues)
        {
            // An empty list still needs one element for valid SQL: null for integers, which
            // matches no row, and a '__null__' marker string otherwise.
            if (filterValues.Count == 0)
            {
                if (isIntType)
                {
                    sqlBuffer.Append("null");
                }
                else
                {
                    sqlBuffer.Append("'__null__'");
                }
            }
            else if (isIntType)
            {
                for (int i = 0, n = filterValues.Count; i < n; i++)
                {
                    sqlBuffer.Append(filterValues[i]).Append(',');
                }
                // Removes the comma after the last value.
                sqlBuffer.Length--;
            }
            else
            {
                for (int i = 0, n = filterValues.Count; i < n; i++)
                {
                    sqlBuffer.Append('\'');
                    com.miletra.expression.tosql.DatabaseType.appendSQLString(ToJavaDatabaseType(), sqlBuffer, filterValues[i].ToString());
                    sqlBuffer.Append("',");
                }
                sqlBuffer.Length--;
            }
        }

        /// <summary>
        /// Adds an IN condition for each of the table's query fields that has column filter values.
        /// Filters on a field that is an open dimension of the table are handed to
        /// AddDimensionFilterValues instead, so they apply to the merged dimension value.
        /// </summary>
        protected void BuildTableColFilterValues(QueryTable table, StringBuilder sqlBuffer, bool needAlias, ref bool needAnd)
        {
            if (ColValueFilters == null) return;
            QueryTableColFilterValues tableFilterValues = ColValueFilters.GetSqlColFilterValues(table);
            if (tableFilterValues == null) return;
            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            QueryFields tableFields = QueryTableFields.GetTableFields(table);
            foreach (QueryField field in tableFields)
            {
                IList filterValues = tableFilterValues.GetColFilterValues(field);
                if (filterValues != null)
                {
                    string dimName = tableInfo.GetDimensionName(field.FieldName);
                    if (dimName != null && table.OpenDimensions.Contains(dimName))
                    {
                        ColValueFilters.AddDimensionFilterValues(dimName, filterValues);
                        continue;
                    }
                    if (needAnd) sqlBuffer.Append(" and ");
                    needAnd = true;
                    if (needAlias)
                    {
                        sqlBuffer.Append(table.Alias);
                        sqlBuffer.Append('.');
                    }
                    sqlBuffer.Append(field.FieldName);
                    sqlBuffer.Append(" IN (");
                    BuildColFilterValues(sqlBuffer, field.DataType == IntDataType, filterValues);
                    sqlBuffer.Append(") ");
                }
            }
        }

        /// <summary>
        /// Writes an IN condition against the merged expression of each loop dimension that has
        /// collected filter values; it must run after all tables have been built.
        /// </summary>
        protected void BuildDimensionFilterValues(StringBuilder sqlBuffer, ref bool needAnd)
        {
            if (ColValueFilters == null || ColValueFilters.DimensionFilterValues == null) return;

            for (int i = 0, n = LoopDimensions.Count; i < n; i++)
            {
                string dimName = LoopDimensions[i];
                if (ColValueFilters.DimensionFilterValues.ContainsKey(dimName))
                {
                    // The data type is taken from the first full-join table, which opens every
                    // loop dimension.
                    var dimDataType = DataDefinitions.GetTableInfo(_fullJoinTables[0].TableName).DimensionDataTypes[dimName];
                    if (needAnd) sqlBuffer.Append(" and ");
                    needAnd = true;

                    sqlBuffer.Append(_loopDimensionCoalesce[dimName]);
                    sqlBuffer.Append(" IN (");
                    BuildColFilterValues(sqlBuffer, dimDataType == IntDataType, ColValueFilters.DimensionFilterValues[dimName]);
                    sqlBuffer.Append(") ");
                }
            }
        }

        /// <summary>
        /// Writes an IN condition for each lookup column filter against the alias of its lookup
        /// join; BuildLookupItems must already have created those aliases.
        /// </summary>
        protected void BuildLookupColFilterValues(StringBuilder sqlBuffer, bool needAlias, ref bool needAnd)
        {
            if (ColValueFilters == null) return;
            foreach (KeyValuePair<QueryField, IList> item in ColValueFilters.LookupColFilterValues)
            {
                var field = item.Key;
                if (needAnd) sqlBuffer.Append(" and ");
                needAnd = true;
                // The filter's code UID selects the lookup join alias registered by
                // BuildLookupItems.
                var lookupUID = ColValueFilters.LookupColFilterCodeUIDs[field];
                sqlBuffer.Append(_lookupAliases[lookupUID]);
                sqlBuffer.Append('.');
                sqlBuffer.Append(field.FieldName);
                sqlBuffer.Append(" IN (");
                BuildColFilterValues(sqlBuffer, field.DataType == IntDataType, item.Value);
                sqlBuffer.Append(") ");
            }
        }

        /// <summary>
        /// Decides whether the table is read through an inline subquery. Sum-merged tables always
        /// are; when a single full-join table and no left joins exist, none of the others are.
        /// Otherwise a rank-aligned 序号 table, an open master dimension not left unrestricted, or
        /// any concrete restriction value requires one.
        /// </summary>
        private bool NeedSubQuery(QueryTable table)
        {
            if (table.HasSumMerge()) return true;
            if (_fullJoinTables.Count == 1 && _leftJoinTables.Count == 0)
                return false;
            if (_hasOrderJoin && table.OpenDimensions.Contains("序号"))
                return true;
            var dims = table.DimensionRestriction;
            for (int i = 0, n = MasterDimensions.Count; i < n; i++)
            {
                string dimName = MasterDimensions[i];
                if (table.OpenDimensions.Contains(dimName))
                {
                    // A master dimension without a NoStrictDimValue restriction is filtered, and
                    // the filter must apply before the join, inside the subquery.
                    if (dims == null || !object.ReferenceEquals(DimValueSet.NoStrictDimValue, dims[dimName]))
                        return true;
                }
            }
            if (dims == null) return false;
            for (int i = 0, n = dims.Dimensions.Count; i < n; i++)
            {
                object dimValue = dims[i];
                if (dimValue != null && !object.ReferenceEquals(DimValueSet.NoStrictDimValue, dimValue))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Completes the subquery as "select &lt;columns&gt;1 from &lt;table&gt; tss where
        /// &lt;filters&gt;"; the final 1 absorbs the trailing comma left by the column steps.
        /// </summary>
        private void FinishSubQuery(QueryTable table, SubQueryInfo subQuery)
        {
            subQuery.SqlBuffer.Append('1');
            subQuery.SqlBuffer.Append(" from ");
            subQuery.SqlBuffer.Append(GetRealTableName(table.TableName));
            // Remembers the length before " tss where " so that text can be cut when no filter
            // follows.
            int oldLength = subQuery.SqlBuffer.Length;
            subQuery.SqlBuffer.Append(" tss where ");
            int newLength = subQuery.SqlBuffer.Length;
            bool needAnd = false;
            // needAlias is false, so the filters use bare column names, or the tss prefix for the
            // newest-version filter, inside the subquery.
            BuildMasterDimValues(table, subQuery.SqlBuffer, false, ref needAnd);
            BuildDimensionRestriction(table, subQuery.SqlBuffer, false, ref needAnd);
            BuildTableColFilterValues(table, subQuery.SqlBuffer, false, ref needAnd);
            // If no filter was appended, " tss where " is cut off, leaving "... from <table>" with
            // no alias.
            if (newLength == subQuery.SqlBuffer.Length)
            {
                subQuery.SqlBuffer.Length = oldLength;
            }
        }

        /// <summary>
        /// Adds one left outer join per distinct lookup key field, linking the value table to the
        /// key table through the referenced field, and selects every lookup value column not
        /// already mapped, as lf__ plus its UID, recording its result column.
        /// </summary>
        protected void BuildLookupItems()
        {
            List<LookupItem> lookupItems = QueryTableFields.LookupItems;
            if (lookupItems == null || lookupItems.Count == 0) return;
            _lookupAliases = new Dictionary<int, string>();
            int lookupIndex = 0;
            foreach (LookupItem item in lookupItems)
            {
                string keyTableAlias;
                if (!_lookupAliases.TryGetValue(item.KeyField.UID, out keyTableAlias))
                {
                    QueryTable keyTable = item.KeyField.Table;
                    QueryTable valueTable = item.ValueField.Table;
                    FieldDefine keyTableField = DataDefinitions.GetFieldByColumnName(keyTable.TableName, item.KeyField.FieldName);
                    FieldDefine keyField = DataDefinitions.GetField(keyTableField.ReferField);
                    // Aliases combine the value table's alias with a running counter, so the first
                    // lookup on alias t3 becomes t3_0.
                    keyTableAlias = string.Format("{0}_{1}", valueTable.Alias, lookupIndex++);
                    _fromJoinsTables.Append(" left outer join ");
                    _fromJoinsTables.Append(GetRealTableName(valueTable.TableName));
                    _fromJoinsTables.Append(' ');
                    _fromJoinsTables.Append(keyTableAlias);
                    _fromJoinsTables.Append(" on ");
                    _fromJoinsTables.Append(keyTableAlias);
                    _fromJoinsTables.Append('.');
                    _fromJoinsTables.Append(keyField.FieldName);
                    _fromJoinsTables.Append('=');
                    _fromJoinsTables.Append(keyTable.Alias);
                    _fromJoinsTables.Append('.');
                    _fromJoinsTables.Append(keyTableField.FieldName);
                    var valueTableInfo = DataDefinitions.FindTableByCode(valueTable.TableName);
                    if (valueTableInfo.SupportDatedVersion)
                    {
                        // needAnd starts true because the ON text already holds the key
                        // comparison.
                        bool needAnd = true;
                        BuildVersionFilterClause(_fromJoinsTables, valueTable, keyTableAlias + ".", keyField.FieldName, ref needAnd);
                    }
                    _lookupAliases.Add(item.KeyField.UID, keyTableAlias);
                }
                // A value column already present in _fieldColumnIndex is not selected again; the
                // gather function comes from the subclass hook.
                if (!ResultTable._fieldColumnIndex.ContainsKey(item.ValueNodeUID))
                {
                    string dimGather = GetFieldGatherFunc(item.ValueNodeUID, item.ValueField.DataType);
                    if (dimGather != null)
                    {
                        _selectFields.Append(dimGather);
                    }
                    _selectFields.Append(keyTableAlias);
                    _selectFields.Append('.');
                    _selectFields.Append(item.ValueField.FieldName);
                    if (dimGather != null)
                    {
                        _selectFields.Append(')');
                    }
                    _selectFields.Append(" as lf__");
                    _selectFields.Append(item.ValueNodeUID);
                    _selectFields.Append(',');
                    ResultTable._fieldColumnIndex.Add(item.ValueNodeUID, _nextColIndex++);
                }
            }
        }

        /// <summary>
        /// Valid only after BuildLookupItems has run with at least one lookup item, since the
        /// dictionary is created there.
        /// </summary>
        public string GetLookupAlias(LookupItem lookupItem)
        {
            return _lookupAliases[lookupItem.KeyField.UID];
        }

        private Dictionary<int, string> _lookupAliases;

        /// <summary>
        /// Hooks below default to no ordering, no grouping and no aggregates; subclasses override
        /// them to change the statement.
        /// </summary>
        protected virtual void BuildOrderBy()
        {
        }

        /// <summary>
        /// When true, extra key and dimension columns are wrapped in min( ) so they can appear
        /// beside a GROUP BY.
        /// </summary>
        protected virtual bool IsGroupingQuery
        {
            get { return false; }
        }

        /// <summary>
        /// Returns an aggregate prefix such as "min(" for a column; null means the column is
        /// selected unwrapped.
        /// </summary>
        protected virtual string GetFieldGatherFunc(int uid, int dataType)
        {
            return null;
        }

        protected virtual void BuildGroupBy()
        {
        }
        /// <summary>
        /// Joins the built WHERE text with the external row filter, if one was accepted. When
        /// CompareNullAsZero is off, rows where the filter expression is null are excluded as well.
        /// </summary>
        protected string WhereData()
        {
            var result = new StringBuilder(128);
            result.Append(_whereCondition);
            Node filterNode = this.ExternalRowFilterNode;
            if(filterNode != null)
            {
                if (_whereCondition.Length > 0) result.Append(" AND ");
                result.Append('(');
                filterNode.generateSQLExpression(this.ToJavaDatabaseType(), result, true, false);
                result.Append(')');
                if (!com.miletra.expression.operators.CompareOptions.CompareNullAsZero)
                {
                    result.Append(" AND NOT (");
                    filterNode.generateSQLIsNull(this.ToJavaDatabaseType(), result, true);
                    result.Append(')');
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Hands the assembled parts to ResultTable.SetSql with a Count(*) select list; the
        /// order-by text loses its trailing comma and the group-by text is passed as it is.
        /// </summary>
        protected virtual void ConnectSqlParts()
        {
            string selectFields ="Count(*)";

            string whereClause = WhereData();
            // The ROWNUM limit is added only to a non-empty where clause, so the Oracle statement
            // stops after the first matching row.
            if (!string.IsNullOrEmpty(whereClause) &&
                Dao.DatabaseType == CaltaFen.Nep.DA.DatabaseType.Oracle)
                whereClause = string.Format("({0}) and (ROWNUM <= 1)", whereClause);

            string orderByClause = _orderByClause.Length > 0 ? _orderByClause.ToString(0, _orderByClause.Length - 1) : "";

            ResultTable.SetSql(ForUpdateOnly, selectFields, _fromJoinsTables.ToString(), whereClause, orderByClause, _groupByClause.ToString());
        }

        /// <summary>
        /// Drops the last character, the trailing comma of the select list; the list must not be
        /// empty.
        /// </summary>
        public string SelectFields
        {
            get { return _selectFields.ToString(0, _selectFields.Length - 1); }
        }

        /// <summary>
        /// True when the table is in the full-join group, or when a full-join table's single key
        /// field refers to a field of this table, so that table counts as fully joined too.
        /// </summary>
        internal bool IsFullJoinTable(QueryTable queryTable)
        {
            if(0 <= _fullJoinTables.IndexOf(queryTable))
            {
                return true;
            }

            foreach(QueryTable fullTable in _fullJoinTables)
            {
                TableRunInfo fullTableInfo = this.DataDefinitions.GetTableInfo(fullTable.TableName);
                if (fullTableInfo.SingleKeyField != null &&
                    fullTableInfo.SingleKeyField.ReferField > 0)
                {
                    FieldDefine referredField = this.DataDefinitions.FindField(fullTableInfo.SingleKeyField.ReferField);
                    if (referredField != null &&
                        referredField.TableName.Equals(queryTable.TableName))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Convenience overload that builds the combined dimension set on every call instead of
        /// sharing it across tables.
        /// </summary>
        public static bool IsFullJoinTable(QueryTable queryTable,
            DimensionSet masterDimensions, DimensionSet loopDimensions)
        {
            DimensionCollection openMasterDimensions = null;
            return IsFullJoinTable(queryTable, masterDimensions, loopDimensions, ref openMasterDimensions);
        }

        /// <summary>
        /// A table is a full join only if it opens every loop dimension and its restriction pins
        /// none of the loop or master dimensions to a value (no entry or NoStrictDimValue). The
        /// combined dimension set is built once and reused through the ref parameter.
        /// </summary>
        private static bool IsFullJoinTable(QueryTable queryTable,
            DimensionSet masterDimensions, DimensionSet loopDimensions, ref DimensionCollection openMasterDimensions)
        {
            if (!queryTable.OpenDimensions.ContainsAll(loopDimensions))
            {
                return false;
            }
            if (openMasterDimensions == null)
            {
                openMasterDimensions = new DimensionCollection();
                openMasterDimensions.AddAll(loopDimensions);
                openMasterDimensions.UnionWith(masterDimensions);
            }
            // With neither loop nor master dimensions, no restriction can disqualify the table.
            if (openMasterDimensions.Count == 0)
            {
                return true;
            }
            bool isFullJoin = true;
            // A table with no restriction at all is always a full join once it opens every loop
            // dimension.
            if (queryTable.DimensionRestriction != null)
            {
                foreach (string masterDimension in openMasterDimensions)
                {
                    object value = queryTable.DimensionRestriction[masterDimension];
                    if (value != null && !object.ReferenceEquals(DimValueSet.NoStrictDimValue, value))
                    {
                        isFullJoin = false;
                        break;
                    }
                }
            }
            return isFullJoin;
        }
    }
}
