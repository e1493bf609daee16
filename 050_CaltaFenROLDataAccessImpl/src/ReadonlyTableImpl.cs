/*
 * Holds a read-only result set whose rows are pushed in one at a time through SaveTableRow.
 * SaveTableRow applies the wrapper's row filter, an entity-count limit, column filters and paging,
 * then evaluates the expression nodes into a DataRowImpl and keeps it. Lookups by row keys, by
 * record id or by one field's string value are built lazily over the loaded rows. DataRowAdded,
 * DataRowRemoved and ClearAllRows keep those lookups in step with the rows. Conditions parsed by
 * BuildExpression and BuildCondition run over every row through ProcessAllRows, while
 * DoAmountConversion and FixTotalFieldValue rewrite stored values in place. TableWrapper supplies
 * the shared execution context, node list and paging counters, and it must be set before rows are
 * saved; Dispose releases it.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Security;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Security;

namespace CaltaFen.ROL.DataAccess.Impl
{
	/// <summary>
	/// 提供基本表的实现，【请使用该类的衍生类，而不是该类】
	/// </summary>
	public class ReadonlyTableImpl : DataAssistImpl, IReadonlyTable
	{
		#region 成员字段和属性
		/// <summary>
		/// 数据格式化程序
		/// </summary>
		internal readonly DataFormat _dataFormat;

		/// <summary>
		/// 统计匹配记录数（统计忽略了IsFilterRow标记，因此可能大于实际记录数）
		/// </summary>
		internal int _matchRowCount;

		/// <summary>
		/// 数据分配用的分配器缓存
		/// </summary>
		internal readonly FieldsInfoImpl _fieldsInfo;
		/// <summary>
		/// Maps a column index to a value index. FixTotalFieldValue blanks a non-traced column on
		/// grouping rows only when this map holds a non-negative entry for that column.
		/// </summary>
		internal readonly Dictionary<int, int> _fieldsValueIndex;

		/// <summary>
		/// 组合字段info
		/// </summary>
		internal SortedList<int, ROL.DataAccess.Impl.Data.BitMaskAndNullValue> _grpByColsInGroupingId;

		/// <summary>
		/// 当前行的主键数据
		/// </summary>
		internal readonly DimValueSet _masterKeys;

		/// <summary>
		/// Rows accepted by SaveTableRow, kept in arrival order. The indexer, Count and every
		/// lookup index read from this list.
		/// </summary>
		internal readonly List<DataRowImpl> _dataRows;
		/// <summary>
		/// Row-key index; it stays null until FindRow builds it and is reset to null by
		/// ClearAllRows. Keys must be unique, because Dictionary.Add throws on a repeated key.
		/// </summary>
		protected Dictionary<INameValueProvider, DataRowImpl> _rowKeySearch;
		/// <summary>
		/// A value of -1 means no extra-value index is active. BuildExtraSearch sets the real index
		/// only after it has filled the dictionary.
		/// </summary>
		protected int _extraSearchFieldIndex = -1;
		/// <summary>
		/// Maps a field's string value to the first row that carries it; later rows with the same
		/// string are not stored.
		/// </summary>
		protected Dictionary<String, DataRowImpl> _extraSearch;
		/// <summary>
		/// Record-id index; it is null until BuildRecIDSearch or FindByRowRecID builds it, and
		/// ClearAllRows resets it to null.
		/// </summary>
		protected Dictionary<Object, DataRowImpl> _recidSearch;

		/// <summary>
		/// Shared per-query state: data table, current row, evaluation nodes, filters and paging
		/// counters.
		/// </summary>
		private DataTableWrapper _tableWrapper;

		public string DataAreaCode
		{
			get { return this.TableWrapper.DataAreaCode; }
		}

		public IFieldsInfo FieldsInfo
		{
			get
			{
				return this._fieldsInfo;
			}
		}

		public int DefaultTaskId { get; set; }

		public INameValueProvider MasterKeys
		{
			get { return this._masterKeys; }
		}

		public DimensionSet MasterDimensions
		{
			get { return this._masterKeys.Dimensions; }
		}

		public DimensionSet RowDimensions { get; internal set; }

		public DateTime QueryVersionDate { get; internal set; }

		public DateTime QueryVersionStartDate { get; internal set; }

		public ROL.DataAccess.Impl.Data.DataTableWrapper TableWrapper
		{
			get { return this._tableWrapper; }
			internal set { this._tableWrapper = value; }
		}

		public virtual bool IsReadOnly
		{
			get { return true; }
		}

		/// <summary>
		/// Caches the entity-count limit check; it stays null until the first row is saved by an
		/// EntityTableBase.
		/// </summary>
		bool? _isLimited;
		/// <summary>
		/// Caches, per selector view id, the trimmed entity key codes that IsEnumCodeExist tests
		/// against.
		/// </summary>
		private readonly Dictionary<int, List<String>> _enumCode = new Dictionary<int, List<string>>();
		/// <summary>
		/// Caches the authority view per field id. Null results are stored as well, so a field with
		/// no view is not resolved again.
		/// </summary>
		private Dictionary<int, EntityViewDefine> _fieldToAuthEntityView = null;
		#endregion

		#region 构造函数
		/// <summary>
		/// Holds the conversion used by DoAmountConversion; it is set together with
		/// _amountConverted, and only once.
		/// </summary>
		private AmountConversionInfo _amountConversionInfo;
		private bool _amountConverted;

		/// <summary>
		/// The DataFormat is shared through the ROL context. An existing one is reused; otherwise
		/// one is created for the current user and stored so later tables in the same context reuse
		/// it.
		/// </summary>
		protected internal ReadonlyTableImpl(IContext context, INameValueProvider masterKeys, int columnCount)
			: base(context)
		{
			//初始化日期格式化
            CaltaFen.Framework.ROLContext rolContext = Context.GetRolContext();
			this._dataFormat = rolContext.Get<DataFormat>();
			if (this._dataFormat == null)
			{
				this._dataFormat = new DataFormat(rolContext.UserID);
				rolContext.Put(this._dataFormat);
			}

			//分配器相关初始化
			this._matchRowCount = 0;
			this._fieldsInfo = new FieldsInfoImpl(columnCount);
			this._fieldsValueIndex = new Dictionary<int, int>();

			//构建主键集合及其他
			this._dataRows = new List<DataRowImpl>();
			// A null masterKeys gives DimValueSet.Empty, so MasterDimensions can still be read.
			this._masterKeys = (masterKeys != null) ? NameValueSet.ToDimValueSet(masterKeys) : DimValueSet.Empty;
		}
		#endregion

		#region 数据表本身的格式化属性
		/// <summary>
		/// Factory for rows, which derived tables may replace. The evaluated-value array is sized
		/// to the wrapper's node count, giving each node result a slot.
		/// </summary>
		protected virtual DataRowImpl CreateDataRowInstance(DimValueSet rowKeys, System.Data.DataRow dataRow) {
			return new DataRowImpl(this, rowKeys, dataRow, TableWrapper._evalNodes.Count);
		}
		#endregion

		#region 数据加载的辅助方法
		/// <summary>
		/// Empty in this class, so members that call it see only the rows already saved. Count
		/// passes true and the lookup builders pass false.
		/// </summary>
		protected virtual void LoadAllRows(bool forceAll) { }

		/// <summary>
		/// Returns the stored row, or null when the row is rejected or skipped. Example with
		/// _dataRowStart 20 and _dataRowCount 10: the first 20 matching rows are counted but
		/// dropped, the next 10 are stored, and then _pageFull is set. Later matches still raise
		/// _matchRowCount.
		/// </summary>
		protected internal DataRowImpl SaveTableRow(INameValueProvider curDimValues)
		{
            // With no data table, nothing is filtered, counted or stored.
            if (TableWrapper.DataTable == null) { return null; }
			ExprExecContext execContext = TableWrapper._execContext;
			List<Node> nodes = TableWrapper._evalNodes;

			// The filter and value nodes read dimension values from the execution context, so
			// these are set before any node is evaluated.
			execContext.CurrentDimValues = curDimValues;

			//如果设置了过滤条件且当前数据行不满足过滤条件，则忽略该数据行
			if (TableWrapper._rowFilterNode != null && (!TableWrapper._rowFilterNode.GetResult(execContext).AsBool))
			{
				return null;
			}

            //判断实体数是否受到授权宽度限制
            if ((this is EntityTableBase))
            {
                // The limit check runs once per table and is then reused for every later row.
                if (!_isLimited.HasValue)
                {
                    _isLimited = EntityCountConfig.Current.IsLimited(((EntityTableBase)this).EntityView, Context);
                }
                // Once the limit is reached, further rows are dropped before they are counted, so
                // _matchRowCount excludes them.
                if (_isLimited == true && _dataRows.Count >= EntityCountConfig.Current.EntityCount)
                {
                    return null;
                }
            }
			//DataRowImpl用于型如col1 > col2的表达式评估，独立出来以减少一个判断，当然也会产生一个对象创建
			DataRowImpl dataRowImpl = null;

			//进行列条件进行检测
			if (TableWrapper._evalColFilterValues != null)
			{
				// Column filters compare evaluated values (for example col1 > col2), so the row is
				// built and evaluated here first. The later block then reuses it instead of
				// evaluating twice.
				int nodeCount = nodes.Count;
				DimValueSet rowKeys = new DimValueSet(RowDimensions, curDimValues);
				// Makes sure a current System.Data row exists for the new DataRowImpl to wrap.
				if (TableWrapper.CurrentRow == null) { TableWrapper.NewRow(Context, false); }
				dataRowImpl = this.CreateDataRowInstance(rowKeys, TableWrapper.CurrentRow);
				for (int i = 0; i < nodeCount; ++i)
				{
					dataRowImpl._evalValues[i] = nodes[i].GetResult(execContext);
				}

                //列数据需要进行过滤
                if (!TableWrapper._evalColFilterValues.IsRowFiltered(dataRowImpl))
				{
					return null;
				}
			}

            //符合条件的记录数量+1
			_matchRowCount++;

			//如果数据已满或还没有到达n条满足条件的数据则不再进行操作
            if (TableWrapper._pageFull) { return null; }
            // Consumes the wrapper's skip counter. Each skipped matching row lowers it by one
            // until the page start is reached.
            if (TableWrapper._dataRowStart > 0)
            {
                TableWrapper._dataRowStart--;
                return null;
            }

			//对数据行进行评估
			if (dataRowImpl == null)
			{
				// Reached only when no column filter built the row earlier.
				int nodeCount = nodes.Count;
				DimValueSet rowKeys = new DimValueSet(RowDimensions, curDimValues);
                if (TableWrapper.CurrentRow == null) { TableWrapper.NewRow(Context, false); }
				dataRowImpl = this.CreateDataRowInstance(rowKeys, TableWrapper.CurrentRow);
				for (int i = 0; i < nodeCount; ++i)
				{
					dataRowImpl._evalValues[i] = nodes[i].GetResult(execContext);
				}
			}
			_dataRows.Add(dataRowImpl);
            // The page is marked full on exact equality. With int.MaxValue as the page size this
            // is effectively never reached.
            if (_dataRows.Count == TableWrapper._dataRowCount)
			{
                TableWrapper._pageFull = true;
			}
			return dataRowImpl;
		}

		/// <summary>
		/// 当从数据库中拉取到了一个数据行后
		/// </summary>
		/// <param name="dataRow"></param>
		protected virtual void DataRowAdded(DataRowImpl dataRow)
		{
			// Keeps the lazily built lookups in step with a newly added row. The row-key and
			// record-id maps use Add, so a repeated key throws; the extra-value map skips repeats.
			if (this._rowKeySearch != null)
			{
				this._rowKeySearch.Add(dataRow.RowKeys, dataRow);
			}
			if (this._recidSearch != null)
			{
				Object recidValue = dataRow.GetRowIdValue();
				this._recidSearch.Add(recidValue, dataRow);
			}

			if (this._extraSearchFieldIndex >= 0)
			{
				String _filedAsStringValue = dataRow.InternalGetAsString(this._extraSearchFieldIndex);
				if (_filedAsStringValue != null)
				{
					if (!this._extraSearch.ContainsKey(_filedAsStringValue))
					{
						this._extraSearch.Add(_filedAsStringValue, dataRow);
					}
				}
			}
		}

		/// <summary>
		/// 当数据库中的一个数据行被移除后
		/// </summary>
		/// <param name="dataRow"></param>
		protected virtual void DataRowRemoved(DataRowImpl dataRow)
		{
			if (this._rowKeySearch != null)
			{
				this._rowKeySearch.Remove(dataRow.RowKeys);
			}
			if (this._recidSearch != null)
			{
				// The id is read from the Original row version, the same value that was indexed
				// before any edit, so the entry can be found even after the id field changes.
				Object recidValue = Data.DataRowWrapper.ReadKeyFieldValue(dataRow._dataRow, TableWrapper._rowIDColIndex, System.Data.DataRowVersion.Original);
				this._recidSearch.Remove(recidValue);
			}
			if (this._extraSearchFieldIndex >= 0)
			{
				String _filedAsStringValue = dataRow.InternalGetAsString(this._extraSearchFieldIndex);
				if (_filedAsStringValue != null)
				{
					this._extraSearch.Remove(_filedAsStringValue);
				}
			}
		}

		/// <summary>
		/// 清除所有行（作为刷新的一部分，包括重设当前行）
		/// </summary>
		protected virtual void ClearAllRows()
		{
			// The row-key and record-id maps are dropped so the next lookup rebuilds them. The
			// extra-value map is only emptied and keeps its field index, so DataRowAdded refills
			// it for rows saved afterwards.
			this._dataRows.Clear();
			if (this._rowKeySearch != null)
			{
				this._rowKeySearch.Clear();
				this._rowKeySearch = null;
			}
			if (this._recidSearch != null)
			{
				this._recidSearch.Clear();
				this._recidSearch = null;
			}
			if (this._extraSearch != null)
			{
				this._extraSearch.Clear();
			}
		}
		#endregion

		#region 数据状态相关属性及方法
		/// <summary>
		/// 如果数据表存在重复记录舍弃度量指标的排序条件，那么单一排序条件列将是排序Index，否则将是-1
		/// </summary>
		public int SingleOrderByFieldIndex
		{
			// Supplied by the wrapper; see the property summary for when it is -1.
			get { return this.TableWrapper._singleOrderByFieldIndex; }
		}

		/// <summary>
		/// 获取当前数据表的页数
		/// </summary>
		public int PageCount
		{
			get
			{
				// A page size of int.MaxValue means the result is unpaged, which is reported as a
				// single page.
				if (TableWrapper._dataRowCount == int.MaxValue) { return 1; }

				//如果不需要计算页码（如页码控件未出现在界面上），则返回-1
				if (!TableWrapper._needPageCount) { return -1; }

				//获得满足条件的记录数
				int recordCount = this._matchRowCount;
				// When a count query exists, the database count replaces the number of matches
				// seen while loading.
				if (TableWrapper._sqlCountString != null)
				{
					recordCount = TableWrapper.QueryRowCount(this.Context.Dao, this.MasterKeys);
				}

				//忽略若干行（通常为0，仅对于度量指标汇总时不为0）
				recordCount -= TableWrapper._ignoreFirstCubeRow;

				//计算总页数
				return (recordCount + TableWrapper._dataRowCount - 1) / TableWrapper._dataRowCount;
			}
		}

		/// <summary>
		/// Uses the same count as PageCount, including the ignored leading cube rows, but without
		/// dividing into pages.
		/// </summary>
		public int TotalCount
		{
			get
			{
				//获得满足条件的记录数
				int recordCount = this._matchRowCount;
				if (TableWrapper._sqlCountString != null)
				{
					recordCount = TableWrapper.QueryRowCount(this.Context.Dao, this.MasterKeys);
				}
				//忽略若干行（通常为0，仅对于度量指标汇总时不为0）
				recordCount -= TableWrapper._ignoreFirstCubeRow;
				return recordCount;
			}
		}

		/// <summary>
		/// 已经拉取的行数
		/// </summary>
		public int Count
		{
			get
			{
				// Forces a full load before counting, unlike the indexer.
				this.LoadAllRows(true);
				return this._dataRows.Count;
			}
		}

		/// <summary>
		/// 基于索引的数据行访问
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public virtual IDataRow this[int index]
		{
			get
			{
				// Does not load, so the index must fall within the rows loaded so far.
				return this._dataRows[index];
			}
		}

		/// <summary>
		/// Loads pending rows, then indexes every row by its RowKeys. A duplicate key makes Add
		/// throw.
		/// </summary>
		protected virtual void BuildRowKeySearch()
		{
			LoadAllRows(false);
			this._rowKeySearch = new Dictionary<INameValueProvider, DataRowImpl>(this._dataRows.Count);
			foreach (DataRowImpl item in this._dataRows)
			{
				this._rowKeySearch.Add(item.RowKeys, item);
			}
		}

		/// <summary>
		/// Builds the row-key index on first use and returns null when no row matches.
		/// </summary>
		public virtual IDataRow FindRow(DimValueSet rowKeys)
		{
			if (this._rowKeySearch == null)
			{
				this.BuildRowKeySearch();
			}
			DataRowImpl result;
			if (this._rowKeySearch.TryGetValue(rowKeys, out result))
			{
				return result;
			}

			return null;
		}

		/// <summary>
		/// 按上下文条件查找数据行的一种实现
		/// </summary>
		/// <param name="rowKeyData"></param>
		/// <returns></returns>
		public IDataRow FindRow(string rowKeyData)
		{
			// Parses the key string against the row dimensions, then reuses the DimValueSet
			// lookup.
			DimValueSet rowKeys = new DimValueSet(this.RowDimensions);
			rowKeys.ParseString(rowKeyData);
			return this.FindRow(rowKeys);
		}

        /// <summary>
        /// Asking again for the active field returns at once. The index is set to -1 while
        /// rebuilding so that DataRowAdded, possibly triggered by LoadAllRows, does not write into
        /// the half-built map. Null string values are not indexed, and the first row wins on
        /// duplicates.
        /// </summary>
        public void BuildExtraSearch(int fieldIndex)
		{
			if (this._extraSearchFieldIndex == fieldIndex) { return; }
			this._extraSearchFieldIndex = -1;

			if (this._extraSearch == null)
			{
				this._extraSearch = new Dictionary<string, DataRowImpl>(this._dataRows.Count);
			}
			else
			{
				this._extraSearch.Clear();
			}

			this.LoadAllRows(false);

			String asStringValue;
			foreach (DataRowImpl item in this._dataRows)
			{
				asStringValue = item.InternalGetAsString(fieldIndex);
				if (asStringValue != null && !this._extraSearch.ContainsKey(asStringValue))
				{
					this._extraSearch.Add(asStringValue, item);
				}
			}
			this._extraSearchFieldIndex = fieldIndex;
		}

		public virtual IDataRow ExtraSearch(string fieldAsStringValue)
		{
			if (this._extraSearch == null)
			{
				// The lookup table must have been built explicitly; it is not built on demand.
				throw new System.InvalidOperationException("附加查找表还没有建立，请首先调用BuildExtraSearch建立查找表");
			}
			DataRowImpl dataRow;
			if (this._extraSearch.TryGetValue(fieldAsStringValue, out dataRow)) { return dataRow; }

			return null;
		}

        /// <summary>
        /// Does nothing if the record-id index already exists or the result has no row-id column.
        /// </summary>
        public void BuildRecIDSearch()
		{
            int idColIndex = TableWrapper._rowIDColIndex;
            if (this._recidSearch != null || idColIndex < 0) { return; }

			this.LoadAllRows(false);
			
			this._recidSearch = new Dictionary<Object, DataRowImpl>();
			Object recidValue;
			foreach (DataRowImpl item in this._dataRows)
			{
				recidValue = item.GetRowIdValue();
				this._recidSearch.Add(recidValue, item);
			}
		}

		public virtual IDataRow FindByRowRecID(object rowRecID)
		{
			if (this._recidSearch == null)
			{
                // With no row-id column, no index can exist, so the call is refused instead of
                // returning null.
                if (TableWrapper._rowIDColIndex < 0)
				{
					throw new System.InvalidOperationException("当前结果集没有行标识，不能使用该方法进行查找");
				}
				this.BuildRecIDSearch();
			}
			DataRowImpl dataRow;
			if (this._recidSearch.TryGetValue(rowRecID, out dataRow)) { return dataRow; }

			return null;
		}

		public Expression BuildExpression(string expression)
		{
			// Parsed with the table's default task. Query fields are allocated before the
			// dimension check so that the check sees them.
			Parser parser = this.CreateParser(this.DefaultTaskId, null);
			Expression expr = parser.parseEvalExpression(expression);
            expr.AllocAllQueryFields(Cache.QueryAllocator);

			//判断表达式中的维度是否与当前的数据表一致
			expr.QueryFields.CheckConsistency(this.MasterDimensions);

			//释放父类的引用
			//（如果不释放父类的引用，会因为循环引用导致当前类无法释放到期望的程度）
			expr.releaseParsingInfo();
			return expr;
		}

		/// <summary>
		/// Builds a context separate from the wrapper's shared one. It carries this table's task,
		/// master keys and data area, and its dimension values start empty for the caller to fill
		/// per row.
		/// </summary>
		public ExprExecContext CreateExprExecContext(IContext newContext)
		{
			ROLExecContext global = new ROLExecContext(newContext);
			global.TaskId = this.DefaultTaskId;
			global.SetMasterKeys(MasterKeys);
			global.DataAreaCode = DataAreaCode;
			return new ExprExecContext(global) { LocalContext = TableWrapper, CurrentDimValues = new NameValueSet() };
		}

		/// <summary>
		/// 取对象的版本集合
		/// </summary>
		public VersionCollection Versions { get; internal set; }

		/// <summary>
		/// 转换和校验过滤条件字符串
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		protected internal Expression BuildCondition(String condition)
		{
			// Only a result type of 4 is accepted; any other type is rejected with ParseException.
			Expression result = this.BuildExpression(condition);
			//检测列的维度与当前结果集主键维度的重复
			result.QueryFields.CheckConsistency(this.MasterDimensions);

			if (result.GetResultType() != 4)
			{
				throw new ParseException("不是有效的条件表达式");
			}

			return result;
		}

		/// <summary>
		/// 对当前数据行集中的所有行执行指定的处理器
		/// </summary>
		/// <param name="processor"></param>
		/// <param name="customParameter"></param>
		/// <returns>如果返回false，表示中途中止该次调用</returns>
		protected bool ProcessAllRows<T>(DataRowProcessor<T> processor, T customParameter)
		{
			// Loads pending rows, then reuses the wrapper's shared context. PrepareDataRow
			// supplies each row's dimension values before the processor runs, and the first false
			// from the processor stops the loop.
			this.LoadAllRows(false);

			ExprExecContext execContext = TableWrapper._execContext;
			foreach (DataRowImpl row in this._dataRows)
			{
				execContext.CurrentDimValues = TableWrapper.PrepareDataRow(row);
				if (!processor(row, execContext, customParameter))
				{
					return false;
				}
			}
			return true;
		}

		#endregion //数据状态相关属性及方法

		#region 数据过滤相关方法
		/// <summary>
		/// 过滤行数的数据行处理器的内部处理方法
		/// </summary>
		/// <param name="dataRow"></param>
		/// <param name="context"></param>
		/// <param name="rowFilter"></param>
		internal bool ListMatchedRows(DataRowImpl dataRow, ExprExecContext context, RowFilterInfo rowFilter)
		{
			// Always returns true, so ProcessAllRows visits every row.
			if (rowFilter.CondNode.GetResult(context).AsBool)
			{
				rowFilter.MatchRows.Add(dataRow);
			}
			return true;
		}

		/// <summary>
		/// 采用列表达式类似已经按照行号过滤结果集
		/// </summary>
		/// <param name="condition"></param>
		/// <returns></returns>
		/// <exception cref="ExpressionException">当条件表达式
		/// 包含统计或者访问了没有选择表达式之外的列时，将抛出异常</exception>
		public virtual IList<IDataRow> GetMatchRows(String condition)
		{
			// Conditions with statistics are rejected before any row is visited. Reading a column
			// that was not selected surfaces as KeyNotFoundException and is turned into
			// ExpressionException.
			RowFilterInfo rowFilter = new RowFilterInfo();
			rowFilter.CondNode = this.BuildCondition(condition);
			if (rowFilter.CondNode.ContainsStatisticData)
			{
				throw new ExpressionException("数据集过滤不支持统计");
			}
			rowFilter.MatchRows = new List<IDataRow>();
			try
			{
				this.ProcessAllRows<RowFilterInfo>(this.ListMatchedRows, rowFilter);
			}
			catch (KeyNotFoundException)
			{
				//查找列失败将导致当前方法抛出KeyNotFoundException，将该类异常转换为表达式级别的异常
				throw new ExpressionException("数据集过滤条件不能访问已选择列之外的指标");
			}
			return rowFilter.MatchRows;
		}
		#endregion

		#region 列表达式计算相关的方法
		public virtual object BeforeFieldModify(DataRowImpl dataRow, int fieldIndex, object newValue)
		{
			// IsReadOnly is true in this class, so every call here throws unless a derived table
			// overrides it.
			if (this.IsReadOnly) { throw new InvalidOperationException("数据集只读"); }

			// Change tracers are optional and are taken from the ROL context; when none is
			// registered, nothing is notified.
			DataChangeTracerList tracerList = Context.GetRolContext().Get<DataChangeTracerList>();
			if (tracerList != null)
			{
				tracerList.BeforeFieldModify(this as IDataTable, dataRow, fieldIndex, newValue);
			}
			return null;
		}

		public virtual void AfterFieldModify(DataRowImpl dataRow, int fieldIndex, object oldValue, object beforeModifyInfo)
		{
			DataChangeTracerList tracerList = Context.GetRolContext().Get<DataChangeTracerList>();
			if (tracerList != null)
			{
				tracerList.AfterFieldModify(this as IDataTable, dataRow, fieldIndex, oldValue);
			}
		}

		//获取列数据所对应的视图
		internal bool TryGetEntityViewByFiled(FieldDefine field, out EntityViewDefine authEntityView)
		{
			// Resolves the entity view used for authority checks on a field. Only single-dimension
			// tables of kind TK_MASTER_INFO or TK_DIATOMIC_INFO get one. A master entity of the
			// default task whose table matches is preferred, and the table's default view is the
			// fallback.
			if (field == null) { throw new ArgumentNullException("field"); }

			if (this._fieldToAuthEntityView == null)
			{
				this._fieldToAuthEntityView = new Dictionary<int, EntityViewDefine>(this.FieldsInfo.FieldCount);
			}
			if (!this._fieldToAuthEntityView.TryGetValue(field.ID, out authEntityView))
			{
				TableRunInfo tableInfo = Cache.DataDefinitions.GetTableInfo(field.TableName);
				if (tableInfo.Dimensions.Count == 1)
				{
					if (tableInfo.TableDefine.Kind == TableKind.TK_MASTER_INFO || tableInfo.TableDefine.Kind == TableKind.TK_DIATOMIC_INFO)
					{
						TaskDefine task = Cache.ViewDefinitions.FindTask(this.DefaultTaskId);
						IEntityViewRuntimeController evController = Cache.DataDefinitions.EntityViewController;

						//首先判断任务中是否包含相应的实体且实体对应的表为当前表
						if (task != null)
						{
							// The first master entity whose view table matches wins.
							foreach (int masterEntityID in task.MasterEntitiesID)
							{
								EntityViewDefine currView = evController.QueryEntityView(masterEntityID);
								if (currView.TableID == tableInfo.TableDefine.ID)
								{
									authEntityView = currView;
									break;
								}
							}
						}

						//如果没有选择相应的实体且有对应表的默认实体那么将提供一个默认实体视图用于授权
						if (authEntityView == null)
						{
							authEntityView = evController.GetDefaultEntityViewByTable(tableInfo.TableDefine.ID);
						}
					}
				}
				this._fieldToAuthEntityView.Add(field.ID, authEntityView);
			}
			return authEntityView != null;
		}
		#endregion

		#region IDisposable 成员
		/// <summary>
		/// 释放查询资源
		/// </summary>
		public void Dispose()
		{
			// Rows and lookups are cleared first, then the wrapper's table and command are
			// released. The wrapper is set to null, so members that read TableWrapper cannot be
			// used afterwards.
			this.ClearAllRows();
			if (this.TableWrapper != null)
			{
				this.TableWrapper.CloseDataTable();
				this.TableWrapper.FreeDataCommand();
			}
			this.TableWrapper = null;
		}
		#endregion

		#region 方法级别的支持
		/// <summary>
		/// Hook called after amount conversion changes a row's money values; it does nothing in
		/// this class.
		/// </summary>
		protected virtual void ReEvaluate(DataRowImpl dataRowImpl)
		{ }
		#endregion

		#region 金额换算扩展实现
		internal AmountConversionInfo AmountConversionInfo
		{
			get { return this._amountConversionInfo; }
		}

		internal bool IsAmountConverted
		{
			get { return this._amountConverted; }
		}

		/// <summary>
		/// Converts every money-measure column once per table. Repeating the call with the same
		/// info returns true without converting again, and a different info throws. It returns
		/// false, leaving the table unconverted, when there are no rows or no money columns. Count
		/// forces a full load first.
		/// </summary>
		internal bool DoAmountConversion(AmountConversionInfo amountConversionInfo)
		{
			if (amountConversionInfo == null) { throw new ArgumentNullException("amountConversionInfo"); }

			if (this._amountConverted)
			{
				if (this._amountConversionInfo != amountConversionInfo)
				{
					throw new System.NotSupportedException("该数据表已进行过其它金额转换了");
				}
				return true;
			}

			int count = this.Count;
			if (count > 0)
			{
				List<int> queryFields = new List<int>(3);
				IFieldsInfo fieldsInfo = this.FieldsInfo;
				FieldDefine fieldDefine;
				// Example: if columns 2 and 5 are money measures, queryFields becomes [2, 5] and
				// the multi-column branch runs.
				for (int idx = 0, len = fieldsInfo.FieldCount; idx < len; ++idx)
				{
					fieldDefine = fieldsInfo.GetFieldDefine(idx);
					if (fieldDefine != null && fieldDefine.IsMoneyMeasure)
					{
						queryFields.Add(idx);
					}
				}
				fieldDefine = null;
				int moneyColCount = queryFields.Count;
				if (moneyColCount == 1)
				{
					//标记已经换算过了
					this._amountConversionInfo = amountConversionInfo;
					this._amountConverted = true;

					AmountConversionDataVisitor visitor = new AmountConversionDataVisitor(amountConversionInfo);
					int fieldIndex = queryFields[0];
					{
						DataRowImpl rowImpl;
						AbstractData fieldVal;
						for (int idx = 0; idx < count; ++idx)
						{
							rowImpl = (DataRowImpl)this[idx];
							fieldVal = rowImpl.GetValue(fieldIndex);
							// Null or null-valued cells are left unchanged and do not trigger
							// re-evaluation.
							if (fieldVal != null && (!fieldVal.isNull))
							{
								rowImpl.InternalSet(fieldIndex, fieldVal.DoVisit<ValueType>(visitor));
								this.ReEvaluate(rowImpl);
							}
						}
					}
					// Accepting changes makes the converted values the rows' original values, so
					// they are not reported as pending edits.
					this.TableWrapper.DataTable.AcceptChanges();
					return true;
				}
				else if (moneyColCount > 1)
				{
					//标记已经换算过了
					this._amountConversionInfo = amountConversionInfo;
					this._amountConverted = true;

					AmountConversionDataVisitor visitor = new AmountConversionDataVisitor(amountConversionInfo);
					int[] colIndexes = queryFields.ToArray();
					{
						DataRowImpl rowImpl;
						AbstractData fieldVal;
						int fieldIndex;
						bool hasConveretd;
						for (int idx = 0; idx < count; ++idx)
						{
							hasConveretd = false;
							rowImpl = (DataRowImpl)this[idx];
							for (int idx1 = 0; idx1 < moneyColCount; ++idx1)
							{
								fieldIndex = colIndexes[idx1];
								fieldVal = rowImpl.GetValue(fieldIndex);
								if (fieldVal != null && (!fieldVal.isNull))
								{
									rowImpl.InternalSet(fieldIndex, fieldVal.DoVisit<ValueType>(visitor));
									hasConveretd = true;
								}
							}
							// A row is re-evaluated once after all its columns are converted, and
							// only if at least one value changed.
							if (hasConveretd)
							{
								this.ReEvaluate(rowImpl);
							}
						}
					}
					this.TableWrapper.DataTable.AcceptChanges();
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Adjusts grouping rows, those with GroupingFlag &gt;= 0. Fields listed in
        /// TotalFieldsUpVal may have their code truncated to a grade length and padded with zeros.
        /// Other fields are blanked when the table gathers as a tree or the field gathers FG_SAME
        /// and it has a value index. Each of the four maps falls back to empty when missing, and
        /// the method returns true.
        /// </summary>
        internal bool FixTotalFieldValue(IContext context, DataRegTotalInfo dataRegTotalInfo)
        {
            Dictionary<string, int> gradeTotalFields = dataRegTotalInfo.GradeTotalFields ?? new Dictionary<string, int>();
            Dictionary<int, string> totalFieldsUpVal = dataRegTotalInfo.TotalFieldsUpVal ?? new Dictionary<int, string>();
            Dictionary<string, int> gradeFieldsLen = dataRegTotalInfo.GradeFieldsLen ?? new Dictionary<string, int>();
            Dictionary<int, int> grpFlagTotalFields = dataRegTotalInfo.GrpFlagTotalFields ?? new Dictionary<int, int>();
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

            bool treeGather = IsRegGatherTypeAs(TableGatherType.TGT_TREE);

            
            foreach (DataRowImpl dataRowImpl in this._dataRows)
            {
                if (dataRowImpl.GroupingFlag >= 0)
                {
                    // The index is advanced at the top of the body, so the continue below still
                    // moves to the next column.
                    for (int index = 0; index < _fieldsInfo.FieldCount; )
                    {
                        int colIndex = index++;

                        FieldDefine fieldDefine = _fieldsInfo.GetFieldDefine(colIndex);
                        if (fieldDefine == null) { continue; }

                        string fieldValue = dataRowImpl.GetAsString(colIndex);

                        // 1、上溯字段
                        if (totalFieldsUpVal.ContainsKey(fieldDefine.ID))
                        {
                            
                            // id相同判断分组标识 grpbyfields_num
                            int colId;
                            // Only the column that the row's grouping flag maps to is rewritten.
                            if (grpFlagTotalFields.TryGetValue(dataRowImpl.GroupingFlag, out colId) && fieldDefine.ID == colId)
                            {
                                int gradeLevel = dataRegTotalInfo.GradeLevel - 1;
                                foreach (KeyValuePair<string, int> item in gradeTotalFields)
                                {
                                    // Each grade gets the flag value 2^level - 1, counting down.
                                    // Example with GradeLevel 3: the grades get 3, 1 and 0 in
                                    // dictionary order.
                                    int num = Convert.ToInt32(Math.Pow(2, gradeLevel--)) - 1;
                                    if (num.Equals(dataRowImpl.GroupingFlag))
                                    {
                                        int fieldsLen;
                                        if (!gradeFieldsLen.TryGetValue(item.Key, out fieldsLen))
                                        {
                                            break;
                                        }
                                        int fieldsDiff = fieldValue.Length - fieldsLen;
                                        // A code no longer than the grade length is left
                                        // unchanged.
                                        if (fieldsDiff <= 0)
                                            break;

                                        DataLinkDefine dataLinkDefine = _fieldsInfo.GetDataLink(colIndex);
                                        if (dataLinkDefine != null)
                                        {
                                            bool isExist = IsEnumCodeExist(context, dataLinkDefine, fieldValue);
                                            if (isExist)
                                            {
                                                // Example: value "110203" with grade length 4
                                                // becomes "1102" padded with two zeros, giving
                                                // "110200", the same length as before.
                                                string newValue = fieldValue.Substring(0, fieldsLen);
                                                for (int i = 0; i < fieldsDiff; i++)
                                                {
                                                    newValue = newValue + "0";
                                                }
                                                FieldDefine referFieldDefine = runtimeController.QueryFieldDefine(fieldDefine.ReferField);
                                                if (referFieldDefine != null)
                                                {
                                                    TableRunInfo tableRunInfo = Cache.DataDefinitions.GetTableInfo(fieldDefine.TableName);
                                                    string key = tableRunInfo.GetDimensionName(fieldDefine.FieldName);
                                                    // The row key is also updated so key lookups match
                                                    // the rewritten value; this happens only when the
                                                    // field refers to another field and maps to a
                                                    // dimension.
                                                    if (key != null)
                                                    {
                                                        dataRowImpl.RowKeys[key] = newValue;
                                                    }
                                                }
                                                dataRowImpl.InternalSet(colIndex, newValue);
                                                break;
                                            }
                                        }
                                    }
                                }

                            }

                        }
                        // 2、同域
                        else
                        {
                            int valueIndex;
                            // Columns with no value-index entry, or with a negative one, keep
                            // their values.
                            if (_fieldsValueIndex.TryGetValue(colIndex, out valueIndex) && valueIndex >= 0)
                            {
                                if (treeGather || fieldDefine.GatherType.Equals(FieldGatherType.FG_SAME))
                                {
                                    dataRowImpl.InternalSet(colIndex, null);
                                }
                            }
                        }
                        
                    }
                }
            }


            return true;

        }

        /// <summary>
        /// Decided by the first column that has a field definition, using its owning table's gather
        /// type; it returns false when no column has one.
        /// </summary>
        private bool IsRegGatherTypeAs(TableGatherType gatherType)
        {
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            for (int index = 0; index < _fieldsInfo.FieldCount; index++)
            {
                FieldDefine fieldDefine = _fieldsInfo.GetFieldDefine(index);
                if (fieldDefine != null)
                {
                    TableDefine tableDefine = runtimeController.QueryTableDefine(fieldDefine.OwnerTableID);
                    return tableDefine.GatherType.Equals(gatherType);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false for an empty code or a selector view id of 0. On the first request for a
        /// view, all its entity keys are loaded once, without authority filtering and as of the
        /// current time, and cached. The test is an exact string match against the trimmed keys.
        /// </summary>
        private bool IsEnumCodeExist(IContext context, DataLinkDefine dataLinkDefine, string enumCode)
        {
            int selectViewId = dataLinkDefine.SelectorViewID;
            if (string.IsNullOrEmpty(enumCode) || selectViewId == 0)
                return false;

            List<string> codeList;
            IEntityViewRuntimeController entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().
                GetEntityViewRuntimeController();
            if (!_enumCode.ContainsKey(selectViewId))
            {
                EntityViewDefine entityViewDefine = entityViewRuntimeController.QueryEntityView(dataLinkDefine.SelectorViewID);
                // An unknown view returns false without caching, so it is queried again on the
                // next call.
                if (entityViewDefine == null)
                    return false;
                IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
                entityQuery.MasterKeys = new NameValueSet();
                entityQuery.LoadMode = EntityLoadMode.ALL_KEYS;
                entityQuery.EntityView = entityViewDefine;
                entityQuery.QueryVersionDate = DateTime.Now;
                entityQuery.FilterRowByAuthority = false;
                using (IEntityTable table = entityQuery.ExecuteReader(context))
                {
                    codeList = new List<string>();
                    ICollection<IDataRow> dataRows = table.GetAllRows();
                    foreach (IDataRow dataRow in dataRows)
                    {
                        string val = null;
                        if (!string.IsNullOrEmpty(dataRow.EntityKeyData))
                        {
                            // Only spaces are trimmed, and blank keys are left out of the list.
                            val = dataRow.EntityKeyData.Trim(new char[] { ' ' });
                        }
                        if (!string.IsNullOrEmpty(val))
                        {
                            codeList.Add(val);
                        }
                    }
                }
                _enumCode.Add(entityViewDefine.ID, codeList);
            }
            codeList = _enumCode[dataLinkDefine.SelectorViewID];
            return codeList.Contains(enumCode);

        }

		/// <summary>
		/// Applies the amount conversion to numeric cells. Integers are widened to double first,
		/// and each result is returned boxed for InternalSet.
		/// </summary>
		private sealed class AmountConversionDataVisitor : IDataVisitor<ValueType>
		{
			private readonly AmountConversionInfo _amountConversionInfo;
			internal AmountConversionDataVisitor(AmountConversionInfo amountConversionInfo)
			{
				this._amountConversionInfo = amountConversionInfo;
			}

			public ValueType OnInt(int value)
			{
				return AmountConversionExtenstions.DoConversion(this._amountConversionInfo, (double)value);
			}

			public ValueType OnFloat(double value)
			{
				return AmountConversionExtenstions.DoConversion(this._amountConversionInfo, value);
			}

			public ValueType OnCurrency(decimal value)
			{
				return AmountConversionExtenstions.DoConversion(this._amountConversionInfo, value);
			}
		}
		#endregion
	}
}
