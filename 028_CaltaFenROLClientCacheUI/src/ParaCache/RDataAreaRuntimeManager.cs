/*
 * Serves data-area definitions to the client from a local cache that is filled from the parameter
 * service's area controller. When CacheOn is true, the four area queries read from a CacheList
 * that holds every area loaded by the controller and filter it in memory. Each call that changes
 * an area in the controller then clears and reloads that cache. Group queries, link changes and
 * table operations go straight to the controller and leave the cache untouched.
 */
using CaltaFen.ROL.BM.ParamAccess;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.CS.Cache.Common;
using CaltaFen.ROL.CS.Gache.Tree;
using System;
using CaltaFen.ROL.BM.Common;

namespace CaltaFen.ROL.Client.Cache.UI.ParaCache
{
    /// <summary>
    /// Implements the area-controller interface by wrapping another instance of it, so callers can
    /// use this type wherever the service controller is expected.
    /// </summary>
    public class RDataAreaRuntimeManager : IDataAreaRuntimeManager, ICacheBase
    {
        /// <summary>
        /// True only after a full load has added every area to the cache; ClearCache resets it, and
        /// CheckAreaInit waits on it.
        /// </summary>
        private bool _areaLoaded = false;
        /// <summary>
        /// Controller that does the real work; it backs both the cache loads and every pass-through
        /// call.
        /// </summary>
        private IDataAreaRuntimeManager _areaCtrl;
        private CacheList _cache;
        /// <summary>
        /// The cache starts switched on. Both access-type settings are made before the controller
        /// is requested, so the controller is fetched with SERVICE set. The first load runs here,
        /// so constructing this object already calls the service.
        /// </summary>
        public RDataAreaRuntimeManager()
        {
            CacheOn = true;
            LocalFactory.GetInfoVariable().CurParamType = ParamAccessType.SERVICE;
            ParamAccessFactory.NewInstance().Accesstype = ParamAccessType.SERVICE;
            _areaCtrl = ParamAccessFactory.NewInstance().GetAreaRuntimeController();
            InitAllArea();
        }


        /// <summary>
        /// Created on first use under the name "ArePara" and registered with CacheCenter once;
        /// later reads return the same list.
        /// </summary>
        private CacheList Cache
        {
            get
            {
                if (_cache == null)
                {
                    _cache = new CacheList();
                    _cache.CacheName = "ArePara";
                    CacheCenter.RegCache(_cache);
                }
                return _cache;
            }
        }

        #region ICacheBase实现
        public bool CacheOn { get; set; }

        public TimeSpan SlidingExpiration { get;
            set; }
        /// <summary>
        /// Empties the list, marks it unloaded, then reloads at once, so the next query sees the
        /// controller's current areas. If the reload throws, the flag stays false and the next
        /// query retries through CheckAreaInit.
        /// </summary>
        public void ClearCache()
        {
            Cache.ClearCache();
            _areaLoaded = false;
            InitAllArea();
        }

        /// <summary>
        /// Each pass reloads and then waits 500 ms. The counter is compared before it is
        /// incremented, so if the flag is still false on the 52nd pass, CacheLoadException is
        /// thrown, after about 26 seconds of waiting. A successful load sets the flag and ends the
        /// loop after that pass's wait.
        /// </summary>
        private void CheckAreaInit()
        {
            int i = 0;
            while (!_areaLoaded)
            {
                InitAllArea();
                System.Threading.Thread.Sleep(500);
                if (i++ > 50)
                {
                    throw new CacheLoadException();
                }
            }
        }

        private void InitAllArea()
        {
            LoadAreaByThread();
        }

        /// <summary>
        /// Runs synchronously on the calling thread. It fetches the full area list and adds one
        /// cache item per area, and sets the loaded flag only after all items are added.
        /// </summary>
        private void LoadAreaByThread()
        {
            List<DataAreaDefine> list = _areaCtrl.GetAllDataAreas();
            foreach (DataAreaDefine item in list)
            {               
                Cache.AddItem(Area2CacheItem(item));
            }
            _areaLoaded = true;
        }

        /// <summary>
        /// The code becomes the key and the title the value. The whole definition goes in Tag,
        /// which is where the queries read it back from.
        /// </summary>
        private CacheItemBase Area2CacheItem(DataAreaDefine area)
        {
            return new CacheItemBase
                {
                    Key = area.Code,
                    Tag = area,
                    Value = area.Title,
                };
        } 
        #endregion

