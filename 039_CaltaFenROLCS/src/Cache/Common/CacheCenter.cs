/*
 * Keeps a static registry of named CacheBase objects and, for those given a sliding expiration,
 * puts each one into the ASP.NET runtime cache under its name so that the runtime's removal
 * callback can clear that object's data. In the ec_OnExpired mode set below, each timed expiry
 * clears the cache and inserts it again, so clearing repeats every period; in ec_OnUse mode the
 * expiry only marks the setting disarmed and the next GetCache arms it again. The registry, the
 * expiration settings and the runtime cache are shared static state created by the static
 * constructor. Lookups by a name that was never registered do nothing or return null.
 */
using System;
using System.Collections.Generic;
using System.Web.Caching;

namespace CaltaFen.ROL.CS.Cache.Common
{
    public static class CacheCenter
    {
        /// <summary>
        /// The runtime cache is used only as a timer: the stored value is the CacheBase itself, so
        /// the removal callback gets back the object it must clear.
        /// </summary>
        private static System.Web.Caching.Cache _cacheStatusKeeper;
        private static Dictionary<string, CacheBase> _cacheFinder;
        /// <summary>
        /// Holds, for each name, the sliding period and whether a runtime entry is currently armed
        /// for it; names registered with TimeSpan.Zero have no entry here.
        /// </summary>
        private static Dictionary<string, ExpirationSetting> _expirationFinder;

        private enum ExpirationCircleType
        {
            ec_OnUse,
            ec_OnExpired
        }

        /// <summary>
        /// Private and not assigned anywhere else in this class, so each expiry takes the
        /// ec_OnExpired branch in OnCacheExprie.
        /// </summary>
        private static ExpirationCircleType _expirationCircleType = ExpirationCircleType.ec_OnExpired;
        private static bool _cacheOn = true;
        private static bool _clearIfCacheOff = false;
        static CacheCenter()
        {
            Init();
        }
        public static bool CacheOn
        {
            get { return _cacheOn; }
            set
            {
                //缓存关闭的时候视情况清除所有缓存
                if(!value)
                {
                    // Count is the size of the whole application runtime cache, not only the
                    // entries placed there by this class, so any item in it lets the clear run.
                    if (_clearIfCacheOff && _cacheStatusKeeper.Count!=0)
                    {
                        // Only the data is cleared; registrations and armed expiry entries stay in
                        // place.
                        ClearAllCache();
                    }
                }

                _cacheOn = value;
            }
        }

        public static bool ClearIfCacheOff
        {
            get { return _clearIfCacheOff; }
            set
            {
                //如果当前缓存已经是关闭状态并且_clearIfCacheOff设置为true并且缓存中存在缓存数据，那么设置立即清除掉这个缓存。
                if (value && !_cacheOn && _cacheStatusKeeper.Count != 0)
                {
                    // Same clear as the CacheOn setter, for the case where caching was switched
                    // off before this flag was turned on.
                    ClearAllCache();
                }

               //设置ClearIfCacheOff属性
               _clearIfCacheOff = value;
            }
        }

        private static void Init()
        {
            // HttpRuntime.Cache is the one application-wide cache, so entries inserted here share
            // it with everything else in the application.
            _cacheStatusKeeper = System.Web.HttpRuntime.Cache;
            _cacheFinder = new Dictionary<string, CacheBase>();
            _expirationFinder = new Dictionary<string, ExpirationSetting>();
        }

        public static void RegCache(CacheBase cache)
        {
            // TimeSpan.Zero means no expiry timer: SetCacheExpiration only stores and inserts for
            // a non-zero period.
            RegCache(cache, TimeSpan.Zero);
        }

        public static void RegCache(CacheBase cache, TimeSpan slidingExpiration)
        {
            // Dictionary.Add throws ArgumentException for a name that is already registered, so a
            // second registration fails before any expiry is set.
            _cacheFinder.Add(cache.CacheName, cache);
            SetCacheExpiration(cache, slidingExpiration);
        }

