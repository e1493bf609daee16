/*
 * Holds the editable form of a read-only table: rows are added, deleted, revoked or backed out in
 * memory on an ADO.NET DataTable, recalculated, and then written back to the database. New rows
 * start in one of two ways. AppendRow checks the keys and puts the row into _dataRows at once.
 * NewEmptyRow parks the row in _emptyDataRows until DelayInitRow has worked out its keys.
 * InitDataRow, Recalculate and DelayInitRow all run DoRecalculate against the wrapper's shared
 * _execContext, so each sets CurrentDimValues for its row first. DoCommitChanges sorts rows into
 * insert, update and delete lists, commits through TableWrapper, then brings _dataRows and the ADO
 * row states into line.
 */
using System;
using System.Collections.Generic;
using System.Data;

using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using com.miletra.expression.executors;

using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;

// 注：考虑到继承的需要以及中间类的散列化，不将所有导入成员私有化。

namespace CaltaFen.ROL.DataAccess.Impl
{
	/// <summary>
	/// 可修改的数据表工作对象
	/// </summary>
	public class DataTableImpl : ReadonlyTableImpl, IDataTable
	{
		/// <summary>
		/// Only passes its arguments to ReadonlyTableImpl; every row list and search structure
		/// comes from the base class.
		/// </summary>
		protected internal DataTableImpl(IContext context, INameValueProvider masterKeys, int columnCount)
			: base(context, masterKeys, columnCount)
		{ }

		/// <summary>
		/// Always false here, which marks instances of this class as writable.
		/// </summary>
		public override bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// 即将提交的有效时的数据版本时间，只用于跨版本查询的提交方法DoCommitChanges。
		/// </summary>
		public System.DateTime UpdateVersion { get; set; }

		/// <summary>
		/// 是否重新计算从原始表带出的带名称的字段的值
		/// </summary>
		public bool RecalculateLookupValue { get; set; }

		/// <summary>
		/// Used with InvalidPeriod as a pair. DoCommitChanges requires both to be invalid (a plain
		/// commit) or both to be set (a commit bounded by a task period).
		/// </summary>
		const int InvalidTaskId = -1;
		const string InvalidPeriod = null;

		// 布尔型数据的类型编号
		const int BooleanDataType = 4;

		/// <summary>
		/// Set nowhere in this class. When true, the public CommitChanges refuses to run, so only
		/// DoCommitChanges with a period and task id can commit.
		/// </summary>
		protected bool _isX_AddEntityVersionAndModifyDeleteOldVersionsByPeriod;

		// 新增加的行，因为在添加主键前，行的主键是无效的，所以先不将新增加的行加入到_dataRows列表和搜索树中，
		// 等检测到主键可用后，就将行移到_dataRows列表和搜索树中
		List<DataRowImpl> _emptyDataRows = new List<DataRowImpl>();

		/// <summary>
		/// 自动产生序列值的实现方法（本类所能接受的方式）
		/// 该方法会修改原有的各个字段的取值
		/// </summary>
		/// <param name="rowKeys"></param>
		private void GenerateOrder(DimValueSet rowKeys)
		{
			// The search tree is built lazily, so a null tree here means it has not been built yet
			// or was dropped after a bulk delete.
			if (_rowKeySearch == null)
				BuildRowKeySearch();

			// With a single row dimension the search starts just past the current count; for
			// example, with 5 rows keyed only by 序号 it tries 6 first. With more dimensions it
			// starts at 1, because other key parts may make low numbers free.
			int order = 1;
			if (this.RowDimensions.Count == 1)
				order = _rowKeySearch.Count + 1;
			rowKeys["序号"] = order;
			while (_rowKeySearch.ContainsKey(rowKeys))
			{
				// The post-increment compares before adding, so the exception is raised once order
				// reaches Int32.MaxValue instead of letting it wrap to a negative number.
				if (order++ >= Int32.MaxValue)
					throw new InvalidDataValueException("没有可用顺序号");
				rowKeys["序号"] = order;
			}
		}

		/// <summary>
		/// A key part counts as empty if it is null or an AbstractData whose isNull is set.
		/// checkNullKey only decides whether an empty key part other than 序号 is rejected.
		/// </summary>
		private void CheckNewRowKeys(DimValueSet rowKeys, bool checkNullKey)
		{
			bool emptyOrder = false; // 顺序号是否为空
			for (int i = 0, iCount = this.RowDimensions.Count; i < iCount; i++)
			{
				string dimField = this.RowDimensions[i];
				object rowKeyData = rowKeys[i];
				// An empty 序号 is only noted here and filled in later. Any other empty key part
				// throws only when checkNullKey is true.
				if (rowKeyData == null || (rowKeyData is AbstractData && ((AbstractData)rowKeyData).isNull))
				{
					if (dimField.Equals("序号"))
						emptyOrder = true;
					else
					{
						if (checkNullKey)
							throw new ArgumentException("编码字段不能为空，新增记录失败");
					}
				}
			}

			// After GenerateOrder runs, the duplicate check is skipped, because GenerateOrder has
			// already probed _rowKeySearch until it found a free number.
			if (emptyOrder)
			{
				GenerateOrder(rowKeys);
				return;
			}

			if (FindRow(rowKeys) != null)
			{
				// The conflict report combines the row dimensions with the master key dimensions.
				// This lets the exception name the full clashing key, not just the row part.
				DimensionCollection reportDims = new DimensionCollection();
				reportDims.AddAll(rowKeys.Dimensions);
				if (this.MasterKeys != null)
					reportDims.AddAll(this.MasterKeys.Dimensions);
				DimValueSet reportDimValues = new DimValueSet(DimensionSet.ValueOf(reportDims));
				reportDimValues.Assign(rowKeys);
				if (this.MasterKeys != null)
					reportDimValues.CopyValues(this.MasterKeys, true, true);

				throw new KeyConflictException("相同编码的记录已经存在，不允许重复添加", reportDimValues);
			}
		}


		/// <inheritdoc/>
		public IDataRow AppendRow(DimValueSet rowKeys)
		{
			// Public callers always get the strict check, in which any empty key part other than
			// 序号 is rejected.
			return AppendRow(rowKeys, true);
		}

		internal IDataRow AppendRow(DimValueSet rowKeys, bool checkNullKey)
		{
			// Works on the set returned by Clone1, so the 序号 that GenerateOrder may write goes
			// into this set.
			rowKeys = (DimValueSet)rowKeys.Clone1();
			// 检查并处理关键词内的相关限制
			CheckNewRowKeys(rowKeys, checkNullKey);

			// The ADO row is added to the DataTable before the wrapper object exists, so it is in
			// the Added state when DoCommitChanges classifies it.
			DataRow dataRow = this.TableWrapper.DataTable.NewRow();
			this.TableWrapper.DataTable.Rows.Add(dataRow);
			DataRowImpl dataRowObj = this.CreateDataRowInstance(rowKeys, dataRow);
			// Calls SetRecordAccess(true, true) on the new row.
			dataRowObj.SetRecordAccess(true, true);

			this.InitDataRow(dataRowObj, dataRow, true);
			// Unlike NewEmptyRow, the row goes straight into _dataRows because its keys have
			// already been checked.
			_dataRows.Add(dataRowObj);
			this.DataRowAdded(dataRowObj);

			// 追踪数据变化
			DataChangeTracerList tracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
			// The tracer list is optional in the context; when none is registered the insert is
			// simply not reported.
			if (tracerList != null)
				tracerList.OnRecordInsert(this, dataRowObj);

			return dataRowObj;
		}

