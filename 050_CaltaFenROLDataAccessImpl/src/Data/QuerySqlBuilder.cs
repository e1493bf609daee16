/*
 * Builds one SQL query over a set of query tables and records on ResultTable how its result
 * columns map back to fields, loop dimensions and update keys. BuildSql drives every step. Tables
 * are sorted into full-join, left-join and empty-join lists; tables that need one get a
 * sub-select; then each table adds its select columns, its join clause and its filters, in that
 * order. Finally ConnectSqlParts passes the pieces to ResultTable.SetSql. The parts are built up
 * in StringBuilder fields shared by all methods, and _nextColIndex must advance once for every
 * column written to the outer select list so recorded indexes match the reader's columns. Virtual
 * hooks let subclasses add grouping, aggregate functions, table ordering and ordering rules, and
 * static helpers build version filters, physical table names and a standalone lookup query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.operators;
using com.miletra.period;
using DatabaseType = CaltaFen.Nep.DA.DatabaseType;


namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    public class QuerySqlBuilder
    {
        /// <summary>
        /// Placeholder marker: ReplaceDimensionValues swaps every "##" + dimension + "##" in the
        /// finished SQL parts for that dimension's loop-column expression, so "##D##" becomes, for
        /// example, "Coalesce(a.F, b.F)".
        /// </summary>
        public const string DimensionValueSign = "##";

        /// <summary>
        /// Maps a logical table name to the physical name from GetRealTableName. Initialize does
        /// not clear it, so entries last for the life of this builder.
        /// </summary>
        private Dictionary<string, string> _tableNameCache = new Dictionary<string, string>();
        /// <summary>
        /// Tables joined on all loop dimensions. The first one is the main table, which goes into
        /// FROM. The rest are full outer joined, or, in union mode, left joined to the union of
        /// loop-dimension values.
        /// </summary>
        protected List<QueryTable> _fullJoinTables;
        /// <summary>
        /// Tables that open some loop dimensions but are not full-join tables. They are left outer
        /// joined to the loop-dimension expressions after all full-join tables are in place.
        /// </summary>
        protected List<QueryTable> _leftJoinTables;
        /// <summary>
        /// Tables that are joined only on master dimensions and their restrictions. The ON clause
        /// of each starts with "1=1" when nothing else applies.
        /// </summary>
        protected List<QueryTable> _emptyJoinTables;
        /// <summary>
        /// True when the loop dimensions include "序号" and either several tables are full joined or
        /// some left-join table opens "序号". In that case tables join on a computed f__order rank
        /// column instead of the stored field.
        /// </summary>
        protected bool _hasOrderJoin;
        /// <summary>
        /// Set by BuildSql for MySQL when more than one table is full joined. Each full-join table
        /// then contributes a select of its loop-dimension values to a Union named tlds, and every
        /// table is left joined to tlds.
        /// </summary>
        protected bool _unionLoopDimensions;
        /// <summary>
        /// Sub-select details per table alias. Only tables for which NeedSubQuery returned true
        /// have an entry.
        /// </summary>
        protected Dictionary<string, SubQueryInfo> _subQueryInfos;
        /// <summary>
        /// Aliases already written into the FROM part. The empty-join and left-join builders return
        /// early for an alias found here, so a table is emitted at most once.
        /// </summary>
        protected HashSet<string> _builtTableAliases;
        /// <summary>
        /// Column names and aliases already in the outer select list. A duplicate name gets the
        /// alias "tf__" + current count, so with five names recorded the next duplicate becomes
        /// tf__5.
        /// </summary>
        protected HashSet<string> _userFields;
        /// <summary>
        /// Field UID to the alias used in ORDER BY. Initialize seeds it with null for each ordered
        /// field; BuildSelectFields replaces that with a tf__ alias, and BuildDimensionFields with
        /// a d__ alias for later-bound loop-dimension fields.
        /// </summary>
        protected Dictionary<int, string> _orderByAliases;
        protected StringBuilder _selectFields;      // 选择的字段列表
        protected StringBuilder _fromJoinsTables;   // From后的关联表列表
        protected StringBuilder _whereCondition;    // Where后的条件列表
        /// <summary>
        /// Whether the next condition written to _whereCondition needs a leading " and ". Builders
        /// pass it by ref so conditions from different tables chain correctly.
        /// </summary>
        protected bool _whereNeedAnd;
        protected StringBuilder _orderByClause;     // 排序条件
        protected StringBuilder _groupByClause;     // 分组条件
        /// <summary>
        /// Dimension to the SQL expression holding its value across full-join tables. It grows as
        /// tables are joined, from "a.F" to "Coalesce(a.F, b.F)". In union mode it stays "tlds.F".
        /// </summary>
        protected Dictionary<string, string> _loopDimensionCoalesce; // 循环维度字段的Coalesce表达式
        /// <summary>
        /// Dimension to the aggregate opening text, such as "min(", taken from a selected field of
        /// that dimension. BuildDimensionFields wraps the dimension's output column with the same
        /// function.
        /// </summary>
        protected Dictionary<string, string> _dimensionGatherTypes;
        /// <summary>
        /// Zero-based index of the next outer select column. Every writer increments it once per
        /// column, and at each multiple of 1000 a padding column is inserted.
        /// </summary>
        protected int _nextColIndex;

        // 值筛选条件
        private Dictionary<int, string> _lookupAliases;

        /// <summary>
        /// 初始化一个查询语句构建器实例
        /// </summary>
        /// <param name="dataDefinitions">数据库定义缓存</param>
        /// <param name="dao">数据库访问对象</param>
        public QuerySqlBuilder(DataDefinitionsCache dataDefinitions, IDao dao)
        {
            // Only the DAO and definitions are fixed at construction. Every other input is set
            // through properties before BuildSql runs.
            Dao = dao;
            DataDefinitions = dataDefinitions;
            OrderByItems = new List<OrderByItem>(2);
            // By default the version filter uses the single-date branch: rows valid today, because
            // the start date below is the invalid marker.
            QueryVersionDate = DateTime.Today;
            QueryVersionStartDate = TableDefine.DateVersionInvalidValue;
        }

        #region 输入属性(创建后输入的属性)

        /// <summary>
        /// 数据库访问对象
        /// </summary>
        public IDao Dao
        {
            get;
            private set;
        }

        /// <summary>
        /// 数据库定义缓存
        /// </summary>
        public DataDefinitionsCache DataDefinitions
        {
            get;
            private set;
        }

        /// <summary>
        /// 查询表分配器
        /// </summary>
        public QueryAllocator QueryAllocator
        {
            // Used only by GetTranslateField, to allocate the query field of a dimension's parent
            // table.
            get;
            set;
        }

        /// <summary>
        /// 主表维度，空表和全关联表都关联这些维度的值
        /// </summary>
        public DimensionSet MasterDimensions
        {
            // Each master dimension a table opens becomes an equality with a shared parameter (P0,
            // P1, ...) in that table's filter.
            get;
            set;
        }

        /// <summary>
        /// 表和字段区域
        /// </summary>
        public QueryRegion QueryTableFields
        {
            // Enumerated as table-to-fields pairs. It also supplies the loop dimensions, SQL
            // expressions, lookup items and writable-table checks.
            get;
            set;
        }
        // 当 "为数据更新时，仅查询键值字段"
        public bool ForUpdateOnly
        {
            // When true, BuildSql skips the dimension, lookup-value and row-key filters, and the
            // flag is passed on to ResultTable.SetSql.
            get;
            set;
        }

        /// <summary>
        /// 主查询表名（仅在实体查询中由查询实体指定为主查询主表）
        /// </summary>
        public string PrimaryQueryTableName
        {
            // When set, ClassifyTables keeps exactly one matching table as the full-join table and
            // moves every other full-join table to the left-join or empty-join list.
            get;
            set;
        }
        /// <summary>
        /// 查询的排序依据，如果为null，将按维度字段排序
        /// </summary>
        public List<OrderByItem> OrderByItems
        {
            // Initialize enumerates this list, so it must not be null when BuildSql runs. An empty
            // list lets BuildDimensionFields add a default order by loop dimensions when
            // UseDefaultOrderBy is set.
            get;
            set;
        }

        /// <summary>
        /// 无表达式排序规则时，是否使用默认排序
        /// </summary>
        public bool UseDefaultOrderBy
        {
            // Read only by BuildDimensionFields. Without it, no default ORDER BY is written even
            // when OrderByItems is empty.
            get;
            set;
        }

        /// <summary>
        /// 数据版本关联的日期
        /// </summary>
        public DateTime QueryVersionDate
        {
            // The version date that BuildVersionFilterClause compares with SYS_VER_BEGIN and
            // SYS_VER_END. Special marker dates select the "all versions" or "latest version"
            // branches.
            get;
            set;
        }

        /// <summary>
        /// 数据版本起始日期
        /// </summary>
        public DateTime QueryVersionStartDate
        {
            // When left at TableDefine.DateVersionInvalidValue, version filters test a single
            // date; otherwise they test the range from this date to QueryVersionDate.
            get;
            set;
        }

        /// <summary>
        /// 列的值筛选条件
        /// </summary>
        public QueryFilterValueClassify ColValueFilters
        {
            // May be null; every filter builder then returns at once. Building also changes it:
            // dimension-field filters are moved into dimension filters, and RowKeyDataList may be
            // cleared.
            get;
            set;
        }

        /// <summary>
        /// 临时结果表，将要构造的查询语句将保存在这里面
        /// </summary>
        public DataTableWrapper ResultTable
        {
            // Receives the SQL parts and all column, update, argument and temp-table metadata
            // produced while building.
            get;
            set;
        }

        /// <summary>
        /// 循环维度集合
        /// </summary>
        public DimensionSet LoopDimensions
        {
            // Copied from QueryTableFields.Dimensions at the start of ClassifyTables. Every later
            // step iterates it in this order, which also fixes the d__ aliases.
            get;
            private set;
        }

        /// <summary>
        /// 外部提供的行过滤条件
        /// </summary>
        protected Node ExternalRowFilterNode
        {
            // Set only through TrySetRowFilterNode. WhereData turns it into an extra AND
            // condition.
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Accepts a node only when it is non-null and can be turned into SQL for the current
        /// database type. Otherwise any earlier node is kept, and false means this filter is not
        /// added to the SQL.
        /// </summary>
        internal bool TrySetRowFilterNode(Node node)
        {
            if (node != null)
            {
                if (node.canConvertToSQL(ToJavaDatabaseType()))
                {
                    ExternalRowFilterNode = node;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 将数据库类型转换为内核使用的整数表示
        /// </summary>
        /// <returns></returns>
        protected int ToJavaDatabaseType()
        {
            // Uses the DAO's database type, so the same codes go to every expression-library call
            // made while building.
            return ToJavaDatabaseType(Dao.DatabaseType);
        }

        /// <summary>
        /// Maps the database type to the integer code passed to expression-library methods such as
        /// canConvertToSQL and WriteSQLConstValue: Oracle gives 1, SqlServer 2, MySql 4, anything
        /// else 0.
        /// </summary>
        public static int ToJavaDatabaseType(DatabaseType dbType)
        {
            switch (dbType)
            {
                case DatabaseType.Oracle:
                    return 1;
                case DatabaseType.MySql:
                    return 4;
                case DatabaseType.SqlServer:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Writes only the date part in yyyy-MM-dd form inside the database's own date conversion,
        /// padded with spaces so it can be joined straight into a condition. Any other database
        /// throws NotSupportedException.
        /// </summary>
        public static string GetSqlDate(DatabaseType dbType, DateTime dateValue)
        {
            switch (dbType)
            {
                case DatabaseType.Oracle:
                    return string.Format(" to_date('{0}','yyyy-mm-dd') ", dateValue.ToString("yyyy-MM-dd"));
                case DatabaseType.MySql:
                    return string.Format(" str_to_date('{0}','%Y-%m-%d') ", dateValue.ToString("yyyy-MM-dd"));
                case DatabaseType.SqlServer:
                    return string.Format(" CAST('{0}' AS DATE) ", dateValue.ToString("yyyy-MM-dd"));
                default:
                    throw new NotSupportedException("数据库不支持日期常量");
            }
        }

        #region 构建查询的方法

        /// <summary>
        /// Returns false when no table qualifies for a full join; the query is then a constant
        /// select from DUAL. The order of steps matters. Classification must come before
        /// InitSubQuerys because NeedSubQuery reads the lists and union flag. Full-join tables must
        /// come before left and empty ones because they fill the coalesce expressions used in the
        /// join conditions. BuildDimensionFields must come before the dimension and row-key filters
        /// because they read _loopDimensionInfos. BuildLookupItems must come before lookup filters
        /// because it creates the aliases.
        /// </summary>
        public bool BuildSql()
        {
            Initialize();

            ClassifyTables();

            OptimizeTableOrders();

            // With a single full-join table there is nothing to full join, so union mode is
            // switched on only from two tables up.
            if (Dao.DatabaseType == DatabaseType.MySql && _fullJoinTables.Count > 1)
            {
                // MySQL不支持全关联
                _unionLoopDimensions = true;
            }

            InitSubQuerys();

            // The trailing comma in "1," is trimmed by ConnectSqlParts. ResultTable still receives
            // a complete statement.
            if (_fullJoinTables.Count <= 0)
            {
                _selectFields.Append("1,");
                _fromJoinsTables.Append("DUAL");
                ConnectSqlParts();
                return false;
            }

            // 创建主表，第一个全关联表为主表
            QueryTable mainTable = _fullJoinTables[0];
            // In union mode the main table is also joined to tlds rather than placed in FROM, so
            // its loop columns must be registered as tlds.F expressions before any join condition
            // is written.
            if (_unionLoopDimensions)
            {
                InitLoopDimensionFieldsCoalesce(mainTable);
            }

            // The main table is passed as well: BuildFullJoinTable compares references to decide
            // between FROM and a join.
            foreach (QueryTable table in _fullJoinTables)
            {
                BuildFullJoinTable(table, mainTable);
            }

            if (_unionLoopDimensions)
            {
                // Runs after every full-join sub-select is finished, because it reads their
                // SqlLoopDimensions. It inserts the union at the start of FROM, ahead of all
                // joins.
                BuildLoopDimensionsTable();
            }

            // Each empty-join and left-join table is also listed on ResultTable together with its
            // fields, in the same order for both lists.
            foreach (QueryTable table in _emptyJoinTables)
            {
                BuildEmptyJoinTable(table, mainTable);
                ResultTable._leftJoinTables.Add(table);
                ResultTable._leftJoinFields.Add(QueryTableFields.GetTableFields(table));
            }

            foreach (QueryTable table in _leftJoinTables)
            {
                // 此时主表应该已经创建
                BuildLeftJoinTable(table, mainTable);
                ResultTable._leftJoinTables.Add(table);
                ResultTable._leftJoinFields.Add(QueryTableFields.GetTableFields(table));
            }

            // Adds one output column per loop dimension, or reuses update-key columns, and records
            // each dimension's column index and data type.
            BuildDimensionFields();
            BuildRowIDField();

            if (ForUpdateOnly == false)
            {
                // With exactly one loop dimension, row keys become an IN filter on that dimension
                // and RowKeyDataList is cleared, so BuildRowKeyDataFilters later writes nothing.
                if (QueryTableFields.Dimensions.Count == 1)
                {
                    ConvertRowKeyFilterToDimensionFilter();
                }

                BuildDimensionFilterValues(_whereCondition, ref _whereNeedAnd);
            }

            // Runs whether or not ForUpdateOnly is set, adding lookup joins and their lf__ value
            // columns.
            BuildLookupItems();

            if (ForUpdateOnly == false)
            {
                BuildLookupColFilterValues(_whereCondition, true, ref _whereNeedAnd);
                BuildRowKeyDataFilters(_whereCondition, ref _whereNeedAnd);
            }

            // Group by first, then order by; the base class writes no GROUP BY.
            BuildGroupBy();
            BuildOrderBy();

            ConnectSqlParts();

            return true;
        }

        /// <summary>
        /// Builds one full-join table. Loop-dimension columns, select columns and update-key
        /// columns are written into the sub-select's column list before FinishSubQuery closes it
        /// with FROM and WHERE. Only after that can the join embed the sub-select text. When there
        /// is a sub-select, master-dimension, restriction and column filters are already inside it,
        /// so the outer WHERE gets them only for plain tables.
        /// </summary>
        private void BuildFullJoinTable(QueryTable table, QueryTable mainTable)
        {
            SubQueryInfo subQuery;
            QueryFields tableFields = QueryTableFields.GetTableFields(table);
            if (!_subQueryInfos.TryGetValue(table.Alias, out subQuery))
            {
                subQuery = null;
            }
            BuildLoopDimensionFields(table, tableFields, subQuery);
            BuildSelectFields(table, tableFields, subQuery, true);
            BuildUpdateTableAndKeyFields(table, tableFields, subQuery);

            if (subQuery != null)
            {
                FinishSubQuery(table, subQuery);
            }

            bool needAnd = false;
            // A non-main table, or any table in union mode, is joined ON its loop dimensions. If
            // it opens none, "1=1" keeps the ON clause valid. The main table outside union mode
            // becomes the plain FROM item.
            if (!Object.ReferenceEquals(table, mainTable) || _unionLoopDimensions)
            {
                BuildJoinTable(table, subQuery, true, ref needAnd);
                if (!needAnd)
                {
                    _fromJoinsTables.Append("1=1");
                }
            }
            else
            {
                BuildFromTable(table, subQuery, true);
            }

            if (subQuery == null)
            {
                // For full-join tables these filters go into the outer WHERE, because a full outer
                // join has no preserved side on which an ON condition could restrict rows.
                BuildMasterDimValues(table, _whereCondition, table.Alias + ".", ref _whereNeedAnd);

                // 主表维度和块指定维度过滤
                BuildDimensionRestriction(table, _whereCondition, true, ref _whereNeedAnd);
                BuildTableColFilterValues(table, _whereCondition, true, ref _whereNeedAnd);
            }
        }

        /// <summary>
        /// Builds an empty-join table. It writes no loop-dimension or update-key columns. Its
        /// master-dimension and restriction conditions go into its ON clause, so in the left outer
        /// join they narrow only the joined rows and do not remove outer rows. Its column filters
        /// still go to WHERE.
        /// </summary>
        private void BuildEmptyJoinTable(QueryTable table, QueryTable mainTable)
        {
            if (_builtTableAliases.Contains(table.Alias))
            {
                return;
            }

            SubQueryInfo subQuery;
            QueryFields tableFields = QueryTableFields.GetTableFields(table);
            if (!_subQueryInfos.TryGetValue(table.Alias, out subQuery))
            {
                subQuery = null;
            }

            BuildSelectFields(table, tableFields, subQuery, false);

            if (subQuery != null)
            {
                FinishSubQuery(table, subQuery);
            }

            bool needAnd = false;

            BuildJoinTable(table, subQuery, false, ref needAnd);

            if (subQuery == null)
            {
                // The needAnd here is local to this ON clause and was reset to false by
                // BuildJoinTable, so the first master-dimension condition is written right after "
                // on ".
                BuildMasterDimValues(table, _fromJoinsTables, table.Alias + ".", ref needAnd);

                // 主表维度和块指定维度过滤
                BuildDimensionRestriction(table, _fromJoinsTables, true, ref needAnd);

                BuildTableColFilterValues(table, _whereCondition, true, ref _whereNeedAnd);
            }

            // When the table opens no loop dimension and has no master dimension or restriction,
            // the ON clause would be empty; "1=1" fills it.
            if (!needAnd)
            {
                _fromJoinsTables.Append("1=1");
            }
        }

        /// <summary>
        /// Builds a left-join table like an empty-join one, but with loop-dimension columns in its
        /// sub-select. Every left-join table opens at least one loop dimension, so BuildJoinTable
        /// always writes an ON condition and no "1=1" fallback is needed.
        /// </summary>
        private void BuildLeftJoinTable(QueryTable table, QueryTable mainTable)
        {
            if (_builtTableAliases.Contains(table.Alias))
            {
                return;
            }

            SubQueryInfo subQuery;
            QueryFields tableFields = QueryTableFields.GetTableFields(table);
            if (!_subQueryInfos.TryGetValue(table.Alias, out subQuery))
            {
                subQuery = null;
            }

            BuildLoopDimensionFields(table, tableFields, subQuery);
            BuildSelectFields(table, tableFields, subQuery, false);

            if (subQuery != null)
            {
                FinishSubQuery(table, subQuery);
            }

            bool needAnd = false;

            BuildJoinTable(table, subQuery, false, ref needAnd);

            if (subQuery == null)
            {
                BuildMasterDimValues(table, _fromJoinsTables, table.Alias + ".", ref needAnd);

                // 主表维度和块指定维度过滤
                BuildDimensionRestriction(table, _fromJoinsTables, true, ref needAnd);

                BuildTableColFilterValues(table, _whereCondition, true, ref _whereNeedAnd);
            }
        }

        #endregion

        #region 初始化

        /// <summary>
        /// 初始化在构建SQL时将会使用的对象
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

            foreach (OrderByItem item in OrderByItems)
            {
                if (item.Field != null)
                {
                    _orderByAliases[item.Field.UID] = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// 对所有表进行分类，生成如下集合：
        /// 主表集合（包括全关联表集合和左关联表集合）
        /// 空表集合
        /// </summary>
        protected void ClassifyTables()
        {
            // openMasterDimensions starts null and is filled on the first IsFullJoinTable call,
            // then reused for the remaining tables through the ref argument.
            LoopDimensions = QueryTableFields.Dimensions;
            DimensionCollection openMasterDimensions = null;
            foreach (var kv in QueryTableFields)
            {
                QueryTable queryTable = kv.Key;

                // 表与循环维度都不相关时，作为空关联表
                if (LoopDimensions.Count > 0 && !queryTable.OpenDimensions.ContainsAny(LoopDimensions))
                {
                    _emptyJoinTables.Add(queryTable);
                    continue;
                }

                bool isFullJoinTable = IsFullJoinTable(queryTable, MasterDimensions, LoopDimensions, ref openMasterDimensions);

                if (isFullJoinTable)
                {
                    _fullJoinTables.Add(queryTable);
                }
                else if (queryTable.OpenDimensions.ContainsAny(LoopDimensions))
                {
                    _leftJoinTables.Add(queryTable);
                }
                else
                {
                    // 此表只为关联值使用
                    _emptyJoinTables.Add(queryTable);
                }
            }

            // More than 20 full-join tables is treated as a configuration error and stops the
            // build.
            if (_fullJoinTables.Count > 20)
            {
                throw new ROLDataException("全关联表过多，请检查参数配置是否正确");
            }

            // 全关联表中同时有数据表和基础/业务表时，将非主查询表的基础/业务表移出全关联表
            if (_fullJoinTables.Count > 1)
            {
                // Table kinds other than Data, Base and Business set neither flag, so they never
                // trigger the move below.
                bool hasDataTable = false;
                bool hasBaseTable = false;
                foreach (QueryTable table in _fullJoinTables)
                {
                    TableDefine tableDefine = DataDefinitions.GetTableByCode(table.TableName);
                    switch (tableDefine.Kind)
                    {
                        case TableKind.Data:
                            hasDataTable = true;
                            break;

                        case TableKind.Base:
                        case TableKind.Business:
                            hasBaseTable = true;
                            break;
                    }
                }

                if (hasDataTable && hasBaseTable)
                {
                    // Walks backwards so RemoveAt does not shift entries that have not been
                    // visited yet. Data tables and the primary query table always stay.
                    for (int i = _fullJoinTables.Count - 1; i >= 0; --i)
                    {
                        QueryTable table = _fullJoinTables[i];
                        if (!table.TableName.Equals(PrimaryQueryTableName))
                        {
                            TableDefine tableDefine = DataDefinitions.GetTableByCode(table.TableName);
                            if (tableDefine.Kind == TableKind.Business || tableDefine.Kind == TableKind.Base)
                            {
                                _fullJoinTables.RemoveAt(i);
                                // 如果有循环维度，则参与数据循环查询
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

            // 唯一的全关联表为状态表时，将所有左关联表移动到全关联表
            if (_fullJoinTables.Count == 1)
            {
                // These three table names mark status tables. When one is the only full-join
                // table, every left-join table is promoted to a full join on the loop dimensions.
                if (_fullJoinTables[0].TableName == "SYS_DATASTATE" ||
                    _fullJoinTables[0].TableName == "SYS_DATASTATERECORD" ||
                    _fullJoinTables[0].TableName == "SYS_CHECK_STATE")
                {
                    _fullJoinTables.AddRange(_leftJoinTables);
                    _leftJoinTables.Clear();
                }
            }

            // 指定实体查询的主表（主要由实体查询引擎指定）
            if (!string.IsNullOrEmpty(PrimaryQueryTableName))
            {
                // The first full-join table with the primary name and no period modifier or
                // dimension restriction becomes the only full-join table. Every other one is
                // demoted: to empty join when there are no loop dimensions, otherwise to left
                // join. No match throws IncorrectQueryException.
                QueryTable primaryMainTable = null;
                foreach (QueryTable table in _fullJoinTables)
                {
                    if (primaryMainTable == null && PrimaryQueryTableName.Equals(table.TableName) && table.PeriodModifier == null && table.DimensionRestriction == null)
                    {
                        primaryMainTable = table;
                        continue;
                    }
                    if (LoopDimensions.Count == 0)
                    {
                        _emptyJoinTables.Add(table);
                    }
                    else
                    {
                        _leftJoinTables.Add(table);
                    }
                }

                if (primaryMainTable == null)
                {
                    throw new IncorrectQueryException("实体查询主表设置错误");
                }

                // 将primaryMainTable设置为唯一的全关联表
                _fullJoinTables.Clear();
                _fullJoinTables.Add(primaryMainTable);
            }

            // Stops at the first left-join table that opens "序号". The flag is then combined with
            // the full-join count below.
            bool isHasOrderField = false;
            foreach (QueryTable item in _leftJoinTables)
            {
                isHasOrderField = item.OpenDimensions.Contains("序号");
                if (isHasOrderField)
                {
                    break;
                }
            }

            // Example: loop dimensions containing "序号" with two full-join tables make this true;
            // with one full-join table and no left table opening "序号" it stays false.
            _hasOrderJoin = LoopDimensions.IndexOf("序号") >= 0 &&
                            (_fullJoinTables.Count > 1 || isHasOrderField);

            // 权限表ID
            if (_fullJoinTables.Count > 0)
            {
                // The authorisation table id is taken from the first full-join table as it stands
                // before OptimizeTableOrders runs.
                ResultTable._authTableId = DataDefinitions.GetTableByTableName(_fullJoinTables[0].TableName).ID;
            }
        }

        /// <summary>
        /// Hook for subclasses to reorder the classified lists before sub-selects are created. It
        /// runs before the main table is taken as _fullJoinTables[0].
        /// </summary>
        protected virtual void OptimizeTableOrders()
        {
            return;
        }

        /// <summary>
        /// Creates a SubQueryInfo, with a buffer starting "select ", for each table NeedSubQuery
        /// selects. The buffer is sized about 8 characters per field plus 64. In union mode a
        /// second buffer collects the same loop-dimension columns for the union branch; when there
        /// are no loop dimensions it starts with "1," so the branch still has a column.
        /// </summary>
        protected void InitSubQuerys()
        {
            QueryTable table;
            SubQueryInfo subQuery;

            foreach (var kv in QueryTableFields)
            {
                table = kv.Key;

                if (NeedSubQuery(table))
                {
                    subQuery = new SubQueryInfo();
                    subQuery.UseTempTable = false;
                    subQuery.IsSumMerge = table.HasSumMerge();
                    subQuery.TranslateField = GetTranslateField(table, out subQuery.TranslateDimension);
                    subQuery.SqlBuffer = new StringBuilder(kv.Value.Count * 8 + 64);
                    subQuery.SqlBuffer.Append("select ");
                    _subQueryInfos.Add(table.Alias, subQuery);

                    if (_unionLoopDimensions)
                    {
                        subQuery.SqlLoopDimensions = new StringBuilder(64);
                        subQuery.SqlLoopDimensions.Append("select ");

                        if (LoopDimensions.Count == 0)
                        {
                            subQuery.SqlLoopDimensions.Append("1,");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Results are cached per logical name. Design-time data adds "DES_" in front of Base,
        /// Business and Configure tables. After that, a table using data areas is renamed by the
        /// area manager with the upper-cased area code, and an empty answer keeps the current name.
        /// Example: a design-time Base table T with no area becomes "DES_T".
        /// </summary>
        private string GetRealTableName(string tableName)
        {
            string tableCode;
            if (_tableNameCache.TryGetValue(tableName, out tableCode))
            {
                return tableCode;
            }

            tableCode = tableName;

            TableDefine tableDefine = DataDefinitions.GetTableByTableName(tableName);
            // 如果是设计时数据，表名前需加DES_
            if (ResultTable.DesignTimeData)
            {
                if (tableDefine.Kind == TableKind.Business || tableDefine.Kind == TableKind.Base || tableDefine.Kind == TableKind.Configure)
                {
                    tableCode = "DES_" + tableCode;
                }
            }

            // 如果需要区域，表名前需要加区域
            if (!string.IsNullOrEmpty(ResultTable.DataAreaCode) &&
                tableDefine.UseDataAreas)
            {
                IAreaManager area = AreaManagerFactory.NewInstance();
                string realName = area.GetFullName(ResultTable.DataAreaCode.ToUpper(), tableCode);
                if (!string.IsNullOrEmpty(realName))
                {
                    tableCode = realName;
                }
            }

            _tableNameCache[tableName] = tableCode;
            return tableCode;
        }

        /// <summary>
        /// Same renaming as the instance version, for callers without a builder. It reads the cache
        /// passed in and keeps no name cache of its own.
        /// </summary>
        public static string GetRealTableName(DefinitionsCache cache, string tableName, string dataAreaCode, bool designTimeData)
        {
            string tableCode = tableName;

            TableDefine tableDefine = cache.DataDefinitions.GetTableByTableName(tableName);
            // 如果是设计时数据，表名前需加DES_
            if (designTimeData)
            {
                if (tableDefine.Kind == TableKind.Business || tableDefine.Kind == TableKind.Base || tableDefine.Kind == TableKind.Configure)
                {
                    tableCode = "DES_" + tableCode;
                }
            }

            // 如果需要区域，表名前需要加区域
            if (!string.IsNullOrEmpty(dataAreaCode) &&
                tableDefine.UseDataAreas)
            {
                IAreaManager area = AreaManagerFactory.NewInstance();
                string realName = area.GetFullName(dataAreaCode.ToUpper(), tableCode);
                if (!string.IsNullOrEmpty(realName))
                {
                    tableCode = realName;
                }
            }

            return tableCode;
        }

        /// <summary>
        /// Writes each open loop-dimension column into the table's sub-select and copies the same
        /// text into the union branch. The translate dimension is written as Coalesce(tsm.parent,
        /// tss.field) aliased back to the field name, so the parent value replaces the child value
        /// where the translate join finds a row. When an order join applies, it adds an f__order
        /// rank column. Example on Oracle with open dimensions A and "序号": "rank () over(partition
        /// by FA order by ORD) f__order".
        /// </summary>
        protected void BuildLoopDimensionFields(QueryTable table, QueryFields tableFields, SubQueryInfo subQuery)
        {
            if (subQuery == null)
            {
                return;
            }

            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);

            // 在排序表达式中使用当前循环维度序号查询时，根据父节点生成排序
            StringBuilder rankByGroupFields = null;

            // 短路求值确保OrderField有值
            if (_hasOrderJoin && tableInfo.OrderField != null && table.OpenDimensions.Contains("序号"))
            {
                // A non-null buffer marks that this table computes f__order. It collects the other
                // open loop-dimension fields that form the rank's partition key.
                rankByGroupFields = new StringBuilder(64);
            }

            for (int i = 0, j = LoopDimensions.Count; i < j; ++i)
            {
                string dimension = LoopDimensions[i];
                if (table.OpenDimensions.Contains(dimension))
                {
                    // Remembers where this column's text starts, so exactly that fragment can be
                    // copied to the union branch.
                    int startPos1 = subQuery.SqlBuffer.Length;
                    FieldDefine field = tableInfo.GetDimensionField(dimension);

                    // 父节点
                    if (subQuery.TranslateDimension == dimension)
                    {
                        // The parent table's field for the same dimension comes first, with the
                        // table's own field as the fallback.
                        subQuery.SqlBuffer.Append("Coalesce(tsm.");
                        subQuery.SqlBuffer.Append(DataDefinitions.GetTableInfo(subQuery.TranslateField.TableName).GetDimensionField(dimension).FieldName);
                        subQuery.SqlBuffer.Append(", tss.");
                    }
                    else if (subQuery.TranslateField != null)
                    {
                        // With a translate join the sub-select has two tables, so plain columns
                        // need the tss qualifier.
                        subQuery.SqlBuffer.Append("tss.");
                    }

                    subQuery.SqlBuffer.Append(field.FieldName);

                    if (subQuery.TranslateDimension == dimension)
                    {
                        subQuery.SqlBuffer.Append(") as ");
                        subQuery.SqlBuffer.Append(field.FieldName);
                    }
                    subQuery.SqlBuffer.Append(',');

                    if (rankByGroupFields != null && !"序号".Equals(dimension))
                    {
                        if (Dao.DatabaseType == DatabaseType.Oracle)
                        {
                            rankByGroupFields.Append(field.FieldName).Append(',');
                        }
                        else if (Dao.DatabaseType == DatabaseType.MySql)
                        {
                            // MySQL builds one string key from the partition fields with concat.
                            // Non-string fields are cast, for example "concat(CAST(A AS
                            // NVARCHAR(1000)), B".
                            if (rankByGroupFields.Length == 0)
                            {
                                rankByGroupFields.Append("concat(");
                            }
                            else
                            {
                                rankByGroupFields.Append(", ");
                            }
                            if (field.Type != FieldType.String)
                            {
                                rankByGroupFields.Append("CAST(");
                            }
                            rankByGroupFields.Append(field.FieldName);
                            if (field.Type != FieldType.String)
                            {
                                rankByGroupFields.Append(" AS NVARCHAR(1000))");
                            }
                        }
                    }

                    // When ranking, the raw "序号" column is kept out of the union branch; that
                    // branch gets the f__order column added below instead.
                    if (rankByGroupFields == null || !"序号".Equals(dimension))
                    {
                        if (subQuery.SqlLoopDimensions != null)
                        {
                            subQuery.SqlLoopDimensions.Append(subQuery.SqlBuffer.ToString(startPos1,
                                subQuery.SqlBuffer.Length - startPos1));
                        }
                    }
                }
            }

            // 添加排序字段
            if (rankByGroupFields != null)
            {
                int startPos2 = subQuery.SqlBuffer.Length;

                if (Dao.DatabaseType == DatabaseType.Oracle)
                {
                    subQuery.SqlBuffer.Append("rank () over(");
                    if (rankByGroupFields.Length > 0)
                    {
                        // Drops the trailing comma left by the last partition field before the
                        // list is written after "partition by".
                        rankByGroupFields.Length = rankByGroupFields.Length - 1;
                        subQuery.SqlBuffer.Append("partition by ");
                        subQuery.SqlBuffer.Append(rankByGroupFields);
                    }
                    subQuery.SqlBuffer.Append(" order by ");
                    subQuery.SqlBuffer.Append(tableInfo.OrderField.FieldName);
                    subQuery.SqlBuffer.Append(") f__order,");
                }
                else if (Dao.DatabaseType == CaltaFen.Nep.DA.DatabaseType.MySql)
                {
                    if (rankByGroupFields.Length == 0)
                    {
                        // With no other open dimension, MySQL numbers rows with a plain counter.
                        // FinishSubQuery sets it to 0 in a derived table and orders rows by the
                        // order field.
                        subQuery.SqlBuffer.Append(string.Format("@r_{0} := @r_{0} + 1 AS f__order", table.Alias));
                    }
                    else
                    {
                        // Skips the 7 characters of "concat(" to keep the bare field list for
                        // FinishSubQuery's ORDER BY. The counter resets to 1 whenever @rb_ (the
                        // previous key) differs from the current concat key.
                        subQuery.RankByFields = rankByGroupFields.ToString(7, rankByGroupFields.Length - 7);
                        rankByGroupFields.Append(")");
                        subQuery.SqlBuffer.Append(string.Format("@r_{0} := IF(@rb_{0}={1}, @r_{0}+1, 1) AS f__order, " +
                                                                "@rb_{0} := {1},", table.Alias,
                            rankByGroupFields.ToString()));
                    }
                }

                // Copies the rank column into the union branch as well, so the union rows carry
                // the same f__order values used for joining.
                if (subQuery.SqlLoopDimensions != null)
                {
                    subQuery.SqlLoopDimensions.Append(subQuery.SqlBuffer.ToString(startPos2,
                        subQuery.SqlBuffer.Length - startPos2));
                }
            }
        }

        /// <summary>
        /// Outside union mode each call wraps the existing expression. For tables a, b and c with
        /// field F: "a.F", then "Coalesce(a.F, b.F)", then "Coalesce(Coalesce(a.F, b.F), c.F)". In
        /// union mode only the first call per dimension counts, giving "tlds." plus that field
        /// name.
        /// </summary>
        protected void CoalesceLoopDimensionField(string dimension, string tableAlias, string fieldName)
        {
            if (!_unionLoopDimensions)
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
            else
            {
                // 使用循环维度子查询的字段
                if (!_loopDimensionCoalesce.ContainsKey(dimension))
                {
                    _loopDimensionCoalesce[dimension] = string.Format("{0}.{1}", "tlds", fieldName);
                }
            }
        }

        /// <summary>
        /// Writes each field of the table to the outer select list, and to the sub-select unless it
        /// is a later-bound loop-dimension column that BuildLoopDimensionFields already wrote. Each
        /// field gets its column index. Loop-dimension fields are recorded in
        /// _laterBindDimensionFields, and any aggregate they use becomes the dimension's aggregate.
        /// Then the table's SQL expressions are appended the same way.
        /// </summary>
        protected void BuildSelectFields(QueryTable table, QueryFields tableFields, SubQueryInfo subQuery, bool isFullJoin)
        {
            if (tableFields == null)
            {
                return;
            }

            TableRunInfo tableInfo = null;
            // Definitions are loaded only when loop dimensions exist; without them no field can be
            // later-bound.
            if (LoopDimensions.Count > 0)
            {
                tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            }

            foreach (QueryField queryField in tableFields)
            {
                bool isLaterBind = false;
                string gather = GetFieldGatherFunc(queryField.UID, queryField.DataType);

                if (tableInfo != null)
                {
                    string dimension = tableInfo.GetDimensionName(queryField.FieldName);

                    if (dimension != null && LoopDimensions.Contains(dimension) && table.OpenDimensions.Contains(dimension))
                    {
                        if (gather != null)
                        {
                            _dimensionGatherTypes[dimension] = gather;
                        }

                        // 只绑定循环中用到的维度值
                        ResultTable._laterBindDimensionFields.Add(queryField.UID, dimension);
                        isLaterBind = true;
                    }
                }

                AppendSelectSql(queryField, gather, _selectFields, null);

                // 需要排序的字段或重名字段使用别名
                string alias = null;
                // Fields used for ordering and repeated names both get a numbered alias. Otherwise
                // an aggregated field is aliased to its own name, so the aggregate column keeps
                // the plain field name.
                if (_orderByAliases.ContainsKey(queryField.UID) || _userFields.Contains(queryField.FieldName))
                {
                    alias = "tf__" + _userFields.Count;
                }
                else if (gather != null)
                {
                    alias = queryField.FieldName;
                }

                if (alias == null)
                {
                    _userFields.Add(queryField.FieldName);
                }
                else
                {
                    _userFields.Add(alias);
                    _selectFields.Append(" as ").Append(alias);
                }

                if (_orderByAliases.ContainsKey(queryField.UID))
                {
                    _orderByAliases[queryField.UID] = alias;
                }
                _selectFields.Append(',');

                // The outer column already carries the aggregate. Inside the sub-select the field
                // is written raw, or as Sum or Min under sum-merge.
                if (subQuery != null && !isLaterBind)
                {
                    AppendSelectSql(queryField, gather, subQuery.SqlBuffer, subQuery);
                }

                // Records the field's outer column, then checks whether the next index has reached
                // a multiple of 1000.
                ResultTable._fieldColumnIndex.Add(queryField.UID, _nextColIndex++);
                if (_nextColIndex % 1000 == 0)
                {
                    SkipOracleCol1000Bug(subQuery, queryField.Table.Alias);
                }
            }

            // Expressions are matched to this table by reference, so each expression is written
            // once, under the table that owns it.
            foreach (QuerySqlExpr sqlExpr in QueryTableFields.QuerySqlExprs)
            {
                if (object.ReferenceEquals(table, sqlExpr.Table))
                {
                    string gather = GetFieldGatherFunc(sqlExpr.UID, sqlExpr.DataType);
                    AppendSelectSqlExpr(sqlExpr, gather, _selectFields, subQuery);
                    _selectFields.Append(',');

                    ResultTable._fieldColumnIndex.Add(sqlExpr.UID, _nextColIndex++);
                    if (_nextColIndex % 1000 == 0)
                    {
                        SkipOracleCol1000Bug(subQuery, sqlExpr.Table.Alias);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the outer column at a multiple of 1000 with a dummy column. The sub-select gets "1
        /// as TempSkip__N" and the outer list selects alias.TempSkip__N, with N = index / 1000
        /// (1000 gives TempSkip__1). Without a sub-select there is nowhere to add the dummy, so it
        /// throws.
        /// </summary>
        private void SkipOracleCol1000Bug(SubQueryInfo subQuery, string tableAlias)
        {
            if (subQuery == null)
            {
                throw new ROLDataException("查询列数超出1000列，Oracle驱动不支持");
            }

            string tsk = "TempSkip__" + (_nextColIndex / 1000);
            subQuery.SqlBuffer.Append("1 as ");
            subQuery.SqlBuffer.Append(tsk);
            subQuery.SqlBuffer.Append(',');
            _selectFields.Append(tableAlias);
            _selectFields.Append('.');
            _selectFields.Append(tsk);
            _selectFields.Append(',');
            _nextColIndex++;
        }

        #region AppendSelectSql

        /// <summary>
        /// A "count(*)" expression on a table with a sub-select is computed once inside the
        /// sub-select as count_&lt;alias&gt;; the outer list refers to that alias, even when the
        /// count is used twice. Any other expression is copied verbatim into the buffer given.
        /// </summary>
        private void AppendSelectSqlExpr(QuerySqlExpr queryField, string gather, StringBuilder sqlBuffer, SubQueryInfo subQuery)
        {
            if (queryField.SqlExpr == "count(*)" && subQuery != null)
            {
                // 存在子查询时，count(*)在子查询中计算并添加别名
                string alias = "count_" + queryField.Table.Alias;
                if (!_userFields.Contains(alias))
                {
                    subQuery.SqlBuffer.Append(queryField.SqlExpr);
                    subQuery.SqlBuffer.Append(" as ").Append(alias);
                    subQuery.SqlBuffer.Append(',');
                    _userFields.Add(alias);
                }

                sqlBuffer.Append(alias);
                return;
            }

            sqlBuffer.Append(queryField.SqlExpr);
            _userFields.Add(queryField.SqlExpr);
        }

        /// <summary>
        /// Outer form: [gather]alias.field[)], where the caller adds comma and alias. Sub-select
        /// form: the raw field, prefixed with "tss." when a translate join is present, wrapped as
        /// Sum(...) for data type codes 1, 3 and 14 or Min(...) otherwise under sum-merge and
        /// aliased back to the field name, and always followed by its own comma.
        /// </summary>
        private void AppendSelectSql(QueryField queryField, string gather, StringBuilder sqlBuffer, SubQueryInfo subQuery)
        {
            if (subQuery == null)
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
                if (subQuery.IsSumMerge)
                {
                    if (queryField.DataType == 1 || queryField.DataType == 3 || queryField.DataType == 14)
                    {
                        sqlBuffer.Append("Sum(");
                    }
                    else
                    {
                        sqlBuffer.Append("Min(");
                    }
                }

                if (subQuery.TranslateField != null)
                {
                    sqlBuffer.Append("tss.");
                }

                sqlBuffer.Append(queryField.FieldName);

                if (subQuery.IsSumMerge)
                {
                    sqlBuffer.Append(") as ");
                    sqlBuffer.Append(queryField.FieldName);
                }
                sqlBuffer.Append(',');
            }
        }
        #endregion

        #region 添加与更新无关的字段

        /// <summary>
        /// Returns the column index of a field already selected for this table. Otherwise it
        /// appends the field, wrapped in min( for grouping queries and aliased tf__n when the name
        /// is taken, copies the raw name into the sub-select, and returns the index before
        /// incrementing. Example: with _nextColIndex at 7 it returns 7 and leaves 8.
        /// </summary>
        private int AppendExtraField(QueryTable table, QueryFields tableFields, SubQueryInfo subQuery, string fieldName)
        {
            int columnIndex = FindFieldColumnIndex(tableFields, fieldName);
            if (columnIndex >= 0)
            {
                return columnIndex;
            }

            string gather = IsGroupingQuery ? "min(" : null;

            // 需要添加的列
            if (gather != null)
            {
                _selectFields.Append(gather);
            }

            _selectFields.Append(table.Alias);
            _selectFields.Append('.');
            _selectFields.Append(fieldName);

            if (gather != null)
            {
                _selectFields.Append(')');
            }

            if (!_userFields.Contains(fieldName))
            {
                _userFields.Add(fieldName);
            }
            else
            {
                _selectFields.Append(" as tf__").Append(_userFields.Count);
                _userFields.Add("tf__" + _userFields.Count);
            }
            _selectFields.Append(',');

            if (subQuery != null)
            {
                subQuery.SqlBuffer.Append(fieldName);
                subQuery.SqlBuffer.Append(',');
            }

            int result = _nextColIndex++;
            if (_nextColIndex % 1000 == 0)
            {
                SkipOracleCol1000Bug(subQuery, table.Alias);
            }
            return result;
        }

        /// <summary>
        /// Only for writable tables. Records in a TableUpdateInfo the column indexes of the row id,
        /// the SYS_VER_BEGIN and SYS_VER_END version columns, and every dimension field, selecting
        /// any that are missing. The info is added to ResultTable so updates can find each row's
        /// keys.
        /// </summary>
        protected void BuildUpdateTableAndKeyFields(QueryTable table, QueryFields tableFields, SubQueryInfo subQuery)
        {
            if (!QueryTableFields.IsTableWritable(table.Alias))
            {
                return;
            }

            // 当查询中有SumMerge统计表达式、当前表和子查询中都需要合并数据
            string gather = subQuery != null && subQuery.IsSumMerge ? "min(" : null;

            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            TableUpdateInfo tableInfo2 = new TableUpdateInfo(tableInfo, table, tableFields);

            if (tableInfo.RowIDField != null)
            {
                tableInfo2.RowIDColIndex = AppendExtraField(table, tableFields, subQuery, tableInfo.RowIDField.FieldName);
            }

            if (tableInfo.TableDefine.SupportDatedVersion)
            {
                tableInfo2.BeginDateColIndex = AppendExtraField(table, tableFields, subQuery, "SYS_VER_BEGIN");
                tableInfo2.EndDateColIndex = AppendExtraField(table, tableFields, subQuery, "SYS_VER_END");
            }

            int dimIndex = 0;

            foreach (FieldDefine dimField in tableInfo.DimFields)
            {
                string dimension = tableInfo.GetDimensionName(dimField.FieldName);

                int columnIndex = FindFieldColumnIndex(tableFields, dimField.FieldName);

                // 主键维度直接作为主键字段使用
                if (object.ReferenceEquals(dimField, tableInfo.RowIDField))
                {
                    // A dimension field that is also the row id reuses the row id's column instead
                    // of being selected twice.
                    columnIndex = tableInfo2.RowIDColIndex;
                }

                // 主键已经查询到的情况
                if (columnIndex >= 0)
                {
                    tableInfo2.DimFieldsColIndexes[dimIndex] = columnIndex;
                }
                else
                {
                    _selectFields.Append(table.Alias);
                    _selectFields.Append('.');
                    _selectFields.Append(dimField.FieldName);
                    if (!_userFields.Contains(dimField.FieldName))
                    {
                        _userFields.Add(dimField.FieldName);
                    }
                    else
                    {
                        _selectFields.Append(" as tf__").Append(_userFields.Count);
                        _userFields.Add("tf__" + _userFields.Count);
                    }
                    _selectFields.Append(',');
                    tableInfo2.DimFieldsColIndexes[dimIndex] = _nextColIndex++;
                    if (subQuery != null)
                    {
                        // 非循环维度字段添加到子查询
                        if (!LoopDimensions.Contains(dimension) || !table.OpenDimensions.Contains(dimension))
                        {
                            if (gather != null)
                            {
                                subQuery.SqlBuffer.Append(gather);
                            }

                            subQuery.SqlBuffer.Append(dimField.FieldName);
                            if (gather != null)
                            {
                                subQuery.SqlBuffer.Append(") as ");
                                subQuery.SqlBuffer.Append(dimField.FieldName);
                            }
                            subQuery.SqlBuffer.Append(',');
                        }
                    }

                    // This check comes after the dimension column, so padding never splits the
                    // outer column from its index record.
                    if (_nextColIndex % 1000 == 0)
                    {
                        SkipOracleCol1000Bug(subQuery, table.Alias);
                    }
                }

                dimIndex++;
            }

            ResultTable._tableUpdateInfos.Add(tableInfo2);
        }

        /// <summary>
        /// Matches the first field whose name equals fieldName (case-sensitive). Returns its
        /// recorded column, or -1 when no field matches or the match has no column yet.
        /// </summary>
        private int FindFieldColumnIndex(QueryFields tableFields, string fieldName)
        {
            foreach (QueryField field in tableFields)
            {
                if (fieldName.Equals(field.FieldName))
                {
                    int col;
                    if (!ResultTable._fieldColumnIndex.TryGetValue(field.UID, out col))
                    {
                        col = -1;
                    }
                    return col;
                }
            }

            return -1;
        }

        #endregion

        #region 构建From后的表和循环维度字段

        /// <summary>
        /// Fills ResultTable._loopDimensionInfos with each loop dimension's column index and data
        /// type, and optionally writes a default ORDER BY. With one full-join table and one
        /// writable table, it reuses the update key columns and adds no new columns. Otherwise it
        /// adds "[gather](expression) as d__j" for each loop dimension j, and points order-by
        /// aliases of later-bound fields at d__j.
        /// </summary>
        protected void BuildDimensionFields()
        {
            // A default order applies only to non-grouping queries without explicit order items,
            // and only when UseDefaultOrderBy allows it.
            bool needOrderBy = !IsGroupingQuery && (this.OrderByItems == null || this.OrderByItems.Count == 0);
            if (!UseDefaultOrderBy)
            {
                needOrderBy = false;
            }

            // 只有一个数据更新表的情况下，不采用关联维度字段，而使用查询字段
            if (_fullJoinTables.Count == 1 && ResultTable._tableUpdateInfos.Count == 1)
            {
                TableUpdateInfo updateTableInfo = ResultTable._tableUpdateInfos[0];
                TableRunInfo tableInfo = DataDefinitions.GetTableInfo(updateTableInfo.QueryTable.TableName);
                int i = 0;
                // i counts every dimension field, in the same order BuildUpdateTableAndKeyFields
                // filled DimFieldsColIndexes, so the indexes line up.
                foreach (FieldDefine field in tableInfo.DimFields)
                {
                    string dimension = tableInfo.GetDimensionName(field.FieldName);
                    if (LoopDimensions.Contains(dimension))
                    {
                        DimensionInfo info = new DimensionInfo();
                        info.ColIndex = updateTableInfo.DimFieldsColIndexes[i];
                        info.DataType = tableInfo.DimensionDataTypes[dimension];

                        ResultTable._loopDimensionInfos.Add(dimension, info);

                        if (needOrderBy)
                        {
                            _orderByClause.Append(updateTableInfo.QueryTable.Alias);
                            _orderByClause.Append('.');
                            _orderByClause.Append(field.FieldName);
                            // Oracle puts nulls last in ascending order by default; "nulls first"
                            // gives the order the other databases use by default.
                            if (Dao.DatabaseType == DatabaseType.Oracle)
                            {
                                _orderByClause.Append(" nulls first");
                            }
                            _orderByClause.Append(",");
                        }
                    }
                    i++;
                }

                return;
            }

            QueryTable mainTable = _fullJoinTables[0];
            TableRunInfo tableInfo1 = DataDefinitions.GetTableInfo(mainTable.TableName);

            for (int j = 0, k = LoopDimensions.Count; j < k; ++j)
            {
                string dimension = LoopDimensions[j];

                string gather;

                // A dimension takes the aggregate of one of its selected fields. A grouping query
                // without one falls back to min(, so the column is valid beside GROUP BY.
                _dimensionGatherTypes.TryGetValue(dimension, out gather);
                if (IsGroupingQuery && gather == null)
                {
                    gather = "min(";
                }
                if (gather != null)
                {
                    _selectFields.Append(gather);
                }
                // Every loop dimension has an entry here, because the first full-join table opens
                // all loop dimensions and registers them.
                _selectFields.Append(_loopDimensionCoalesce[dimension]);
                if (gather != null)
                {
                    _selectFields.Append(')');
                }

                string alias = "d__" + j;
                _selectFields.Append(" as ");
                _selectFields.Append(alias);

                if (needOrderBy)
                {
                    _orderByClause.Append(alias);
                    if (Dao.DatabaseType == DatabaseType.Oracle)
                    {
                        _orderByClause.Append(" nulls first");
                    }
                    _orderByClause.Append(",");
                }

                // Ordered fields that were bound to this dimension are sorted by its d__ column
                // instead of their own aliases.
                foreach (var kv in ResultTable._laterBindDimensionFields)
                {
                    if (dimension == kv.Value && _orderByAliases.ContainsKey(kv.Key))
                    {
                        _orderByAliases[kv.Key] = alias;
                    }
                }

                _selectFields.Append(',');

                DimensionInfo info = new DimensionInfo();
                info.ColIndex = _nextColIndex++;
                // The data type comes from the main table's definition of the dimension.
                info.DataType = tableInfo1.DimensionDataTypes[dimension];
                this.ResultTable._loopDimensionInfos.Add(dimension, info);
            }
        }
        #endregion

        #region 处理无用的列

        /// <summary>
        /// Only a single full-join query gets row id and version columns. With exactly one writable
        /// table, its update columns are reused. Otherwise the main table's row id and version
        /// fields are appended with no sub-select, so these columns cannot be padded at a multiple
        /// of 1000.
        /// </summary>
        protected void BuildRowIDField()
        {
            // 若为多表连接，则无需查询RowID列
            if (_fullJoinTables.Count != 1)
            {
                return;
            }

            if (ResultTable._tableUpdateInfos.Count == 1)
            {
                TableUpdateInfo updateInfo = ResultTable._tableUpdateInfos[0];
                ResultTable._rowIDColIndex = updateInfo.RowIDColIndex;

                ResultTable._beginDateColIndex = updateInfo.BeginDateColIndex;
                ResultTable._endDateColIndex = updateInfo.EndDateColIndex;
                return;
            }

            QueryTable mainTable = _fullJoinTables[0];
            TableRunInfo tableInfo1 = DataDefinitions.GetTableInfo(mainTable.TableName);
            QueryFields tableFields = QueryTableFields.GetTableFields(mainTable);

            if (tableInfo1.RowIDField != null)
            {
                ResultTable._rowIDColIndex = AppendExtraField(mainTable, tableFields, null, tableInfo1.RowIDField.FieldName);
            }

            if (tableInfo1.TableDefine.SupportDatedVersion)
            {
                ResultTable._beginDateColIndex = AppendExtraField(mainTable, tableFields, null, "SYS_VER_BEGIN");
                ResultTable._endDateColIndex = AppendExtraField(mainTable, tableFields, null, "SYS_VER_END");
            }
        }
        #endregion

        protected void BuildLoopDimensionsTable()
        {
            bool needUnion = false;
            StringBuilder sql = new StringBuilder();
            sql.Append('(');
            foreach (QueryTable table in _fullJoinTables)
            {
                if (needUnion)
                {
                    sql.Append(" Union ");
                }

                // Each full-join table has an entry, because NeedSubQuery returns true for
                // full-join tables in union mode.
                SubQueryInfo subSql = _subQueryInfos[table.Alias];
                string subSqlCommand = subSql.SqlLoopDimensions.ToString();
                subSqlCommand = subSqlCommand.Replace("@r", "@rl");
                if (subSqlCommand.IndexOf("Order By") < 0)
                {
                    sql.Append(subSqlCommand);
                }
                else
                {
                    sql.Append("Select * From (");
                    sql.Append(subSqlCommand);
                    sql.Append(") tld_").Append(table.Alias);
                }

                needUnion = true;
            }
            sql.Append(") tlds");
            _fromJoinsTables.Insert(0, sql.ToString());
        }

        #region 构建表名

        /// <summary>
        /// Writes the main table: its physical name, or its finished sub-select in parentheses,
        /// followed by its alias. For a full-join table it then registers the table's loop columns
        /// as the first coalesce expressions.
        /// </summary>
        protected void BuildFromTable(QueryTable table, SubQueryInfo subQuery, bool isFullJoin)
        {
            _builtTableAliases.Add(table.Alias);

            if (subQuery == null)
            {
                _fromJoinsTables.Append(this.GetRealTableName(table.TableName));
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
                InitLoopDimensionFieldsCoalesce(table);
            }
        }

        /// <summary>
        /// Registers the table's field for each open loop dimension. When ranking applies, "序号"
        /// uses f__order instead, the column BuildLoopDimensionFields created.
        /// </summary>
        protected void InitLoopDimensionFieldsCoalesce(QueryTable table)
        {
            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            // 选择列表使用Coalesce列表连接维度字段
            for (int i = 0, j = LoopDimensions.Count; i < j; ++i)
            {
                string dimension = LoopDimensions[i];
                if (table.OpenDimensions.Contains(dimension))
                {
                    if (_hasOrderJoin && "序号".Equals(dimension))
                    {
                        CoalesceLoopDimensionField(dimension, table.Alias, "f__order");
                    }
                    else
                    {
                        string fieldName = tableInfo.GetDimensionField(dimension).FieldName;
                        CoalesceLoopDimensionField(dimension, table.Alias, fieldName);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one join and its ON clause. It is a full outer join only for full-join tables
        /// outside union mode, and a left outer join otherwise. Each open loop dimension becomes
        /// alias.field = current expression, and a full join then extends that expression. Example:
        /// a in FROM, then b gives "b.F=a.F" and the expression becomes Coalesce(a.F, b.F); then c
        /// gives "c.F=Coalesce(a.F, b.F)".
        /// </summary>
        protected void BuildJoinTable(QueryTable table, SubQueryInfo subQuery, bool isFullJoin, ref bool needAnd)
        {
            _builtTableAliases.Add(table.Alias);

            _fromJoinsTables.Append(isFullJoin && !_unionLoopDimensions ? " full outer join " : " left outer join ");

            if (subQuery == null)
            {
                _fromJoinsTables.Append(this.GetRealTableName(table.TableName));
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

            // The ON clause starts with no condition. The caller reads needAnd afterwards to
            // decide whether "1=1" is needed or further conditions need " and ".
            needAnd = false;

            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            for (int i = 0, j = LoopDimensions.Count; i < j; ++i)
            {
                string dimension = LoopDimensions[i];
                if (table.OpenDimensions.Contains(dimension))
                {
                    FieldDefine field = tableInfo.GetDimensionField(dimension);
                    string fieldName = field.FieldName;
                    if (_hasOrderJoin && dimension.Equals("序号"))
                    {
                        fieldName = "f__order";
                    }

                    string coalesce = _loopDimensionCoalesce[dimension];
                    if (needAnd)
                    {
                        _fromJoinsTables.Append(" and ");
                    }

                    _fromJoinsTables.Append(table.Alias);
                    _fromJoinsTables.Append('.');
                    _fromJoinsTables.Append(fieldName);
                    _fromJoinsTables.Append('=');
                    _fromJoinsTables.Append(coalesce);

                    if (isFullJoin)
                    {
                        CoalesceLoopDimensionField(dimension, table.Alias, fieldName);
                    }

                    needAnd = true;
                }
            }
        }

        public void BuildVersionFilterClause(DatabaseType dbType, StringBuilder sqlBuffer, QueryTable table, string aliasWithDot, string keyFieldName, ref bool needAnd)
        {
            // Uses this builder's physical table name and version dates.
            BuildVersionFilterClause(dbType, sqlBuffer, table, aliasWithDot, keyFieldName, ref needAnd, this.GetRealTableName(table.TableName), this.QueryVersionDate, this.QueryVersionStartDate);
        }

        /// <summary>
        /// Writes the version-date condition in one of four forms. The invalid start date with
        /// AllVersionsDate writes nothing. DateVersionForAll keeps each key's latest version. An
        /// invalid start date alone keeps rows valid on QueryVersionDate. Both dates keep the
        /// latest version overlapping the range. The "not exists" sub-selects use unqualified
        /// columns, which bind to their own inner table, and compare them with the outer
        /// aliasWithDot columns.
        /// </summary>
        public static void BuildVersionFilterClause(DatabaseType dbType, StringBuilder sqlBuffer, QueryTable table, string aliasWithDot, string keyFieldName, ref bool needAnd, string realTableName, DateTime queryVersionDate, DateTime queryVersionStartDate)
        {
            if (queryVersionStartDate == TableDefine.DateVersionInvalidValue && queryVersionDate == TableDefine.AllVersionsDate)
            {
                return;
            }

            if (queryVersionDate == TableDefine.DateVersionForAll)
            {
                // An empty alias means the caller's query uses tss as its table alias, as
                // BuildJoinFieldsSelectSql does.
                if (aliasWithDot.Length == 0)
                {
                    aliasWithDot = "tss.";
                }

                string sqlStartDate = GetSqlDate(dbType, queryVersionStartDate);

                // An optional lower bound: only versions ending after the start date are
                // considered.
                if (queryVersionStartDate != TableDefine.DateVersionInvalidValue)
                {
                    if (needAnd)
                    {
                        sqlBuffer.Append(" and ");
                    }

                    sqlBuffer.Append(aliasWithDot);
                    sqlBuffer.Append("SYS_VER_END");
                    sqlBuffer.Append(">");
                    sqlBuffer.Append(sqlStartDate);
                    needAnd = true;
                }

                if (needAnd)
                {
                    sqlBuffer.Append(" and ");
                }

                // A row is kept only when no row with the same key, within the same bound, begins
                // later, so exactly the newest version per key remains.
                sqlBuffer.Append(" not exists(select 1 from ");
                sqlBuffer.Append(realTableName);
                sqlBuffer.Append(" where ");
                sqlBuffer.Append(keyFieldName);
                sqlBuffer.Append('=');
                sqlBuffer.Append(aliasWithDot);
                sqlBuffer.Append(keyFieldName);

                if (queryVersionStartDate != TableDefine.DateVersionInvalidValue)
                {
                    sqlBuffer.Append(" and ");
                    sqlBuffer.Append("SYS_VER_END");
                    sqlBuffer.Append(">");
                    sqlBuffer.Append(sqlStartDate);
                }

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
                string sqlDate;

                // Single-date form: begin <= date < end, so a version ending on the date no longer
                // counts.
                if (queryVersionStartDate == TableDefine.DateVersionInvalidValue)
                {
                    sqlDate = GetSqlDate(dbType, queryVersionDate);
                    if (needAnd)
                    {
                        sqlBuffer.Append(" and ");
                    }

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
                    return;
                }

                // Range form: versions that began by the end date and end after the start date,
                // narrowed to the latest such version per key by the same "not exists" test.
                sqlDate = GetSqlDate(dbType, queryVersionDate);
                string sqlStartDate = GetSqlDate(dbType, queryVersionStartDate);

                if (aliasWithDot.Length == 0)
                {
                    aliasWithDot = "tss.";
                }

                if (needAnd)
                {
                    sqlBuffer.Append(" and ");
                }

                sqlBuffer.Append(aliasWithDot);
                sqlBuffer.Append("SYS_VER_BEGIN");
                sqlBuffer.Append("<=");
                sqlBuffer.Append(sqlDate);
                sqlBuffer.Append(" and ");
                sqlBuffer.Append(sqlStartDate);
                sqlBuffer.Append("<");
                sqlBuffer.Append(aliasWithDot);
                sqlBuffer.Append("SYS_VER_END");
                sqlBuffer.Append(" and ");
                sqlBuffer.Append(" not exists(select 1 from ");
                sqlBuffer.Append(realTableName);
                sqlBuffer.Append(" where ");
                sqlBuffer.Append(keyFieldName);
                sqlBuffer.Append('=');
                sqlBuffer.Append(aliasWithDot);
                sqlBuffer.Append(keyFieldName);
                sqlBuffer.Append(" and ");
                sqlBuffer.Append("SYS_VER_BEGIN");
                sqlBuffer.Append("<=");
                sqlBuffer.Append(sqlDate);
                sqlBuffer.Append(" and ");
                sqlBuffer.Append(sqlStartDate);
                sqlBuffer.Append("<");
                sqlBuffer.Append("SYS_VER_END");
                sqlBuffer.Append(" and ");
                sqlBuffer.Append("SYS_VER_BEGIN");
                sqlBuffer.Append('>');
                sqlBuffer.Append(aliasWithDot);
                sqlBuffer.Append("SYS_VER_BEGIN");
                sqlBuffer.Append(") ");
                needAnd = true;
            }
        }
        #endregion

        /// <summary>
        /// The table's translate setting holds a field id as text. It is parsed, looked up, and
        /// allocated as a query field of the parent table. int.Parse throws on non-numeric text; no
        /// translate setting returns null.
        /// </summary>
        private QueryField GetTranslateField(QueryTable table, out string translateDimension)
        {
            string field = table.GetDimensionTranslate(out translateDimension);

            if (field != null)
            {
                FieldDefine fieldDefine = DataDefinitions.GetField(int.Parse(field));
                DimensionSet fieldDimensionSet = DataDefinitions.GetTableDimensions(fieldDefine.TableName);
                return QueryAllocator.AllocField(fieldDefine.TableName, fieldDefine.FieldName,
                    ROLConvert.ToExprssionType(fieldDefine.Type), fieldDimensionSet);
            }

            return null;
        }

        /// <summary>
        /// Each master dimension shares one parameter across all tables, named "P" plus its index;
        /// with two parameters recorded the next is P2. A table whose "时期" dimension has a period
        /// modifier instead gets its own string parameter carrying that modifier, stored under "__"
        /// + name so it cannot collide with a dimension key.
        /// </summary>
        private ArgumentItem BuildMasterArgument(string dimension, QueryTable table, TableRunInfo tableInfo)
        {
            ArgumentItem argument = null;

            if (dimension != "时期" || table.PeriodModifier == null)
            {
                if (!ResultTable._masterArguments.TryGetValue(dimension, out argument))
                {
                    argument = new ArgumentItem();
                    argument.DataType = tableInfo.GetDimensionField(dimension).Type;
                    argument.Index = ResultTable._masterArguments.Count;
                    argument.Name = "P" + argument.Index;
                    argument.PeriodSign = null;

                    ResultTable._masterArguments.Add(dimension, argument);
                }

                return argument;
            }

            argument = new ArgumentItem();
            argument.DataType = FieldType.String;
            argument.Index = ResultTable._masterArguments.Count;
            argument.Name = "P" + argument.Index;
            argument.PeriodSign = table.PeriodModifier;

            // 为参数名称添加前缀，避免与维度名称冲突
            ResultTable._masterArguments.Add("__" + argument.Name, argument);

            return argument;
        }

        /// <summary>
        /// Writes, into sqlBuffer, the version-date filter, then one "alias.field = token+Pn" per
        /// open master dimension, then the data-version IN list. Dimensions restricted to
        /// SumMergeDimValue or NoStrictDimValue get no condition. The version list is added only
        /// when data versions are supported, "版本" is not already bound as a master dimension, and
        /// the table has a "版本" field.
        /// </summary>
        protected void BuildMasterDimValues(QueryTable table, StringBuilder sqlBuffer, string useAlias, ref bool needAnd)
        {
            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);

            #region 关联版本
            if (tableInfo.TableDefine.SupportDatedVersion)
            {
                // Also true for a table that a full-join table's single key refers to, so such
                // tables' version filters go to the outer WHERE too.
                if (IsFullJoinTable(table))
                {
                    // 全关联表的版本关联条件在整个SQL的条件中添加
                    BuildVersionFilterClause(Dao.DatabaseType, _whereCondition, table, useAlias, tableInfo.SingleKeyField.FieldName, ref _whereNeedAnd);
                }
                else
                {
                    BuildVersionFilterClause(Dao.DatabaseType, sqlBuffer, table, useAlias, tableInfo.SingleKeyField.FieldName, ref needAnd);
                }
            }
            #endregion

            bool hasDataVersion = false;
            #region 主维度
            for (int i = 0, j = MasterDimensions.Count; i < j; ++i)
            {
                string dimension = MasterDimensions[i];
                if (table.OpenDimensions.Contains(dimension))
                {
                    if (table.DimensionRestriction != null)
                    {
                        object value = table.DimensionRestriction[dimension];
                        if (Object.ReferenceEquals(value, DimValueSet.SumMergeDimValue) || Object.ReferenceEquals(value, DimValueSet.NoStrictDimValue))
                        {
                            continue;
                        }
                    }
                    ArgumentItem argument = BuildMasterArgument(dimension, table, tableInfo);

                    if (needAnd)
                    {
                        sqlBuffer.Append(" and ");
                    }
                    needAnd = true;

                    sqlBuffer.Append(useAlias);
                    sqlBuffer.Append(tableInfo.GetDimensionField(dimension).FieldName);
                    sqlBuffer.Append('=');
                    sqlBuffer.Append(Dao.DatabaseParameterToken);
                    sqlBuffer.Append(argument.Name);

                    if (dimension == "版本")
                    {
                        hasDataVersion = true;
                    }
                }
            }
            #endregion

            // The data-version IN list uses the unquoted form when the field's expression type
            // code is 3.
            if (DataVersion.IsSupportDataVersion && !hasDataVersion)
            {
                FieldDefine fieldDefine;
                if (!tableInfo.TryGetDimensionField("版本", out fieldDefine))
                {
                    return;
                }
                if (needAnd)
                {
                    sqlBuffer.Append(" and ");
                }

                BuildVersionDimension(sqlBuffer, ROLConvert.ToExprssionType(fieldDefine.Type) == 3, useAlias, fieldDefine.FieldName);
                needAnd = true;
            }
        }

        /// <summary>
        /// Same conditions as BuildMasterDimValues, written inside a sub-select with tss and tsm
        /// qualifiers. A parent table with dated versions gets its own version filter on tsm. The
        /// translate dimension is compared on the parent (tsm) column, so the parameter matches the
        /// translated value.
        /// </summary>
        protected void BuildSubQueryMasterDimValues(QueryTable table, SubQueryInfo subQuery, ref bool needAnd)
        {
            StringBuilder sqlBuffer = subQuery.SqlBuffer;

            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            TableRunInfo parentTableInfo = subQuery.TranslateField == null ? null : DataDefinitions.GetTableInfo(subQuery.TranslateField.TableName);

            if (tableInfo.TableDefine.SupportDatedVersion)
            {
                BuildVersionFilterClause(Dao.DatabaseType, sqlBuffer, table, "tss.", tableInfo.SingleKeyField.FieldName, ref needAnd);
            }

            if (parentTableInfo != null && parentTableInfo.TableDefine.SupportDatedVersion)
            {
                BuildVersionFilterClause(Dao.DatabaseType, sqlBuffer, subQuery.TranslateField.Table, "tsm.", parentTableInfo.SingleKeyField.FieldName, ref needAnd);
            }

            bool hasDataVersion = false;
            #region 主维度
            for (int i = 0, j = MasterDimensions.Count; i < j; ++i)
            {
                string dimension = MasterDimensions[i];
                if (table.OpenDimensions.Contains(dimension))
                {
                    if (table.DimensionRestriction != null)
                    {
                        object value = table.DimensionRestriction[dimension];
                        if (Object.ReferenceEquals(value, DimValueSet.SumMergeDimValue) || Object.ReferenceEquals(value, DimValueSet.NoStrictDimValue))
                        {
                            continue;
                        }
                    }

                    ArgumentItem argument = BuildMasterArgument(dimension, table, tableInfo);

                    if (needAnd)
                    {
                        sqlBuffer.Append(" and ");
                    }
                    needAnd = true;

                    if (dimension == subQuery.TranslateDimension)
                    {
                        sqlBuffer.Append("tsm.");
                        sqlBuffer.Append(parentTableInfo.GetDimensionField(dimension).FieldName);
                    }
                    else
                    {
                        sqlBuffer.Append("tss.");
                        sqlBuffer.Append(tableInfo.GetDimensionField(dimension).FieldName);
                    }

                    sqlBuffer.Append('=');
                    sqlBuffer.Append(Dao.DatabaseParameterToken);
                    sqlBuffer.Append(argument.Name);

                    if (dimension == "版本")
                    {
                        hasDataVersion = true;
                    }
                }
            }
            #endregion

            if (DataVersion.IsSupportDataVersion && !hasDataVersion)
            {
                FieldDefine fieldDefine;
                if (!tableInfo.TryGetDimensionField("版本", out fieldDefine))
                {
                    return;
                }
                if (needAnd)
                {
                    sqlBuffer.Append(" and ");
                }
                BuildVersionDimension(sqlBuffer, ROLConvert.ToExprssionType(fieldDefine.Type) == 3, "tss.", fieldDefine.FieldName);
                needAnd = true;
            }
        }

        /// <summary>
        /// Writes "alias.field IN (...)" over ResultTable.Versions.VersionIds, using the same
        /// value-list rules as other column filters.
        /// </summary>
        private void BuildVersionDimension(StringBuilder sqlBuffer, bool isIntTypes, string aliasTableName, string fieldName)
        {
            // 版本维度
            sqlBuffer.Append(aliasTableName);
            sqlBuffer.Append(fieldName);
            sqlBuffer.Append(" IN (");
            BuildColFilterValues(sqlBuffer, isIntTypes, ResultTable.Versions.VersionIds);
            sqlBuffer.Append(")");
        }

        /// <summary>
        /// Writes "field = literal" for each dimension a restriction fixes to a real value. Null
        /// entries and SpecialValue markers are skipped. The literal is formatted by the expression
        /// library for the current database type.
        /// </summary>
        protected void BuildDimensionRestriction(QueryTable table, StringBuilder sqlBuffer, bool needAlias, ref bool needAnd)
        {
            if (table.DimensionRestriction == null)
            {
                return;
            }

            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            for (int i = 0, j = table.DimensionRestriction.Dimensions.Count; i < j; ++i)
            {
                object value = table.DimensionRestriction[i];
                if (value == null || value is SpecialValue)
                {
                    continue;
                }

                string dimension = table.DimensionRestriction.Dimensions[i];

                if (needAnd)
                {
                    sqlBuffer.Append(" and ");
                }

                needAnd = true;
                if (needAlias)
                {
                    sqlBuffer.Append(table.Alias);
                    sqlBuffer.Append('.');
                }
                sqlBuffer.Append(tableInfo.GetDimensionField(dimension).FieldName);
                sqlBuffer.Append('=');
                StaticDataNode.WriteSQLConstValue(ToJavaDatabaseType(), sqlBuffer, AbstractData.valueOf(value));
            }
        }

        #region [维度与主维度]列值筛选

        /// <summary>
        /// An empty list writes one placeholder ("null" or '__null__') so "IN ()" never occurs; "IN
        /// (null)" matches no row. Up to 600 values are inlined: ints as-is, strings quoted and
        /// escaped by appendSQLString. Example: ints 1 and 2 give "1,2". Over 600, a temporary
        /// table name is allocated and registered on ResultTable with the values, and "select code
        /// from" that table is written instead.
        /// </summary>
        private void BuildColFilterValues(StringBuilder sqlBuffer, bool isIntType, IList filterValues)
        {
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
            else if (filterValues.Count <= 600)
            {
                if (isIntType)
                {
                    for (int i = 0, j = filterValues.Count; i < j; ++i)
                    {
                        sqlBuffer.Append(filterValues[i]).Append(',');
                    }
                    // Removes the comma after the last value; the list has at least one value
                    // here.
                    sqlBuffer.Length = sqlBuffer.Length - 1;
                }
                else
                {
                    for (int i = 0, j = filterValues.Count; i < j; ++i)
                    {
                        sqlBuffer.Append('\'');
                        com.miletra.expression.tosql.DatabaseType.appendSQLString(ToJavaDatabaseType(), sqlBuffer, filterValues[i].ToString());
                        sqlBuffer.Append("',");
                    }
                    sqlBuffer.Length = sqlBuffer.Length - 1;
                }
            }
            else
            {
                string tableName = TempTableManager.AllocTableName();
                ResultTable._tempTables.Add(tableName, filterValues);
                sqlBuffer.Append("select code from ").Append(tableName);
            }
        }

        /// <summary>
        /// Adds an IN filter for each field of the table with a column filter. A filter on an open
        /// dimension field is moved into the dimension filters instead, and
        /// BuildDimensionFilterValues later applies it to the dimension's combined expression. Data
        /// type code 3 selects the unquoted value form.
        /// </summary>
        protected void BuildTableColFilterValues(QueryTable table, StringBuilder sqlBuffer, bool needAlias, ref bool needAnd)
        {
            if (ColValueFilters == null)
            {
                return;
            }

            QueryTableColFilterValues tableFilterValues = ColValueFilters.GetSqlColFilterValues(table);
            if (tableFilterValues == null)
            {
                return;
            }

            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);

            QueryFields tableFields = QueryTableFields.GetTableFields(table);
            foreach (QueryField field in tableFields)
            {
                IList filterValues = tableFilterValues.GetColFilterValues(field);
                if (filterValues != null)
                {
                    string dimension = tableInfo.GetDimensionName(field.FieldName);

                    // 维度字段的筛选转为维度筛选
                    if (dimension != null && table.OpenDimensions.Contains(dimension))
                    {
                        ColValueFilters.AddDimensionFilterValues(dimension, filterValues);
                        continue;
                    }

                    if (needAnd)
                    {
                        sqlBuffer.Append(" and ");
                    }

                    needAnd = true;
                    if (needAlias)
                    {
                        sqlBuffer.Append(table.Alias);
                        sqlBuffer.Append('.');
                    }
                    sqlBuffer.Append(field.FieldName);
                    sqlBuffer.Append(" IN (");
                    BuildColFilterValues(sqlBuffer, field.DataType == 3, filterValues);
                    sqlBuffer.Append(") ");
                }
            }
        }

        /// <summary>
        /// Filters each loop dimension with values on its combined expression, so the filter
        /// applies whichever joined table supplied the value. It reads _loopDimensionInfos, so it
        /// must run after BuildDimensionFields.
        /// </summary>
        protected void BuildDimensionFilterValues(StringBuilder sqlBuffer, ref bool needAnd)
        {
            if (ColValueFilters == null || ColValueFilters.DimensionFilterValues == null)
            {
                return;
            }

            for (int i = 0, j = LoopDimensions.Count; i < j; ++i)
            {
                string dimension = LoopDimensions[i];
                if (ColValueFilters.DimensionFilterValues.ContainsKey(dimension))
                {
                    DimensionInfo dimensionInfo = ResultTable._loopDimensionInfos[dimension];

                    if (needAnd)
                    {
                        sqlBuffer.Append(" and ");
                    }

                    needAnd = true;
                    sqlBuffer.Append(_loopDimensionCoalesce[dimension]);
                    sqlBuffer.Append(" IN (");
                    BuildColFilterValues(sqlBuffer, dimensionInfo.DataType == 3, ColValueFilters.DimensionFilterValues[dimension]);
                    sqlBuffer.Append(") ");
                }
            }
        }
        #endregion

        /// <summary>
        /// Filters lookup values on their joined alias. It needs the aliases from BuildLookupItems,
        /// and every filtered field must have had a lookup join built.
        /// </summary>
        protected void BuildLookupColFilterValues(StringBuilder sqlBuffer, bool needAlias, ref bool needAnd)
        {
            if (ColValueFilters == null)
            {
                return;
            }

            foreach (KeyValuePair<QueryField, IList> vvp in ColValueFilters.LookupColFilterValues)
            {
                QueryField field = vvp.Key;
                if (needAnd)
                {
                    sqlBuffer.Append(" and ");
                }

                needAnd = true;
                int uid = ColValueFilters.LookupColFilterCodeUIDs[field];
                sqlBuffer.Append(_lookupAliases[uid]);
                sqlBuffer.Append('.');
                sqlBuffer.Append(field.FieldName);
                sqlBuffer.Append(" IN (");
                BuildColFilterValues(sqlBuffer, field.DataType == 3, vvp.Value);
                sqlBuffer.Append(") ");
            }
        }
        #region 行键筛选
        /// <summary>
        /// Takes the first dimension value of each row key, skipping keys whose first value is
        /// null, and adds them as one dimension filter. The key list is then cleared, so row keys
        /// are not also applied by BuildRowKeyDataFilters.
        /// </summary>
        protected void ConvertRowKeyFilterToDimensionFilter()
        {
            if (ColValueFilters == null || ColValueFilters.RowKeyDataList == null || ColValueFilters.RowKeyDataList.Count == 0)
            {
                return;
            }

            DimValueSet tempRowKey = new DimValueSet(LoopDimensions);
            ArrayList dimColValues = new ArrayList(ColValueFilters.RowKeyDataList.Count);

            foreach (string dataKey in ColValueFilters.RowKeyDataList)
            {
                tempRowKey.ParseString(dataKey);
                object firstDimension = tempRowKey[0];
                if (firstDimension != null)
                {
                    dimColValues.Add(tempRowKey[0]);
                }
            }

            if (dimColValues.Count > 0)
            {
                ColValueFilters.AddDimensionFilterValues(LoopDimensions[0], dimColValues);
            }

            ColValueFilters.RowKeyDataList = null;
        }

        /// <summary>
        /// Writes "(key1 or key2 ...)", each key being "expr1 = v1 and expr2 = v2". AND binds
        /// tighter than OR, so "(E1 = 'a' and E2 = 'b' or E1 = 'c' and E2 = 'd')" groups per key.
        /// Keys with any null dimension are skipped; if all are skipped, "(1=1)" keeps the clause
        /// valid and filters nothing.
        /// </summary>
        protected void BuildRowKeyDataFilters(StringBuilder sqlBuffer, ref bool needAnd)
        {
            if ((QueryTableFields.Dimensions.Count == 0)
                || ColValueFilters == null || ColValueFilters.RowKeyDataList == null || ColValueFilters.RowKeyDataList.Count == 0)
            {
                return;
            }

            if (needAnd)
            {
                sqlBuffer.Append(" and ");
            }
            else
            {
                needAnd = true;
            }
            sqlBuffer.Append('(');

            bool or = false;
            DimValueSet tempRowKey = new DimValueSet(LoopDimensions);

            foreach (string rowKey in ColValueFilters.RowKeyDataList)
            {
                tempRowKey.ParseString(rowKey);

                if (tempRowKey.HasAnyNull())
                {
                    continue;
                }

                if (or)
                {
                    sqlBuffer.Append(" or ");
                }
                or = true;

                for (int i = 0, j = LoopDimensions.Count; i < j; ++i)
                {
                    string dimension = LoopDimensions[i];
                    DimensionInfo dimensionInfo = ResultTable._loopDimensionInfos[dimension];

                    if (i > 0)
                    {
                        sqlBuffer.Append(" and ");
                    }

                    sqlBuffer.Append(_loopDimensionCoalesce[dimension]);
                    sqlBuffer.Append(" = ");
                    // Data type code 3 writes the key value raw; any other type is quoted and
                    // escaped.
                    if (dimensionInfo.DataType == 3)
                    {
                        sqlBuffer.Append(tempRowKey[i]);
                    }
                    else
                    {
                        sqlBuffer.Append('\'');
                        com.miletra.expression.tosql.DatabaseType.appendSQLString(ToJavaDatabaseType(), sqlBuffer, tempRowKey[i].ToString());
                        sqlBuffer.Append('\'');
                    }
                }
            }

            if (!or)
            {
                sqlBuffer.Append("1=1");
            }
            sqlBuffer.Append(')');
        }
        #endregion

        /// <summary>
        /// A table gets a sub-select when it sums or merges, translates a dimension, joins in union
        /// mode, ranks by "序号", or filters on a master dimension or a fixed restriction. A lone
        /// full-join table with no left joins skips the last four checks. The tests run in this
        /// order, so an earlier match decides.
        /// </summary>
        private bool NeedSubQuery(QueryTable table)
        {
            // 有求和、取维度父键的情况下需要子查询
            if (table.HasSumMerge())
            {
                return true;
            }

            if (table.HasDimensionTranslate())
            {
                return true;
            }

            if (_fullJoinTables.Count == 1 && _leftJoinTables.Count == 0)
            {
                return false;
            }

            // 当要生成循环维度表（UNION的SQL）时
            if (_unionLoopDimensions && _fullJoinTables.Contains(table))
            {
                return true;
            }

            // 绑定序号时需要子查询
            if (_hasOrderJoin && table.OpenDimensions.Contains("序号"))
            {
                return true;
            }

            NameValueSet dimensionRestriction = table.DimensionRestriction;
            for (int i = 0, j = MasterDimensions.Count; i < j; ++i)
            {
                string masterDimension = MasterDimensions[i];
                if (table.OpenDimensions.Contains(masterDimension))
                {
                    // An open master dimension not marked with a SpecialValue needs a parameter
                    // condition, which is placed inside the sub-select.
                    if (dimensionRestriction == null || !(dimensionRestriction[masterDimension] is SpecialValue))
                    {
                        return true;
                    }
                }
            }

            if (dimensionRestriction == null)
            {
                return false;
            }

            for (int i = 0, j = dimensionRestriction.Dimensions.Count; i < j; ++i)
            {
                object value = dimensionRestriction[i];
                if (value != null && !(value is SpecialValue))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Closes a sub-select. It trims the trailing comma from both column lists, then writes
        /// FROM (with the MySQL variable table when ranking there), the table as tss, and tsm
        /// joined for translation. Then come the WHERE filters, GROUP BY on open loop dimensions
        /// under sum-merge, and ORDER BY for MySQL ranking. Everything from " from " on is copied
        /// to the union branch, so both use the same source and filters.
        /// </summary>
        private void FinishSubQuery(QueryTable table, SubQueryInfo subQuery)
        {
            TableRunInfo tableInfo = DataDefinitions.GetTableInfo(table.TableName);
            subQuery.SqlBuffer.Length = subQuery.SqlBuffer.Length - 1;
            if (subQuery.SqlLoopDimensions != null)
            {
                subQuery.SqlLoopDimensions.Length = subQuery.SqlLoopDimensions.Length - 1;
            }

            int startPos = subQuery.SqlBuffer.Length;
            subQuery.SqlBuffer.Append(" from ");

            // 建立一个MySQL的序号变量表，排序使用
            if (Dao.DatabaseType == CaltaFen.Nep.DA.DatabaseType.MySql && _hasOrderJoin && tableInfo.OrderField != null && table.OpenDimensions.Contains("序号"))
            {
                // Initialises the row counter and previous key for this alias once, as a derived
                // table in front of the source table.
                subQuery.SqlBuffer.Append(string.Format("(SELECT @r_{0}:=0,@rb_{0}:='') tv,", table.Alias));
            }
            bool needAnd = false;
            if (subQuery.TranslateField == null)
            {
                subQuery.SqlBuffer.Append(this.GetRealTableName(table.TableName)); // tableCode
                subQuery.SqlBuffer.Append(" tss");
            }
            else
            {
                subQuery.SqlBuffer.Append(this.GetRealTableName(table.TableName)); // tableCode
                subQuery.SqlBuffer.Append(" tss left join ");
                subQuery.SqlBuffer.Append(this.GetRealTableName(subQuery.TranslateField.Table.TableName)); // fieldTableCode
                subQuery.SqlBuffer.Append(" tsm on tss.");
                subQuery.SqlBuffer.Append(DataDefinitions.GetTableInfo(table.TableName).GetDimensionField(subQuery.TranslateDimension).FieldName);
                subQuery.SqlBuffer.Append(" = tsm.");
                subQuery.SqlBuffer.Append(subQuery.TranslateField.FieldName);
            }

            int startPos2 = subQuery.SqlBuffer.Length;
            subQuery.SqlBuffer.Append(" where ");

            int startPos3 = subQuery.SqlBuffer.Length;
            BuildSubQueryMasterDimValues(table, subQuery, ref needAnd);
            BuildDimensionRestriction(table, subQuery.SqlBuffer, false, ref needAnd);
            BuildTableColFilterValues(table, subQuery.SqlBuffer, false, ref needAnd);

            // No condition was added, so the buffer is cut back to before " where ", leaving no
            // empty WHERE.
            if (startPos3 == subQuery.SqlBuffer.Length)
            {
                subQuery.SqlBuffer.Length = startPos2;
            }

            if (subQuery.IsSumMerge)
            {
                bool needComma = false;
                for (int i = 0, j = LoopDimensions.Count; i < j; ++i)
                {
                    string dimension = LoopDimensions[i];
                    if (table.OpenDimensions.Contains(dimension))
                    {
                        string fieldName = tableInfo.GetDimensionField(dimension).FieldName;

                        if (!needComma)
                        {
                            subQuery.SqlBuffer.Append(" GROUP BY "); //该句之前必须有空格避免与tss!紧邻
                        }
                        else
                        {
                            subQuery.SqlBuffer.Append(',');
                        }

                        // A translated dimension is grouped on the same Coalesce expression it is
                        // selected as, so each group holds one output value.
                        if (subQuery.TranslateDimension == dimension)
                        {
                            subQuery.SqlBuffer.Append("Coalesce(tsm.");
                            subQuery.SqlBuffer.Append(DataDefinitions.GetTableInfo(subQuery.TranslateField.TableName).GetDimensionField(dimension).FieldName);
                            subQuery.SqlBuffer.Append(", tss.");
                        }
                        else if (subQuery.TranslateField != null)
                        {
                            subQuery.SqlBuffer.Append("tss.");
                        }

                        subQuery.SqlBuffer.Append(fieldName);

                        if (subQuery.TranslateDimension == dimension)
                        {
                            subQuery.SqlBuffer.Append(")");
                        }
                        needComma = true;
                    }
                }
            }

            // MySQL的序号变量需要按排序字段计算
            if (Dao.DatabaseType == CaltaFen.Nep.DA.DatabaseType.MySql && _hasOrderJoin && tableInfo.OrderField != null && table.OpenDimensions.Contains("序号"))
            {
                // MySQL variables number rows in the order they are read, so rows are sorted by
                // the partition key first and the order field second, making the counter reset
                // once per key.
                subQuery.SqlBuffer.Append(" Order By ");
                if (subQuery.RankByFields != null)
                {
                    subQuery.SqlBuffer.Append(subQuery.RankByFields).Append(',');
                }
                subQuery.SqlBuffer.Append(tableInfo.OrderField.FieldName);
            }

            if (subQuery.SqlLoopDimensions != null)
            {
                subQuery.SqlLoopDimensions.Append(subQuery.SqlBuffer.ToString(startPos,
                    subQuery.SqlBuffer.Length - startPos));
            }
        }

        #region 构建值筛选条件的表和参数

        // 构建外关联表在From后的表列表和Where后的条件中，添加值筛选条件
        protected void BuildLookupItems()
        {
            List<LookupItem> lookupItems = QueryTableFields.LookupItems;
            if (lookupItems == null || lookupItems.Count == 0)
            {
                return;
            }
            _lookupAliases = new Dictionary<int, string>();

            int aliasIndex = 0;

            foreach (LookupItem lookupItem in lookupItems)
            {
                string alias;
                if (!_lookupAliases.TryGetValue(lookupItem.KeyField.UID, out alias))
                {
                    QueryTable leftTable = lookupItem.KeyField.Table;
                    QueryTable rightTable = lookupItem.ValueField.Table;
                    FieldDefine leftKeyField = DataDefinitions.GetFieldByColumnName(leftTable.TableName, lookupItem.KeyField.FieldName);
                    FieldDefine rightKeyField = DataDefinitions.GetField(leftKeyField.ReferField);

                    alias = string.Format("{0}_{1}", rightTable.Alias, aliasIndex++);

                    _fromJoinsTables.Append(" left outer join ");
                    _fromJoinsTables.Append(this.GetRealTableName(rightTable.TableName));
                    _fromJoinsTables.Append(' ');
                    _fromJoinsTables.Append(alias);
                    _fromJoinsTables.Append(" on ");
                    _fromJoinsTables.Append(alias);
                    _fromJoinsTables.Append('.');
                    _fromJoinsTables.Append(rightKeyField.FieldName);
                    _fromJoinsTables.Append('=');
                    _fromJoinsTables.Append(leftTable.Alias);
                    _fromJoinsTables.Append('.');
                    _fromJoinsTables.Append(leftKeyField.FieldName);

                    TableDefine tableInfo = DataDefinitions.FindTableByCode(rightTable.TableName);
                    if (tableInfo.SupportDatedVersion)
                    {
                        bool needAnd = true;
                        // needAnd starts true because the ON clause already holds the key
                        // condition.
                        BuildVersionFilterClause(Dao.DatabaseType, _fromJoinsTables, rightTable, alias + ".", rightKeyField.FieldName, ref needAnd);
                    }
                    _lookupAliases.Add(lookupItem.KeyField.UID, alias);
                }

                if (!ResultTable._fieldColumnIndex.ContainsKey(lookupItem.ValueNodeUID))
                {
                    // These columns have no sub-select to pad, so reaching a multiple of 1000
                    // throws instead.
                    if (_nextColIndex % 1000 == 0)
                    {
                        throw new ROLDataException("查询列数超出1000列，Oracle驱动不支持");
                    }

                    string gather = GetFieldGatherFunc(lookupItem.ValueNodeUID, lookupItem.ValueField.DataType);
                    if (gather != null)
                    {
                        _selectFields.Append(gather);
                    }
                    _selectFields.Append(alias);
                    _selectFields.Append('.');
                    _selectFields.Append(lookupItem.ValueField.FieldName);
                    if (gather != null)
                    {
                        _selectFields.Append(')');
                    }
                    _selectFields.Append(" as lf__");
                    _selectFields.Append(lookupItem.ValueNodeUID);
                    _selectFields.Append(',');

                    ResultTable._fieldColumnIndex.Add(lookupItem.ValueNodeUID, _nextColIndex++);
                }
            }
        }

        /// <summary>
        /// Valid only after BuildSql has built lookups that include this item's key field.
        /// </summary>
        public string GetLookupAlias(LookupItem lookupItem)
        {
            return _lookupAliases[lookupItem.KeyField.UID];
        }

        #endregion

        // Oracle排序方式只能为ASC或DESC，还有(NULL FIRST|NULL LAST)
        protected virtual void BuildOrderBy()
        {
            // Each item orders by a field (its recorded alias, or alias.field), a lookup column
            // lf__<uid> matching BuildLookupItems, or raw SQL text. Oracle adds explicit null
            // placement; other databases add only "desc". ConnectSqlParts trims the final comma.
            if (OrderByItems == null || OrderByItems.Count == 0)
            {
                return;
            }

            foreach (OrderByItem item in OrderByItems)
            {
                if (item.Field != null)
                {
                    QueryTable table = item.Field.Table;

                    string alias;
                    if (_orderByAliases.TryGetValue(item.Field.UID, out alias))
                    {
                        _orderByClause.Append(alias);
                    }
                    else
                    {
                        _orderByClause.Append(table.Alias);
                        _orderByClause.Append('.');
                        _orderByClause.Append(item.Field.FieldName);
                    }
                }
                else if (item.LookupUID > 0)
                {
                    _orderByClause.Append("lf__");
                    _orderByClause.Append(item.LookupUID);
                }
                else
                {
                    _orderByClause.Append(item.SqlExpr);
                }

                if (Dao.DatabaseType == DatabaseType.Oracle)
                {
                    if (item.Descending)
                    {
                        _orderByClause.Append(" desc nulls last");
                    }
                    else
                    {
                        _orderByClause.Append(" nulls first");
                    }
                }
                else if (item.Descending)
                {
                    _orderByClause.Append(" desc");
                }
                _orderByClause.Append(',');
            }
        }

        /// <summary>
        /// Base queries do not group. When a subclass returns true, extra key columns and dimension
        /// columns are wrapped in min(.
        /// </summary>
        protected virtual bool IsGroupingQuery
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the opening text of an aggregate, such as "min(", or null for none. Callers
        /// write the closing parenthesis themselves.
        /// </summary>
        protected virtual string GetFieldGatherFunc(int uid, int dataType)
        {
            return null;
        }
        /// <summary>
        /// Subclasses fill _groupByClause here; it is passed to SetSql untrimmed.
        /// </summary>
        protected virtual void BuildGroupBy()
        {
        }

        #region 拼接SQL语句

        /// <summary>
        /// Starts from the built WHERE conditions and adds the external filter as "(expr)". Unless
        /// CompareNullAsZero is set, it also adds "AND NOT (expr is null)", so rows where the
        /// filter evaluates to null are dropped.
        /// </summary>
        protected string WhereData()
        {
            StringBuilder whereSql = new StringBuilder(128);
            whereSql.Append(_whereCondition);

            Node exprNode = ExternalRowFilterNode;
            if (exprNode != null)
            {
                if (_whereCondition.Length > 0)
                {
                    whereSql.Append(" AND ");
                }

                whereSql.Append('(');
                exprNode.generateSQLExpression(ToJavaDatabaseType(), whereSql, true, false);
                whereSql.Append(')');

                if (!CompareOptions.CompareNullAsZero)
                {
                    whereSql.Append(" AND NOT (");
                    exprNode.generateSQLIsNull(ToJavaDatabaseType(), whereSql, true);
                    whereSql.Append(')');
                }
            }
            return whereSql.ToString();
        }

        /// <summary>
        /// 将DimensionValueSign的通配符替换为真正的循环维度列
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        protected string ReplaceDimensionValues(string sql)
        {
            if (sql != null && sql.IndexOf(DimensionValueSign) >= 0)
            {
                foreach (KeyValuePair<string, string> kv in _loopDimensionCoalesce)
                {
                    sql = sql.Replace(DimensionValueSign + kv.Key + DimensionValueSign, kv.Value);
                }
            }

            return sql;
        }


        /// <summary>
        /// Trims the final comma from the select list and order clause. FROM, WHERE and GROUP BY
        /// are used as built. Every part goes through placeholder replacement before
        /// ResultTable.SetSql gets it.
        /// </summary>
        protected virtual void ConnectSqlParts()
        {
            string selectFields = ReplaceDimensionValues(_selectFields.ToString(0, _selectFields.Length - 1));
            string whereData = ReplaceDimensionValues(WhereData());
            string orderBy = ReplaceDimensionValues(_orderByClause.Length > 0 ? _orderByClause.ToString(0, _orderByClause.Length - 1) : "");
            ResultTable.SetSql(ForUpdateOnly, selectFields, ReplaceDimensionValues(_fromJoinsTables.ToString()), whereData, orderBy, ReplaceDimensionValues(_groupByClause.ToString()));
        }

        /// <summary>
        /// 查询的Select字段列表
        /// </summary>
        public string SelectFields
        {
            // Valid only after Initialize; otherwise the select buffer is null. The final comma is
            // dropped.
            get
            {
                return _selectFields.ToString(0, _selectFields.Length - 1);
            }
        }
        #endregion

        /// <summary>
        /// True for a listed full-join table. Also true for a table that some full-join table's
        /// single key field refers to, so such a referenced table is filtered like a full-join one.
        /// </summary>
        internal bool IsFullJoinTable(QueryTable queryTable)
        {
            if (_fullJoinTables.IndexOf(queryTable) >= 0)
            {
                return true;
            }
            foreach (QueryTable fullJoinTable in _fullJoinTables)
            {
                TableRunInfo tableInfo = DataDefinitions.GetTableInfo(fullJoinTable.TableName);
                if (tableInfo.SingleKeyField != null && tableInfo.SingleKeyField.ReferField > 0)
                {
                    FieldDefine referField = DataDefinitions.FindField(tableInfo.SingleKeyField.ReferField);
                    if (referField != null && referField.TableName.Equals(queryTable.TableName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Computes the combined loop and master dimensions from scratch on every call.
        /// </summary>
        public static bool IsFullJoinTable(QueryTable queryTable, DimensionSet masterDimensions, DimensionSet loopDimensions)
        {
            DimensionCollection openMasterDimensions = null;
            return IsFullJoinTable(queryTable, masterDimensions, loopDimensions, ref openMasterDimensions);
        }

        /// <summary>
        /// The table must open every loop dimension. The union of loop and master dimensions is
        /// built once and returned through the ref argument for reuse. With no such dimensions, or
        /// no restriction, the table qualifies. Example: a restriction fixing a master dimension to
        /// a value returns false, while NoStrictDimValue keeps it true.
        /// </summary>
        internal static bool IsFullJoinTable(QueryTable queryTable, DimensionSet masterDimensions, DimensionSet loopDimensions, ref DimensionCollection openMasterDimensions)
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

            if (openMasterDimensions.Count == 0)
            {
                return true;
            }

            bool result = true;
            if (queryTable.DimensionRestriction != null)
            {
                foreach (string dimension in openMasterDimensions)
                {
                    // Otherwise the table qualifies unless its restriction pins a loop or master
                    // dimension to a value; no entry and NoStrictDimValue both leave it open.
                    object value = queryTable.DimensionRestriction[dimension];
                    if (value != null && !Object.ReferenceEquals(DimValueSet.NoStrictDimValue, value))
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a standalone "Select f1, f2 From &lt;table&gt; tss Where ..." for one row's
        /// dimension values. Dated tables are filtered to the version range from the row's "时期"
        /// value, or to the latest version when no period is given. Each table dimension then
        /// becomes an equality. A fixed restriction value replaces the row's value, and a period
        /// modifier rewrites "时期". A missing value throws IncorrectQueryException.
        /// </summary>
        public static string BuildJoinFieldsSelectSql(DatabaseType dbType, DefinitionsCache cache, QueryTable joinTable, QueryFields joinFields, INameValueProvider rowDimValues, string dataAreaCode)
        {
            string realTableCode = GetRealTableName(cache, joinTable.TableName, dataAreaCode, false);
            StringBuilder sqlCommand = new StringBuilder(200);

            sqlCommand.Append("Select ");
            for (int i = 0, j = joinFields.Count; i < j; ++i)
            {
                QueryField field = joinFields[i];
                if (i > 0)
                {
                    sqlCommand.Append(", ");
                }
                sqlCommand.Append(field.FieldName);
            }
            sqlCommand.Append(" From ");
            sqlCommand.Append(realTableCode);
            sqlCommand.Append(" tss Where ");

            bool needAnd = false;
            TableRunInfo tableInfo = cache.DataDefinitions.GetTableInfo(joinTable.TableName);
            if (tableInfo.TableDefine.SupportDatedVersion)
            {
                DateTime toDate = TableDefine.DateVersionForAll;
                DateTime fromDate = TableDefine.DateVersionInvalidValue;
                // The period text gives the range: its first date becomes the start and its latest
                // date the end, for the range form of the version filter.
                string timeDimensionValue = (string)rowDimValues["时期"];
                if (!string.IsNullOrEmpty(timeDimensionValue))
                {
                    PeriodWrapper peid = new PeriodWrapper(timeDimensionValue);
                    toDate = peid.GetLastestDate();
                    fromDate = peid.GetFirstDate();
                }
                BuildVersionFilterClause(dbType, sqlCommand, joinTable, "", tableInfo.SingleKeyField.FieldName, ref needAnd, realTableCode, toDate, fromDate);
            }

            for (int i = 0, j = tableInfo.Dimensions.Count; i < j; ++i)
            {
                string dimension = tableInfo.Dimensions[i];
                object value = rowDimValues[dimension];

                // 替换为与实体Where筛选条件中的固定值
                if (joinTable.DimensionRestriction != null)
                {
                    object conv = joinTable.DimensionRestriction[dimension];
                    if (conv != null && !(conv is SpecialValue))
                    {
                        value = conv;
                    }
                }

                if (dimension == "时期" && joinTable.PeriodModifier != null)
                {
                    // The modifier is applied after any restriction override, so it shifts
                    // whichever period value was chosen.
                    value = joinTable.PeriodModifier.modify((string)value);
                }

                if (value == null)
                {
                    throw new IncorrectQueryException("表" + joinTable.TableName + "做关联值查找键值错误：" + rowDimValues.ToString());
                }

                if (needAnd)
                {
                    sqlCommand.Append(" and ");
                }
                needAnd = true;

                sqlCommand.Append(tableInfo.GetDimensionField(dimension).FieldName);
                sqlCommand.Append('=');
                // Literal written for the given database type; it goes through the same static
                // code mapping as instance queries.
                StaticDataNode.WriteSQLConstValue(ToJavaDatabaseType(dbType), sqlCommand, AbstractData.valueOf(value));
            }

            return sqlCommand.ToString();
        }
    }
}
