/*
 * Keeps the current user's profiles in an in-memory list, keyed by section, and serves the
 * profile-provider operations from it while a thread started by the constructor loads every stored
 * profile. When CacheOn is false each provider operation goes straight to the store. Otherwise,
 * until the full load has finished (_allLoaded false), a cache miss falls through to the store and
 * the result is usually cached; after that, a miss means the profile does not exist. Insert and
 * Update change only the cache and mark the section in _profileChanged, so CommitChange must run
 * to write them. Insert, Update, Delete and both QueryProfile overloads that read the cache take
 * the instance lock that the background load holds.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaltaFen.ROL.CS.Cache.Common;
using CaltaFen.ROL.CS.Gache.Tree;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.Client.Cache.UI.Profile
{
    public class ProfileCache : IProfileInfoProvider, ICacheBase
    {
        /// <summary>
        /// Created on first use through the Cache property, never directly.
        /// </summary>
        private CacheList _cacheList;

        /// <summary>
        /// 占用内存较大的cache，加载到一定程度后不再自动缓存，可手工缓存。此变量记录是全部缓存还是部分缓存
        /// </summary>
        private bool _allLoaded;
        private bool _backLoading;
        /// <summary>
        /// The first access creates the list under the name "Profile" and registers it with
        /// CacheCenter; later accesses return the same list.
        /// </summary>
        private CacheList Cache
        {
            get
            {
                if (_cacheList == null)
                {
                    _cacheList = new CacheList();
                    _cacheList.CacheName = "Profile";
                    CacheCenter.RegCache(_cacheList);
                }

                return _cacheList;
            }
        }

        private ProfileCtrl _profileCtrl = new ProfileCtrl();
        /// <summary>
        /// Sections changed by Insert or Update; only the keys are read. The background merge
        /// leaves these entries alone, and CommitChange writes only these sections.
        /// </summary>
        private Dictionary<string, bool> _profileChanged = new Dictionary<string, bool>(); 

        /// <summary>
        /// Loading starts at once, so callers can arrive before it completes; that is why every
        /// cached path checks _allLoaded.
        /// </summary>
        public ProfileCache()
        {
            CacheOn = true;
            BackLoad();
        }

        /// <summary>
        /// The thread is a foreground thread by default, so the process does not exit until the
        /// load returns.
        /// </summary>
        private void BackLoad()
        {
            var thread = new Thread(() =>
            {
                try
                {
                    BackLoadByThread();
                }
                catch (Exception)
                {
                    // Lookups keep going to the store while _allLoaded stays false.
                }
            });
            thread.Name = "Back";
            thread.Start();
        }

        /// <summary>
        /// Holds the instance lock for the whole query and merge, so locked operations wait until
        /// the cache is complete.
        /// </summary>
        private void BackLoadByThread()
        {
            lock (this)
            {
                var profiles = _profileCtrl.QueryProfilesByUser();
                // Keyed by section so each section becomes at most one cache item.
                var dic = new Dictionary<string, CacheItemBase>();

                foreach (ProfileInfo profile in profiles)
                {
                    var item = ProfileInfo2CacheItem(profile);
                    // A repeated section keeps the last profile returned by the store.
                    dic[item.Key] = item;
                }

                _backLoading = true;
                try
                {
                    // An empty cache takes every loaded item; otherwise the loaded list is merged
                    // into the entries that lookups have already cached.
                    if (Cache.Count == 0)
                    {
                        Cache.AddRange(dic.Values.ToArray());
                    }
                    else
                    {
                        foreach (CacheItemBase item in Cache.GetCacheList())
                        {
                            CacheItemBase queryItem;
                            if (dic.TryGetValue(item.Key, out queryItem))
                            {
                                // An already cached entry keeps its object and, unless it has
                                // uncommitted changes, takes the stored profile; the loaded
                                // copy's Tag is cleared to mark it as consumed.
                                if (!_profileChanged.ContainsKey(item.Key))
                                    item.Tag = queryItem.Tag;
                                queryItem.Tag = null;
                            }
                        }

                        // Only sections not yet cached still have a Tag. Example: store returns A
                        // and B, the cache holds A, so A's cached item is refreshed (unless A is
                        // marked changed) and only B is added.
                        foreach (var item in dic.Values)
                        {
                            if (item.Tag != null)
                            {
                                Cache.AddItem(item);
                            }
                        }
                    }

                    // From here on a cache miss means the section does not exist in the store.
                    _allLoaded = true;
                }
                finally
                {
                    _backLoading = false;
                }
            }
        }

        /// <summary>
        /// Key and Value are both the section and Tag holds the profile; every lookup finds by
        /// section and reads Tag.
        /// </summary>
        private CacheItemBase ProfileInfo2CacheItem(IProfileBase profileBase)
        {
            var item = new CacheItemBase();
            item.Key = profileBase.Section;
            item.Value = profileBase.Section;
            item.Tag = profileBase;
            return item;
        }

        #region IProfileInfoProvider 成员
        //保存一个配置，如果该配置中这个字段已经存在，则更新这个字段
        //返回值：-1代表系统错误，1代表执行成功
        public int Insert(ProfileInfo profile)
        {
            // The cached path returns 1 without contacting the store; the profile is written by
            // CommitChange.
            if (!CacheOn)
            {
                return _profileCtrl.InsertProfiles(new[] { profile });
            }

            lock (this)
            {
                // Marks the section for CommitChange.
                if (!_profileChanged.ContainsKey(profile.Section))
                    _profileChanged.Add(profile.Section, true);

                // An existing entry takes the given profile.
                var item = Cache.FindCacheItemBy(profile.Section);
                if (item == null)
                {
                    item = ProfileInfo2CacheItem(profile);
                    Cache.AddItem(item);
                }
                else
                {
                    item.Tag = profile;
                }
            }
            return 1;
        }

        //判断配置中是否存在某个字段
        public bool ExsitProfile(ProfileInfo profile)
        {
            // Takes the first flag of a one-section query.
            if (!CacheOn)
            {
                return _profileCtrl.ExsitProfiles(new[] { profile.Section })[0];
            }
            // Before the full load a cached hit is enough, while a miss asks the store and does
            // not cache the answer.
            if (!_allLoaded)
            {
                var item = Cache.FindCacheItemBy(profile.Section);
                if (item == null)
                {
                    return _profileCtrl.ExsitProfiles(new[] { profile.Section })[0];
                }

                return true;
            }
            var profileItem = Cache.FindCacheItemBy(profile.Section);
            return profileItem != null;
        }

        //删除一个字段配置
        //返回值：-1代表系统错误，1代表执行成功
        public int Delete(IProfileBase profileBase)
        {
            if (!CacheOn)
            {
                return _profileCtrl.DeleteProfilesBySection(new[] { profileBase.Section });
            }

            lock (this)
            {
                // Before the full load the cache may be incomplete, so the store delete always
                // runs and its result is returned.
                if (!_allLoaded)
                {
                    var v = Cache.FindCacheItemBy(profileBase.Section);
                    if (v != null)
                        Cache.RemoveByKey(profileBase.Section);
                    return _profileCtrl.DeleteProfilesBySection(new[] { profileBase.Section });
                }
                // After the full load an uncached section is absent from the store too, so 0 is
                // returned without a store call.
                var item = Cache.FindCacheItemBy(profileBase.Section);
                if (item != null)
                {
                    Cache.RemoveByKey(profileBase.Section);
                    return _profileCtrl.DeleteProfilesBySection(new[] { profileBase.Section });
                }
                return 0;
            }
        }

        //系统查询某用户配置信息中的某个字段
        public ProfileInfo QueryProfile(int userID, string section)
        {
            if (!CacheOn)
            {
                // The userID argument is not used on any path.
                return _profileCtrl.QueryProfilesBySection(new[] { section })[0];
            }

            lock (this)
            {
                // A miss fetches the one section; a profile found is cached, a null result is not,
                // so the next call asks the store again.
                if (!_allLoaded)
                {
                    var item = Cache.FindCacheItemBy(section);
                    if (item == null)
                    {
                        var v = _profileCtrl.QueryProfilesBySection(new[] { section })[0];
                        if (v == null)
                            return null;

                        item = ProfileInfo2CacheItem(v);
                        Cache.AddItem(item);
                    }

                    // Tag is cast with as, so a Tag that is not a ProfileInfo yields null.
                    return item.Tag as ProfileInfo;
                }

                var c = Cache.FindCacheItemBy(section);
                if (c == null)
                {
                    return null;
                }
                return c.Tag as ProfileInfo;
            }
        }

        

        //查询用户的某个配置文件详细信息 两个重载
        public ProfileInfo QueryProfile(ProfileInfo profile)
        {
            // The other overload ignores its userID argument, so 0 makes no difference.
            return QueryProfile(0, profile.Section);
        }

        //用户查询自己的所有词条的配置信息
        public IEnumerable<ProfileInfo> QueryProfile(int userID)
        {
            if (!CacheOn)
            {
                return _profileCtrl.QueryProfilesByUser();
            }
            lock (this)
            {
                if (!_allLoaded)
                {
                    // Adds the stored profiles that are not cached yet; cached entries are kept, and
                    // the cache is then complete.
                    var v = _profileCtrl.QueryProfilesByUser();

                    foreach (var pro in v)
                    {
                        if (Cache.FindCacheItemBy(pro.Section) == null)
                            Cache.AddItem(ProfileInfo2CacheItem(pro));
                    }

                    _allLoaded = true;
                }

                // A new list is built on each call, so later cache changes do not alter a returned
                // result.
                var list = new List<ProfileInfo>();
                foreach (CacheItemBase item in Cache.GetCacheList())
                {
                    list.Add(item.Tag as ProfileInfo);
                }

                return list;
            }
        }

        //更新一个字段配置
        //返回值：-1代表系统错误，1代表执行成功
        public int Update(ProfileInfo profile)
        {
            if (!CacheOn)
            {
                return _profileCtrl.UpdateProfiles(new[] { profile });
            }

            lock (this)
            {
                if (!_profileChanged.ContainsKey(profile.Section))
                    _profileChanged.Add(profile.Section, true);

                // A missing section gets a placeholder item; it only supplies key and value, since
                // its Tag is replaced by the given profile just below.
                var item = Cache.FindCacheItemBy(profile.Section);
                if (item == null)
                {
                    var newProfile = new ProfileInfo();
                    newProfile.Section = profile.Section;
                    newProfile.IsSerialize = true;
                    item = ProfileInfo2CacheItem(newProfile);

                    Cache.AddItem(item);
                }

                item.Tag = profile;
            }

            return 1;
        }

        //根据UserID删除相关用户的Profile配置。System层
        public int DeleteByuserID(int userID)
        {
            if (!CacheOn)
            {
                return _profileCtrl.DeleteByUser();
            }
            // With the cache emptied and marked complete, lookups report every section as absent
            // instead of asking the store.
            _allLoaded = true;
            Cache.ClearCache();
            return _profileCtrl.DeleteByUser();
        }

        public int DeleteAll()
        {
            if (!CacheOn)
            {
                return _profileCtrl.DeleteAll();
            }

            _allLoaded = true;
            Cache.ClearCache();
            return _profileCtrl.DeleteAll();
        }

        public Dictionary<string, object> QueryProfiles(int userid, IList<string> sections)
        {
            var dic = new Dictionary<string, object>();

            // Dictionary.Add throws if the store returns one section twice.
            if (!CacheOn)
            {
                var prfiles = _profileCtrl.QueryProfilesBySection(sections.ToArray());
                foreach (ProfileInfo p in prfiles)
                {
                    dic.Add(p.Section, p);
                }
            }
            else
            {
                // Asks the store for every requested section but returns the cached copy where one
                // exists, so uncommitted edits win; sections the store does not return get no
                // entry.
                if (!_allLoaded)
                {
                    var profiles = _profileCtrl.QueryProfilesBySection(sections.ToArray());
                    foreach (ProfileInfo p in profiles)
                    {
                        CacheItemBase item = Cache.FindCacheItemBy(p.Section);
                        if (item == null)
                        {
                            Cache.AddItem(ProfileInfo2CacheItem(p));
                            dic.Add(p.Section, p);
                        }
                        else
                        {
                            dic.Add(item.Key, item.Tag as ProfileInfo);
                        }
                    }
                }
                else
                {
                    // Each requested section gets an entry, null when uncached. Example: sections
                    // A and C with only A cached give {A: profile A, C: null}; a repeated section
                    // throws.
                    foreach (string p in sections)
                    {
                        CacheItemBase item = Cache.FindCacheItemBy(p);
                        if (item == null)
                        {
                            dic.Add(p, null);
                        }
                        else
                        {
                            dic.Add(item.Key, item.Tag as ProfileInfo);
                        }
                    }
                }
            }

            return dic;
        }

        #endregion

        #region ICacheBase 成员

        public string Owner { get; set; }
        /// <summary>
        /// When false, every provider method goes straight to the store and CommitChange does
        /// nothing.
        /// </summary>
        public bool CacheOn { get; set; }
        public TimeSpan SlidingExpiration { get; set; }

        #endregion

        /// <summary>
        /// Also resets _allLoaded so lookups fall back to the store again; no reload is started,
        /// and cached edits not yet committed are dropped.
        /// </summary>
        public void ClearCache()
        {
            Cache.ClearCache();
            _allLoaded = false;
        }


        /// <summary>
        /// Sends all marked profiles in one UpdateProfiles call; profiles added by Insert are
        /// written through update as well.
        /// </summary>
        public void CommitChange()
        {
            if (!CacheOn)
                return;

            if (Cache.Count == 0)
                return;

            //前面已经保证了_profilechanged中的key是存在于Cache中了，所以可以直接拿来使用
            var profiles = new List<ProfileInfo>();
            foreach (CacheItemBase item in Cache.GetCacheList())
            {
                var p = item.Tag as ProfileInfo;
                if (_profileChanged.ContainsKey(p.Section))
                {
                    profiles.Add(p);
                }
            }

            _profileCtrl.UpdateProfiles(profiles.ToArray());
        }
    }
}