        #region－－－－数据域
        /// <summary>
        /// With the cache off, the call goes to the controller. Otherwise it scans the cached items
        /// in order and returns the first area whose ID matches, or null when none does.
        /// </summary>
        public DataAreaDefine QueryDataAreaById(int id)
        {
            if (!CacheOn)
            {
                return _areaCtrl.QueryDataAreaById(id);
            }
            CheckAreaInit();
            foreach (CacheItemBase item in Cache.GetCacheList())
            {
                DataAreaDefine area = item.Tag as DataAreaDefine;
                if (area.ID == id)
                {
                    return area;
                }
            }

            return null;

        }

        /// <summary>
        /// Matching uses string Equals on the stored code, so it is case-sensitive and exact. A
        /// null argument never matches and gives null.
        /// </summary>
        public DataAreaDefine QueryDataAreaByCode(string dataAreaCode)
        {
            if (!CacheOn)
            {
                return _areaCtrl.QueryDataAreaByCode(dataAreaCode);
            }
            CheckAreaInit();
            foreach (CacheItemBase item in Cache.GetCacheList())
            {
                DataAreaDefine area = item.Tag as DataAreaDefine;
                if (area.Code.Equals(dataAreaCode))
                {
                    return area;
                }
            }

            return null;
        }

        /// <summary>
        /// On the cached path an area is kept only when it is active and neither a system nor a
        /// temporary area. The cache-off path returns the controller's list without these filters.
        /// </summary>
        public List<DataAreaDefine> GetAllActiveDataAreas()
        {
            if (!CacheOn)
            {
                return _areaCtrl.GetAllActiveDataAreas();
            }
            CheckAreaInit();
            List<DataAreaDefine> list = new List<DataAreaDefine>();
            foreach (CacheItemBase item in Cache.GetCacheList())
            {
                DataAreaDefine area = item.Tag as DataAreaDefine;
                if (area.Active && !area.IsSys && !area.IsTemporary)
                {
                    list.Add(area);
                }

            }
            return list;
        }

        /// <summary>
        /// Same scan as the active query, but inactive areas are kept. For example, of an active
        /// user area, an inactive user area and a system area, the cached path returns the first
        /// two.
        /// </summary>
        public List<DataAreaDefine> GetAllDataAreas()
        {
            if (!CacheOn)
            {
                return _areaCtrl.GetAllDataAreas();
            }
            CheckAreaInit();
            List<DataAreaDefine> list = new List<DataAreaDefine>();
            foreach (CacheItemBase item in Cache.GetCacheList())
            {
                DataAreaDefine area = item.Tag as DataAreaDefine;
                if (!area.IsSys && !area.IsTemporary)
                {
                    list.Add(area);
                }

            }
            return list;
        }

        #endregion

            #region 其余操作：交给参数服务的数据区控制器；改动数据区后重新加载缓存

        /// <summary>
        /// Groups are not held in the cache, so this and the other group reads always hit the
        /// controller.
        /// </summary>
        public List<DataAreaGroup> GetRootGroup()
        {
            return _areaCtrl.GetRootGroup();
        }

        public List<DataAreaGroup> GetAllGroup()
        {
            return _areaCtrl.GetAllGroup();
        }

        public List<DataAreaGroup> GetChildGroup(int parentGroupId)
        {
            return _areaCtrl.GetChildGroup(parentGroupId);
        }

        public DataAreaGroup QueryGroupById(int groupId)
        {
            return _areaCtrl.QueryGroupById(groupId);
        }

        public List<DataAreaGroup> QueryGroupByTitle(string title)
        {
            return _areaCtrl.QueryGroupByTitle(title);
        }

        public List<DataAreaGroup> QueryChildGroupByTitle(string title, int pId)
        {
            return _areaCtrl.QueryChildGroupByTitle(title, pId);
        }

        public DataAreaDefine NewDataArea(DataAreaProperty dataAreaProperty)
        {
            return _areaCtrl.NewDataArea(dataAreaProperty);
        }

        public string GenerateNewCode(DataAreaProperty dataAreaProperty)
        {
            return _areaCtrl.GenerateNewCode(dataAreaProperty);
        }

        public List<DataAreaDefine> GetChildAreasByGroup(int groupId)
        {
            return _areaCtrl.GetChildAreasByGroup(groupId);
        }

