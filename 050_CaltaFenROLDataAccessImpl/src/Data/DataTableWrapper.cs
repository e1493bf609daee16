/*
 * Runs a SQL query built from select, from, where, group and order pieces into an in-memory
 * DataTable, then reads and writes it one current row at a time and writes the changes back to the
 * underlying tables. Paging is done in the SQL for Oracle and with a limit clause for other
 * databases, or is only recorded as a row window when a row filter or evaluated column filters
 * exist. OpenDataTable binds parameters from the master dimension values and resets the row
 * position. FetchNextRow, GotoRow and PrepareDataRow move CurrentRow and refresh the shared
 * _loopDimValues set, which ReadFieldData, WriteFieldData and NewRow then use. The CommitDataTable
 * overloads pass deletions, then updates, then inserts to one committer per updated table.
 * CloseDataTable and FreeDataCommand release the table and the cached command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.Utility;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;
using System.Collections;
using CaltaFen.ROL.DataAccess.Impl.DeletedDataLog;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    public class DataTableWrapper : IRegionDataProvider
    {
        /// <summary>
        /// Table name that marks the one-row placeholder built by NullOpen; FetchNextRow(out bool)
        /// and GotoRow detect that table by comparing names with it.
        /// </summary>
        private const string NullTableName = "Null1Row";

        #region 字段

        /// <summary>
        /// Data query text; SetPageingInfo may wrap it for paging, and OpenDataTable and
        /// JudgeExistData run it.
        /// </summary>
        internal string _sqlString;
        /// <summary>
        /// Count query over the same from/where/group parts; the in-memory paging branch sets it to
        /// null.
        /// </summary>
        internal string _sqlCountString;
        /// <summary>
        /// Keyed by master dimension name; each item's Index is its slot in the parameter array, so
        /// the indexes must cover 0..Count-1 exactly once.
        /// </summary>
        internal Dictionary<string, ArgumentItem> _masterArguments;
        internal int _authTableId;

        //处理纵表抽查的正确性
        internal int _rowIDColIndex = -1;
        /// <summary>
        /// Start at -1 and keep that value until something assigns a column index.
        /// </summary>
        internal int _beginDateColIndex = -1;
        internal int _endDateColIndex = -1;


        internal int _singleOrderByFieldIndex = -1;

        /// <summary>
        /// Maps a query field UID to its DataTable column index; when it is empty, OpenDataTable
        /// opens the placeholder table and runs no query.
        /// </summary>
        internal Dictionary<int, int> _fieldColumnIndex;
        internal Dictionary<int, int> _groupByNodeIndex2SelectColumnIndex;
        /// <summary>
        /// Loop dimension name to its info: ColIndex is the column that holds the key, and
        /// DimValueIndex is the slot in _loopDimValues, which OpenDataTable fills.
        /// </summary>
        internal Dictionary<string, DimensionInfo> _loopDimensionInfos;
        /// <summary>
        /// Field UIDs that WriteFieldData refuses to write unless InsertOnly is true.
        /// </summary>
        internal Dictionary<int, string> _laterBindDimensionFields;
        /// <summary>
        /// One entry per physical table that receives changes; when it is empty, both
        /// CommitDataTable overloads return without doing anything.
        /// </summary>
        internal List<TableUpdateInfo> _tableUpdateInfos;

        /// <summary>
        /// Parallel to _leftJoinFields: entry i of that list holds the fields read from table i
        /// here.
        /// </summary>
        internal List<QueryTable> _leftJoinTables;
        internal List<QueryFields> _leftJoinFields;
        /// <summary>
        /// Built lazily by the first ReadFieldData call that has no current row, and never rebuilt
        /// afterwards.
        /// </summary>
        internal HashSet<int> _leftJoinFieldIDs;
        /// <summary>
        /// When true, CloseDataTable leaves DataTable alive instead of disposing it.
        /// </summary>
        internal bool _keepTableAsQueryResult;

        /// <summary>
        /// When this node or _evalColFilterValues is set, SetPageingInfo pages in memory instead of
        /// in the SQL.
        /// </summary>
        internal Node _rowFilterNode;

        /// <summary>
        /// Set by SetPageingInfo; FetchNextRow keeps going after _pageFull only when this is true.
        /// </summary>
        internal bool _needPageCount;
        /// <summary>
        /// The row window: start offset and row count; int.MaxValue means no limit.
        /// </summary>
        internal int _dataRowStart;
        internal int _dataRowCount;
        internal int _ignoreFirstCubeRow;

        internal int _groupingFlagColIndex;

        internal List<LookupItem> _lookupItems;

        internal bool _hasKeyCalc;
        internal List<Expression> _calcExprs;
        internal List<Expression> _verifyExprs;
        internal int _rowNumEvalIndex;

        internal List<Node> _evalNodes;

        /// <summary>
        /// Master expression context; the constructor makes this wrapper its LocalContext.
        /// </summary>
        internal ExprExecContext _execContext;		//master context
        internal EvalColFilterValues _evalColFilterValues;
        internal Dictionary<string, IList> _tempTables;
        internal GrpByColumnsDef GrpByColumns = null;
        /// <summary>
        /// Cached command that OpenDataTable and JudgeExistData reuse: they replace its text and
        /// rebind values instead of creating a new command.
        /// </summary>
        private IDaCommand _dbCommand;

        /// <summary>
        /// Reset to false by each OpenDataTable; while it is true, FetchNextRow returns null unless
        /// _needPageCount is set.
        /// </summary>
        internal bool _pageFull;
        /// <summary>
        /// Enumerator over DataTable.Rows that FetchNextRow advances; OpenDataTable and NullOpen
        /// create it.
        /// </summary>
        protected System.Collections.IEnumerator _loopRows;
        /// <summary>
        /// Shared dimension value set that FetchNextRow, GotoRow and PrepareDataRow update in place
        /// and return, so callers get the same object each time.
        /// </summary>
        protected DimValueSet _loopDimValues;

        /// <summary>
        /// 是否仅用于收集更新信息(即只更新时为true，查询时为false)
        /// </summary>
        internal bool InsertOnly { get; set; }

        internal Dictionary<int, List<int>> _ljFieldValueLinks;

        #endregion

        /// <summary>
        /// Builds an execution context over the global one and sets this wrapper as its local
        /// context after the default constructor has set up the collections.
        /// </summary>
        public DataTableWrapper(ExprGlobalContext context) : this() 
        {
			_execContext = new ExprExecContext(context);
			_execContext.LocalContext = this;
        }

		/// <summary>
		/// Sets up empty maps and lists and default paging: start 0, no row limit, no grouping flag
		/// or row-number column.
		/// </summary>
		protected DataTableWrapper() 
		{
            _sqlString = null;
			_masterArguments = new Dictionary<string, ArgumentItem>();
			_laterBindDimensionFields = new Dictionary<int, string>();
			_loopDimensionInfos = new Dictionary<string, DimensionInfo>();
			_fieldColumnIndex = new Dictionary<int, int>();
			_tableUpdateInfos = new List<TableUpdateInfo>();

			_leftJoinTables = new List<QueryTable>();
			_leftJoinFields = new List<QueryFields>();

			_needPageCount = false;
			_dataRowStart = 0;
			_dataRowCount = int.MaxValue;

			_groupingFlagColIndex = -1;

			_rowNumEvalIndex = -1;

			_tempTables = new Dictionary<string, IList>();

		    _ljFieldValueLinks = new Dictionary<int, List<int>>(1);

			GrpByColumns = null;
		}

        internal void SetSql(string selectFields, string fromJoinsTables, string whereCondition, string orderbyFields, string groupBy)
        {
            SetSql(false, selectFields, fromJoinsTables, whereCondition, orderbyFields, groupBy);
        }
        /// <summary>
        /// When forUpdateOnly is set, the where clause is prefixed with (1 = 0), so the query
        /// returns its columns but no rows; for example, "a=1" becomes "(1 = 0) and (a=1)", and an
        /// empty condition becomes "(1 = 0)" alone.
        /// </summary>
        internal virtual void SetSql(bool forUpdateOnly, string selectFields, string fromJoinsTables, string whereCondition, string orderbyFields, string groupBy)
        {
            if (forUpdateOnly)
            {
                whereCondition = string.IsNullOrEmpty(whereCondition) ? "(1 = 0)" : string.Format("(1 = 0) and ({0})", whereCondition);
            }
            string wh = string.IsNullOrEmpty(whereCondition) ? "" : "where";
            string or = string.IsNullOrEmpty(orderbyFields) ? "" : "order by";
            // Unused parts come out as empty strings, so the text may hold extra spaces, such as
            // "select f from t    " when there is no where, group or order part.
            _sqlString = string.Format("select {0} from {1} {2} {3} {4} {5} {6}", selectFields, fromJoinsTables, wh, whereCondition, groupBy, or, orderbyFields);
            // The count query leaves out ORDER BY, which does not change the count. With GROUP BY
            // it counts the rows of the grouped query as a derived table, so the result is the
            // number of groups rather than a count per group.
            _sqlCountString = string.Format(
                string.IsNullOrEmpty(groupBy) ? "select count(*) from {0} {1} {2} {3}" : "select count(*) from (select 1 from {0} {1} {2} {3}) t__cnt",	//处理有分组情况
                fromJoinsTables, wh, whereCondition, groupBy);
        }

        /// <summary>
        /// Call it after SetSql, because it wraps or reads _sqlString and clears _sqlCountString.
        /// The ignoreFirstCubeRow value is always stored, even when no paging is applied.
        /// </summary>
        internal void SetPageingInfo(int rowsPerPage, int pageIndex, int ignoreFirstCubeRow) 
        {
            _ignoreFirstCubeRow = ignoreFirstCubeRow;
            if(rowsPerPage <= 0 || pageIndex < 0)
                return;
        	// Without row filters, the page is cut in the SQL itself. With them, the filters must
        	// see all rows first, so the SQL is left as it is and only the window is recorded.
        	if (_rowFilterNode == null && _evalColFilterValues == null)
        	{
                DatabaseType dbType = ((ROLExecContext)_execContext.GlobalContext).Context.Dao.DatabaseType;
                if (dbType == DatabaseType.Oracle) //针对Oracle数据库只取rowsPerPage行
                {
        		    // Example with rowsPerPage 20, pageIndex 2, ignoreFirstCubeRow 1: minRownum is
        		    // 42 and maxRownum is 62, so rownum < 62 and f__rn >= 42 keep rows 42 to 61,
        		    // which is 20 rows.
        		    int minRownum = rowsPerPage * pageIndex + 1 + ignoreFirstCubeRow;
                    int maxRownum = rowsPerPage * (pageIndex + 1) + 1 + ignoreFirstCubeRow;
                    _sqlString = string.Format("select * from (select t__tt.*, rownum f__rn from ({0}) t__tt where rownum < {2}) where f__rn >= {1}",
                        _sqlString, minRownum, maxRownum);
        		    _needPageCount = true;
        		}
        		else 
        		{
                    // Same example: "limit 41, 20" skips 41 rows and returns the next 20, the same
                    // rows as the Oracle form.
                    _sqlString = string.Format("{0} limit {1}, {2}", _sqlString, rowsPerPage*pageIndex + ignoreFirstCubeRow, rowsPerPage);
                    _needPageCount = true;
        		}
                // _dataRowStart stays 0 here, because the SQL has already skipped the earlier
                // rows.
                _dataRowCount = rowsPerPage;
            }
			else 
			{
                _sqlCountString = null;//要求重新计算，否则因为缓存不会读取数据库

                _needPageCount = true;
				// Worked the same way: 20*2+1 gives a start offset of 41 within the full result.
				_dataRowStart = rowsPerPage*pageIndex + ignoreFirstCubeRow;
				_dataRowCount = rowsPerPage;
			}
        }

        #region 数据集外系统使用的属性

        public string DataAreaCode { get; set; }
        public bool DesignTimeData { get; set; }

        /// <summary>
        /// 返回当前表对应的内存数据
        /// </summary>
        public DataTable DataTable { get; private set; }

        /// <summary>
        /// 返回当前定位到的行
        /// </summary>
        public DataRow CurrentRow { get; private set; }
        #endregion

        /// <summary>
        /// Fills the array by each argument's Index, not by loop order. An argument with a
        /// PeriodSign ignores its own key: it takes the "时期" value, which must be a string, and
        /// passes it through modify.
        /// </summary>
        protected IDaParameter[] CreateParameters(IDao dao, INameValueProvider masterDimensionValues) 
        {
            var dbParameters = new IDaParameter[_masterArguments.Count];
            foreach(KeyValuePair<string, ArgumentItem> kv in _masterArguments) 
            {
            	var argItem = kv.Value;
            	if (argItem.PeriodSign == null)
            	{
					object argValue = masterDimensionValues[kv.Key];
					dbParameters[argItem.Index] = dao.CreateParameter(argItem.Name, kv.Value.DataType.ToDbType(), argValue);
				}
				else
				{
            		string periodText = (string)masterDimensionValues["时期"];
					//修改时期字段的取值范围，比如“提前一个月的月”就返回“上月月初至上月月末”
					periodText = argItem.PeriodSign.modify(periodText);
					dbParameters[argItem.Index] = dao.CreateParameter(argItem.Name, kv.Value.DataType.ToDbType(), periodText);
				}
            }
            return dbParameters;
        }

        /// <summary>
        /// Puts fresh values into an existing command. It relies on the command's parameters
        /// sitting at the same positions that CreateParameters gave them.
        /// </summary>
        protected void RebindParameters(IDaCommand dbCommand, INameValueProvider masterDimensionValues) 
        {
            foreach (var kv in _masterArguments)
            {
                var argItem = kv.Value;
            	if (argItem.PeriodSign == null)
            	{
                    var argValue = masterDimensionValues[kv.Key];
                    dbCommand.Parameters[argItem.Index].Value = argValue;
				}
				else
				{
                    var periodText = (string)masterDimensionValues["时期"];
					//修改时期字段的取值范围，比如“提前一个月的月”就返回“上月月初至上月月末”
					periodText = argItem.PeriodSign.modify(periodText);
                    dbCommand.Parameters[argItem.Index].Value = periodText;
				}
            }
        }
		#region 使用临时表将大量数据转换为SQL查询条件的方案

		/// <summary>
		/// Runs the count query with new parameters and returns the first cell of the first result
		/// row as an int.
		/// </summary>
		internal int QueryRowCount(IDao dao, INameValueProvider masterDimensionValues) 
		{
			IDaParameter[] dbParameters = CreateParameters(dao, masterDimensionValues);
            using (IDaCommand dbCommand = dao.CreateCommand(_sqlCountString, dbParameters))
		    {
		        var dt = dao.ExecuteDataSet(dbCommand).Tables[0];
		        return Convert.ToInt32(dt.Rows[0][0]); 
		    }
		}

		/// <summary>
		/// 创建临时表，并填充数据。如果数据表不支持临时表语法，则只需自建表，应用程序必须保证创建物理表成功。
		/// </summary>
		/// <param name="dao"></param>
		protected void PrepareTempTableData(IDao dao)
		{
			// With no temp tables, nothing is created or inserted.
			if(_tempTables.Count == 0)
				return;

			var buf = new StringBuilder(256);
			var ddl = dao.ForDdlOps();
		    var tempTableDropper = new TempTableDropper(_tempTables.Count);
		    try {
                foreach (var kv in _tempTables)
                {
                    // The type of the first value decides the column type, so each list needs at
                    // least one value and all values of that same type; the later casts to int or
                    // string fail otherwise.
                    bool intValued = kv.Value[0] is int;

                    buf.Length = 0;
                    // Example: on Oracle, an int list named T gives "Create Global Temporary Table
                    // T(code int Primary Key) On Commit Delete Rows".
                    if (dao.DatabaseType == DatabaseType.Oracle)
                        buf.Append("Create Global Temporary Table ");
                    else
                        buf.Append("Create Table ");

                    buf.Append(kv.Key)
                        .Append("(code ");
                    if (intValued)
                        buf.Append("int");
                    else if (dao.DatabaseType == DatabaseType.Oracle)
                        buf.Append("VARCHAR2(40)");
                    else
                        buf.Append("VARCHAR(40)");
                    // The code column is a primary key, so duplicate values in one list make the
                    // insert fail.
                    buf.Append(" Primary Key)");
                    if (dao.DatabaseType == DatabaseType.Oracle)
                        buf.Append(" On Commit Delete Rows");
                    else if (dao.DatabaseType == DatabaseType.MySql)
                        buf.Append("  Engine = Memory");
                    ddl.DoCreate(buf.ToString());

                    // A table is registered only after its create succeeds. The finally block then
                    // schedules dropping of every table created so far, even when a later create
                    // throws, and the drop runs when the transaction completes.
                    tempTableDropper.AddTempTable(kv.Key);
                }
            }
            finally {
                if (tempTableDropper.TempTableCount > 0)
                    tempTableDropper.DropTempTablesOnTransactionCompleted(dao);
            }

            // Second pass: each list is copied into a typed array and inserted with one bulk
            // statement that takes the array as its parameter.
            foreach(var kv in _tempTables) {
                bool intValued = kv.Value[0] is int;
                Array arr;
                if (intValued) {
                    var intArray = new int[kv.Value.Count];
                    for (int i = 0, len = kv.Value.Count; i < len;i++ )
                        intArray[i] = (int)kv.Value[i];
                    arr = intArray;
                }
                else {
                    var strArray = new string[kv.Value.Count];
                    for (int i = 0, len = kv.Value.Count; i < len; i++)
                        strArray[i] = (string)kv.Value[i];
                    arr = strArray;
                }

                buf.Length = 0;
                buf.Append("INSERT INTO ").Append(kv.Key).Append("(code) VALUES (:p1)");
                // The statement is written with Oracle's ":" marker; every other database gets its
                // own parameter token in place of the colon.
                if (dao.DatabaseType != DatabaseType.Oracle)
                    buf.Replace(":", dao.DatabaseParameterToken);

                var dbParameter = new BulkValuesParameter("p1", DbType.String, arr);
                var dml = dao.ForBulkOps();
                dml.ExecuteNonQuery(buf.ToString(), dbParameter);
            }
        }

        /// <summary>
        /// Obsolete with error set to true, so any call to this method is a compile error.
        /// </summary>
        [Obsolete("创建临时表的程序负责所创建的临时表的删除工作，不应把相应工作的保证推迟到这里。", true)]
		internal void RecycleTempTableData(IDao dao)
		{
			if(_tempTables != null) {
		        int count = _tempTables.Count;
                if (count > 0) {
                    var tempTableDropper = new TempTableDropper(count);
                    tempTableDropper.AddTempTables(_tempTables.Keys);
                    tempTableDropper.DropTempTablesOnTransactionCompleted(dao);
		        }
			}
		}
		#endregion

        public VersionCollection Versions { get; set; }

        public bool TableOpened {
            get { 
                return DataTable != null; 
            }
        }

        #region 打开数据表，并定位

        /// <summary>
        /// Builds a one-row, one-column table with an empty dimension set, so the fetch loop runs
        /// exactly once and sets no loop dimension values.
        /// </summary>
        private void NullOpen()
        {
            var dt = new DataTable(NullTableName);
            dt.Columns.Add("Null", Type.GetType("System.String"));
            var row = dt.NewRow();
            row[0] = "0";
            dt.Rows.Add(row);
            dt.AcceptChanges();

            DataTable = dt;
            _loopDimValues = new DimValueSet(DimensionSet.Empty);
            _loopRows = DataTable.Rows.GetEnumerator();
        }

		/// <summary>
		/// Runs _sqlString as a scalar query and returns whether its first value is above zero;
		/// that value must convert to an int. It shares the cached command with OpenDataTable.
		/// </summary>
		public bool JudgeExistData(IDao dao, INameValueProvider masterDimensionValues) 
		{
			if (_dbCommand != null)
			{
				_dbCommand.CommandText = _sqlString;
				RebindParameters(_dbCommand, masterDimensionValues);
			}
			else
			{
				var dbParameters = CreateParameters(dao, masterDimensionValues);
				_dbCommand = dao.CreateCommand(_sqlString, dbParameters);
			}
			return Convert.ToInt32(dao.ExecuteScalar(_dbCommand)) > 0;
		}

        /// <summary>
        /// 打开数据表，并将指针定在第一行。
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="masterDimensionValues"></param>
        public void OpenDataTable(IDao dao, INameValueProvider masterDimensionValues) 
        {
			// A query with no mapped fields would select nothing, so the placeholder row stands in
			// for it.
			if(_fieldColumnIndex.Count == 0) {
                NullOpen();
                return;
            }

			// Temp tables are created and filled before the query runs, so the query can use them.
			PrepareTempTableData(dao);

			if (_dbCommand != null)
			{
				_dbCommand.CommandText = _sqlString;
				RebindParameters(_dbCommand, masterDimensionValues);
			}
			else
			{
				var dbParameters = CreateParameters(dao, masterDimensionValues);
				_dbCommand = dao.CreateCommand(_sqlString, dbParameters);
			}

            // The first table of the result set becomes the wrapper's table and replaces any
            // earlier one.
            DataTable = dao.ExecuteDataSet(_dbCommand).Tables[0];
		    //所有行应该都是公开状态
            _pageFull = false;

            // Clears the GotoRow index, because it pointed to rows of the previous table.
            _gotoDimension = null;
            _dimensionSearch = null;
        	_loopRows = DataTable.Rows.GetEnumerator();

            // Without loop dimensions, the master dimensions are enough. Otherwise the master
            // names come first and the loop names after them, so loop dimensions take the later
            // slots, and each slot index is saved in DimValueIndex for fast writes while fetching.
            if (_loopDimensionInfos.Count == 0) {
                _loopDimValues = new DimValueSet(masterDimensionValues.Dimensions);
            }
            else {
                var dimensionCollection = new DimensionCollection();
                for (int i = 0, cnt = masterDimensionValues.Count; i < cnt; i++) {
                    dimensionCollection.Add(masterDimensionValues.GetName(i));
                }
                foreach (String name in _loopDimensionInfos.Keys) {
                	dimensionCollection.Add(name);
                }
                _loopDimValues = new DimValueSet(DimensionSet.ValueOf(dimensionCollection));
            }

            _loopDimValues.CopyValues(masterDimensionValues, true, true);
            foreach(KeyValuePair<string, DimensionInfo> kv in _loopDimensionInfos) 
            {
            	kv.Value.DimValueIndex = _loopDimValues.Dimensions.IndexOf(kv.Key);
            }

        }

        /// <summary>
        /// 当前指针下移，如果内存中没有数据，将从数据库中读取数据，并反填表的缓存数据。
        /// </summary>
        public INameValueProvider FetchNextRow() 
        {
			// Returns null when the page is full and no page count is wanted, when the current row
			// was added by NewRow, or when there are no rows left. Otherwise it copies each loop
			// key from the new row into the shared set.
			if (_pageFull)
			{
                //当设置了needPageCount==true的时候借出一行
                if (_needPageCount == false)
                    return null;
			}

			// Once NewRow has appended a row and made it current, fetching stops for good.
			if(CurrentRow != null && CurrentRow.RowState == DataRowState.Added)
                return null;

            if(!_loopRows.MoveNext())
                return null;
            
            CurrentRow = (DataRow)_loopRows.Current;

			foreach (DimensionInfo dimInfo in _loopDimensionInfos.Values)
			{
				_loopDimValues[dimInfo.DimValueIndex] = DataRowWrapper.ReadKeyFieldValue(CurrentRow, dimInfo.ColIndex);
			}

			return _loopDimValues;
		}

        /// <summary>
        /// Same steps as FetchNextRow. The placeholder-table flag is set first, so it is reported
        /// even when the method returns null; DataTable must not be null.
        /// </summary>
        public INameValueProvider FetchNextRow(out bool isFromNullTable) {
            isFromNullTable = DataTable.TableName == NullTableName;
            if (_pageFull)
            {
                //当设置了needPageCount==true的时候借出一行
                if (_needPageCount == false)
                    return null;
			}

			if(CurrentRow != null && CurrentRow.RowState == DataRowState.Added)
                return null;

            if (!_loopRows.MoveNext()) 
            {
                return null;
            }

            CurrentRow = (DataRow)_loopRows.Current;

        	foreach (DimensionInfo dimInfo in _loopDimensionInfos.Values)
			{
			    _loopDimValues[dimInfo.DimValueIndex] = DataRowWrapper.ReadKeyFieldValue(CurrentRow, dimInfo.ColIndex);
			}

			return _loopDimValues;
        }

	    /// <summary>
	    /// GotoRow's index: the dimension it was built for and that dimension's key-to-row map.
	    /// </summary>
	    private string _gotoDimension;
        private Dictionary<object, DataRow> _dimensionSearch;

        /// <summary>
        /// 定位到对应的数据行，索引值若没有数据行，当前数据行将设为空。
        /// </summary>
        /// <param name="dimension"></param>
        /// <param name="dimValue"></param>
        /// <returns>定位成功返回true，否则返回false</returns>
        public bool GotoRow(string dimension, object dimValue) 
        {
            // The placeholder table has no key columns, so no lookup is possible.
            if(_loopDimensionInfos.Count == 0 && DataTable.TableName == NullTableName) {
                return false;
            }
            // The index is rebuilt only when the dimension changes, and it holds only the rows
            // present at that time. When two rows share a key, the later row wins, and the
            // dimension must be one of the loop dimensions.
            if (_gotoDimension == null || !_gotoDimension.Equals(dimension))
            {
                _gotoDimension = dimension;
                _dimensionSearch = new Dictionary<object, DataRow>(DataTable.Rows.Count);
            	DimensionInfo dimInfo = _loopDimensionInfos[dimension];
				foreach (DataRow row in DataTable.Rows)
				{
					_dimensionSearch[DataRowWrapper.ReadKeyFieldValue(row, dimInfo.ColIndex)] = row;
				}
            }

            DataRow foundRow;
            // A miss sets CurrentRow to null but still records dimValue. A later NewRow, for
            // example from WriteFieldData, then writes that value into the new row's key column.
            _dimensionSearch.TryGetValue(dimValue, out foundRow);
            CurrentRow = foundRow;
            _loopDimValues[dimension] = dimValue;

            return foundRow != null;
        }

        /// <summary>
        /// 定位一个新表（虚表），可以供用户只是用新定位表来读写公式值，如果有更新操作，需要调用DataTable的
        /// InsertRow方法，这个方法不会自动添加新的数据行。
        /// </summary>
        /// <param name="context"></param>
        public void NewRow(IContext context)
        {
            NewRow(context, true);
        }
        /// <summary>
        /// Appends a row, which is in the Added state, and makes it current. It writes the loop key
        /// values into the row, sets the context's dimensions, fills the key fields of each update
        /// table, and then, if asked, loads the left-join and lookup values.
        /// </summary>
        public void NewRow(IContext context, bool lookForJoinValues)
        {
            DataRow row = DataTable.NewRow();
            DataTable.Rows.Add(row);
            CurrentRow = row;
        	DefinitionsCache cache = (DefinitionsCache)(context.GetRolContext().Instance.CompiledCache);
			foreach(KeyValuePair<string, DimensionInfo> kv in _loopDimensionInfos)
			{
				DataRowWrapper.WriteKeyFieldValue(row, kv.Value.ColIndex, _loopDimValues[kv.Key]);
			}

			_execContext.CurrentDimValues = _loopDimValues;
            foreach(TableUpdateInfo tableInfo in _tableUpdateInfos) 
            {
                DataRowWrapper.FillKeyFields(cache, tableInfo, row, _execContext, true);
            }
            if (lookForJoinValues)
				InitJoinFields(context);
        }
        /// <summary>
        /// For each left-join table it runs a select built from the current dimension values and
        /// copies column j of the first result row into the column mapped for field j; fields with
        /// no mapped column are skipped. Lookup items then fill each value column from its key
        /// column, writing DBNull when the lookup returns null. CurrentRow must be set.
        /// </summary>
        public void InitJoinFields(IContext context)
        {
			for(int i = 0, cnt = _leftJoinTables.Count; i < cnt; i++)
			{
				QueryFields joinFields = _leftJoinFields[i];
				DefinitionsCache cache = (DefinitionsCache)(context.GetRolContext().Instance.CompiledCache);
				string sql = QuerySqlBuilder.BuildJoinFieldsSelectSql(context.Dao.DatabaseType, cache, _leftJoinTables[i], joinFields, _execContext.CurrentDimValues,
					((ROLExecContext)_execContext.GlobalContext).DataAreaCode);
				
				IDaReader reader = context.Dao.ExecuteReader(sql);
				using (reader)
				{
					if (reader.Read())
					{
						for (int j = 0, cnt2 = joinFields.Count; j < cnt2; j++ )
						{
							int colIndex;
							if (_fieldColumnIndex.TryGetValue(joinFields[j].UID, out colIndex))
							{
                                CurrentRow[colIndex] = reader[j];
							}
						}
					}
				}
			}

            if(_lookupItems != null) {
                foreach (LookupItem lookupItem in _lookupItems) {
                    int colkeyIndex, colvalueIndex;
                    if(_fieldColumnIndex.TryGetValue(lookupItem.KeyField.UID, out colkeyIndex) &&
                         _fieldColumnIndex.TryGetValue(lookupItem.ValueField.UID, out colvalueIndex)) {
                        var key = CurrentRow[colkeyIndex];
                        // An empty key leaves the value column as it is.
                        if(key == null || key == DBNull.Value)
                            continue;
                        var value = EvalNode.GetLookupValue(_execContext, key, lookupItem.ValueField);
                        if (value == null)
                        {
                            value = DBNull.Value;
                        }
                        CurrentRow[colvalueIndex] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a row with its key fields filled, like NewRow, but does not add it to the table
        /// or load join values; the caller decides what to do with it.
        /// </summary>
        internal DataRow CreateRow(IContext context)
        {
            DataRow row = DataTable.NewRow();
            DefinitionsCache cache = (DefinitionsCache)(context.GetRolContext().Instance.CompiledCache);
            foreach (KeyValuePair<string, DimensionInfo> kv in _loopDimensionInfos)
            {
                DataRowWrapper.WriteKeyFieldValue(row, kv.Value.ColIndex, _loopDimValues[kv.Key]);
            }

            _execContext.CurrentDimValues = _loopDimValues;
            foreach (TableUpdateInfo tableInfo in _tableUpdateInfos)
            {
                DataRowWrapper.FillKeyFields(cache, tableInfo, row, _execContext, true);
            }

            return row;
        }

        public DimValueSet ExtractRowKeys(DefinitionsCache cache, DimensionSet rowDimensions, DataRow dataRow)
        {
            var result = new DimValueSet(rowDimensions);
            ExtractRowKeys(cache, dataRow, result);
            return result;
        }

        /// <summary>
        /// For each update table, it walks the dimension fields in declared order;
        /// DimFieldsColIndexes matches that order by position. Only dimensions in rowKeys are set,
        /// a null value leaves the existing value, and when two tables share a dimension, the later
        /// table's non-null value wins.
        /// </summary>
        public void ExtractRowKeys(DefinitionsCache cache, DataRow dataRow, DimValueSet rowKeys)
        {
            for (int i = 0, len = _tableUpdateInfos.Count; i < len; i++) {
                var tableUpdateInfo = _tableUpdateInfos[i];
                TableRunInfo runTableInfo = cache.DataDefinitions.GetTableInfo(tableUpdateInfo.QueryTable.TableName);
                int dimFieldIndex = 0;
                foreach (FieldDefine dimensionFieldDefine in runTableInfo.DimFields) {
                    string dimensionName = runTableInfo.GetDimensionName(dimensionFieldDefine.FieldName);
                    if (rowKeys.Dimensions.Contains(dimensionName)) {
                        var keyValue = DataRowWrapper.ReadKeyFieldValue(dataRow, tableUpdateInfo.DimFieldsColIndexes[dimFieldIndex]);
                        if (keyValue != null)
                            rowKeys[dimensionName] = keyValue;
                    }
                    dimFieldIndex++;
                }
            }
        }

        #endregion

        #region 窗体为单位使用数据表的方法

        /// <summary>
        /// The field must be in the column map. With no current row, a left-join field causes a new
        /// row to be created so its joined value can be loaded, while other fields are read from a
        /// null row. keyInfos is built only when a field definition is found.
        /// </summary>
        public AbstractData ReadFieldData(ROLExecContext context, int dataType, IQueryField queryField, int fieldUID)
        {
            DefinitionsCache cache = (DefinitionsCache) (context.Context.GetRolContext().Instance.CompiledCache);
            FieldDefine fieldDefine = cache.DataDefinitions.QueryFieldByColumnName(queryField.TableName, queryField.FieldName);
            int colIndex = _fieldColumnIndex[fieldUID];
			
            if (CurrentRow == null) 
            {
                if (_leftJoinFieldIDs == null) 
                {
                    _leftJoinFieldIDs = new HashSet<int>();
                    for (int i = 0, cnt = _leftJoinFields.Count; i < cnt; i++) 
                    {
                        QueryFields joinFields = _leftJoinFields[i];
                        for (int j = 0, count = joinFields.Count; j < count; j++) 
                        {
                            _leftJoinFieldIDs.Add(joinFields[j].UID);
                        }
                    }
                }
                if (_leftJoinFieldIDs.Contains(fieldUID)) 
                {
                    NewRow(context.Context);
                }
            }
            FieldKeyInfos keyInfos = null;
            if (fieldDefine != null)
                keyInfos = new FieldKeyInfos(cache, (INameValueProvider) _loopDimValues, context,
                                           fieldDefine, dataType.ToFieldType());
            return DataRowWrapper.ReadFieldValue(dataType, CurrentRow, colIndex, keyInfos);
        }

        /// <summary>
        /// Returns true only when a value is actually written. Later-bound dimension fields are
        /// refused unless InsertOnly is set. With no current row, a null value writes nothing,
        /// while any other value creates the row first. An unchanged value returns false and sends
        /// no change notice.
        /// </summary>
        public bool WriteFieldData(ROLExecContext context, QueryField queryField, object dataObj) 
        {
            bool isLaterBindDimensionField = _laterBindDimensionFields.ContainsKey(queryField.UID);
            if(isLaterBindDimensionField && !InsertOnly)
                return false;

            int colIndex = _fieldColumnIndex[queryField.UID];
            if (CurrentRow == null) 
            {
                if (dataObj == null) // 处理写回部分中出现的“新增”的情况（因此而隐式增加的新行，初始化为null的）。
                    return false;

                NewRow(context.Context);
            }
            else if (!DataRowWrapper.IsFieldValueChanged(CurrentRow, colIndex, dataObj))
                return false;

            DefinitionsCache cache = (DefinitionsCache)(context.Context.GetRolContext().Instance.CompiledCache);
            FieldDefine fieldDefine = cache.DataDefinitions.GetFieldByColumnName(queryField.TableName, queryField.FieldName);

            // The change tracer, if one is present, is told about the change before the value is
            // written.
            DataChangeTracerList traces = context.Context.GetRolContext().Get<DataChangeTracerList>();
			if (traces != null)
			{
                var dataLink = cache.ViewDefinitions.FindDataLink(queryField.UID);
                traces.OnFormulaModify((INameValueProvider) context.MasterKeys, (INameValueProvider) _loopDimValues,
										dataLink, fieldDefine, dataObj);
			}

            var keyInfos = new FieldKeyInfos(cache, (INameValueProvider) _loopDimValues, context, queryField);

            object writeValue = dataObj;
			DataRowWrapper.WriteFieldValue(CurrentRow, colIndex, writeValue, keyInfos);
            
			return true;
		}
        #endregion

		/// <summary>
		/// Bubble sort by real table name, ascending and case-insensitive, that stops after a pass
		/// with no swap. Example: b, A, c becomes A, b, c in the first pass, and the second pass
		/// makes no swap, so the loop ends. Equal names keep their order.
		/// </summary>
		private void SortTableCommitters(List<TableChangesCommitter> committers)
		{
			var count = committers.Count;
			for (int i = 0; i < count; i++)
			{
				bool exchanged = false;
				for (int j = count - 1; j > i; j--)
				{
					TableChangesCommitter committer1 = committers[j], committer0 = committers[j - 1];
					if (string.Compare(committer1._realTableName, committer0._realTableName, true) < 0)
					{
						exchanged = true;
						committers[j] = committer0;
						committers[j - 1] = committer1;
					}
				}
				if (!exchanged)
					break;
			}
		}

        public void CommitDataTable(IContext context, INameValueProvider masterKeys)
        {
            CommitDataTable(context, masterKeys, true);
        }
        /// <summary>
        /// Works from row states in three passes: Deleted rows first, then Modified, then Added.
        /// Each changed row goes to every committer in sorted table order, and the database is
        /// notified after each one. When InsertOnly is set, a deleted or modified row throws.
        /// </summary>
        public void CommitDataTable(IContext context, INameValueProvider masterKeys, bool cascadeDeletion)
        {
            int tableCount = _tableUpdateInfos.Count;
            if (tableCount == 0 || DataTable == null)
                return;

            var adi = ((ROLDataManager)context.GetRolContext().Instance.DataManager);
            ROLDatabase db = adi.GetDataBase(DataAreaCode); 

            var committers = new List<TableChangesCommitter>(tableCount);
            try
            {
                DimensionCollection dims = new DimensionCollection();
                foreach (string name in _loopDimensionInfos.Keys)
                {
                    dims.Add(name);
                }
                DimensionSet rowDimensions = DimensionSet.ValueOf(dims);

                DefinitionsCache cache = (DefinitionsCache)(context.GetRolContext().Instance.CompiledCache);
                for (int i = 0; i < tableCount; i++)
                {
                    TableUpdateInfo tableInfo = _tableUpdateInfos[i];
                    TableRunInfo runTableInfo = cache.DataDefinitions.GetTableInfo(tableInfo.QueryTable.TableName);
                    committers.Add(new TableChangesCommitter(context, this, tableInfo,
                                                                   runTableInfo));
                }
                if (committers.Count > 1)
                {
			    	SortTableCommitters(committers);
				}

				// When the database needs a sync lock, the lock is taken on the database object
				// and the work is bracketed by BeginUpdates and EndUpdates, with CancelUpdates
				// before the rethrow on failure. Otherwise a new object is locked, which blocks no
				// other caller.
				var canSyncLock = db.NeedSyncLock(_tableUpdateInfos);
				object syncLock = canSyncLock ? db : new object(); 
				lock (syncLock)	//多事务并发时不要出错，所有事务所有相关表统一锁（临时方案）。
				{
                    if (canSyncLock)
					    db.BeginUpdates();
					try
					{
						foreach (DataRow row in DataTable.Rows)
						{
							if (row.RowState == DataRowState.Deleted)
							{
								if (InsertOnly)
									throw new ExecuteException("在只允许插入记录的表中发生了删除操作。");

								for (int i = 0; i < tableCount; i++)
								{
									var committer = committers[i];
									DimValueSet rowKeys = ExtractRowKeys(cache, rowDimensions, row);	//删除一行记录时传入，避免删除后无法获知该记录的键
									committer.DeleteRow(row);
                                    DeletedDataLogManager.LogDeletedData(context.Dao, committer._realTableName, masterKeys,
                                        rowKeys);

									db.NotifyRecordDelete(context.Dao, committer._tableInfo.TableDefine, masterKeys, 
										rowKeys, cascadeDeletion);
								}
							}
						}
                        foreach (DataRow row in DataTable.Rows)
						{
							if (row.RowState == DataRowState.Modified)
							{
								if (InsertOnly)
									throw new ExecuteException("在只允许插入记录的表中发生了修改操作。");

								for (int i = 0; i < tableCount; i++)
								{
									var committer = committers[i];
                                    DimValueSet rowKeys = DimValueSet.Empty;	//不支持修改表时传入一个空集合
                                    if (committer._needRowKey)
                                        rowKeys = ExtractRowKeys(cache, rowDimensions, row);
									db.CheckMasterKeyExists(masterKeys);
									committer.UpdateRow(row, null);

									db.NotifyRecordUpdate(context.Dao, committer._tableInfo.TableDefine, masterKeys, rowKeys);
								}
							}
						}
                        foreach (DataRow row in DataTable.Rows)
						{
							if (row.RowState == DataRowState.Added)
							{
								for (int i = 0; i < tableCount; i++)
								{
									var committer = committers[i];
									DimValueSet rowKeys = DimValueSet.Empty;
									if (committer._needRowKey)
                                        rowKeys = ExtractRowKeys(cache, rowDimensions, row);
									db.CheckMasterKeyExists(masterKeys);
									committer.InsertRow(row);

									db.NotifyRecordInsert(context.Dao, committer._tableInfo.TableDefine, masterKeys, rowKeys);
								}
                            }
                        }

                        if (canSyncLock)
	                        db.EndUpdates(context);
                    }
					catch
					{
                        if (canSyncLock)
                            db.CancelUpdates();
						throw;
					}
				}//End lock
            }
            finally
            {
                // Committers are disposed whether the commit succeeded or threw.
                for (int i = 0; i < tableCount; i++)
                {
                    TableChangesCommitter committer = committers[i];
                    committer.Dispose();
                }
                committers.Clear();
            }
        }

		/// <summary>
		/// Reads the dimension fields, and SYS_VER_BEGIN for dated-version tables, of every row
		/// under the master keys. It runs before a delete-all, so the removed rows' keys can still
		/// be logged afterwards.
		/// </summary>
		private static IReadonlyTable QueryForLogBeforeDelete(IContext context, TableRunInfo tableInfo, INameValueProvider masterKeys)
		{
			IDataQuery query = DefaultDataAccessProvider.NewDataQuery(context);
			query.MasterKeys = new NameValueSet(masterKeys);
			DimensionSet dimensions = tableInfo.Dimensions;
			for (int i = 0, len = dimensions.Count; i < len; i++)
			{
				FieldDefine fieldDefine = tableInfo.GetDimensionField(dimensions[i]);
				query.AddColumn(fieldDefine);
			}
            if (tableInfo.TableDefine.SupportDatedVersion) {
                query.AddColumn(tableInfo.FindByColumnName("SYS_VER_BEGIN"));
            }

			return query.ExecuteReader(context);
		}

        /// <summary>
        /// Writes one log entry per row; dated-version tables also log each row's version begin
        /// date.
        /// </summary>
        private static void LogDeletedData(IDao dao, string realTableName, INameValueProvider masterKeys,
			IReadonlyTable data,bool supportDatedVersion)
		{
            if (supportDatedVersion) {
                int noRows = data.Count;
                for (int i = 0; i < noRows; i++) {
                    var row = data[i];
                    DeletedDataLogManager.LogDeletedData(dao, realTableName, masterKeys,
                        row.RowKeys, row.VersionBeginDate);
                }
            }
            else {
                int noRows = data.Count;
                for (int i = 0; i < noRows; i++) {
                    DeletedDataLogManager.LogDeletedData(dao, realTableName, masterKeys, data[i].RowKeys);
                }
            }
		}

        /// <summary>
        /// Takes its rows from explicit lists instead of row states, and does not sort the
        /// committers. Dated-version tables get a versioned committer that carries updateVersion.
        /// The order is: an optional delete-all under the master keys, then deleteRows, then
        /// updateRows, then insertRows.
        /// </summary>
        internal void CommitDataTable(IContext context, INameValueProvider masterKeys, bool deleteAllExists,
            List<DataRowImpl> insertRows, List<DataRowImpl> deleteRows, List<DataRowImpl> updateRows, 
            List<INameValueProvider> updateRowsKey,
            DateTime updateVersion,DateTime forcingVersionStartTime,DateTime forcingVersionEndTime, bool cascadeDeletion)
        {
            int tableCount = _tableUpdateInfos.Count;
            if (tableCount == 0 || DataTable == null)
                return;

            var adi = ((ROLDataManager)context.GetRolContext().Instance.DataManager);
            ROLDatabase db = adi.GetDataBase(DataAreaCode);

            var committers = new List<TableChangesCommitter>(tableCount);
            try {
                DefinitionsCache cache = (DefinitionsCache)(context.GetRolContext().Instance.CompiledCache);
                for (int i = 0; i < tableCount; i++) {
                    TableUpdateInfo tableInfo = _tableUpdateInfos[i];
                    TableRunInfo runTableInfo = cache.DataDefinitions.GetTableInfo(tableInfo.QueryTable.TableName);
                    if (runTableInfo.TableDefine.SupportDatedVersion) {
                        var committer = new TableChangesCommitter_Ver(context, this, tableInfo, runTableInfo);
                        committers.Add(committer);
                        committer.UpdateVersion = updateVersion;
                    }
                    else {
                        committers.Add(new TableChangesCommitter(context, this, tableInfo, runTableInfo));
                    }
                }

                var canSyncLock = db.NeedSyncLock(_tableUpdateInfos);
                object syncLock = canSyncLock ? db : new object();
                lock (syncLock) {	//多事务并发时不要出错，所有事务所有相关表统一锁（临时方案）。
                    if (canSyncLock)
                        db.BeginUpdates();
                    try {
                        if (deleteAllExists) {
                            for (int i = 0; i < tableCount; i++) {
                                var committer = committers[i];
                                bool supportDatedVersion = committer._tableInfo.TableDefine.SupportDatedVersion;

                                var data = QueryForLogBeforeDelete(context, committer._tableInfo, masterKeys);
                                committer.DeleteRow(masterKeys);
                                LogDeletedData(context.Dao, committer._realTableName, masterKeys, data, supportDatedVersion);
                                db.NotifyBatchDelete(context.Dao, committer._tableInfo.TableDefine, masterKeys, cascadeDeletion);
                            }
                        }
                        foreach (var row in deleteRows) {
                            for (int i = 0; i < tableCount; i++) {
                                bool updated = true;
                                var committer = committers[i];
                                // A backout logs the original SYS_VER_BEGIN of the row, and
                                // notifies the database only when the committer reports that it
                                // changed something.
                                if (row._changeAction == DataRowChangeAction.Backout) {
                                    committer.BackoutRow(row._dataRow, out updated);
                                    var validityColInfos = new FieldKeyInfos(row, row._table, "SYS_VER_BEGIN",
                                        committer._tableInfo);
                                    DeletedDataLogManager.LogDeletedData(context.Dao, committer._realTableName, row.MasterKeys,
                                        row.RowKeys, (DateTime)DataRowWrapper.ReadFieldValue(row._dataRow,
                                            committer._tableUpdateInfo.BeginDateColIndex, DataRowVersion.Original, validityColInfos));
                                }
                                else {
                                    committer.DeleteRow(row._dataRow);
                                    DeletedDataLogManager.LogDeletedData(context.Dao, committer._realTableName, row.MasterKeys, 
                                        row.RowKeys);
                                }
                                if(updated) {
                                    db.NotifyRecordDelete(context.Dao, committer._tableInfo.TableDefine, masterKeys,
                                        row.RowKeys, cascadeDeletion);
                                }
                            }
                        }
                        // updateRowsKey is matched to updateRows by position; when it is null,
                        // every update gets a null key.
                        int rowCounter = 0;
                        foreach (var row in updateRows) {
                            var nkey = updateRowsKey == null ? null : updateRowsKey[rowCounter++];
                            for (int i = 0; i < tableCount; i++) {
                                var committer = committers[i];
                                // Each change action goes to its own committer method, and only a
                                // plain update checks that the master key exists.
                                // NotifyRecordUpdate runs for every action.
                                if (row._changeAction == DataRowChangeAction.Revoke) {
                                    committer.RevokeRow(row._dataRow);
                                }
                                else if (row._changeAction == DataRowChangeAction.X_AdjustEndVerDateForSync) {
                                    committer.X_AdjustRowEndVerDateForSync(row._dataRow);
                                }
                                else if (row._changeAction == DataRowChangeAction.X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod) {
                                    committer.X_AddNewVersionRowAndModifyDeleteOldVersions(row._dataRow,row.RowKeys, forcingVersionStartTime, forcingVersionEndTime);
                                }
                                else {
                                    db.CheckMasterKeyExists(masterKeys);
                                    committer.UpdateRow(row._dataRow, nkey);
                                }
                                db.NotifyRecordUpdate(context.Dao, committer._tableInfo.TableDefine, masterKeys, row.RowKeys);
                            }
                        }
                        foreach (var row in insertRows) {
                            for (int i = 0; i < tableCount; i++) {
                                var committer = committers[i];
                                if (row._changeAction == DataRowChangeAction.X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod) {
                                    committer.X_AddNewVersionRowAndModifyDeleteOldVersions(row._dataRow,row.RowKeys, forcingVersionStartTime, forcingVersionEndTime);
                                }
                                else {
                                    db.CheckMasterKeyExists(masterKeys);
                                    committer.InsertRow(row._dataRow, false);
                                }
                                db.NotifyRecordInsert(context.Dao, committer._tableInfo.TableDefine, masterKeys, row.RowKeys);
                            }
                        }

                        if (canSyncLock)
                            db.EndUpdates(context);
                    }
                    catch {
                        if (canSyncLock)
                            db.CancelUpdates();
                        throw;
                    }
                }//End lock
            }
            finally {
                for (int i = 0; i < tableCount; i++) {
                    TableChangesCommitter committer = committers[i];
                    committer.Dispose();
                }
                committers.Clear();
            }
        }

        /// <summary>
        /// Clears the row position and the GotoRow index, and disposes the table unless it is kept
        /// as the query result. The cached command stays for reuse; FreeDataCommand releases it.
        /// </summary>
        public void CloseDataTable() {
            _gotoDimension = null;
            _dimensionSearch = null;
            _loopRows = null;
            CurrentRow = null;
            if (DataTable != null && !_keepTableAsQueryResult) 
            {
                DataTable dt = DataTable;
                DataTable = null;
                dt.Dispose();
            }
        }

        /// <summary>
        /// The field is cleared before Dispose, so a Dispose that throws still leaves no disposed
        /// command cached.
        /// </summary>
        public void FreeDataCommand()
        {
            if (_dbCommand != null) {
                var t = _dbCommand;
                _dbCommand = null;
                t.Dispose();
            }
            
        }

        /// <summary>
        /// Passes DateVersionInvalidValue as both forced version times.
        /// </summary>
        internal void CommitDataTable(IContext context, INameValueProvider masterKeys, bool deleteAllExists,
            List<DataRowImpl> insertRows, List<DataRowImpl> deleteRows, List<DataRowImpl> updateRows, 
            List<INameValueProvider> updateRowsKey,
            DateTime updateVersion,bool cascadeDeletion)
        {
            CommitDataTable(context, masterKeys, deleteAllExists, insertRows, deleteRows, updateRows, updateRowsKey, updateVersion,
                TableDefine.DateVersionInvalidValue, TableDefine.DateVersionInvalidValue, cascadeDeletion);
        }

        /// <summary>
        /// Makes the wrapped row current and copies its stored keys into the shared set instead of
        /// reading the key columns.
        /// </summary>
        public INameValueProvider PrepareDataRow(DataRowImpl dataRow)
        {
            CurrentRow = dataRow._dataRow;
            _loopDimValues.CopyValues(dataRow.RowKeys, true, true);
            return _loopDimValues;
        }

        /// <summary>
        /// Makes the given row current and reads each loop key from its column into the shared set.
        /// </summary>
        public INameValueProvider PrepareDataRow(DataRow dataRow)
        {
            CurrentRow = dataRow;
            foreach (var kv in _loopDimensionInfos) {
                _loopDimValues[kv.Key] = DataRowWrapper.ReadKeyFieldValue(CurrentRow, kv.Value.ColIndex);
            }
            return _loopDimValues;
        }

        /// <summary>
        /// Replaces only the table: the row enumerator, the GotoRow index and CurrentRow still
        /// refer to the old table until OpenDataTable or CloseDataTable runs.
        /// </summary>
        public void ReplaceDataTable(DataTable newTable) {
            DataTable = newTable;
        }
    }
}