		/// <inheritdoc/>
		public IDataRow NewEmptyRow(bool initDefaultValues)
		{
			// The key set starts with no values. Keys are only known after DelayInitRow runs the
			// formulas, so no duplicate check is possible yet.
			DimValueSet rowKeys = new DimValueSet(RowDimensions);

			DataRow dataRow = null;
			// When the wrapper has no DataTable, dataRow stays null and the row object is created
			// without ADO storage.
			if (TableWrapper.DataTable != null)
			{
				dataRow = TableWrapper.DataTable.NewRow();
				TableWrapper.DataTable.Rows.Add(dataRow);
			}

			// _notInitialized is set on the row object right after it is created.
			DataRowImpl dataRowObj = CreateDataRowInstance(rowKeys, dataRow);
			dataRowObj._notInitialized = true;

			// Until DelayInitRow removes it, the row lives only in _emptyDataRows. If still there
			// at commit, DoCommitChanges deletes it.
			_emptyDataRows.Add(dataRowObj);

			// 生成默认空数据行时无法检查关键词重复，只能延时到数据真正录入时检查
			this.InitDataRow(dataRowObj, dataRow, initDefaultValues);

			// 追踪数据变化
			DataChangeTracerList tracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
			if (tracerList != null)
				tracerList.OnRecordInsert(this, dataRowObj);

			return dataRowObj;
		}

		/// <summary>
		/// Fills a fresh row in a fixed order: key fields, then join fields, then default values
		/// (simple ones at once, query-based ones in one batch), then a recalculation, and last a
		/// refill of key fields. The refill lets key fields that depend on inner queries see the
		/// computed values.
		/// </summary>
		protected void InitDataRow(DataRowImpl dataRowImpl, DataRow dataRow, bool initDefaultValues)
		{
			// 特别注意：在随后的代码中，这个context被打散成（针对各遍独立的）context，仅用于引用方法。
			ExprExecContext execContext = this.TableWrapper._execContext;

			// 1. 填写关键词字段（结合了精度调整）
			execContext.CurrentDimValues = this.TableWrapper.PrepareDataRow(dataRowImpl);
			// FillKeyFields is called with true here; DelayInitRow calls it with false once the
			// final keys are known.
			foreach (TableUpdateInfo tableUpdateInfo in this.TableWrapper._tableUpdateInfos)
            {
				// 复用计算引擎的相关部分必须按公式要求的次序进行，而这个计算引擎应该对其它行作用
				// 因此不能用DataRowImpl内置的方法，而应直接用DataRowWrapper对行操作的方法
				DataRowWrapper.FillKeyFields(this.Cache, tableUpdateInfo, dataRow, execContext, true);
            }

			#region 1.5 填写连接类型的字段
			this.TableWrapper.InitJoinFields(this.Context);
            #endregion

			// Without defaults, the row gets only key and join fields, with no recalculation.
			if (!initDefaultValues)
                return;

			// 记录有必要单独计算的字段定义
			Dictionary<int, int> complexDefaultValueFields;
			{
				InternalQuery defaultValueQuery = null;
				complexDefaultValueFields = new Dictionary<int, int>();

				// 2. 填写来自默认公式的字段
				for (int i = 0, iCount = this.FieldsInfo.FieldCount; i < iCount; i++)
				{
					// 暂时不处理隐藏字段
					if (!this.FieldsInfo.GetCanWrite(i, true))
						continue;

					FieldDefine fieldDefine = FieldsInfo.GetFieldDefine(i);
					if (fieldDefine == null)
						continue;

					// Only writable fields that have a field definition and a default expression
					// get a default.
					Expression defaultValue = this.Cache.GetFieldDefaultValue(fieldDefine.ID);
					if (defaultValue == null)
						continue;

					// A default that reads no query fields and no statistic data is evaluated
					// directly against the row context. Any other default is deferred so all of
					// them share a single query.
					if (defaultValue.QueryFields.Count == 0 && !defaultValue.ContainsStatisticData)
						dataRowImpl.InternalSet(i, fieldDefine, defaultValue.GetResult(execContext));
					else
					{
						if (defaultValueQuery == null)
							defaultValueQuery = new InternalQuery(this.Cache);
						// The map goes from field index in this table to result column in the
						// query; for example, field 7 added as the query's second field maps 7 to
						// 1.
						complexDefaultValueFields.Add(i, defaultValueQuery.AddQueryField(defaultValue));
					}
				}

				if (defaultValueQuery != null)
				{
					defaultValueQuery.QueryVersionDate = this.QueryVersionDate;
					defaultValueQuery.QueryVersionStartDate = this.QueryVersionStartDate;
					defaultValueQuery.BuildQuery(Context, execContext.CurrentDimValues, null, true, false);
					using (ReadonlyTableImpl queryResult = defaultValueQuery.RunQuery(Context, execContext.CurrentDimValues))
					{
						// Only the first result row is used. If the query returns nothing, the
						// deferred defaults are left unset.
						if (queryResult.Count > 0)
						{
							DataRowImpl queryRowObj = (DataRowImpl)queryResult._dataRows[0];
							foreach (KeyValuePair<int, int> pair in complexDefaultValueFields)
							{
								FieldDefine fieldDefine = FieldsInfo.GetFieldDefine(pair.Key);
								dataRowImpl.InternalSet(pair.Key, fieldDefine, queryRowObj.InternalGet(pair.Value));
							}
						}
					}
				}

				// 3. 进行默认重算操作
				this.DoRecalculate(execContext, dataRowImpl, dataRow);

				// 4. 重新填写含内置查询的关键词字段
				foreach (TableUpdateInfo tableUpdateInfo in this.TableWrapper._tableUpdateInfos)
				{
					// Runs after DoRecalculate so key fields built from inner queries pick up the
					// recalculated values.
					DataRowWrapper.ReFillKeyFields(this.Cache, tableUpdateInfo, dataRow, execContext);
				}
			}
		}