        public List<DataAreaDefine> GetChildAreasByGroup(int groupId, bool isRecursive)
        {
            return _areaCtrl.GetChildAreasByGroup(groupId, isRecursive);
        }

        public List<DataAreaDefine> QueryDataAreaByTitle(string title)
        {
            return _areaCtrl.QueryDataAreaByTitle(title);
        }

        public List<DataAreaDefine> QueryDataAreaInGroupByTitle(string title, int id)
        {
            return _areaCtrl.QueryDataAreaInGroupByTitle(title, id);
        }

        public List<int> GetAllLinkGroupIdByAreaId(int areaId)
        {
            return _areaCtrl.GetAllLinkGroupIdByAreaId(areaId);
        }

        public List<DataAreaGroup> GetAllLinkGroupByAreaId(int areaId)
        {
            return _areaCtrl.GetAllLinkGroupByAreaId(areaId);
        }

        public List<DataAreaDefine> GetAllUnGroupedDataAreas()
        {
            return _areaCtrl.GetAllUnGroupedDataAreas();
        }

        public List<string> GetAllTableSpace()
        {
            return _areaCtrl.GetAllTableSpace();
        }

        public void ExchangeGroup(int groupId1, int groupId2)
        {
            _areaCtrl.ExchangeGroup(groupId1, groupId2);
        }

        public int InsertGroup(DataAreaGroup group)
        {
            return _areaCtrl.InsertGroup(group);
        }

        public void UpdateGroup(DataAreaGroup group)
        {
            _areaCtrl.UpdateGroup(group);
        }

        public void DelGroup(int groupId)
        {
            _areaCtrl.DelGroup(groupId);
        }

        /// <summary>
        /// The cache is reloaded only after the controller call returns. If the insert throws, the
        /// cache keeps its old contents.
        /// </summary>
        public int InsertDataArea(DataAreaDefine dataAreaDefine)
        {
            int rtn = _areaCtrl.InsertDataArea(dataAreaDefine);
            ClearCache();
            return rtn;
        }

        public void UpdateDataArea(DataAreaDefine dataAreaDefine)
        {
            _areaCtrl.UpdateDataArea(dataAreaDefine);
            ClearCache();
        }

        public void DelDataAreaById(int id)
        {
            _areaCtrl.DelDataAreaById(id);
            ClearCache();
        }

        public void DelDataAreaByCode(string code)
        {
            _areaCtrl.DelDataAreaByCode(code);
            ClearCache();
        }

        /// <summary>
        /// Swapping two areas changes the stored definitions, so the cache is reloaded to pick up
        /// their new state.
        /// </summary>
        public void ExchangeDataArea(int id1, int id2)
        {
            _areaCtrl.ExchangeDataArea(id1, id2);
            ClearCache();
        }

        /// <summary>
        /// Group membership is not stored in the cached items, so link changes do not reload the
        /// cache.
        /// </summary>
        public void AddAreaToGroup(int areaId, int groupId)
        {
            _areaCtrl.AddAreaToGroup(areaId, groupId);
        }

        public void RemoveAreaFormGroup(int areaId, int groupId)
        {
            _areaCtrl.RemoveAreaFormGroup(areaId, groupId);
        }

        public void RemoveAllLinkByArea(int areaId)
        {
            _areaCtrl.RemoveAllLinkByArea(areaId);
        }

        public void RemoveAllLinkByGroup(int groupId)
        {
            _areaCtrl.RemoveAllLinkByGroup(groupId);
        }

        /// <summary>
        /// Activation changes the Active flag that GetAllActiveDataAreas filters on; the reload
        /// makes the cached result reflect it.
        /// </summary>
        public void ActivateDataArea(DataAreaDefine dataArea)
        {
            _areaCtrl.ActivateDataArea(dataArea);
            ClearCache();
        }

        public void DeactivateDataArea(DataAreaDefine dataArea)
        {
            _areaCtrl.DeactivateDataArea(dataArea);
            ClearCache();
        }

        /// <summary>
        /// Table setup works on the given area only through the controller. The cached definitions
        /// are not reloaded afterwards.
        /// </summary>
        public void InitAllTable(DataAreaDefine area, bool clearData)
        {
            _areaCtrl.InitAllTable(area, clearData);
        }

        public void SetAllTableKeyEnable(DataAreaDefine area, bool enable)
        {
            _areaCtrl.SetAllTableKeyEnable(area, enable);
        }

        #endregion

    }
}
