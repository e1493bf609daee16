/*
 * Keeps key/value pairs in a list that is appended cheaply and sorted lazily. AddLast only records
 * whether the new key breaks ascending order. Every read (GetKey, GetValue, FindFirst) first calls
 * EnsureSorted, so indexes always refer to sorted positions. Sorting is stable, so pairs with
 * equal keys keep their insertion order. FindFirst is a lower-bound binary search over that sorted
 * list.
 */
using System;
using System.Collections.Generic;

namespace com.miletra.lists
{
    /// <summary>
    /// 按键排序、可二分查找的键值对列表。AddLast 在末尾加入，查找前按键（稳定地）排序，
    /// 所以相同的键保持加入的顺序；字符串键按序数比较。
    /// </summary>
    public class KeyValueSearchList<TKey, TValue>
    {
        private readonly List<KeyValuePair<TKey, TValue>> _items;
        private readonly IComparer<TKey> _comparer;
        /// <summary>
        /// True while the pairs are known to be in ascending key order; an empty list counts as
        /// sorted.
        /// </summary>
        private bool _sorted = true;

        public KeyValueSearchList()
            : this(0)
        {
        }

        public KeyValueSearchList(int capacity)
        {
            _items = new List<KeyValuePair<TKey, TValue>>(capacity);
            // String keys use ordinal comparison, so "B" sorts before "a"; other key types use
            // their default comparer.
            _comparer = typeof(TKey) == typeof(string) ? (IComparer<TKey>)StringComparer.Ordinal : Comparer<TKey>.Default;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>在末尾加入一对键值</summary>
        public void AddLast(TKey key, TValue value)
        {
            // Order is broken only when the new key is smaller than the last one. Equal keys keep
            // the list sorted, e.g. keys 1, 2, 2 stay sorted, while 1, 3, 2 clears the flag.
            if (_sorted && _items.Count > 0 && _comparer.Compare(_items[_items.Count - 1].Key, key) > 0)
                _sorted = false;
            _items.Add(new KeyValuePair<TKey, TValue>(key, value));
        }

        public TKey GetKey(int index)
        {
            EnsureSorted();
            return _items[index].Key;
        }

        public TValue GetValue(int index)
        {
            EnsureSorted();
            return _items[index].Value;
        }

        /// <summary>
        /// 找键为 key 的第一项：找到时返回 true；index 是第一个不小于 key 的位置（都小于时为 Count）。
        /// </summary>
        public bool FindFirst(TKey key, out int index)
        {
            EnsureSorted();
            int low = 0;
            int high = _items.Count;
            while (low < high)
            {
                // Lower-bound search, e.g. for keys [1, 3, 3, 5] and key 3: mid=2 (3, not less)
                // gives high=2; mid=1 (3) gives high=1; mid=0 (1 < 3) gives low=1. The result is
                // index 1 and true. Searching for 4 gives index 3 and false.
                int mid = (low + high) / 2;
                if (_comparer.Compare(_items[mid].Key, key) < 0)
                    low = mid + 1;
                else
                    high = mid;
            }
            index = low;
            return low < _items.Count && _comparer.Compare(_items[low].Key, key) == 0;
        }

        private void EnsureSorted()
        {
            if (_sorted)
                return;
            // 带原位置排序，相同的键保持加入的顺序
            var indexed = new List<KeyValuePair<int, KeyValuePair<TKey, TValue>>>(_items.Count);
            for (int i = 0; i < _items.Count; i++)
                indexed.Add(new KeyValuePair<int, KeyValuePair<TKey, TValue>>(i, _items[i]));
            // List.Sort is not stable, so ties are broken by original position; this keeps equal
            // keys in the order they were added.
            indexed.Sort((a, b) =>
            {
                int c = _comparer.Compare(a.Value.Key, b.Value.Key);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            for (int i = 0; i < indexed.Count; i++)
                _items[i] = indexed[i].Value;
            _sorted = true;
        }
    }
}