		/// <summary>
		/// 使用延时赋值和检查的方式初始化一个行，以及宏维度字段和关键词字段
		/// 这个方法由NewEmptyRow方法安排延时执行，为了保证外部计算引擎（如报表的多行表）
		/// 的正确安排，应该只有上层引擎才能安排和调用这个方法。
		/// </summary>
		/// <param name="rowKeys">对目标行的关键词</param>
		/// <param name="dataRowImpl">目标行对象</param>
		/// <param name="dataRow">ADO行对象</param>
		/// <remarks>
		/// 老的报表系统，如果要求增加空行时，用空行中的空白默认值；自由行在增加时用默认值。
		/// </remarks>
		protected internal void DelayInitRow(DimValueSet rowKeys, DataRowImpl dataRowImpl, DataRow dataRow)
		{
			// Removing the row first means a failure in CheckNewRowKeys below leaves it in neither
			// list.
			_emptyDataRows.Remove(dataRowImpl);

			// Without an execution context the row is moved to _dataRows with no recalculation or
			// key check.
			if (this.TableWrapper._execContext != null)
			{
				ExprExecContext execContext = this.TableWrapper._execContext;

				execContext.CurrentDimValues = this.TableWrapper.PrepareDataRow(dataRowImpl);
				// Keys may be formula results, so the row is recalculated before its keys are read
				// back from the ADO row.
				DoRecalculate(execContext, dataRowImpl, dataRow);
				// Copies the key values from the ADO row into rowKeys.
				TableWrapper.ExtractRowKeys(Cache, dataRow, rowKeys);

				// 检查并处理关键词内的相关限制
				CheckNewRowKeys(rowKeys, true);

				// CurrentDimValues is prepared again because CheckNewRowKeys may have changed the
				// keys, for example by generating 序号.
				execContext.CurrentDimValues = this.TableWrapper.PrepareDataRow(dataRowImpl);
				for (int i = 0, iCount = this.TableWrapper._tableUpdateInfos.Count; i < iCount; i++)
				{
					TableUpdateInfo tableUpdateInfo = this.TableWrapper._tableUpdateInfos[i];

					DataRowWrapper.FillKeyFields(Cache, tableUpdateInfo, dataRow, execContext, false);
				}

				// A second recalculation lets formulas that depend on the final key fields see
				// them.
				DoRecalculate(execContext, dataRowImpl, dataRow);
			}

			// Only now can FindRow and commit see the row as a normal row.
			_dataRows.Add(dataRowImpl);
			DataRowAdded(dataRowImpl);
		}

		/// <summary>
		/// isInserting only controls the key refill. During a normal edit, key fields fed by
		/// formulas (_hasKeyCalc) are refilled after the recalculation.
		/// </summary>
		protected internal void Recalculate(DataRowImpl dataRowImpl, DataRow dataRow, bool isInserting)
		{
			ExprExecContext execContext = this.TableWrapper._execContext;
			execContext.CurrentDimValues = this.TableWrapper.PrepareDataRow(dataRowImpl);
			DoRecalculate(execContext, dataRowImpl, dataRow);

			// 对于正常编辑过程则需要检查是否有代码类型的字段是计算公式得到的
			if (!isInserting && TableWrapper._hasKeyCalc)
			{
				foreach (TableUpdateInfo tableUpdateInfo in this.TableWrapper._tableUpdateInfos)
				{
					DataRowWrapper.ReFillKeyFields(Cache, tableUpdateInfo, dataRow, execContext);
				}
			}
		}

