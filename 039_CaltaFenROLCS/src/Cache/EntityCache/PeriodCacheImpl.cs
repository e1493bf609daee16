/*
 * Caches, per task Id, period lists, the entity view numbers used for entities and periods, and
 * dimension names, all read from an IPeriodDataProvider. Each lookup first checks CacheOn and,
 * when it is off, forwards straight to the provider. When it is on, period arrays sit in a lazily
 * registered CacheList keyed by task Id. View numbers and dimension names sit in dictionaries that
 * one bulk provider call fills on a miss. SetDataProvider must run before the first lookup.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.CS.Cache.Common;
using CaltaFen.ROL.CS.Gache.Tree;
using System.Web;

namespace CaltaFen.ROL.CS.Cache.EntityCache
{
    public class PeriodCacheImpl : IPeriodCache
    {
        /// <summary>
        /// Created on first access, named "Period" and registered with CacheCenter once; later
        /// reads reuse this instance.
        /// </summary>
        private CacheList Cache
        {
            get
            {
                 if (_curCache != null)
                {
                    return _curCache;
                }
                _curCache = new CacheList();
                _curCache.CacheName = "Period";
                CacheCenter.RegCache(_curCache);
                return _curCache;
            }
        }
        private CacheList _curCache=null;
        public PeriodCacheImpl()
        {
            CacheOn = true;
        }

        private IPeriodDataProvider _periodProvider;
        public string[][] GetPeriodByTaskId(int taskId)
        {
            if (CacheOn == false)
            {
                return _periodProvider.GetPeriodsByTaskId(taskId);
            }

            // The task Id string serves as both key and value, and the period array rides in Tag,
            // so a miss costs one provider call.
            var cacheItem = Cache.FindCacheItemBy(taskId.ToString());
            if (cacheItem == null)
            {
                var pArr = _periodProvider.GetPeriodsByTaskId(taskId);

                cacheItem = new CacheItemBase { Key = taskId.ToString(), Value = taskId.ToString(),
                    Tag = pArr
                };
                Cache.AddItem(cacheItem);
            }

            return cacheItem.Tag as string[][];
        }
        /// <summary>
        /// Maps a task Id to {entity view number, period view number}, taken from the rows of
        /// GetAllEntityViewIds.
        /// </summary>
        private Dictionary<int, int[]> _entityViewIdFinder = new Dictionary<int, int[]>();
        
        public int GetEntityViewIdOfEntity(int taskId)
        {
            if (CacheOn == false)
            {
                return _periodProvider.GetEntityViewIdOfEntity(taskId);
            }

            int[] ids;
            if (_entityViewIdFinder.TryGetValue(taskId, out ids))
            {
                return ids[0];
            }

            // On a miss all rows load at once. A row {"5","12","34"} stores 5 → {12,34}, so this
            // returns 12, and GetEntityViewIdOfPeriod(5) then returns 34 without calling the
            // provider. A task missing from the rows yields 0 and stays uncached, so every such
            // call refetches. A repeated task Id keeps its last row. A non-numeric cell makes
            // int.Parse throw.
            var allIds = _periodProvider.GetAllEntityViewIds();
            if (allIds == null)
            {
                return 0;
            }
            int entityViewId = 0;
            for (int i = 0; i < allIds.Length; i++)
            {
                _entityViewIdFinder[int.Parse(allIds[i][0])] = new int[] { int.Parse(allIds[i][1]), int.Parse(allIds[i][2]) };

                if (int.Parse(allIds[i][0]) == taskId)
                {
                    entityViewId = int.Parse(allIds[i][1]);
                }
            }
            
            return entityViewId;
        }

        public int GetEntityViewIdOfPeriod(int taskId)
        {
            if (CacheOn == false)
            {
                return _periodProvider.GetEntityViewIdOfPeriod(taskId);
            }

            int[] ids;
            if (_entityViewIdFinder.TryGetValue(taskId, out ids))
            {
                return ids[1];
            }

            // Same bulk load as GetEntityViewIdOfEntity, but it returns the third column.
            var allIds = _periodProvider.GetAllEntityViewIds();
            if (allIds == null)
            {
                return 0;
            }
            int entityViewId = 0;
            for (int i = 0; i < allIds.Length; i++)
            {
                _entityViewIdFinder[int.Parse(allIds[i][0])] = new int[] { int.Parse(allIds[i][1]), int.Parse(allIds[i][2]) };

                if (int.Parse(allIds[i][0]) == taskId)
                {
                    entityViewId = int.Parse(allIds[i][2]);
                }
            }

            return entityViewId;
        }

        public string GetDimensionNameOfEntity(int taskId)
        {
            int entityViewId = this.GetEntityViewIdOfEntity(taskId);

            return GetDimensionNameByEntityViewId(entityViewId);
        }

        public string GetDimensionNameOfPeriod(int taskId)
        {
            int entityViewId = this.GetEntityViewIdOfPeriod(taskId);
            
            return GetDimensionNameByEntityViewId(entityViewId);
        }

        private string GetDimensionNameByEntityViewId(int entityViewId)
        {
            if (CacheOn == false)
            {
                return _periodProvider.GetDimensionNameByEntityViewId(entityViewId);
            }
            
            string dim;
            // DictDimension starts empty, not null, so the first call misses and replaces it with
            // the provider's full map. An id absent from that map yields String.Empty, and every
            // later miss refetches the whole map.
            if (DictDimension != null && DictDimension.TryGetValue(entityViewId, out dim))
            {
                return dim;
            }
            DictDimension = _periodProvider.GetAllDimensionNames();
            
            string name;
            if (DictDimension.TryGetValue(entityViewId, out name))
            {
                return name;
            }
            return String.Empty;
        }
        private Dictionary<int, string> DictDimension = new Dictionary<int,string>();


        public bool CacheOn { get; set; }
        public TimeSpan SlidingExpiration { get; set; }
        public void ClearCache()
        {
            Cache.ClearCache();
            // DictDimension is left as is, so dimension names outlive a ClearCache.
            _entityViewIdFinder.Clear();
        }
        public void SetDataProvider(IDataProvider provider)
        {
            // The cast throws unless provider implements IPeriodDataProvider.
            _periodProvider = (IPeriodDataProvider)provider;
        }

        
    }
}
