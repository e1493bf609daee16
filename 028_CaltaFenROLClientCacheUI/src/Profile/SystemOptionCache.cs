/*
 * Caches system option attributes fetched through SystemOptionCtrl, keyed by
 * SystemOptionManager.GetKey(code, group), in a CacheList named "SystemOption" that is registered
 * with CacheCenter on first use. When CacheOn is false, every lookup goes straight to the control
 * object and nothing is stored. A miss on a single key fetches that key's whole quick-query group
 * in one call. Task-specific lookups may return a list of task records, which is kept in a
 * separate dictionary and resolved per task id. GetAllAttributeHashtable loads everything once and
 * sets a flag, and ClearCache resets the flag and both stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.CS.Cache.Common;
using CaltaFen.ROL.SystemOption;
using System.Windows.Forms;
using CaltaFen.ROL.Client.Cache.UI;
using CaltaFen.ROL.UI.DataInput.SystemOption;
using CaltaFen.ROL.CS.Gache.Tree;

namespace CaltaFen.ROL.Client.Cache.UI.Profile
{
    /// <summary>
    /// 系统选项
    /// </summary>
    internal partial class SystemOptionCache : ISystemOptionTypeProvider, ICacheBase, IProfileQuickQuery
    {
        /// <summary>
        /// Data source for all fetches; GetOptions(null) is used to request every option.
        /// </summary>
        private SystemOptionCtrl _ctrl;
        private bool _allLoaded = false;//标识已经获取了全部数据
        /// <summary>
        /// Created lazily by the Cache property, never directly.
        /// </summary>
        private CacheList _cache = null;

        /// <summary>
        /// Task record lists keyed by option key without the task id, so one fetched list serves
        /// every task id for that key.
        /// </summary>
        private Dictionary<string, ArrayList> _systemOptionRelatedTaskCache = new Dictionary<string, ArrayList>();
        /// <summary>
        /// Maps each registered key to the group of keys it was registered with, so that a miss on
        /// one key loads the whole group.
        /// </summary>
        private Dictionary<string, List<string>> _quickQueryFinder = new Dictionary<string, List<string>>();
        /// <summary>
        /// 系统选项缓存管理类，非单件
        /// </summary>
        public SystemOptionCache()
        {
            _ctrl = new SystemOptionCtrl();
            CacheOn = true;
            // Registers the three check colour options as one group; the first miss on any of them
            // then loads all three.
            InitQuickQuery();
        }


        #region cache
        /// <summary>
        /// Creating and registering on first access means CacheCenter sees the list only once,
        /// however many times the property is read.
        /// </summary>
        private CacheList Cache
        {
            get
            {
                if (_cache == null)
                {
                    _cache = new CacheList();
                    _cache.CacheName = "SystemOption";
                    CacheCenter.RegCache(_cache);

                }
                return _cache;
            }
        }

        /// <summary>
        /// 将SystemOption（数据层类型）转为CacheItemBase
        /// </summary>
        /// <param name="systemOption"></param>
        /// <returns></returns>
        private CacheItemBase SystemOption2CacheItem(SystemOptionAttribute systemOption)
        {
            // Value holds the title and Tag holds the full attribute; lookups return the attribute
            // from Tag.
            CacheItemBase result = new CacheItemBase();

            result.Key = GetOptionKey(systemOption);
            result.Value = systemOption.Title;
            result.Tag = systemOption;
            return result;
        }

        private string GetOptionKey(SystemOptionAttribute systemOption)
        {
            return SystemOptionManager.GetKey(systemOption.Code, systemOption.Group);
        }
        #endregion

        #region interface

        /// <summary>
        /// 根据系统选项键获取选项属性
        /// </summary>
        /// <param name="key">系统选项键</param>
        /// <returns>SystemOption基本属性</returns>
        public SystemOptionAttribute GetSysOptionAttribute(string key)
        {
            if (!CacheOn)
            {
                // With caching off, the first element returned for the key is taken as the
                // attribute.
                return (SystemOptionAttribute)_ctrl.GetOptions(new string[] { key })[0];
            }
            CacheItemBase cacheItem = Cache.FindCacheItemBy(key);
            if (cacheItem == null)
            {
                string[] keys = null;
                List<string> list;
                // For example, a miss on CheckErrorColor fetches CheckErrorColor,
                // CheckWarningColor and CheckPromptColor together.
                if (_quickQueryFinder.TryGetValue(key, out list))
                {
                    keys = list.ToArray();
                }
                else
                {
                    keys = new string[] { key };
                }
                object[] options = _ctrl.GetOptions(keys);
                foreach (object opt in options)
                {
                    cacheItem = SystemOption2CacheItem(opt as SystemOptionAttribute);
                    // Group members may already be cached from earlier lookups, so they are
                    // skipped rather than added twice.
                    if (Cache.FindCacheItemBy(cacheItem.Key) == null)
                        Cache.AddItem(cacheItem);
                }
            }
            cacheItem = Cache.FindCacheItemBy(key);
            return cacheItem.Tag as SystemOptionAttribute;
        }

        /// <summary>
        /// 根据系统选项键、任务ID获取选项属性
        /// </summary>
        /// <param name="key">系统选项键</param>
        /// <param name="taskid">任务ID</param>
        /// <returns>返回选项属性</returns>
        public SystemOptionAttribute GetSysOptionAttribute(string key, string taskid)
        {

            if (!CacheOn)
            {
                // The server key becomes key plus "|" plus the task id; Split('|') then takes the
                // first part as code and the second as group.
                key += "|" + taskid;
                Object result = _ctrl.GetOptions(new string[] { key })[0];
                // The server returns either a single attribute or an ArrayList of task records to
                // search.
                if (result is SystemOptionAttribute)
                {
                    return (SystemOptionAttribute)result;
                }
                if (result is ArrayList)
                {
                    return GetOptAttrFormList(key.Split('|')[0], key.Split('|')[1], taskid, result as ArrayList);
                }
                return null;
            }
            ArrayList list;
            // A cached task list is searched again on each call, because the matching record
            // depends on taskid.
            if (_systemOptionRelatedTaskCache.TryGetValue(key, out list))
            {
                return GetOptAttrFormList(key.Split('|')[0], key.Split('|')[1], taskid, list);
            }
            // The plain cache is checked with the key alone, so an attribute already cached for
            // the key is returned whatever taskid is passed.
            CacheItemBase cacheItem = Cache.FindCacheItemBy(key);
            if (cacheItem == null)
            {
                object[] options = _ctrl.GetOptions(new string[] { key + "|" + taskid });
                foreach (object info in options)
                {
                    if (info is SystemOptionAttribute)
                    {
                        cacheItem = SystemOption2CacheItem((SystemOptionAttribute)info);
                        Cache.AddItem(cacheItem);
                        return cacheItem.Tag as SystemOptionAttribute;
                    }
                    if (info is ArrayList)
                    {
                        // Stored without the task id so that later calls for other tasks reuse
                        // this list.
                        _systemOptionRelatedTaskCache.Add(key, info as ArrayList);
                        return GetOptAttrFormList(key.Split('|')[0], key.Split('|')[1], taskid, info as ArrayList);
                    }
                }
                return null;

            }
            return cacheItem.Tag as SystemOptionAttribute;
        }

        /// <summary>
        /// Builds a new attribute and fills it from the first record whose group, code and task id
        /// match, taking UserControllable from the option's own bool value and the value from
        /// UseValue. Returns null if no record matches, and int.Parse throws if taskId is not
        /// numeric.
        /// </summary>
        private SystemOptionAttribute GetOptAttrFormList(string code, string group, string taskId, ArrayList optList)
        {
            SystemOptionAttribute result = new SystemOptionAttribute(code, code, group, null, 0);
            foreach (object info in optList)
            {
                SystemOptionRelatedTask obj = (SystemOptionRelatedTask)info;
                if (obj.Group == group && obj.Code == code && obj.TaskId == int.Parse(taskId))
                {
                    result.UserControllable = SystemOptionManager.GetSystemOptionValue<bool>(code, group);
                    result.InternalSetValue(obj.UseValue);
                    return result;
                }
            }
            return null;
        }


        public Hashtable GetAllAttributeHashtable()
        {
            System.Collections.Hashtable result = new System.Collections.Hashtable();
            if (!CacheOn)
            {
                // Uncached path: results go straight into the table and the cache is untouched.
                object[] attributes = _ctrl.GetOptions(null);
                foreach (SystemOptionAttribute sysoption in attributes)
                {
                    result.Add(GetOptionKey(sysoption), sysoption);
                }
                return result;
            }
            if (_allLoaded)
            {
                foreach (var cache in Cache.GetCacheList())
                {
                    result.Add(cache.Key, cache.Tag);
                }
            }
            else
            {
                // Cleared first so that entries already added by single-key lookups are replaced
                // by the full set.
                Cache.ClearCache();
                object[] attributes = _ctrl.GetOptions(null);
                foreach (SystemOptionAttribute sysoption in attributes)
                {
                    Cache.AddItem(SystemOption2CacheItem(sysoption));
                    result.Add(GetOptionKey(sysoption), sysoption);
                }
                _allLoaded = true;
                return result;
            }
            return result;
        }
        #endregion
        public SystemOptionAttribute[] GetSysOptionAttributeList(string[] keys)
        {
            // Null or empty input gives an empty array without any fetch.
            if (keys == null || keys.Length == 0)
            {
                return new SystemOptionAttribute[0];
            }
            if (!CacheOn)
            {
                var opts = _ctrl.GetOptions(keys);
                var result = new SystemOptionAttribute[opts.Length];
                for (int i = 0; i < opts.Length; i++)
                {
                    // Results that are not attributes become null entries.
                    result[i] = opts[i] as SystemOptionAttribute;
                }
                return result;
            }

            // The list keeps the input order, with a null placeholder for each miss and its
            // position recorded in notRetrievedIndex.
            List<SystemOptionAttribute> list = new List<SystemOptionAttribute>();
            List<int> notRetrievedIndex = new List<int>();//未从缓存读取的，需重新从服务端获取的缓存index
            List<string> notRetrievedKey = new List<string>();
            int i2 = 0;
            //从缓存获取，如果未从缓存获取，则返回空，等待从数据读取
            foreach (string key in keys)
            {
                CacheItemBase cacheItem = Cache.FindCacheItemBy(key);
                if (cacheItem == null)
                {
                    notRetrievedKey.Add(key);
                    notRetrievedIndex.Add(i2);
                    list.Add(null);
                }
                else
                {
                    list.Add(cacheItem.Tag as SystemOptionAttribute);
                }
                i2++;
            }

            if (notRetrievedKey.Count > 0)
            {

                i2 = 0;
                // All misses are fetched in one call, and the results are written back in order of
                // notRetrievedKey. For example, with keys [A, B, C] and only B cached, the first
                // result fills slot 0 and the second fills slot 2.
                foreach (SystemOptionAttribute opt in _ctrl.GetOptions(notRetrievedKey.ToArray()))
                {
                    Cache.AddItem(SystemOption2CacheItem(opt));
                    list[notRetrievedIndex[i2++]] = opt;
                }
            }

            return list.ToArray();
        }

        #region ICacheBase 成员

        public bool CacheOn { get; set; }

        public TimeSpan SlidingExpiration { get; set; }

        public void ClearCache()
        {
            // Resetting the flag makes the next GetAllAttributeHashtable reload from the server;
            // quick-query groups are kept.
            _allLoaded = false;
            Cache.ClearCache();
            _systemOptionRelatedTaskCache.Clear();
        }


        #region IProfileQuickQuery
        private void InitQuickQuery()
        {
            string[] keys = {SystemOptionManager.GetKey("CheckErrorColor", "审核运算汇总"),
                SystemOptionManager.GetKey("CheckWarningColor", "审核运算汇总"),
                SystemOptionManager.GetKey("CheckPromptColor", "审核运算汇总"),};
            SetQuickQuery(keys);

        }

        /// <summary>
        /// A key already registered keeps its first group, because its list already contains it.
        /// For example, [A, B] then [B, C] gives A and B the group [A, B], and C the group [B, C].
        /// </summary>
        public void SetQuickQuery(string[] keys)
        {
            if (keys == null || keys.Length == 0)
            {
                return;
            }

            List<string> findList;
            foreach (var key in keys)
            {

                if (_quickQueryFinder.TryGetValue(key, out findList))
                {
                    if (!findList.Contains(key))
                    {
                        findList.Add(key);
                    }
                }
                else
                {
                    // Each new key gets its own copy of the group.
                    findList = new List<string>(keys.Length);
                    findList.AddRange(keys);
                    _quickQueryFinder.Add(key, findList);
                }
            }
        }

        #endregion

        #endregion
    }
}