		/// <summary>
		/// For each lookup key field whose value has changed since the last AcceptChanges, it
		/// re-reads every value field brought from the referenced table. If the key is empty or
		/// matches nothing, those values are cleared.
		/// </summary>
		private void FixLookups(ExprExecContext context, DataRowImpl dataRowImpl, DataRow dataRow)
		{
			if (this.TableWrapper._lookupItems == null)
				return;

			// Lookup items that share a key field are handled together the first time that key is
			// met, and this set skips the later ones.
			HashSet<int> lookupCKeySet = new HashSet<int>();

			for (int j = 0, jCount = this.TableWrapper._lookupItems.Count; j < jCount; j++)
			{
				LookupItem lookupItem = this.TableWrapper._lookupItems[j];

				int lookupCKUID = lookupItem.KeyField.UID;
				if (lookupCKeySet.Contains(lookupCKUID)) // 同一个关键词字段只需要处理一次
					continue;

				lookupCKeySet.Add(lookupCKUID);
				int lookupCKColumnIndex = this.TableWrapper._fieldColumnIndex[lookupCKUID];

				QueryField lookupCKField = lookupItem.KeyField;
				FieldKeyInfos lookupCKeyInfo = new FieldKeyInfos(context.CurrentDimValues, this,
					lookupCKField.FieldName, lookupCKField.TableName, ROLConvert.ToFieldType(lookupCKField.DataType));

				// 检查当前值与原值是否一致，来决定是否需要清除旧值而重新查表
				object curValue = DataRowWrapper.ReadFieldValue(dataRow, lookupCKColumnIndex, lookupCKeyInfo);
				object oldValue = null;
				// An Added row has no Original version, so oldValue stays null. Any non-null key
				// on a new row therefore triggers a lookup, and a null key does not.
				if (dataRow.RowState != DataRowState.Added)
					oldValue = DataRowWrapper.ReadFieldValue(dataRow, lookupCKColumnIndex, DataRowVersion.Original, lookupCKeyInfo);

				if (!object.Equals(curValue, oldValue))
				{
					TableRunInfo tableRunInfo = this.Cache.DataDefinitions.GetTableInfo(lookupItem.ValueField.TableName);
					DimValueSet rowKeys = new DimValueSet(tableRunInfo.Dimensions);
					// Only the first dimension of the referenced table is filled. The lookup key
					// is taken to be that table's whole entity key.
					rowKeys[0] = curValue;
					bool getLookup = true;

					// A null key skips the query and leaves getLookup true, so the value fields
					// are cleared below.
					if (!rowKeys.IsAllNull())
					{
						// 查表获取新值，并放入相应的字段上（注意：一并处理子维度的数据）
						InternalQuery query = new InternalQuery(this.Cache);
						// Scanning from j onward is enough because earlier items with the same key
						// UID would already have been handled at their own index.
						for (int k = j; k < jCount; k++)
						{
							lookupItem = this.TableWrapper._lookupItems[k];
							if (lookupItem.KeyField.UID != lookupCKUID)
								continue;

							query.AddQueryField(new SimpleDataNode(lookupItem.ValueField, false));
						}

						query.QueryVersionDate = this.QueryVersionDate;
						query.QueryVersionStartDate = this.QueryVersionStartDate;
						query.BuildQuery(Context, rowKeys, null, true, false);
						using (ReadonlyTableImpl tableResult = query.RunQuery(Context, rowKeys))
						{
							if (tableResult.Count > 0)
							{
								// Value fields are overwritten only when at least one row is
								// found, and only the first row is used.
								getLookup = false;
								IDataRow dataRowObj = tableResult[0];
								// valueNum follows the order in which value fields were added to
								// the query.
								int valueNum = 0;
								for (int k = j; k < jCount; k++)
								{
									lookupItem = this.TableWrapper._lookupItems[k];
									if (lookupItem.KeyField.UID != lookupCKUID)
										continue;

									if (this.TableWrapper._fieldColumnIndex.TryGetValue(lookupItem.ValueField.UID, out lookupCKColumnIndex))
									{
										AbstractData newValue = dataRowObj.GetValue(valueNum);
										// Booleans are stored in the ADO row as integers, so their
										// AsInt form is written; every other type is written
										// through AsObject.
										object newValueObj = newValue.dataType == BooleanDataType ? (object)newValue.AsInt : (object)newValue.AsObject;
										QueryField valueField = lookupItem.ValueField;
										FieldKeyInfos outputKeyInfo = new FieldKeyInfos(context.CurrentDimValues, this,
											valueField.FieldName, valueField.TableName, ROLConvert.ToFieldType(valueField.DataType));

										DataRowWrapper.WriteFieldValue(dataRow, lookupCKColumnIndex, newValueObj, outputKeyInfo);
									}
									// valueNum goes up even when a value field has no column here,
									// so later items still read their own result column.
									valueNum++;
								}
							}
						}
					}

					// Reached when the key was null or nothing matched; every value field of this
					// key is then written as null.
					if (getLookup)
					{
						for (int k = j; k < jCount; k++)
						{
							lookupItem = this.TableWrapper._lookupItems[k];
							if (lookupItem.KeyField.UID != lookupCKUID)
								continue;

							if (this.TableWrapper._fieldColumnIndex.TryGetValue(lookupItem.ValueField.UID, out lookupCKColumnIndex))
							{
								QueryField outputField = lookupItem.ValueField;

								FieldKeyInfos outputKeyInfo = new FieldKeyInfos(context.CurrentDimValues, this,
									outputField.FieldName, outputField.TableName, ROLConvert.ToFieldType(outputField.DataType));
								DataRowWrapper.WriteFieldValue(dataRow, lookupCKColumnIndex, null, outputKeyInfo);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Built once, on the first DoRecalculate. It maps a calculated field's write UID to the
		/// entity cache column holding the value that field's expression reads.
		/// </summary>
		private Dictionary<int, EntityCacheField> _cacheCalcExprs;

		/// <summary>
		/// Pairs an entity cache with the column index of the source field inside the cached entity
		/// table.
		/// </summary>
		private class EntityCacheField
		{
			public EntityCache Cache;
			public int ColumnIndex;
			public QueryField QueryField;
		}

		/// <summary>
		/// Keeps only expressions whose single extracted query field is not a column of this table.
		/// That field's table must have no period modifier or dimension restriction, must be an
		/// ENTITY or ENUM table, and must have the field as a column in the cache.
		/// </summary>
		private void FindoutEntityCacheCalcExprs(IContext context)
		{
			EntityCacheManager cacheManager = (EntityCacheManager)Nep.Context.GetRolContext(context).Instance.EntityCache;
			_cacheCalcExprs = new Dictionary<int, EntityCacheField>();

			foreach (Expression calcExpr in TableWrapper._calcExprs)
			{
				QueryField queryField = DefinitionsCache.ExtractQueryField(calcExpr, false); // 明细表计算即便是统计型或者按行没有聚合直接结果也没有多少异议。
				// Fields that are already columns of this table are evaluated locally, so they are
				// not mapped to the cache.
				if (queryField == null || TableWrapper._fieldColumnIndex.ContainsKey(queryField.UID))
					continue;

				// A field with a period modifier or dimension restriction is not mapped to the
				// default entity view cache.
				if (queryField.Table.PeriodModifier != null ||
					queryField.Table.DimensionRestriction != null)
					continue;

				TableRunInfo tableInfo = this.Cache.DataDefinitions.GetTableInfo(queryField.TableName);
				if ((tableInfo.TableDefine.Kind == TableKind.ENTITY || tableInfo.TableDefine.Kind == TableKind.ENUM))
				{
					EntityViewDefine entityView = this.Cache.DataDefinitions.EntityViewController.GetDefaultEntityViewByTable(tableInfo.TableDefine.ID);
					EntityCache cache = cacheManager.GetCache(context, entityView, tableInfo.TableDefine, this.DataAreaCode, this.QueryVersionDate, this.QueryVersionStartDate);
					// The field is mapped only when the cached entity table has a column for it;
					// otherwise the expression stays on the ordinary path.
					if (cache.EntityTable.TableWrapper._fieldColumnIndex.TryGetValue(queryField.UID, out int columnIndex))
					{
						_cacheCalcExprs.Add(calcExpr.WriteFieldUID, new EntityCacheField()
						{
							Cache = cache,
							ColumnIndex = columnIndex,
							QueryField = queryField
						});
					}
				}
			}
		}

		/// <summary>
		/// Recomputes every calculated field of one row in phases: direct evaluation, one batched
		/// query for expressions that cannot be evaluated directly, and a write-back of values
		/// whose target field is not a column of this table. Last, it refreshes the eval node
		/// values kept on the row.
		/// </summary>
		private void DoRecalculate(ExprExecContext context, DataRowImpl dataRowImpl, DataRow dataRow)
		{
			// Lookup values are refreshed first, so formulas below read the current lookup
			// results.
			if (this.RecalculateLookupValue)
				FixLookups(context, dataRowImpl, dataRow);

			// 初始化基础表例行重算表达式
			if (_cacheCalcExprs == null)
				FindoutEntityCacheCalcExprs(((ROLExecContext)context.GlobalContext).Context);

			// 只有不是当前明细表自身的字段的公式计算得到的字段才不需要现场进行运算
			List<Expression> realNeededExprs = new List<Expression>();
			// 通过明细表内部查询处理的公式
			List<Expression> innerQueryExprs = new List<Expression>();
			// 通过明细表内部查询处理的公式的值
			Dictionary<int, object> innerQueryValues = new Dictionary<int, object>();

			foreach (Expression calcExpr in TableWrapper._calcExprs)
			{
				AbstractData queryVal = null;
				// The entity row is found through the current value of the source table's
				// dimension. A miss leaves queryVal null.
				if (_cacheCalcExprs.TryGetValue(calcExpr.WriteFieldUID, out EntityCacheField cacheCalcField))
				{
					string tableDim = this.Cache.DataDefinitions.GetTableDimension(cacheCalcField.Cache.EntityTableInfo.TableDefine.ID);
					DataRowImpl entityRow = (DataRowImpl)cacheCalcField.Cache.EntityTable.FindByEntityKey(context.CurrentDimValues[tableDim]);
					if (entityRow != null)
					{
						FieldKeyInfos outputKeyInfo1 = new FieldKeyInfos(context.CurrentDimValues, this,
							cacheCalcField.QueryField.FieldName, cacheCalcField.QueryField.TableName, ROLConvert.ToFieldType(cacheCalcField.QueryField.DataType));

						queryVal = DataRowWrapper.ReadFieldValue(calcExpr.GetResultType(), entityRow._dataRow, cacheCalcField.ColumnIndex, outputKeyInfo1);
					}
				}

				QueryField queryField = DefinitionsCache.ExtractQueryField(calcExpr, false); // 该明细表计算即便是统计型或者按行没有聚合直接结果也没有多少异议。
				// An expression whose query field lives outside this table always goes to the
				// batched query, whether or not a cached value was found.
				if (queryField != null && !TableWrapper._fieldColumnIndex.ContainsKey(queryField.UID))
					realNeededExprs.Add(calcExpr);
				else
				{
					if (queryVal == null) // 如果在基础表中缓存命中，则直接不再求值
					{
						try
						{
							// A KeyNotFoundException from evaluation moves the expression to the
							// batched query instead of failing the recalculation.
							queryVal = calcExpr.GetResult(context);
						}
						catch (KeyNotFoundException)
						{
							// 暂时缓存后查数据库
							realNeededExprs.Add(calcExpr);
							continue;
						}
					}

					// Values are trimmed to the field's decimal digits before comparison, so
					// unchanged rounded values do not mark the row as modified.
					queryVal = DataRowImpl.TruncDecimalDigits(this.Cache, calcExpr.WriteFieldUID, queryVal);
					object value = queryVal.dataType == BooleanDataType ? (object)queryVal.AsInt : (object)queryVal.AsObject;

					// The write is skipped when the value is unchanged, which keeps an unedited
					// row out of the Modified state.
					if (TableWrapper._fieldColumnIndex.TryGetValue(calcExpr.WriteFieldUID, out int columnIndex))
					{
						if (DataRowWrapper.IsFieldValueChanged(dataRow, columnIndex, value))
							DataRowWrapper.WriteFieldValue(dataRow, columnIndex, value, null);
					}
					else
					{
						// No column for the target field here, so its value is pushed to its
						// source table later through innerQueryExprs.
						innerQueryExprs.Add(calcExpr);
						innerQueryValues.Add(calcExpr.WriteFieldUID, value);
					}
				}
			}

			// 再处理需要在表内部查询指标计算的字段。
			if (realNeededExprs.Count > 0)
			{
				// All deferred expressions go into one query, so result column i belongs to
				// realNeededExprs[i].
				InternalQuery query = new InternalQuery(this.Cache);
				for (int i = 0, iCount = realNeededExprs.Count; i < iCount; i++)
				{
					query.AddQueryField(realNeededExprs[i]);
				}

				query.QueryVersionDate = this.QueryVersionDate;
				query.QueryVersionStartDate = this.QueryVersionStartDate;
				query.BuildQuery(Context, context.CurrentDimValues, null, true, false);
				using (ReadonlyTableImpl tableResult = query.RunQuery(Context, context.CurrentDimValues))
				{
					// The results are applied only when the query returns exactly one row. With
					// zero or several rows, the deferred fields keep their old values.
					if (tableResult.Count == 1)
					{
						IDataRow dataRowObj = tableResult[0];
						for (int i = 0, iCount = realNeededExprs.Count; i < iCount; i++)
						{
							Expression expression = realNeededExprs[i];
							AbstractData queryVal = dataRowObj.GetValue(i); // ~对应realNeededExprs[i]
							queryVal = DataRowImpl.TruncDecimalDigits(this.Cache, expression.WriteFieldUID, queryVal);
							object value = queryVal.dataType == BooleanDataType ? (object)queryVal.AsInt : (object)queryVal.AsObject;

							if (TableWrapper._fieldColumnIndex.TryGetValue(expression.WriteFieldUID, out int columnIndex))
							{
								if (DataRowWrapper.IsFieldValueChanged(dataRow, columnIndex, value))
									DataRowWrapper.WriteFieldValue(dataRow, columnIndex, value, null);
							}
							else
							{
								innerQueryExprs.Add(expression);
								innerQueryValues.Add(expression.WriteFieldUID, value);
							}
						}
					}
				}
			}

			if (innerQueryExprs.Count > 0)
			{
				// 实施指标间相互关联（先尝试记录公式再更新明细表的方案，而不是直接逐行更新的方案）
				try
				{
					// The traced query fields are grouped by table, so each source table gets its
					// own query and commit.
					QueryRegion dataRegion = new QueryRegion(this.RowDimensions);
					for (int i = 0, iCount = innerQueryExprs.Count; i < iCount; i++)
					{
						Expression expression = innerQueryExprs[i];

						// A field with no traced query field is skipped, so its computed value is
						// not written back.
						QueryField queryField = Cache.QueryAllocator.GetTracedQueryField(expression.WriteFieldUID);
						if (queryField != null)
							dataRegion.AddQueryField(queryField);
					}

					foreach (KeyValuePair<QueryTable, QueryFields> dataPair in dataRegion)
					{
						InternalQuery query = new InternalQuery(this.Cache);
						for (int i = 0, iCount = dataPair.Value.Count; i < iCount; i++)
						{
							QueryField queryField = dataPair.Value[i];
							query.AddQueryField(new SimpleDataNode(queryField, true));
						}

						query.QueryVersionDate = this.QueryVersionDate;
						query.QueryVersionStartDate = this.QueryVersionStartDate;
						// The query result is cast to DataTableImpl, and its row is updated and
						// committed below.
						query.BuildQuery(Context, context.CurrentDimValues, null, false, true);
						DataTableImpl subResult = (DataTableImpl)query.RunQuery(Context, context.CurrentDimValues);
						try
						{
							// Values are written back only when the query matches exactly one row.
							if (subResult.Count == 1)
							{
								DataRowImpl queryRowObj = (DataRowImpl)subResult[0];
								for (int i = 0, iCount = dataPair.Value.Count; i < iCount; i++)
								{
									QueryField queryField = dataPair.Value[i];
									// innerQueryValues is keyed by the expression's write UID but
									// read here with the traced field's UID, so the two must
									// match.
									queryRowObj.InternalSet(i, innerQueryValues[queryField.UID]);
								}
								subResult.CommitChanges(true, true);
							}
						}
						finally
						{
							if (subResult != null)
								subResult.Dispose();
						}
					}
				}
				catch (Exception ex)
				{
					// Any failure while writing values back is logged outside the transaction and
					// swallowed, so the row recalculation still completes.
					LogInfo logInfo = LogUtils.NewLogInfo(LogKind.CalcIndexRel, "维护指标间计算关系时发生异常",
						ex.ToString(), Nep.Context.GetRolContext(Context).UserID,
						"数据管理", DefaultTaskId, DataAreaCode);
					Context.LogOutsideTransaction(logInfo);
				}
            }

			// 处理除了统计指标外的其他指标
			IList<Node> evalNodes = TableWrapper._evalNodes;
			for (int j = 0, jCount = evalNodes.Count; j < jCount; j++)
			{
				// Every eval node except the row number node is recomputed, and results are stored
				// by node index in _evalValues.
				if (j != TableWrapper._rowNumEvalIndex) // 特殊形式的计算需要在执行计算之后引擎再推动
					dataRowImpl._evalValues[j] = evalNodes[j].GetResult(context);
			}
		}

		/// <summary> 核对数据在基本查询基础上进行更复杂校验的方法。 </summary>
		/// <param name="dataRowImpl">经数据编辑、计算之后的数据行。</param>
		/// <param name="dataRow">对应的ADO数据库对象</param>
		/// <exception cref="InvalidDataValueException">核对不通过</exception>
		protected internal void VerifyDataRow(DataRowImpl dataRowImpl, DataRow dataRow)
		{
			// 特别注意：在随后的代码中，这个context被打散成（针对各遍独立的）context，仅用于引用方法。
			ExprExecContext execContext = TableWrapper._execContext;
			// The row's dimension values are set before the rules are evaluated.
			execContext.CurrentDimValues = this.TableWrapper.PrepareDataRow(dataRowImpl);
			try
			{
				foreach (Expression verifyExpr in TableWrapper._verifyExprs)
                {
					// The first rule that evaluates to false raises the error, and the rules after
					// it are not checked.
					if (!verifyExpr.GetResult(execContext).AsBool)
					{
						FieldDefine fieldDefine = this.Cache.DataDefinitions.GetField(verifyExpr.WriteFieldUID);
						int fieldIndex = FieldsInfo.IndexOf(fieldDefine);
						string fieldStr = fieldIndex >= 0 ? dataRowImpl.GetAsString(fieldIndex) : "";
						throw new InvalidDataValueException(string.Format("{0}的值“{1}”不符合校验规则：“{2}”",
							fieldDefine.ObjCaption, fieldStr, fieldDefine.Verification), fieldDefine.ID);
					}
				}
			}
			// 这种情况产生的原因是编辑过程无法正确确认校验表达式中引用的表。
			catch (KeyNotFoundException)
            {
				// 因此做一种因地制宜的做法，将校验表达式的查询在这个场合下促进为针对当前数据表、行的自定义查询进行。
				// 这么做的原因是：1、采用这种方式，能较好的适用性和节点求值效率最高；2、会处理和促进编辑过程中
				// 正确确认表达式中引用的数据表的完善。
				// 注意：这种策略可能会导致编辑过程中的核对结果和保存过程中的核对结果的不一致性，有可能导致编辑过程中
				// 校验得出问题，而保存过程中依然通过校验的情况，甚至会导致编辑过程中核对无法通过而保存没有可能的情况。
				// 但这个不一致性，可以持续改正。因此，过渡到当前的形式上是可以接受的。再没有特别好的将编辑过程中的校验
				// 表达式的查询方式促使为等效自定义查询的策略时，这种策略仍会起作用。
				// 【操作要求和策略：总是要将核对表达式编辑得能被引擎正确和等效地按自定义查询的方式核对。】
				InternalQuery query = new InternalQuery(this.Cache);
				// The fallback puts all verification expressions, including any that already
				// passed, into one query; result column i belongs to _verifyExprs[i].
				for (int i = 0, iCount = TableWrapper._verifyExprs.Count; i < iCount;i++)
                {
					query.AddQueryField(TableWrapper._verifyExprs[i]);
                }

				query.QueryVersionDate = this.QueryVersionDate;
				query.QueryVersionStartDate = this.QueryVersionStartDate;
				query.BuildQuery(Context, execContext.CurrentDimValues, null, true, false);
				using (ReadonlyTableImpl tableResult = query.RunQuery(Context, execContext.CurrentDimValues))
				{
					// With no result row nothing is checked, so the row passes verification.
					if (tableResult.Count > 0)
					{
						// 就是现场数据所指向的数据
						IDataRow dataRowObj = tableResult[0];
						for (int i = 0, iCount = TableWrapper._verifyExprs.Count; i < iCount; i++)
						{
							Expression verifyExpr = TableWrapper._verifyExprs[i];
							if (!dataRowObj.GetValue(i).AsBool)
							{
								FieldDefine fieldDefine = this.Cache.DataDefinitions.GetField(verifyExpr.WriteFieldUID);

								int fieldIndex = FieldsInfo.IndexOf(fieldDefine);
								string fieldStr = fieldIndex >= 0 ? dataRowImpl.GetAsString(fieldIndex) : "";
								throw new InvalidDataValueException(string.Format("{0}的值“{1}”不符合校验规则：“{2}”",
									fieldDefine.ObjCaption, fieldStr, fieldDefine.Verification), fieldDefine.ID);
							}
						}
					}
				}
			}
		}


		/// <inheritdoc/>
		public int RevokeRow(DimValueSet rowKeys)
		{
			// With no master keys, an all-null key would match every row, so it is rejected. Once
			// master keys exist, an all-null key may revoke every loaded row.
			if (this.MasterKeys.Count == 0 && rowKeys.IsAllNull())
				throw new IncorrectQueryException("不支持注销所有记录");

			// 完整的行主键对应一个行，执行快速操作方式
			if (!rowKeys.HasAnyNull())
			{
				// When the full key finds no row, the method falls through to the scan below
				// instead of returning 0.
				DataRowImpl dataRowObj = (DataRowImpl)this.FindRow(rowKeys);
				if (dataRowObj != null)
				{
					dataRowObj._changeAction = DataRowChangeAction.Revoke;
					return 1;
				}
			}

			// 逐个对比行主键方式
			int count = 0;
			// Only _changeAction is set here. DoCommitChanges then treats these rows as updates,
			// and they stay in _dataRows after commit.
			for (int i = 0, iCount = _dataRows.Count; i < iCount; i++)
			{
				DataRowImpl dataRowObj = _dataRows[i];
				if (rowKeys.IsWiderOrEqual(dataRowObj.RowKeys))
				{
					dataRowObj._changeAction = DataRowChangeAction.Revoke;
					count++;
				}
			}

			return count;
		}

		/// <inheritdoc/>
		public int RevokeRow(string rowKeyData)
		{
			// The string is parsed against this table's row dimensions, and the result goes to the
			// DimValueSet overload.
			DimValueSet rowKeys = new DimValueSet(RowDimensions);
			rowKeys.ParseString(rowKeyData);
			return RevokeRow(rowKeys);
		}

		/// <inheritdoc/>
		public int DeleteRow(DimValueSet rowKeys)
		{
			// Has the same guard against matching all rows as RevokeRow.
			if (this.MasterKeys.Count == 0 && rowKeys.IsAllNull())
				throw new IncorrectQueryException("不支持删除所有记录");

			// The tracer is fetched once and told about each row before that row's Delete.
			DataChangeTracerList tracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();

			// 完整的行主键对应一个行，执行快速操作方式
			if (!rowKeys.HasAnyNull())
			{
				// A full key that finds no row falls through to the scan, which then returns how
				// many rows rowKeys is wider than or equal to.
				DataRowImpl dataRowObj = (DataRowImpl)FindRow(rowKeys);
				if (dataRowObj != null)
				{
					if (tracerList != null)
						tracerList.OnRecordDelete(this, dataRowObj);

					dataRowObj.Delete();
					return 1;
				}
			}

			// 逐个对比行主键方式
			int count = 0;
			for (int i = 0, iCount = _dataRows.Count; i < iCount; i++)
			{
				DataRowImpl dataRowObj = _dataRows[i];
				if (rowKeys.IsWiderOrEqual(dataRowObj.RowKeys))
				{
					if (tracerList != null)
						tracerList.OnRecordDelete(this, dataRowObj);

					dataRowObj.Delete();
					count++;
				}
			}

			return count;
		}

		/// <inheritdoc/>
		public int DeleteRow(string rowKeyData)
		{
			DimValueSet rowKeys = new DimValueSet(RowDimensions);
			rowKeys.ParseString(rowKeyData);
			return DeleteRow(rowKeys);
		}

		/// <summary>
		/// Marks matching rows Backout. DoCommitChanges puts them in the delete list, so after
		/// commit they are removed from _dataRows, unlike revoked rows.
		/// </summary>
		public int BackoutRow(DimValueSet rowKeys)
		{
			if (this.MasterKeys.Count == 0 && rowKeys.IsAllNull())
				throw new IncorrectQueryException("不支持撤销所有记录");

			// 完整的行主键对应一个行，执行快速操作方式
			if (!rowKeys.HasAnyNull())
			{
				DataRowImpl dataRowObj = (DataRowImpl)this.FindRow(rowKeys);
				if (dataRowObj != null)
				{
					dataRowObj._changeAction = DataRowChangeAction.Backout;
					return 1;
				}
			}

			// 逐个对比行主键方式
			int count = 0;
			for (int i = 0, iCount = this._dataRows.Count; i < iCount; i++)
			{
				DataRowImpl dataRowObj = this._dataRows[i];
				if (rowKeys.IsWiderOrEqual(dataRowObj.RowKeys))
				{
					dataRowObj._changeAction = DataRowChangeAction.Backout;
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// The string is parsed against this table's row dimensions before the DimValueSet overload
		/// runs.
		/// </summary>
		public int BackoutRow(string rowKeyData)
		{
			DimValueSet rowKeys = new DimValueSet(RowDimensions);
			rowKeys.ParseString(rowKeyData);
			return this.BackoutRow(rowKeys);
		}

		/// <inheritdoc/>
		public void DeleteByIndex(int index)
		{
			// The index is a position in _dataRows, so rows still parked in _emptyDataRows cannot
			// be reached this way.
			DataRowImpl dataRowObj = this._dataRows[index];

			DataChangeTracerList tracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
			if (tracerList != null)
				tracerList.OnRecordDelete(this, dataRowObj);

			dataRowObj.Delete();
		}

		/// <inheritdoc/>
		public void DeleteAll()
		{
			// Keeps the entity guard on, so this overload refuses tables whose update targets
			// include ENTITY or ENUM tables.
			DeleteAll(false);
		}

		/// <inheritdoc/>
		public void DeleteAll(bool canDeleteEntity)
		{
			// Every update target is checked before any row is deleted, so a refusal leaves the
			// table untouched.
			if (!canDeleteEntity)
			{
				foreach (TableUpdateInfo tableUpdateInfo in this.TableWrapper._tableUpdateInfos)
                {
					TableRunInfo runInfo = this.Cache.DataDefinitions.GetTableInfo(tableUpdateInfo.QueryTable.TableName);
					if (runInfo.TableDefine.Kind == TableKind.ENTITY || runInfo.TableDefine.Kind == TableKind.ENUM)
						throw new ROLDataException("不能用该方法删除“" + runInfo.TableDefine.Title + "”");
                }
			}

			// 跟踪，通过描述层发起
			{
				DataChangeTracerList tracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
				// Only rows in _dataRows are deleted here; rows in _emptyDataRows are removed at
				// commit.
				for (int j = 0, jCount = _dataRows.Count; j < jCount; j++)
				{
					DataRowImpl dataRowObj = _dataRows[j];
					if (tracerList != null)
						tracerList.OnRecordDelete(this, dataRowObj);

					dataRowObj.Delete();
				}
			}
		}

		/// <summary>检查在行增删改操作时加入的全表逻辑检查</summary>
		/// <remarks>
		/// 由其它层内部测试数据表总体校验，异常返回ModifySumException异常。
		/// <para>参数中提供的传入集合与原来的_dataRows集合是不相交的。各个行的主键（作为部分IDictionary的键值）合法。</para>
		/// </remarks>
		protected virtual void WholeTableCheck(bool deleteAllExists, List<DataRowImpl> insertRows,
			List<DataRowImpl> deleteRows, List<DataRowImpl> updateRows, List<INameValueProvider> updateRowsKey)
		{
		}

		/// <inheritdoc/>
		public bool CommitChanges(bool abandonDataTable)
		{
			// Runs the logic check and cascades deletions.
			return CommitChanges(false, abandonDataTable);
		}

		/// <inheritdoc/>
		public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable)
		{
			// Cascade deletion defaults to true.
			return CommitChanges(ignoreLogicCheck, abandonDataTable, true);
		}

		/// <inheritdoc/>
		public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable, bool cascadeDeletion, bool doValidateAll = true)
		{
			// Any other commit goes through DoCommitChanges with null period and InvalidTaskId.
			if (_isX_AddEntityVersionAndModifyDeleteOldVersionsByPeriod)
				throw new InvalidOperationException("使用了错误的提交方法。");

			return DoCommitChanges(ignoreLogicCheck, abandonDataTable, null, InvalidTaskId, cascadeDeletion, doValidateAll);
		}

		/// <summary>
		/// Classifies rows, commits them in one call to TableWrapper.CommitDataTable, then updates
		/// the in-memory lists. It returns false with nothing touched when no row has a change to
		/// commit.
		/// </summary>
		protected bool DoCommitChanges(bool ignoreLogicCheck, bool abandonDataTable, string period, int taskId, bool cascadeDeletion, bool doValidateAll = true)
		{
			// Because of the XOR, a period without a task id, or a task id without a period, is
			// rejected. Both unset or both set pass.
			if ((period == InvalidPeriod) ^ (taskId == InvalidTaskId))
				throw new ArgumentException("时期和任务ID赋值有误");
			// The check happens before BeforeDataCommit, so a table after amount conversion never
			// starts a commit.
			if (IsAmountConverted)
				throw new NotSupportedException("已进行过金额转换的数据表不支持提交操作");

			// 数据提交前的准备
			BeforeDataCommit();

			// 获取变化了的，以及需要提交的集合
			List<DataRowImpl> insertRows = new List<DataRowImpl>(64);  // 新增的记录
			List<DataRowImpl> deleteRows = new List<DataRowImpl>(64); // 真正删除的记录
			List<DataRowImpl> updateRows = new List<DataRowImpl>(64);  // 修改或撤销的记录
			List<INameValueProvider> updateRowsKey = new List<INameValueProvider>(64);  // 修改或撤销的记录主属性
			bool hasChanges = false;
			// Scanning in _dataRows order means each list keeps that order, which the removal loop
			// below depends on.
			for (int i = 0, iCount = this._dataRows.Count; i < iCount; i++)
			{
				DataRowImpl dataRowObj = this._dataRows[i];

				// 撤销或测试性撤销（不在ADO提交环节删除行对象）
				if (dataRowObj._changeAction == DataRowChangeAction.Revoke || dataRowObj._changeAction == DataRowChangeAction.X_AdjustEndVerDateForSync)
				{
					// Revoked rows are committed as updates without ValidateAll.
					hasChanges = true;
					updateRowsKey.Add(dataRowObj.RowKeys); // 测试撤销也必须加入这个键表
					updateRows.Add(dataRowObj);
					continue;
				}

				// 自由行的整体撤销（不在ADO提交环节删除行对象）
				if (dataRowObj._changeAction == DataRowChangeAction.Backout)
				{
					hasChanges = true;
					deleteRows.Add(dataRowObj);
					continue;
				}

				// 对指定末尾时间到极大时间的行，进行版本的插入和指定版本数据的删除（未删除的，视为测试行）
				if (dataRowObj._changeAction == DataRowChangeAction.X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod)
				{
					// These rows are sent as inserts whether or not their state is Added, Modified
					// or Unchanged. Deleted or Detached rows throw.
					hasChanges = true;
					// 略过未发生实质变化的记录（注：只有套用独有提交方式的时候，这类行才可能发生实质变化）。
					if (dataRowObj._dataRow.RowState == DataRowState.Added ||
						dataRowObj._dataRow.RowState == DataRowState.Modified ||
						dataRowObj._dataRow.RowState == DataRowState.Unchanged)
					{
						if (doValidateAll) dataRowObj.ValidateAll(ignoreLogicCheck);
						insertRows.Add(dataRowObj);
					}
					else
						throw new NotSupportedException("增加时期数据版本操作时，不支持RowState.Delete和RowState.Detached状态");
					continue;
				}

				// A row without a special action is classified only by its ADO state. Unchanged
				// and Detached rows are not committed.
				switch (dataRowObj._dataRow.RowState)
				{
					case DataRowState.Detached:
					case DataRowState.Unchanged:
					case DataRowState.Detached | DataRowState.Unchanged:
						// 通过查询生成的行、自由行，都会出现这样的情况，而且这样的情况可能会比被修改、新增、撤销的情况更普遍
						continue;
					case DataRowState.Added:
						hasChanges = true;
						// 正常录入的记录需要执行下面代码（避免处理被查询生成的记录、或被新建而未被录入就被撤销而没有改变的记录）
						if (doValidateAll) dataRowObj.ValidateAll(ignoreLogicCheck);
						insertRows.Add(dataRowObj);
						continue;
					case DataRowState.Modified:
						hasChanges = true;
						updateRowsKey.Add(dataRowObj.RowKeys); // 必须加入这个键表
						if (doValidateAll) dataRowObj.ValidateAll(ignoreLogicCheck);
						updateRows.Add(dataRowObj);
						continue;
					case DataRowState.Deleted:
						hasChanges = true;
						deleteRows.Add(dataRowObj);
						continue;
					default:
						continue;
				}
			}

			// Returning here leaves _emptyDataRows and the extra search index untouched.
			if (!hasChanges)
				return false;

			// The extra search is turned off during commit; if it was active, it is rebuilt on the
			// saved field after AcceptChanges.
			int rowNumSearchOldField = this._extraSearchFieldIndex;
			this._extraSearchFieldIndex = -1;

			// 先删除未填入合法关键词的行
			DataChangeTracerList tracerList = Nep.Context.GetRolContext(Context).Get<DataChangeTracerList>();
			// Rows whose keys were never filled in by DelayInitRow are deleted and reported to the
			// tracer before the database commit.
			foreach (DataRowImpl dataRowObj in this._emptyDataRows)
			{
				if (tracerList != null)
					tracerList.OnRecordDelete(this, dataRowObj);

				dataRowObj.Delete();
			}
			this._emptyDataRows.Clear();

			// 对数据表的完整性检查
			this.WholeTableCheck(false, insertRows, deleteRows, updateRows, updateRowsKey);

			// 提交数据到数据库
			if (period == InvalidPeriod && taskId == InvalidTaskId)
				this.TableWrapper.CommitDataTable(Context, this.MasterKeys, false, insertRows, deleteRows, updateRows, updateRowsKey, this.UpdateVersion, cascadeDeletion);
			else
			{
				// A period commit needs a period definition for the task, and a missing one throws
				// before anything is written.
				TaskPeriodDurDefine timeInterval = this.Cache.ViewDefinitions.ViewController.GetTaskPeriodDurDefine(taskId, period);
				if (timeInterval == null)
					throw new IncorrectQueryException(string.Format("无法获取到任务{0}下的时期{1}时间段", taskId, period));

				// The version is the day after the period ends, cut to midnight; for example, an
				// end at 15:30 on day D gives 00:00 on day D+1.
				System.DateTime updateVersion = timeInterval.EndDate.AddDays(1);
				updateVersion = new DateTime(updateVersion.Year, updateVersion.Month, updateVersion.Day);
				this.TableWrapper.CommitDataTable(Context, this.MasterKeys, false, insertRows, deleteRows,
					updateRows, updateRowsKey, this.UpdateVersion, timeInterval.StartDate, updateVersion, cascadeDeletion);
			}

			// When the table is abandoned, in-memory cleanup and AcceptChanges are skipped, and
			// AfterDataCommit gets true.
			if (abandonDataTable)
			{
				AfterDataCommit(true);
				return true;
			}

			// 删除或撤销行
			if (deleteRows.Count > 0)
			{
				// If every row was deleted, all rows are cleared at once instead of one by one.
				if (deleteRows.Count == this._dataRows.Count)
					this.ClearAllRows();
				else
				{
					// When more than a third of rows go (for example 40 of 100), both search
					// structures are dropped instead of being kept. GenerateOrder rebuilds
					// _rowKeySearch when it finds it null.
					if (deleteRows.Count > this._dataRows.Count / 3)
					{
						_recidSearch = null;
						_rowKeySearch = null;
					}

					// Removal walks both lists from the end. This works only because deleteRows
					// keeps the same relative order as _dataRows, so each match lets the next
					// target be taken from the tail.
					int dmCount = deleteRows.Count;
					DataRowImpl remove = deleteRows[--dmCount];
					for (int j = this._dataRows.Count - 1; j >= 0; j--)
					{
						DataRowImpl dataRowObj = this._dataRows[j];
						if (object.ReferenceEquals(dataRowObj, remove))
						{
							this._dataRows.RemoveAt(j);
							this.DataRowRemoved(dataRowObj);
							if (dmCount == 0)
								break;
							remove = deleteRows[--dmCount];
						}
					}
				}
			}

			// 缓存已更新
			this.TableWrapper.DataTable.AcceptChanges();
			// This loop runs after the DataTable's AcceptChanges, calling RetriveOrderKeyValue on
			// each inserted row.
			foreach (DataRowImpl updateRowObj in insertRows)
			{
				updateRowObj.RetriveOrderKeyValue();
			}
			if (rowNumSearchOldField >= 0)
				BuildExtraSearch(rowNumSearchOldField); // 对于该字段是普通序列值的情况效果不佳（各种调整不断）

			this.AfterDataCommit(false);
			return true;
		}

		// 注意：这个方法只用于数据录入的提交之前做湿环境的处理，特别是相关结构知识的评估
		protected internal virtual void BeforeDataCommit()
		{ }

		// 注意：这个方法只用于数据录入的提交之后做湿环境的处理，特别是相关结构知识的评估
		protected internal virtual void AfterDataCommit(bool abandonDataTable)
		{ }

		/// <summary>
		/// 用于行级编辑事件的调用，根据环境将所有计算型字段都重新计算。
		/// </summary>
		/// <remarks>
		/// 注意，在改变了任何一个输入值之后，都会激发数据行的“行级别的编辑事件”。
		/// 当通过Q查询方法获取得每次返回的行时，也都会发生这种行级别的编辑事件。
		/// </remarks>
		protected sealed override void ReEvaluate(DataRowImpl dataRowImpl)
		{
			// 特别注意：在随后的代码中，这个context被打散成（针对各遍独立的）context，仅用于引用方法。
			ExprExecContext execContext = this.TableWrapper._execContext;

			// 1. 设置本数据行（对应的各数据集，该描述体系直接由各派生类维护）
			execContext.CurrentDimValues = this.TableWrapper.PrepareDataRow(dataRowImpl);

			// 获取保存的各评估表达式求值
			IList<Node> evalNodes = this.TableWrapper._evalNodes;
			// As in DoRecalculate, the row number node is skipped. Calculated fields are not
			// recomputed here; only the eval node values are refreshed.
			for (int j = 0, jCount = evalNodes.Count; j < jCount; j++)
			{
				if (j != TableWrapper._rowNumEvalIndex)
					dataRowImpl._evalValues[j] = evalNodes[j].GetResult(execContext);
			}
		}
	}
}
