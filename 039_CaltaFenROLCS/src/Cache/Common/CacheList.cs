/*
 * Keeps an ordered list of CacheItemBase entries together with a key dictionary for direct lookup,
 * and as a CacheBase it can be cleared through CacheCenter. Both collections are changed together:
 * adds skip keys already present and removal drops from both, so each key appears at most once.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.CS.Gache.Tree;

namespace CaltaFen.ROL.CS.Cache.Common
{
    public class CacheList : CacheBase
    {
        private List<CacheItemBase> _cacheList = new List<CacheItemBase>();
        private Dictionary<string, CacheItemBase> _cacheFinder = new Dictionary<string, CacheItemBase>();

        public int Count { get { return _cacheList.Count; } }

        public override void ClearCache()
        {
            _cacheList.Clear();
            _cacheFinder.Clear();
        }

        public List<CacheItemBase> GetCacheList()
        {
            // Returns the live list; items added to it directly are not entered in the key
            // dictionary, so FindCacheItemBy and RemoveByKey do not see them.
            return _cacheList;
        }

        public void AddItem(CacheItemBase cacheItem)
        {
            // A duplicate key is silently ignored and the first item is kept.
            if (!_cacheFinder.ContainsKey(cacheItem.Key))
            {
                _cacheList.Add(cacheItem);
                _cacheFinder.Add(cacheItem.Key, cacheItem);
            }
        }

        public void AddRange(CacheItemBase[] cacheItems)
        {
            foreach (CacheItemBase cacheItem in cacheItems)
            {
                AddItem(cacheItem);
            }
        }

        public CacheItemBase FindCacheItemBy(string key)
        {
            CacheItemBase cacheItem;

            if (_cacheFinder.TryGetValue(key, out cacheItem))
            {
                return cacheItem;
            }
            return null;
        }

        public void RemoveByKey(string key)
        {
           // An unknown key makes Remove return false and skips the scan; otherwise the scan
           // removes the first list item with the same ordinal key, which is the one AddItem
           // stored, since keys are unique.
           if (_cacheFinder.Remove(key))
           {
               int i = 0;
               foreach (CacheItemBase item in _cacheList)
               {
                   if (item.Key.Equals(key))
                   {
                       _cacheList.RemoveAt(i);
                       break;
                   }
                   i++;
               }
           }
        }
    }
}
