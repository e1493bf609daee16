/*
 * Keeps built EntityCache objects in a dictionary keyed by view ID, data area, version date and
 * version start date, guarded by a reader-writer lock. GetCache first normalizes its inputs: a
 * table without data areas drops the area code, and a table without dated versions gets the
 * invalid version marker unless its single key field refers to a field of a dated-version table.
 * Only versions that IsVersionCacheable accepts go through the dictionary; other calls get a fresh
 * cache each time. ResetCache removes the entries built over one table in one data area and marks
 * them overdue.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.query;
using com.miletra.expression.nodes;
using com.miletra.expression.data;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Functions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using com.miletra.expression.query.impl;

namespace CaltaFen.ROL.DataAccess.Impl
{
	/// <summary>
	/// 实体数据表缓存管理器
	/// </summary>
	public class EntityCacheManager
	{
		/// <summary>
		/// Guards _entityCaches: lookups take the read lock, while building and removing entries
		/// take the write lock.
		/// </summary>
		private readonly System.Threading.ReaderWriterLockSlim cacheLock = new System.Threading.ReaderWriterLockSlim();

		private readonly Dictionary<CacheKey, EntityCache> _entityCaches = new Dictionary<CacheKey, EntityCache>(40);

		/// <summary>
		/// 构造实体缓存
		/// </summary>
		/// <param name="context"></param>
		/// <param name="entityView"></param>
		/// <param name="entityTableDefine"></param>
		/// <param name="dataAreaCode"></param>
		/// <param name="versionDate">查询截止日期</param>
		/// <param name="versionStartDate">查询起始日期</param>
		public EntityCache GetCache(IContext context,
			EntityViewDefine entityView, TableDefine entityTableDefine, string dataAreaCode, DateTime versionDate, DateTime versionStartDate)
		{
			// With no table definition passed, it is looked up from the view's TableID in the
			// compiled definitions.
			if (entityTableDefine == null)
			{
				entityTableDefine = ((DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache).DataDefinitions.GetTable(entityView.TableID);
			}
			if (!entityTableDefine.UseDataAreas)
			{
				dataAreaCode = null;
			}

			bool isPartAccount = false;
			if (!entityTableDefine.SupportDatedVersion)
			{
				var definitionsCache = (DefinitionsCache)Context.GetRolContext(context).Instance.CompiledCache;
				var tableInfo = definitionsCache.DataDefinitions.GetTableInfo(entityTableDefine.TableName);

				if (tableInfo.SingleKeyField != null && tableInfo.SingleKeyField.ReferField > 0)
				{
					FieldDefine field = definitionsCache.DataDefinitions.FindField(tableInfo.SingleKeyField.ReferField);
					TableRunInfo t = field == null ? null : definitionsCache.DataDefinitions.GetTableInfo(field.TableName);
					if (t != null && t.TableDefine.SupportDatedVersion)
					{
						isPartAccount = true;
					}
				}
				
				if (!isPartAccount)
				{
					versionDate = TableDefine.DateVersionInvalidValue;
				}
			}
			if (!IsVersionCacheable(versionDate, versionStartDate))
			{ // 按日查询，或者非月末版本，不使用缓存
				var entityTableCache = new EntityCache();
				entityTableCache.BuildCache(context, entityView, dataAreaCode, versionDate, versionStartDate, isPartAccount);
				return entityTableCache;
			}

			CacheKey cacheKey = new CacheKey(entityView.ID, dataAreaCode, versionDate, versionStartDate);
			EntityCache cacheValue;

			// Double-checked lookup: a read-locked probe first, then a second check under the
			// write lock, so two threads missing together build the cache only once.
			if (!GetValue(cacheKey, out cacheValue))
			{
				cacheLock.EnterWriteLock();
				try
				{
					if (!_entityCaches.TryGetValue(cacheKey, out cacheValue))
					{
						cacheValue = new EntityCache();
						// BuildCache runs while the write lock is held, so every other lookup
						// waits until it finishes.
						cacheValue.BuildCache(context, entityView, dataAreaCode, versionDate, versionStartDate, isPartAccount);
						_entityCaches[cacheKey] = cacheValue;
					}

				}
				finally
				{
					cacheLock.ExitWriteLock();
				}
			}
			return cacheValue;
		}

		private bool GetValue(CacheKey key, out EntityCache Cachevalue)
		{
			cacheLock.EnterReadLock();
			try
			{
				return _entityCaches.TryGetValue(key, out Cachevalue);
			}
			finally
			{
				cacheLock.ExitReadLock();
			}
		}

		/// <summary>
		/// Example: a version date on day 30 of a 30-day month is cacheable and day 29 is not; any
		/// start date inside the valid version range makes the call cacheable whatever the version
		/// date.
		/// </summary>
		private static bool IsVersionCacheable(DateTime versionDate, DateTime versionStartDate)
		{
			if (TableDefine.DateVersionMinValue <= versionStartDate && versionStartDate <= TableDefine.DateVersionMaxValue)
			{
				return true; // 时段查询，可以使用缓存；
			}

			return (versionDate == TableDefine.DateVersionInvalidValue || // 无版本表的情况
				versionDate == TableDefine.DateVersionForAll ||           // 系统参数查询
					versionDate.Day == DateTime.DaysInMonth(versionDate.Year, versionDate.Month)); // 现行版版本，按月查询；		
		}
		/// <summary>
		/// entity对应的节点是否存在
		/// </summary>
		/// <returns></returns>
		public bool IsEntityAlive(EntityViewDefine entityView, TableDefine entityTableDefine, string dataAreaCode, DateTime versionDate, DateTime versionStartDate)
		{
			return true;
		}

		/// <summary>
		/// 清空某个实体表的所有缓存
		/// </summary>
		/// <param name="entityTableDefine"></param>
		public void ResetCache(TableDefine entityTableDefine, string dataAreaCode)
		{
			if (!entityTableDefine.UseDataAreas)
			{
				dataAreaCode = null;
			}
			var entityTableId = entityTableDefine.ID;
			// Only this key's DataAreaCode is read in the loop below.
			CacheKey key = new CacheKey(entityTableId, dataAreaCode, DateTime.MinValue, DateTime.MinValue);
			cacheLock.EnterWriteLock();
			try
			{
				// 删除缓存中满足条件的元素					
				List<CacheKey> removeKeys = new List<CacheKey>(60);
				EntityCache cache;
				foreach (KeyValuePair<CacheKey, EntityCache> current in _entityCaches)
				{
					cache = current.Value;
					if (key.DataAreaCode.Equals(current.Key.DataAreaCode))
					{
						// Matching on the cached view's TableID removes every view and version
						// built over this table in this data area.
						if (cache.EntityTable.EntityView.TableID == entityTableId)
						{
							// 找到了对应的key，删除缓存项,
							removeKeys.Add(current.Key);
							// 标记缓存中对应的项的缓存过期
							cache.IsOverdue = true;
						}
					}
				}
				// Removal runs after the loop because a Dictionary cannot be changed while it is
				// being enumerated.
				foreach (CacheKey removeKey in removeKeys)
				{
					_entityCaches.Remove(removeKey);
				}
			}
			finally
			{
				cacheLock.ExitWriteLock();
			}
		}
	}
}
