/*
 * Presents a read-only, permission-filtered view of the rows held in an entity cache. Initialize
 * must be called first. It chooses the visible rows once: when AuthorityOperations is not -1 and a
 * resource category is found, it uses the resource set permitted by an authority ticket, and
 * otherwise it keeps every row; in both cases it applies the view's variable-dependent row filter.
 * Counting, indexing and whole-table queries work on that list. Single-row lookups either scan the
 * list or query the cache table's indexes and re-check the hit against the same rules.
 * Row-changing and commit methods throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.executors;
using com.miletra.text;
using CaltaFen.Nep;
using com.miletra.authority;
using com.miletra.authority.resources;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Security;
using CaltaFen.ROL.DataAccess.Versions;

namespace CaltaFen.ROL.DataAccess.Impl {
	/// <summary>
	/// 实体表实体数据集，只读，从缓存台账数据创建。
	/// </summary>
	public class EntityTableFromCache: DataAssistImpl, IEntityTable {
		/// <summary>
		/// 1-根据缓存的数据构建
		/// </summary>
		internal EntityTableFromCache(IContext context)
			: base(context) {
		}

		#region 内部数据处理
		/// <summary>
		/// Cache given to Initialize; used for child lookups and for the view's row filter.
		/// </summary>
		EntityCache _cache;
		/// <summary>
		/// Cache table taken from _cache. It holds every cached row plus the indexes and
		/// definitions that most properties forward to. It is null before Initialize and after
		/// Dispose.
		/// </summary>
		EntityCacheTable _cacheTable;

		/// <summary>
		/// Version date range used for permission checks; replaced by the arguments given to
		/// Initialize.
		/// </summary>
		System.DateTime _queryVersionDate = TableDefine.DateVersionForAll;
		System.DateTime _queryStartVersionDate = TableDefine.DateVersionMinValue;

		/// <summary>
		/// Rows visible through this view, in cache-table order. Filled by Initialize and emptied
		/// by Dispose.
		/// </summary>
		List<DataRowImpl> _myEntities;

		/// <summary>
		/// Resource keys the ticket permits for AuthorityOperations. It is null when no resource
		/// category was found or permission filtering is bypassed, and CanReadRow then asks
		/// _canActTicket instead.
		/// </summary>
		HashSet<object> _canActHashSet;
		/// <summary>
		/// True when lookups scan _myEntities rather than the cache table's indexes.
		/// </summary>
		bool _searchBySelf;

		/// <summary>
		/// Ticket consulted by CanReadRow when _canActHashSet is null; it is
		/// FreeTicketImpl.Singleton when no resource category applies.
		/// </summary>
		AuthorityTicket _canActTicket;

		/// <summary>
		/// Copied from the table definition's SupportDatedVersion; when true, CanReadRow passes the
		/// version date range to the ticket.
		/// </summary>
		bool _surportVersion;

		/// <summary>
		/// Variable-dependent row filter taken from the entity view, together with the context
		/// prepared for it. Both are null when the view has no such filter.
		/// </summary>
		Node _rowFilterNode;
		ExprExecContext _rowFilterContext;

		/// <summary>
		/// 操作权限，设为-1可绕过根据操作权限的筛选
		/// </summary>
		public int AuthorityOperations {
			// Read inside Initialize, so it must be set before Initialize to take effect. A value
			// of -1 skips the permission lookup and keeps every row that passes the row filter.
			get;
			set;
		}

		/// <summary>
		/// 是否包含报表类型字段
		/// </summary>
		public bool HasBblxField {
			get {
				if (_cacheTable == null) {
					throw new Exception("对象初始化方法Initialize调用之前使用了HasBblxField属性。");
				}
				return _cacheTable.HasBblxField;
			}
		}

		/// <summary>
		/// 是否检查上级存在
		/// </summary>
		public bool CheckParentExists {
			get {
				return false;
			}
			set {
				throw new NotSupportedException();
			}
		}
		
		/// <summary>
		/// 2-根据EntityCache构建EntityTableFromCache
		/// 使用AuthorityOperations属性请设为-1可绕过根据操作权限的筛选。
		/// </summary>
		/// <param name="entityCache">实体数据缓存台账</param>
		/// <param name="queryStartVersionDate">查询版本起始日期</param>
		/// <param name="queryVersionDate">查询版本日期</param>
		public void Initialize(EntityCache entityCache, DateTime queryStartVersionDate, System.DateTime queryVersionDate) {
			// Most members read _cacheTable or _myEntities, so this method must run before them.
			_cache = entityCache;
			_cacheTable = entityCache.EntityTable;

			// Starts empty with zero capacity; the capacity is set below once the number of
			// candidate rows is known.
			_myEntities = new List<DataRowImpl>(0);

			this.DefaultTaskId = _cacheTable.DefaultTaskId;

			_surportVersion = _cacheTable.EntityTableDefine.SupportDatedVersion;
			_queryVersionDate = queryVersionDate;
			_queryStartVersionDate = queryStartVersionDate;

			//使用缓存表时，去掉按权限控制的功能，把权限值返回到数据集里面
			Node condNode = (Node)_cache.EntityTable.EntityView.RowFilterContainsVariable;
			ExprExecContext condNodeContext = null;
			if (condNode != null) {
				condNodeContext = _cache.EntityTable.CreateExprExecContext(this.Context);
				FunctionNode.InitNodeContext((NodeContainer)condNode, condNodeContext.GlobalContext);
			}
			_rowFilterNode = condNode;
			_rowFilterContext = condNodeContext;

			ResourceCategory orgCategory = null;
				// Permission filtering runs only when AuthorityOperations is not -1 and the entity
				// view maps to a resource category. Otherwise orgCategory stays null and the
				// unrestricted branch below runs.
				if (this.AuthorityOperations != -1) {

					TableDefine tableDefine = _cache.EntityTable.EntityTableDefine;

					string orgResKey = DataAuthority.GetRealEntityResKey(this.Context, _cache.EntityTable.EntityView, _cache.EntityTable.DataAreaCode);
					orgCategory = Integration.Default.getResourceCategory(orgResKey);
					if (orgCategory != null) {
						_canActTicket = this.Context.GetRolContext().GetAuthorityTicket(orgCategory.Code);
						// A row is kept only if its ResKey is in the permitted set returned for
						// these operations and this version range, and it also passes the row
						// filter.
						_canActHashSet = DataAuthority.GetCanActResources(_canActTicket, tableDefine, this.AuthorityOperations, _queryVersionDate, _queryStartVersionDate);
						_myEntities.Capacity = _canActHashSet.Count;

						// Iterates the cache table's full row list rather than the permitted set,
						// so the visible list keeps cache order.
						foreach (DataRowImpl dataRow in _cacheTable._dataRows) {
							if (_canActHashSet.Contains(dataRow.ResKey)) {
								if (condNode == null || dataRow.Evaluate(condNode, condNodeContext).AsBool) {
									_myEntities.Add(dataRow);
								}
							}
						}
					}

				}

			// Reached when permissions are bypassed or no resource category was found. Every
			// cached row becomes a candidate and the free ticket takes over permission answers.
			if (orgCategory == null) {
				_myEntities.Capacity = _cacheTable._dataRows.Count;

				_canActTicket = FreeTicketImpl.Singleton;

				if (condNode == null) {
					// With no filter, the visible list holds the same rows as the cache table, in
					// the same order.
					_myEntities.AddRange(_cacheTable._dataRows);
				} else {
					foreach (DataRowImpl dataRow in _cacheTable._dataRows) {
						if (dataRow.Evaluate(condNode, condNodeContext).AsBool) {
							_myEntities.Add(dataRow);
						}
					}
				}

				_canActHashSet = null;
			}

			// With fewer than 22 visible rows a linear scan of _myEntities is used for lookups;
			// otherwise the cache table's indexes are used and each hit is checked with
			// CanReadRow and the row filter.
			_searchBySelf = _myEntities.Count < 22;
		}

		/// <summary>
		/// The permitted set is checked first; without it the ticket decides, passing the version
		/// date range only when the table supports dated versions.
		/// </summary>
		/// <summary>
		/// CanReadRow and the row filter, for a row found through the cache table's indexes.
		/// </summary>
		bool CanSeeRow(IDataRow dataRow) {
			return CanReadRow(dataRow) && (_rowFilterNode == null || ((DataRowImpl)dataRow).Evaluate(_rowFilterNode, _rowFilterContext).AsBool);
		}

		/// <summary>
		/// Takes IResItem so it can serve both GetChildRows and CanSeeRow; only ResKey is read from
		/// the row.
		/// </summary>
		bool CanReadRow(IResItem dataRow) {
			if (_canActHashSet != null) {
				return _canActHashSet.Contains(dataRow.ResKey);
			}

			if (!_surportVersion) {
				return _canActTicket.canAct(dataRow.ResKey, this.AuthorityOperations);
			} else {
				return _canActTicket.canAct(dataRow.ResKey, this.AuthorityOperations, _queryStartVersionDate, _queryVersionDate);
			}
		}

		/// <summary>
		/// 释放
		/// </summary>
		public void Dispose() {
			// Drops only this view's references; the rows themselves stay in the shared cache.
			// Members that read _cacheTable or _myEntities cannot be used afterwards.
			_cacheTable = null;
			if (_myEntities != null) {
				_myEntities.Clear();
				_myEntities = null;
			}
		}
		#endregion

		//---------------------------------
		#region IDataTable成员
		/// <summary>
		/// 4.数据区域代码
		/// </summary>
		public string DataAreaCode {
			get {
				// These metadata properties forward to the shared cache table and describe it, not
				// the filtered row list.
				return _cacheTable.DataAreaCode;
			}
		}

		/// <summary>
        /// 5.字段描述
		/// </summary>
        public IFieldsInfo FieldsInfo {
			get {
				return _cacheTable.FieldsInfo;
			}
		}

		/// <summary>
		/// 6.默认的从属任务ID
		/// </summary>
		public int DefaultTaskId {
			// Initialize sets this from the cache table; the setter changes it for this view only.
			get;
			set;
		}

		/// <summary>
		/// 7.主键定义
		/// </summary>
		public INameValueProvider MasterKeys {
			get {
				return _cacheTable.MasterKeys;
			}
		}

		/// <summary>
		/// 8.主维度定义
		/// </summary>
		public DimensionSet MasterDimensions {
			get {
				return _cacheTable.MasterDimensions;
			}
		}

		/// <summary>
		/// 9.数据集行维度定义
		/// </summary>
		public DimensionSet RowDimensions {
			get {
				return _cacheTable.RowDimensions;
			}
		}

		/// <summary>
		/// 10.排序字段
		/// </summary>
		public int SingleOrderByFieldIndex {
			get {
				return _cacheTable.SingleOrderByFieldIndex;
			}
		}

		/// <summary>
		/// 11.查询版本日期
		/// </summary>
		public DateTime QueryVersionDate {
			get {
				// Returns the cache table's query date, not the queryVersionDate given to
				// Initialize; that value is used only for permission checks.
				return _cacheTable.QueryVersionDate;
			}
		}

		/// <summary>
		/// 11A。查询版本区间日期
		/// </summary>
		public DateTime QueryVersionStartDate {
			get {
				return _cacheTable.QueryVersionStartDate;
			}
		}

		/// <summary>
		/// 12.表的刷新时间
		/// </summary>
		public DateTime UpdateVersion {
			get {
				// A fixed invalid-version marker, because this view has no refresh time of its
				// own.
				return TableDefine.DateVersionInvalidValue;
			}
			set {
				throw new InvalidOperationException("EntityTableFromCache不能修改");
			}
		}

		//各种数据条件无关的导航和定位------------------------------

		/// <summary>
		/// 22.是否重算普通文本字段对应码表的值
		/// </summary>
		public bool RecalculateLookupValue {
			get {
				return false;
			}
			set {
				throw new InvalidOperationException("EntityTableFromCache不能修改");
			}
		}

		/// <summary>
		/// 23.页个数
		/// </summary>
		public int PageCount {
			// All visible rows form a single page, so TotalCount and Count are always equal.
			get {
				return 1;
			}
		}

		/// <summary>
		/// 24.统计的总行数
		/// </summary>
		public int TotalCount {
			get {
				return _myEntities.Count;
			}
		}

		/// <summary>
		/// 25.当前页中的行数
		/// </summary>
		public int Count {
			get {
				return _myEntities.Count;
			}
		}

		/// <summary>
		/// 26.当前页中的行，注意：属性时稳定的
		/// </summary>
		/// <param name="index">索引号，从0开始</param>
		public IDataRow this[int index] {
			get {
				// The index counts visible rows, not cache-table rows. An out-of-range index
				// throws ArgumentOutOfRangeException from the list.
				return (IDataRow)_myEntities[index];
			}
		}

		/// <summary>
		/// 30.查找数据行
		/// </summary>
		/// <param name="rowKeys">维度定义集合</param>
		/// <returns>数据行或null</returns>
		public IDataRow FindRow(DimValueSet rowKeys) {
			// Small views compare row keys directly. Larger ones use the cache table's key lookup
			// and then discard any hit this view may not see, so either path returns only visible
			// rows.
			if (_searchBySelf) {
				for (int i = 0, c = _myEntities.Count; i < c; i++) {
					DataRowImpl dataRow =  _myEntities[i];
					if (rowKeys.Equals(dataRow.RowKeys)) {
						return (IDataRow)dataRow;
					}
				}
				return null;
			} else {
				IDataRow dataRow = _cacheTable.FindRow(rowKeys);
				if (dataRow != null && !CanSeeRow(dataRow)) {
					dataRow = null;
				}
				return dataRow;
			}
		}

		/// <summary>
		/// 40.查找数据行
		/// </summary>
		/// <param name="rowKeyData">不包含“;”和“[”、“]”的字符串形式表达的维度定义集合值列表</param>
		/// <returns>数据行或null</returns>
		public IDataRow FindRow(string rowKeyData) {
			// The string is parsed against the cache table's row dimensions and then resolved like
			// the DimValueSet overload.
			DimValueSet rowKeys = new DimValueSet(_cacheTable.RowDimensions);
			rowKeys.ParseString(rowKeyData);

			return this.FindRow(rowKeys);
		}

		/// <summary>
		/// Maps a field's string value to the first visible row holding it, along with the field
		/// index the map was built for. An index of -1 means no map is ready.
		/// </summary>
		protected Dictionary<string, DataRowImpl> _extraSearch;
		protected int _extraSearchFieldIndex = -1;

		/// <summary>
		/// 41.创建附加查找表
		/// </summary>
		/// <param name="fieldIndex"></param>
		/// <remarks>请调用者注意维护这个表的内容与实际数据保持一致</remarks>
		public void BuildExtraSearch(int fieldIndex) {
			// A repeat call for the same field returns at once without rebuilding, so value
			// changes made after the first build are not picked up.
			if (_extraSearchFieldIndex == fieldIndex) {
				return;
			}

			// The caption field gets no map of its own. Caption mode is marked by a null
			// _extraSearch with the caption index recorded, and ExtraSearch then uses the cache
			// table's caption search.
			if (fieldIndex == _cacheTable.CaptionFieldIndex) {
				_extraSearchFieldIndex = fieldIndex;
				_extraSearch = null;
				return;
			}

			// The index is reset before building. If the build is interrupted, a later call for
			// the same field therefore rebuilds instead of returning early.
			_extraSearchFieldIndex = -1;

			if (_extraSearch == null) {
				_extraSearch = new Dictionary<string, DataRowImpl>();
			} else {
				_extraSearch.Clear();
			}

			foreach (DataRowImpl dataRow in _myEntities) {
				string fieldValue = dataRow.InternalGetAsString(fieldIndex);
				// For duplicate values the first row in list order is kept, and later rows with
				// the same value cannot be reached through ExtraSearch.
				if (!_extraSearch.ContainsKey(fieldValue)) {
					_extraSearch.Add(fieldValue, dataRow);
				}
			}

			_extraSearchFieldIndex = fieldIndex;
		}

        /// <summary>
        /// 42.附加查找
        /// </summary>
        /// <param name="fieldAsStringValue">唯一字段值</param>
        /// <returns>数据行或null</returns>
        public IDataRow ExtraSearch(string fieldAsStringValue) {

			// In caption mode the cache table resolves the caption. The hit is dropped only when
			// the permitted-key set exists and lacks the row's ResKey; this path checks nothing
			// else.
			if (_extraSearch == null) {
				if (_extraSearchFieldIndex == _cacheTable.CaptionFieldIndex) {
					DataRowImpl captionSearchRow = _cacheTable.CaptionSearch(fieldAsStringValue);
					if (captionSearchRow != null && _canActHashSet != null && !_canActHashSet.Contains(captionSearchRow.ResKey)) {
						captionSearchRow = null;
					}
					return captionSearchRow;
				}
				// Reached when no lookup map exists and caption mode is not set.
				throw new InvalidOperationException("附加查找表还没有建立，请首先调用BuildExtraSearch建立查找表");
			}

			DataRowImpl dataRow;
			if (_extraSearch.TryGetValue(fieldAsStringValue, out dataRow)) {
				return dataRow;
			} else {
				return null;
			}
		}

		/// <summary>
		/// 50.通过记录ID查找数据行
		/// </summary>
		/// <param name="rowRecID">记录ID</param>
		/// <returns>数据行或null</returns>
		public IDataRow FindByRowRecID(object rowRecID) {
			// Uses the same two-path lookup as FindRow(DimValueSet), keyed here by record id.
			if (_searchBySelf) {
				for (int i = 0, c = _myEntities.Count; i < c; i++) {
					DataRowImpl dataRow =  _myEntities[i];
					if (rowRecID.Equals(dataRow.RowRecID)) {
						return dataRow;
					}
				}
				return null;
			} else {
				IDataRow dataRow = _cacheTable.FindByRowRecID(rowRecID);
				if (dataRow != null && !CanSeeRow(dataRow)) {
					dataRow = null;
				}
				return dataRow;
			}
		}
		/// <summary>
		/// 51.取主表原始值满足指定的过滤条件的行（仅适用符合表）
		/// </summary>
		/// <param name="condition">过滤条件</param>
		/// <returns>数据行的集合，标记为清除的将会被忽略</returns>
		/// <exception cref="com.miletra.expression.ExpressionException">过滤条件不能访问已选择列之外的指标</exception>
		public IList<IDataRow> GetMatchRows(String condition) {
			// The condition is compiled by the cache table, and conditions that need statistics
			// are rejected before any row is evaluated.
			RowFilterInfo rfi = new RowFilterInfo();
			rfi.CondNode = _cacheTable.BuildCondition(condition);
			if (rfi.CondNode.ContainsStatisticData) {
				throw new com.miletra.expression.ExpressionException("数据集过滤不支持统计");
			}
			rfi.MatchRows = new List<IDataRow>();
			try {
				// The root context carries this view's Context and master keys. The per-row
				// context uses the cache table's wrapper as its local scope.
				Expressions.ROLExecContext mainContext = new Expressions.ROLExecContext(this.Context);
				mainContext.SetMasterKeys(this.MasterKeys);
				FunctionNode.InitNodeContext(rfi.CondNode, mainContext);

				ExprExecContext globalContext = new ExprExecContext(mainContext);
				globalContext.LocalContext = _cacheTable.TableWrapper;

				// Locking the shared wrapper keeps row preparation and evaluation in this loop
				// from interleaving with other code that locks the same wrapper.
				lock (_cacheTable.TableWrapper) {
					// Only visible rows are tested, in list order, so the matches keep the view's
					// order.
					foreach (DataRowImpl row in _myEntities) {
						globalContext.CurrentDimValues = _cacheTable.TableWrapper.PrepareDataRow(row);
						if (rfi.CondNode.GetResult(globalContext).AsBool) {
							rfi.MatchRows.Add(row);
						}
					}
				}

			}
			catch (KeyNotFoundException) {
				throw new com.miletra.expression.ExpressionException("数据集过滤条件不能访问已选择列之外的指标");
			}
			return rfi.MatchRows;
		}

		/// <summary>
		/// 60.在末尾添加新的空白的数据行
		/// </summary>
		/// <param name="rowKeys">维度定义集合</param>
		/// <returns>数据行</returns>
		public IDataRow AppendRow(DimValueSet rowKeys) {
			// Like every row-changing method in this region, this always throws. The rows belong
			// to the shared cache and are read-only through this view.
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 61.创建一条新的空行
		/// </summary>
		/// <param name="initDefaultValues">是否根据字段定义的缺省值初始化</param>
		/// <returns>新的数据记录</returns>
		public IDataRow NewEmptyRow(bool initDefaultValues) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 70.作废行
		/// </summary>
		/// <param name="rowKeys">行关键字</param>
		/// <returns>已作废或已标记作废的行数</returns>
		public int RevokeRow(DimValueSet rowKeys) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 80.作废行
		/// </summary>
		/// <param name="rowKeyData">不包含“;”和“[”、“]”的字符串形式表达的行关键字</param>
		/// <returns>已作废或已标记作废的行数</returns>
		public int RevokeRow(string rowKeyData) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 90.删除行
		/// </summary>
		/// <param name="rowKeys">维度定义集合</param>
		/// <returns>已删除或已标记成删除的数据行数</returns>
		public int DeleteRow(DimValueSet rowKeys) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 100.删除行
		/// </summary>
		/// <param name="rowKeyData">不包含“;”和“[”、“]”的字符串形式表达的维度定义集合</param>
		/// <returns>已删除或已标记成删除的数据行数</returns>
		public int DeleteRow(string rowKeyData) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 110.取消行的作废状态
		/// </summary>
		/// <param name="rowKeys">行关键字</param>
		/// <returns>返回取消作废的行数</returns>
		public int BackoutRow(DimValueSet rowKeys) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 120.取消行的作废状态
		/// </summary>
		/// <param name="rowKeyData">不包含“;”和“[”、“]”的字符串形式表达的行关键字</param>
		/// <returns>返回取消作废的行数</returns>
		public int BackoutRow(string rowKeyData) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 130.删除指定索引的行
		/// </summary>
		/// <param name="index">行索引，从0开始</param>
		public void DeleteByIndex(int index) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 140.获取相关的校验公式编号
		/// </summary>
		/// <param name="taskId">任务ID</param>
		public List<int> GetRelatedCheckFormulaIds(int taskId) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 141.获取相关的计算公式编号
		/// </summary>
		/// <param name="taskId">任务ID</param>
		/// <param name="recursive">是否递归获取主体公式中引用的计算公式</param>
		public List<int> GetRelatedCalcFormulaIds(int taskId,bool recursive) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}

		/// <summary>
		/// 150.删除此数据集的全部数据
		/// </summary>
		public void DeleteAll() {
            DeleteAll(false);
		}

        public void DeleteAll(bool canDeleteEntity) {
            throw new InvalidOperationException("EntityTableFromCache不能修改");
        }

		/// <summary>
		/// 160.提交数据集的修改
		/// </summary>
		/// <param name="abandonDataTable">修改是否成功都放弃对象不再继续使用</param>
		/// <returns>成功返回true</returns>
		public bool CommitChanges(bool abandonDataTable) {
			// Both shorter overloads lead to the four-argument one, which always throws, so any
			// commit attempt fails.
			return CommitChanges(false, abandonDataTable);
		}

		/// <summary>
		/// 170.提交数据集的修改
		/// </summary>
		/// <param name="ignoreLogicCheck">是否忽略逻辑校验</param>
		/// <param name="abandonDataTable">修改是否成功都放弃对象不再继续使用</param>
		/// <returns>成功返回true</returns>
		public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable) {
			return CommitChanges(ignoreLogicCheck, abandonDataTable, true);
		}


		/// <summary>
		/// 180.提交数据集的修改
		/// </summary>
		/// <param name="ignoreLogicCheck">是否忽略逻辑校验</param>
		/// <param name="abandonDataTable">修改是否成功都放弃对象不再继续使用</param>
         /// <param name="cascadeDeletion">如果是实体表删除实体时候是否一起删除子节点</param>
		/// <returns>成功返回true</returns>
		public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable, bool cascadeDeletion, bool doValidateAll = true) {
			throw new InvalidOperationException("EntityTableFromCache不能修改");
		}
		#endregion
		#region IEntityTable成员
		/// <summary>
		/// 实体表定义，只读
		/// </summary>
		public TableDefine EntityTableDefine {
			get {
				return _cacheTable.EntityTableDefine;
			}
		}

		/// <summary>
		/// 另外两个视图功能--------------------
		/// 获取所有的行，不受过滤条件的影响（组合的数据范围条件仍起作用）
		/// </summary>
		/// <returns>直属行集合，注意：属性时敏感的</returns>
		public IList<IDataRow> GetAllRows() {
			// Returns a new list on each call, so callers may change the list without affecting
			// the view. The row objects themselves are shared.
			List<IDataRow> rList = new List<IDataRow>(_myEntities.Count);
			foreach (DataRowImpl dr in this._myEntities) {
				rList.Add(dr);
			}
            return rList;
		}

		/// <summary>
		/// 调整对象关系
		/// </summary>
		public void BuildFullTree() {
            //由于已经没有上级对象，不需要维护对象关系
		}

		private IList<IDataRow> FindRootRows() {
			// The cast expects the cache table's wrapper to be an EntityTableWrapper; any other
			// wrapper type throws InvalidCastException.
			EntityTableWrapper tableWrapper = (EntityTableWrapper)_cacheTable.TableWrapper;
			int entityParentKeyFieldIndex = tableWrapper._parentFieldIndex;
			// Without a parent field there is no hierarchy, so every visible row counts as a root.
			if (entityParentKeyFieldIndex < 0) {
				return this.GetAllRows();
			}

			int entityKeyFieldIndex = tableWrapper._entityKeyFieldIndex;

			// Only visible rows' keys go into this map, so a row whose parent is hidden or absent
			// counts as a root. Example: visible A (parent null), B (parent A) and C (parent X,
			// not visible) give the roots A and C.
			Dictionary<object, DataRowImpl> keyMap = new Dictionary<object, DataRowImpl>();
			foreach (DataRowImpl dataRow in _myEntities) {
				keyMap[dataRow.InternalGet(entityKeyFieldIndex)] = dataRow;
			}

			List<IDataRow> rootRows = new List<IDataRow>();
			foreach (DataRowImpl dataRow in _myEntities) {
				object parentEntityKey = dataRow.InternalGet(entityParentKeyFieldIndex);
				if (parentEntityKey == null || !keyMap.ContainsKey(parentEntityKey)) {
					rootRows.Add(dataRow);
				}
			}
			rootRows.TrimExcess();

			return rootRows;
		}

		/// <summary>
		/// Computed on first use by GetRootRows or GetParentsEntityKeyDataPath and kept from then
		/// on.
		/// </summary>
		IList<IDataRow> _rootRows;

        /// <summary>
        /// 自定义某些情况下的排序方式（树高排序）
        /// </summary>
        /// <returns></returns>
        public IList<IDataRow> GetRootRows() {
            if (this._rootRows == null) {
              this._rootRows = this.FindRootRows();
            }
            // Callers receive a copy, so they cannot change the stored root list.
            return new List<IDataRow>(_rootRows);
        }

	    /// <summary>
        /// 同上
        /// </summary>
        public IList<IDataRow> GetChildRows(object entityKey) {
			// Children come from the whole cache and are then checked with CanReadRow.
			IList<IDataRow> rows = _cache.GetChildRows(entityKey);
			if (rows.Count == 0) {
				return rows;
			}

			// rows2 stays null while every child so far is readable. At the first unreadable child
			// it is created and filled with the readable prefix, and readable children are
			// appended after that. If all children pass, the cache's own list is returned without
			// copying. Example: children [a, b, c] with b unreadable give rows2 = [a] at b, then
			// [a, c].
			IList<IDataRow> rows2 = null;

			for (int i = 0, c = rows.Count; i < c; i++) {
				
				IDataRow row = rows[i];

				if (CanReadRow(row)) {
					if (rows2 != null) {
						rows2.Add(row);
					}
				} else if (rows2 == null) {
					rows2 = new List<IDataRow>();
					for (int j = 0; j < i; j++) {
						rows2.Add(rows[j]);
					}
				}
			}

			if (rows2 == null) {
				rows2 = rows;
			}

			return rows2;
        }

		/// <summary>
		/// 同上
		/// </summary>
		public IList<IDataRow> GetChildRows(string entityKeyData) {
			return GetChildRows(_cacheTable.DecodeEntityKeyData(entityKeyData));
		}

        /// <summary>
        /// 同上
        /// </summary>
        public IList<IDataRow> GetAllChildRows(object entityKey) {
            IList<IDataRow> immediateChildRows = GetChildRows(entityKey);
            // A null or empty list of direct children is returned as it is.
            if (immediateChildRows == null || immediateChildRows.Count == 0)
                return immediateChildRows;

            // Builds a depth-first pre-order. Children are pushed in reverse so they pop in their
            // original order, and each popped row's children are pushed above its remaining
            // siblings. Example: A has children B and C, and B has child D; the result is B, D, C.
            Stack<IDataRow> unprocessedChildRows = new Stack<IDataRow>();
            for (int i = immediateChildRows.Count - 1; i >= 0; i--) {
                unprocessedChildRows.Push(immediateChildRows[i]);
            }

            // The initial capacity is at least 128; TrimExcess below releases whatever was not
            // used.
            List<IDataRow> resultChildRows = new List<IDataRow>(Math.Max(immediateChildRows.Count * 2, 128));
            while (unprocessedChildRows.Count > 0) {
                IDataRow child = unprocessedChildRows.Pop();
                resultChildRows.Add(child);

                immediateChildRows = GetChildRows(child.EntityKey);
                if (immediateChildRows != null) {
                    for (int i = immediateChildRows.Count - 1; i >= 0; i--) {
                        unprocessedChildRows.Push(immediateChildRows[i]);
                    }
                }
            }

            resultChildRows.TrimExcess();

            return resultChildRows;
        }

		/// <summary>
		/// 同上
		/// </summary>
		public IList<IDataRow> GetAllChildRows(string entityKeyData) {
			return GetAllChildRows(_cacheTable.DecodeEntityKeyData(entityKeyData));
		}

		/// <summary>
		/// 同上
		/// </summary>
		public string[] GetParentsEntityKeyDataPath(IDataRow entityRow) {
			// The root list marks where the upward walk stops.
			if (_rootRows == null) {
				_rootRows = this.FindRootRows();
			}

			EntityTableWrapper tableWrapper = _cacheTable.TableWrapper as EntityTableWrapper;
			// A wrapper that is not an entity wrapper yields null, while an entity table without a
			// parent field yields an empty path.
			if (tableWrapper == null) {
				return null;
			}

			int entityParentKeyFieldIndex = tableWrapper._parentFieldIndex;
			if (entityParentKeyFieldIndex < 0) {
				return new string[0];
			}

			List<string> pkList = new List<string>();

			DataRowImpl dataRow = (DataRowImpl)entityRow;
			// Walks up through the parents, recording each ancestor's key data. It stops at a
			// root, at a parent this view cannot find, or at a key already recorded; a repeated
			// key adds a null entry before stopping.
			do {
				object parentEntityKey = dataRow.InternalGet(entityParentKeyFieldIndex);
				dataRow = FindByEntityKey(parentEntityKey) as DataRowImpl;

				if (dataRow == null) {
					break;
				}

				if (pkList.IndexOf(dataRow.EntityKeyData) >= 0) {
					pkList.Add(null);
					break;
				}

				pkList.Add(dataRow.EntityKeyData);
			} while (_rootRows.IndexOf(dataRow) < 0);

			// Reversing makes the path run from the topmost ancestor down to the direct parent,
			// without the row itself. Example: row R with parent P, whose parent T is a root,
			// gives pkList [P, T] and path [T, P].
			int cnt = pkList.Count;
			string[] path = new string[cnt];
			for (int i = 0; i < cnt; i++) {
				path[cnt - i - 1] = pkList[i];
			}
			return path;
		}

        /// <summary>
		/// 同上
		/// </summary>
		public IDataRow FindByEntityKey(object entityKey) {
			int entityKeyFieldIndex = ((EntityTableWrapper)_cacheTable.TableWrapper)._entityKeyFieldIndex;
			// Tables without an entity key field are searched by row keys, so entityKey must then
			// be a DimValueSet.
			if (entityKeyFieldIndex < 0) {
				return FindRow((DimValueSet)entityKey);
			}

			if (entityKey == null) {
				return null;
			}

            // An int key is widened to long when the rows store long keys, because a boxed int
            // never equals a boxed long. Only the first visible row is sampled to decide this.
            if (_myEntities.Count > 0 && entityKey is int) {
                object keyFirst = _myEntities[0].EntityKey;
                if (keyFirst is Int64) {
                    entityKey = Convert.ToInt64(entityKey);
                }
            }

            // The scan path compares against each visible row's entity key field; the other path
            // uses the cache table's index and then re-checks visibility.
            if (_searchBySelf) {
				for (int i = 0, c = _myEntities.Count; i < c; i++) {
					DataRowImpl dataRow = _myEntities[i];
					if (entityKey.Equals(dataRow.InternalGet(entityKeyFieldIndex))) {
						return dataRow;
					}
				}
				return null;
			} else {
				IDataRow dataRow = _cacheTable.FindByEntityKey(entityKey);
				if (dataRow != null && !CanSeeRow(dataRow)) {
					dataRow = null;
				}
				return dataRow;
			}
			
		}

		/// <summary>
		/// 同上
		/// </summary>
		public IDataRow FindByEntityKey(string entityKeyData) {
			return FindByEntityKey(_cacheTable.DecodeEntityKeyData(entityKeyData));
		}

		/// <summary>
		/// 同上
		/// </summary>
		public IDataRow FindByHeadEntityKey(string headEntityKey) {
			// A null head is treated as an empty prefix.
			if (headEntityKey == null) {
				headEntityKey = string.Empty;
			}

			// An exact match wins. Otherwise the head is padded with '0' to the key length of the
			// first visible row and retried, then lengthened one '0' at a time up to the field's
			// defined size. Example: head "12", with sample keys of length 4 and size 6, tries
			// "12", "1200", "12000" and "120000".
			IDataRow dataRow = FindByEntityKey(headEntityKey);
			if (dataRow != null) {
				return dataRow;
			}

			FieldDefine entityKeyFieldDefine = ((EntityTableWrapper)_cacheTable.TableWrapper).EntityKeyField;
			// Padding applies only to alphanumeric key fields; for other key types, only the exact
			// lookup is made.
			if (entityKeyFieldDefine == null || entityKeyFieldDefine.Type != FieldType.AlphaNumeric) {
				return null;
			}

			if (this.Count == 0) {
				return null;
			}

			IDataRow sampleRow = this[0];
			int sampleLength = ((String)sampleRow.EntityKey).Length;

			string endString = headEntityKey + StringHelper.stringOfChar('0', sampleLength - headEntityKey.Length);
			dataRow = FindByEntityKey(endString);
			if (dataRow != null) {
				return dataRow;
			}

			while (endString.Length < entityKeyFieldDefine.Size) {
				endString = endString + '0';
				dataRow = FindByEntityKey(endString);
				if (dataRow != null) {
					return dataRow;
				}
			}

			return null;
		}
        /// <summary>
        /// 根据关键字进行抛查,用于出纳业务
        /// </summary>
        public IList<IDataRow> SearchRows(string  searchText)
        {
            // Exact matches are inserted at the front, in the order found, with inner counting
            // them; partial matches are appended after them. Example: searching "Cash" over
            // captions "Petty Cash" and "Cash" gives ["Cash", "Petty Cash"].
            int searchLength = searchText.Length;
            int inner = 0;
            int matchInd;

            List<IDataRow> searchRows = new List<IDataRow>();

            for (int i = 0, c = _myEntities.Count; i < c; i++)
            {
                DataRowImpl dataRow = _myEntities[i];
                // 查找名称 (BizOrder最小)
                String fieldAsStringValue =  dataRow.RowCaption;
                if (fieldAsStringValue != null)
                {
                    // String.IndexOf(string) compares using the current culture and is
                    // case-sensitive.
                    if ((matchInd = fieldAsStringValue.IndexOf(searchText)) >= 0)
                    {
                        if (matchInd == 0 && searchLength == fieldAsStringValue.Length)
                            searchRows.Insert(inner++, dataRow);
                        else
                            searchRows.Add(dataRow);
                        // A caption hit skips the key fields, so each row is added at most once.
                        continue;
                    }
                }
                // 查找关键字 (BizOrder次小)
                int[] bizFieldIndexes = ((EntityTableWrapper)_cacheTable.TableWrapper)._bizKeyFieldIndexes;
                // The first matching key field adds the row, so a row appears once even when
                // several key fields match.
                for (int i2 = 0; i2 < bizFieldIndexes.Length; i2++)
                {
                    fieldAsStringValue = dataRow.InternalGetAsString(bizFieldIndexes[i2]);
                    if (fieldAsStringValue != null)
                    {
                        if ((matchInd = fieldAsStringValue.IndexOf(searchText)) >= 0)
                        {
                            if (matchInd == 0 && searchLength == fieldAsStringValue.Length)
                                searchRows.Insert(inner++, dataRow);
                            else
                                searchRows.Add(dataRow);
                            break;
                        }
                    }
                } // for
            } // for

            return searchRows;
        }

		/// <summary>
		/// 创建表达式
		/// </summary>
		public Expression BuildExpression(string expression) {
			return _cacheTable.BuildExpression(expression);
		}

		/// <summary>
		/// 版本集合
		/// </summary>
		public VersionCollection Versions {
			get;
			set;
		}

        #region IEntityTable 成员


        bool IEntityTable.X_AdjustRowEndVerDateForSync(DimValueSet rowKeys)
        {
            // The version-adjustment and period-commit members of the interface are not supported
            // by this view.
            throw new NotSupportedException();
        }

        bool IEntityTable.X_AdjustRowEndVerDateForSync(string rowKeyData)
        {
            throw new NotSupportedException();
        }

        public IDataRow X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod(DimValueSet rowKeys)
        {
            throw new NotSupportedException();
        }

        public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable, string period, int taskId)
        {
            throw new NotSupportedException();
        }

        #endregion
		#endregion
    }
}
