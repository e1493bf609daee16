using System;
using System.Collections.Generic;
using System.Threading;

namespace CaltaFen.Framework.Cache
{
    /// <summary>
    /// Process-wide cache of objects by key. An entry given a time span expires when it has not
    /// been read (Get) for that long; an expired entry is dropped and its callback, if any, is
    /// called. Remove drops an entry without calling its callback.
    /// </summary>
    public static class CacheMgr
    {
        private class CacheItem
        {
            public object Value;
            public DateTime LastAccess;
            public TimeSpan Span;
            public Action<CacheDisposeArgs> OnDispose;

            public bool Expired(DateTime now)
            {
                return Span > TimeSpan.Zero && now - LastAccess > Span;
            }
        }

        private static readonly Dictionary<string, CacheItem> Items = new Dictionary<string, CacheItem>();
        private static readonly Timer SweepTimer = new Timer(Sweep, null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));

        /// <summary>Adds or replaces an entry that does not expire.</summary>
        public static void Add(string key, object value)
        {
            Set(key, value, DateTime.Now, TimeSpan.Zero, null);
        }

        /// <summary>Adds or replaces an entry that expires when not read for span.</summary>
        public static void Add(string key, object value, TimeSpan span)
        {
            Set(key, value, DateTime.Now, span, null);
        }

        /// <summary>
        /// Adds or replaces an entry, counted as read at start, that expires when not read for
        /// span; onDispose is called when it expires.
        /// </summary>
        public static void Add(string key, object value, DateTime start, TimeSpan span, Action<CacheDisposeArgs> onDispose)
        {
            Set(key, value, start, span, onDispose);
        }

        /// <summary>Puts a new value under the key, expiring when not read for span.</summary>
        public static void Update(string key, object value, TimeSpan span)
        {
            Set(key, value, DateTime.Now, span, null);
        }

        /// <summary>The value under the key, or null when there is none or it has expired.</summary>
        public static object Get(string key)
        {
            CacheItem item;
            DateTime now = DateTime.Now;
            lock (Items)
            {
                if (!Items.TryGetValue(key, out item))
                {
                    return null;
                }
                if (!item.Expired(now))
                {
                    item.LastAccess = now;
                    return item.Value;
                }
                Items.Remove(key);
            }
            Dispose(item);
            return null;
        }

        public static void Remove(string key)
        {
            lock (Items)
            {
                Items.Remove(key);
            }
        }

        private static void Set(string key, object value, DateTime start, TimeSpan span, Action<CacheDisposeArgs> onDispose)
        {
            lock (Items)
            {
                Items[key] = new CacheItem { Value = value, LastAccess = start, Span = span, OnDispose = onDispose };
            }
        }

        private static void Sweep(object state)
        {
            var expired = new List<CacheItem>();
            DateTime now = DateTime.Now;
            lock (Items)
            {
                foreach (KeyValuePair<string, CacheItem> pair in new List<KeyValuePair<string, CacheItem>>(Items))
                {
                    if (pair.Value.Expired(now))
                    {
                        Items.Remove(pair.Key);
                        expired.Add(pair.Value);
                    }
                }
            }
            foreach (CacheItem item in expired)
            {
                Dispose(item);
            }
        }

        private static void Dispose(CacheItem item)
        {
            if (item.OnDispose != null)
            {
                item.OnDispose(new CacheDisposeArgs());
            }
        }
    }
}
