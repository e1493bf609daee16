/*
 * Executes data queries for expression evaluation and caches their results. Once per manager,
 * GetDataQueryResult finds the task's first master dimension other than "时期". It then picks the
 * query's entity scope for that dimension and looks up a cached result keyed by query name and,
 * for scoped queries, the current entity. On a miss it builds the query from the DataQueryDefine,
 * fills in the data area, period and entity-scope keys, executes it and stores the result. Cached
 * results stay alive until Dispose, which disposes each one.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl
{
	using System;
	using System.Collections.Generic;
	using CaltaFen.Nep;
	using CaltaFen.ROL.DataAccess.Impl.Definitions;
	using CaltaFen.ROL.DataAccess.Impl.Expressions;
	using CaltaFen.ROL.Definitions;
	using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Enums;

	/// <summary>
	/// Identifies a cached query result by query name plus current master entity. A null entity
	/// becomes string.Empty, so every query with scope All shares one key per name and hashing
	/// never meets null.
	/// </summary>
	internal class QueryResultCacheKey
	{
		public QueryResultCacheKey(string queryName, object currentEntity)
		{
			QueryName = queryName;
			CurrentEntity = currentEntity ?? string.Empty;
		}
		public string QueryName { get; private set; }

		public object CurrentEntity { get; private set; }

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			if (obj.GetType() != typeof (QueryResultCacheKey)) return false;
			QueryResultCacheKey other = (QueryResultCacheKey) obj;
			return other.QueryName == QueryName && Equals(other.CurrentEntity, CurrentEntity);
		}

		public override int GetHashCode()
		{
			return QueryName.GetHashCode()*397 ^ CurrentEntity.GetHashCode();
		} 
	}

	internal class EBDQ_QueryManager : IEBDQ_QueryManager, IDisposable
	{
		/// <summary>
		/// These sentinel master keys are written when the current entity is not found: the int one
		/// for int-keyed entities and the string one otherwise.
		/// </summary>
		public static readonly object NoneExistsKey1 = -1;
		public static readonly object NoneExistsKey2 = "9E08D2B434114E6D90C34F26EF00CA49";

		/// <summary>
		/// Set even when no master dimension was found. A task without one then makes every
		/// GetDataQueryResult call throw without searching again.
		/// </summary>
		private bool _inited;

		private String _masterDimensionName;

		private EntityViewDefine _masterEntityView;

		private readonly Dictionary<QueryResultCacheKey, IDataQueryResult> _cacheQueryResults =
			new Dictionary<QueryResultCacheKey, IDataQueryResult>();

		internal EBDQ_QueryManager()
		{ }

		/// <summary>
		/// Scans the task's master entities in order and keeps the first whose master dimension is
		/// not "时期". That dimension name and entity view drive all later scope handling.
		/// </summary>
		private void EnsureInited(ROLExecContext execContext)
		{
			if (!_inited)
			{
				int task = execContext.TaskId;

				IContext context = execContext.Context;
				var cc = (DefinitionsCache) Nep.Context.GetRolContext(context).Instance.CompiledCache;

				TaskDefine taskdDefine = cc.ViewDefinitions.ViewController.QueryTaskDefine(task);
			    for (int i = 0, size = taskdDefine.MasterEntitiyCount; i < size; i++)
			    {
			        int masterEntity = taskdDefine.MasterEntitiesID[i];
			        EntityViewDefine masterEntityView = cc.DataDefinitions.EntityViewController.QueryEntityView(masterEntity);
			        TableDefine masterTable = cc.DataDefinitions.GetTable(masterEntityView.TableID);
			        String masterDimensionName = cc.DataDefinitions.GetMasterDimensionName(masterTable.TableName);
                    //如果不是"时期"，那么它就是主控维度（如单位）
			        if (!"时期".Equals(masterDimensionName))
			        {
			            _masterDimensionName = masterDimensionName;
			            _masterEntityView = masterEntityView;
			            break;
			        }
			    }

				_inited = true;
			}
		}

		/// <summary>
		/// An exception from one result's Dispose is swallowed so that the remaining results are
		/// still released.
		/// </summary>
		public void Dispose()
		{
			foreach (IDataQueryResult result in _cacheQueryResults.Values)
			{
				var disposable = result as IDisposable;
				if(disposable != null)
				{
					try
					{
						disposable.Dispose();
					}
                    catch (Exception)
                    { }
				}
			}
			_cacheQueryResults.Clear();
		}

		public IDataQueryResult GetDataQueryResult(global::com.miletra.expression.executors.ExprExecContext execContext,
			DataQueryDefine dataQueryDefine)
		{
			EnsureInited((ROLExecContext)execContext.GlobalContext);
			if (_masterDimensionName == null)
				throw new global::com.miletra.expression.ExpressionException("没有当前任务或当前任务主控维度不明，不支持数据查询");
			var rolExecContext = (ROLExecContext)execContext.GlobalContext;

			//得到当前数据查询的实体范围
			EntityScope entityScope = dataQueryDefine.FindEntityScope(_masterDimensionName);
			// Scope lookup falls back from the master dimension name to the empty-string entity,
			// and then to "单位".
			if (entityScope == null)
				entityScope = dataQueryDefine.FindEntityScope(String.Empty);
			if(entityScope == null)
				entityScope = dataQueryDefine.FindEntityScope("单位");
			// With no scope found the scope is All, currentEntity stays null, and the cache key
			// ignores the current entity.
			EEntityScope queryScope = entityScope == null ? EEntityScope.All : entityScope.Value;
			object currentEntity = null;
			//如果是当前维度，则需要将当前主控维度的值保存，以便做缓存。
			if (queryScope != EEntityScope.All)
			{
				currentEntity = execContext.CurrentDimValues[_masterDimensionName];
			}
			// For example, scope This with entity 101 caches under (name, 101), so moving to
			// entity 102 builds and executes the query again.
			QueryResultCacheKey cacheKey = new QueryResultCacheKey(dataQueryDefine.QueryName, currentEntity);
			IDataQueryResult data;
			if (!_cacheQueryResults.TryGetValue(cacheKey, out data))
			{
				//根据数据查询的定义构建数据查询对象
				IExpBasedDataQuery dataQuery = dataQueryDefine.BuildQuery(rolExecContext);
				// The query info was already filled by replaying the definition's nodes. Master
				// keys from SetMasterKey nodes are therefore present, and the period is only
				// defaulted when absent, while DataAreaCode is always overwritten.
				CaltaFen.ROL.DataAccess.ICommonQuery queryInfo = dataQuery.GetQueryInfo();
				//设置数据区域代码
				queryInfo.DataAreaCode = rolExecContext.DataAreaCode;
				//如果没有设置主关键字，则设置之。
				if (queryInfo.MasterKeys == null)
					queryInfo.MasterKeys = new global::com.miletra.expression.common.NameValueSet();
				//如果没有设置时期，则设置之。
				if(queryInfo.MasterKeys["时期"] == null)
					queryInfo.MasterKeys["时期"] = execContext.CurrentDimValues["时期"];
				//处理实体主控范围的设置
				QueryApplyEntityScope(rolExecContext.Context, queryInfo, queryScope, currentEntity);
				//执行数据查询对象，得到结果。
				data = dataQuery.ExecuteQuery();
				// Results are cached for the manager's lifetime, and a later call with the same
				// key returns this same object.
				_cacheQueryResults.Add(cacheKey, data);
			}
			return data;
		}

		/// <summary>
		/// Rewrites the query's master-dimension key according to the scope, using the entity cache
		/// for the query's data area and version dates to walk the entity tree. A scope value not
		/// listed leaves the query unchanged.
		/// </summary>
		private void QueryApplyEntityScope(IContext context, CaltaFen.ROL.DataAccess.ICommonQuery dataQuery, EEntityScope queryScope, object currentEntity)
		{
			var entityCache = (EntityCacheManager)Nep.Context.GetRolContext(context).Instance.EntityCache;
			EntityCache cache = entityCache.GetCache(context, _masterEntityView, null, dataQuery.DataAreaCode, 
				dataQuery.QueryVersionDate, dataQuery.QueryVersionStartDate);
			switch (queryScope)
			{
				default:
					break;
				case EEntityScope.All:
					dataQuery.MasterKeys[_masterDimensionName] = null;
					break;
				case EEntityScope.This:
					dataQuery.MasterKeys[_masterDimensionName] = currentEntity;
					break;
				case EEntityScope.Children:
					IList<CaltaFen.ROL.DataAccess.IDataRow> dataRows = cache.EntityTable.GetChildRows(currentEntity);
					SetDimensionFilterValueList(currentEntity, dataQuery, dataRows);
					break;
				case EEntityScope.Descendants:
					IList<CaltaFen.ROL.DataAccess.IDataRow> dataRows2 = cache.EntityTable.GetAllChildRows(currentEntity);
					SetDimensionFilterValueList(currentEntity, dataQuery, dataRows2);
					break;
				case EEntityScope.Parent:
					// Finds the current entity's own row, whose ParentEntityKey then becomes the
					// master key.
					CaltaFen.ROL.DataAccess.IDataRow parentRow = cache.EntityTable.FindByEntityKey(currentEntity);
					if (parentRow == null)
					{
						//如果找不到，则以当前实体的类型设置一个虚拟父实体，确保查询不出数据。
						dataQuery.MasterKeys[_masterDimensionName] = currentEntity is int ? NoneExistsKey1 : NoneExistsKey2;
				    }
					else
					{
						//设置父实体
						dataQuery.MasterKeys[_masterDimensionName] = parentRow.ParentEntityKey;
					}
					break;
				case EEntityScope.Siblings:
					CaltaFen.ROL.DataAccess.IDataRow currentRow = cache.EntityTable.FindByEntityKey(currentEntity);
					if (currentRow == null)
					{
						//如果找不到，则以当前实体的类型设置一个虚拟父实体，确保查询不出数据。
						dataQuery.MasterKeys[_masterDimensionName] = currentEntity is int ? NoneExistsKey1 : NoneExistsKey2;
					}
					else
					{
						//顶级实体没有父实体，其兄弟为全部顶级实体。
						IList<CaltaFen.ROL.DataAccess.IDataRow> dataRows3 = currentRow.ParentEntityKey == null ? cache.EntityTable.GetRootRows() : cache.EntityTable.GetChildRows(currentRow.ParentEntityKey);
						SetDimensionFilterValueList(currentEntity, dataQuery, dataRows3);
					}
					break;
			}
		}

		/// <summary>
		/// Replaces the single master key with a list filter. The key is cleared first, and the
		/// list holds each row's EntityKey as an int when the current entity is an int, otherwise
		/// as a string. No rows produce an empty list.
		/// </summary>
		private void SetDimensionFilterValueList(object keyType, CaltaFen.ROL.DataAccess.ICommonQuery dataQuery, 
			IList<CaltaFen.ROL.DataAccess.IDataRow> dataRows)
		{
			dataQuery.MasterKeys[_masterDimensionName] = null;
			if (keyType is int)
			{
				var values = new List<int>(dataRows.Count);
				//转换为int列表
				for (int i = 0, size = dataRows.Count; i < size; i++)
				{
					values.Add((int)dataRows[i].EntityKey);
				}
				dataQuery.SetDimensionFilterValueList(_masterDimensionName, values);
			}
			else
			{
				var values = new List<string>(dataRows.Count);
				//转换为Guid的字符串，再打包为列表。
				for (int i = 0, size = dataRows.Count; i < size; i++)
				{
					values.Add(Convert.ToString(dataRows[i].EntityKey));
				}
				dataQuery.SetDimensionFilterValueList(_masterDimensionName, values);
			}
		}
	}
}
