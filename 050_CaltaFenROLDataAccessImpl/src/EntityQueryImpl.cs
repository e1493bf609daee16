/*
 * Runs entity queries against the compiled definitions cache, either through the shared entity
 * cache or by building and running an expression network with EntityQueryBuilder. Both execution
 * paths first require the context's compiled cache to be the same instance this query was created
 * with, and then call CheckAndComplete. ExecuteCacheQuery forces a full-reference load with no
 * authority filter and returns a cache table with its full tree built. ExecuteQuery returns a
 * cached read-only view only when no query setting rules it out. FilterRowByAuthority is kept in
 * step with AuthorityOperations through the values 0 and -1.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl
{
	public class EntityQueryImpl : CommonQueryImpl, IEntityQuery
	{
		public EntityQueryImpl(DefinitionsCache definitionsCache)
			: base(definitionsCache)
		{
			// With AuthorityOperations still at its default of 0, this keeps it at 0 and sets the
			// flag to true.
			FilterRowByAuthority = true;
		}

		public EntityViewDefine EntityView
		{
			get;
			set;
		}

		public EntityLoadMode LoadMode
		{
			get;
			set;
		}

		public bool LoadEntityCss
		{
			get;
			set;
		}

		public bool LookForVersionedParents
		{
			get;
			set;
		}

		private bool _filterRowByAuthority = true;

		/// <summary>
		/// 是否按操作权限过滤实体剔除无权限的记录
		/// </summary>
		[Obsolete("此属性已废弃，请使用AuthorityOperations属性对实体记录设置权限过滤")]
		public bool FilterRowByAuthority
		{
			get
			{
				return _filterRowByAuthority;
			}
			set
			{
				// Setting true maps 0 or -1 to 0 and leaves any other value alone. Setting false
				// maps 0 or -1 to -1 and throws for any other value, so a query with specific
				// authority operations cannot turn the flag off.
				if (value)
				{
					if (AuthorityOperations.Equals(0) || AuthorityOperations.Equals(-1))
					AuthorityOperations = 0;
				}
				else
				{
					if (AuthorityOperations.Equals(0) || AuthorityOperations.Equals(-1))
						AuthorityOperations = -1;
					else
						throw new Exception("FilterRowByAuthority属性已废弃，请使用AuthorityOperations属性对实体记录设置权限过滤");
				}
				_filterRowByAuthority = value;
			}
		}

		public int AuthorityOperations { get; set; }

		public IEntityTable ExecuteReader(IContext context)
		{
			return ExecuteQuery(context, true);
		}

		/// <summary>
		/// 执行查询。
		/// 此处的查询会在合适的情况下使用缓存。但仍有部分情况下不会使用缓存查询！！！
		/// </summary>
		/// <param name="context"></param>
		/// <returns></returns>
		public IEntityTable ExecuteQuery(IContext context)
		{
			// Passes false, so the entity-cache branch of the two-argument overload, which needs a
			// read-only result, is not taken.
			return ExecuteQuery(context, false);
		}

		/// <summary>
		/// 执行缓存查询。该方法会强制使用缓存。若存在满足条件的缓存，则使用缓存；否则执行查询动作、缓存结果，然后返回。
		/// 该方法返回的是直接可用的缓存对象
		/// </summary>
		/// <param name="context"></param>
		/// <param name="useReferedVersion">使用指定日期的引用版本检索引用实体</param>
		/// <returns></returns>
		public EntityCacheTable ExecuteCacheQuery(IContext context, bool useReferedVersion)
		{
			DefinitionsCache definitionCache = (DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
			if (!ReferenceEquals(definitionCache, DefinitionsCache))
			{
				throw new IncorrectQueryException("查询实例已经发生变化");
			}

			LoadMode = EntityLoadMode.ALL_ROWS_REFERENCE;
			LoadEntityCss = true;
			// This goes through the setter, so it throws if AuthorityOperations holds a value
			// other than 0 or -1. These three settings stay on the query after the call returns.
			FilterRowByAuthority = false;
			CheckAndComplete();

			EntityQueryBuilder queryBuilder = new EntityQueryBuilder(definitionCache);
			//需要处理是否是引用关系查询更新
			queryBuilder._useReferedVersion = useReferedVersion;
			queryBuilder.BuildEntityQuery(context, this, true, true);
			ExprExecNetwork network = queryBuilder.SetupRunner(context, 0, 0, queryBuilder._rowFilterContainsVariable);
			network.checkRunTask(MasterKeys);
			// ResultTable is read before the network is reset and disposed.
			EntityCacheTable resultTable = (EntityCacheTable)queryBuilder.ResultTable;
			network.ResetAll();
			network.Dispose();

			//cache query, we just build and return the cache table directly
			resultTable.TableWrapper._keepTableAsQueryResult = false;
			resultTable.BuildFullTree(); //构造完整树，此树有用
			resultTable.ClearContext(); //清除链接属性，保证缓存树中不会有连接属性
			return resultTable;
		}

		/// <summary>
		/// 执行查询。
		/// 此处的查询并没有执行额外的规则检查，需调用者自行保证查询设置的正确。
		/// 此方法中的查询会在合适的情况下使用缓存，此外，特殊设置的情形下，也可以强制使用缓存
		/// </summary>
		/// <param name="context">上下文参数。用于规定查询的时间戳、保证事实性内存表的一致性等功能</param>
		/// <param name="resultReadOnly">返回的结果表是否是只读表。返回只读表时允许直接使用直接表进行查询，无需构造查询的临时表。实体继续使用缓存检索实体。
		/// 但是，该方法并不是时时刻刻都将构造只读表，即便设置为true</param>
		/// <returns>构造的视图实体表</returns>
		public IEntityTable ExecuteQuery(IContext context, bool resultReadOnly)
		{
			DefinitionsCache definitionCache = (DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
			if (!ReferenceEquals(definitionCache, DefinitionsCache))
			{
				throw new IncorrectQueryException("查询实例已经发生变化");
			}
			CheckAndComplete();

			EntityQueryBuilder queryBuilder = new EntityQueryBuilder(definitionCache);

			//加入了这个元素，当实体处理时，要保证版本化引用实体和未显示声明字段的引用实体的正确查询
			queryBuilder._useReferedVersion = LookForVersionedParents;

			// The cache serves only read-only results with no column objects and no column
			// filters, outside design-time data, with no row filter and no master dimension.
			bool canUseCache = resultReadOnly && _columnObjects.Count == 0
								&& !DesignTimeData && _colFilterValues.Count == 0;
			//java代码中想独立出是否可以使用主维度缓存的处理，该处因为缓存的控制方式不同（有主维度），所以放在后面来控制
			bool hasMasterDimension = MasterKeys.Count > 0;
			// A lone 时期 master key counts as a master dimension only when 时期 is the entity view's
			// master dimension; otherwise it does not block the cache.
			if (hasMasterDimension && MasterKeys.Count == 1 && MasterKeys["时期"] != null)
			{
				hasMasterDimension = definitionCache.DataDefinitions.GetMasterDimensionName(
					EntityView.ID) == "时期";
			}
			if (hasMasterDimension || !string.IsNullOrEmpty(RowFilter))
			{
				canUseCache = false;
			}

			//处理实体查询动作
			if (resultReadOnly)
			{
				//只读实体
				if (canUseCache)
				{
					EntityCacheManager ecm = (EntityCacheManager)Context.GetRolContext(context).Instance.EntityCache;
					EntityCache cache = ecm.GetCache(context, this.EntityView, null, this.DataAreaCode, this.QueryVersionDate, this.QueryVersionStartDate);

					EntityTableFromCache returnedCached =
						new EntityTableFromCache(context);
					returnedCached.AuthorityOperations = AuthorityOperations;
					// A version date equal to DateVersionInvalidValue, or below
					// DateVersionMinValue, is passed on as DateVersionForAll.
					returnedCached.Initialize(
						cache, this.QueryVersionStartDate,
						this.QueryVersionDate == TableDefine.DateVersionInvalidValue 
        || this.QueryVersionDate< TableDefine.DateVersionMinValue  //如果asof时间小于最小时间，将asof改成all
        ? TableDefine.DateVersionForAll : this.QueryVersionDate);

					return returnedCached;
				}
			}

			queryBuilder.BuildEntityQuery(context, this, resultReadOnly, false);
			ExprExecNetwork network = queryBuilder.SetupRunner(context, 0, 0);
			network.checkRunTask(MasterKeys);
			EntityTableImpl resultTable = (EntityTableImpl)queryBuilder.ResultTable;
			network.ResetAll();
			network.Dispose();

			resultTable.TableWrapper._keepTableAsQueryResult = false;
			return resultTable;
		}

	}
}