        private static void SetCacheExpiration(CacheBase cache, TimeSpan slidingExpiration)
        {
            // A zero period disarms: the setting and the runtime entry are removed. Cache.Remove
            // raises the callback with reason Removed, which OnCacheExprie ignores.
            if (slidingExpiration == TimeSpan.Zero)
            {
                if (_expirationFinder.ContainsKey(cache.CacheName))
                {
                    _expirationFinder.Remove(cache.CacheName);
                    _cacheStatusKeeper.Remove(cache.CacheName);
                }
            }
            else
            {
                // A new name stores its period; an existing setting is only marked armed, and its
                // stored ExpirationTime, which the expiry and on-use paths reuse, stays as first
                // stored even when this call passes a different span.
                if (!_expirationFinder.ContainsKey(cache.CacheName))
                {
                    _expirationFinder.Add(cache.CacheName, new ExpirationSetting() { ExpirationOn = true, ExpirationTime = slidingExpiration });
                }
                else
                {
                    _expirationFinder[cache.CacheName].ExpirationOn = true;
                }
                // Insert replaces any entry under the same name, and the replaced one reaches the
                // callback as Removed, so it is ignored. GetCache reads only the dictionaries and
                // never this entry, so its calls do not renew the sliding window.
                _cacheStatusKeeper.Insert(
                    cache.CacheName,
                    cache,
                    null,
                    System.Web.Caching.Cache.NoAbsoluteExpiration,
                    slidingExpiration,
                    CacheItemPriority.Normal,
                    OnCacheExprie);
            }
        }

        private static void OnCacheExprie(string key, object value, CacheItemRemovedReason reason)
        {
            // Only timed expiry acts; removal by Remove, by Insert replacement or by
            // memory-pressure eviction (Underused) does nothing here.
            if (reason == CacheItemRemovedReason.Expired)
            {
                CacheBase cache = value as CacheBase;
                //执行过期清除操作
                if (cache != null)
                {
                    cache.ClearCache();
                }

                if (_expirationCircleType == ExpirationCircleType.ec_OnExpired)
                {
                    ExpirationSetting expSetting;
                    // A name unregistered since it was armed has no setting, so it is cleared this
                    // last time and not armed again.
                    if (_expirationFinder.TryGetValue(key, out expSetting))
                    {
                        // Arms the same period again, so with a 5-minute registration the cache's
                        // data is cleared about every 5 minutes for as long as it stays
                        // registered.
                        SetCacheExpiration(cache, expSetting.ExpirationTime);
                    }
                }
                else
                {
                    // On-use mode: only marks the setting disarmed; GetCache arms it again on the
                    // next access.
                    _expirationFinder[key].ExpirationOn = false;
                }
            }
        }

        public static void UnRegCache(string cacheName)
        {
            // The runtime entry is not removed, so an armed entry can still expire; the callback
            // then clears the old object but finds no setting and does not arm it again.
            _expirationFinder.Remove(cacheName);
            _cacheFinder.Remove(cacheName);
        }

        public static void UnRegAllCache()
        {
            // The runtime cache is kept; entries already in it can still expire and call back.
            _cacheFinder.Clear();
            _expirationFinder.Clear();
        }

        public static CacheBase GetCache(string cacheName)
        {
            CacheBase cache;
            ExpirationSetting expSetting;
            // An unknown name leaves cache null, which is returned.
            if (_cacheFinder.TryGetValue(cacheName, out cache))
            {
                // Arming on access happens only in on-use mode, and only for a name that has a
                // disarmed setting.
                if (_expirationCircleType == ExpirationCircleType.ec_OnUse)
                {
                    if (_expirationFinder.TryGetValue(cacheName, out expSetting))
                    {
                        if (!expSetting.ExpirationOn)
                        {
                            SetCacheExpiration(cache, expSetting.ExpirationTime);
                        }
                    }
                }
            }

            return cache;
        }



        public static void ClearAllCache()
        {
            foreach (CacheBase cache in _cacheFinder.Values)
            {
                cache.ClearCache();
            }
        }

        /// <summary>
        /// 清除指定中某个缓存
        /// </summary>
        /// <param name="cacheName">缓存的名称</param>
        public static void ClearCache(string cacheName)
        {
            CacheBase cache;
            // Unknown names are ignored.
            if (_cacheFinder.TryGetValue(cacheName, out cache))
            {
                cache.ClearCache();
            }
        }

        public static void SetCacheSlidingExpiration(string cacheName, TimeSpan slidingExpiration)
        {
            CacheBase cache;
            // Unknown names are ignored; a zero span disarms the name, as in SetCacheExpiration.
            if (_cacheFinder.TryGetValue(cacheName, out cache))
            {
                SetCacheExpiration(cache, slidingExpiration);
            }
        }

        /// <summary>
        /// ExpirationOn records whether a runtime entry is believed armed; ExpirationTime is the
        /// period used whenever the entry is armed again.
        /// </summary>
        class ExpirationSetting
        {
            public bool ExpirationOn;
            public TimeSpan ExpirationTime;
        }
    }
}
