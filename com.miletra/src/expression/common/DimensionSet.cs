/*
 * Immutable, sorted set of dimension names built only through ValueOf, which drops null or empty
 * names, removes duplicates and sorts ordinally. Add, Remove and Combine never change an instance:
 * they build a list and pass it back through ValueOf, so the same rules apply. Sorted order lets
 * IndexOf use binary search and lets Equals compare the arrays position by position.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.miletra.expression.common
{
    /// <summary>
    /// 不可变的维度名集合，按名称排序（序数比较），不含重复。
    /// </summary>
    [Serializable]
    public sealed class DimensionSet : IEnumerable<string>
    {
        public static readonly DimensionSet Empty = new DimensionSet(new string[0]);

        /// <summary>
        /// Sorted ordinally with no duplicates or empty names, and never modified after
        /// construction, so instances can be shared.
        /// </summary>
        private readonly string[] _names;

        private DimensionSet(string[] sortedNames)
        {
            _names = sortedNames;
        }

        public static DimensionSet ValueOf(IEnumerable<string> names)
        {
            if (names == null)
                return Empty;
            DimensionSet set = names as DimensionSet;
            // An existing set is returned as is, since it is already normalized.
            if (set != null)
                return set;
            SortedSet<string> sorted = new SortedSet<string>(StringComparer.Ordinal);
            foreach (string name in names)
            {
                // Null and empty names are dropped silently; for example, {"b", "", "a", "b"}
                // becomes a;b.
                if (!string.IsNullOrEmpty(name))
                    sorted.Add(name);
            }
            // Input that yields no names maps to the shared Empty instance.
            if (sorted.Count == 0)
                return Empty;
            string[] array = new string[sorted.Count];
            sorted.CopyTo(array);
            return new DimensionSet(array);
        }

        public static DimensionSet ValueOf(params string[] names)
        {
            return ValueOf((IEnumerable<string>)names);
        }

        /// <summary>加入一个维度后的集合</summary>
        public static DimensionSet Add(DimensionSet set, string name)
        {
            if (set == null)
                set = Empty;
            // Adding a name already present returns the same instance. A null name fails Contains,
            // is appended, and is then dropped by ValueOf, giving an equal set.
            if (set.Contains(name))
                return set;
            List<string> list = new List<string>(set._names);
            list.Add(name);
            return ValueOf(list);
        }

        /// <summary>与另一组维度合并后的集合</summary>
        public DimensionSet Combine(IEnumerable<string> names)
        {
            // A null argument returns this instance; otherwise ValueOf deals with duplicates and
            // empty names.
            if (names == null)
                return this;
            List<string> list = new List<string>(_names);
            list.AddRange(names);
            return ValueOf(list);
        }

        /// <summary>去掉一个维度后的集合</summary>
        public static DimensionSet Remove(DimensionSet set, string name)
        {
            // A null set gives Empty, and a missing name returns the set unchanged.
            if (set == null || !set.Contains(name))
                return set ?? Empty;
            List<string> list = new List<string>(set._names);
            list.Remove(name);
            return ValueOf(list);
        }

        public int Count
        {
            get { return _names.Length; }
        }

        public string this[int index]
        {
            get { return _names[index]; }
        }

        public int IndexOf(string name)
        {
            if (name == null)
                return -1;
            int i = Array.BinarySearch(_names, name, StringComparer.Ordinal);
            // BinarySearch returns a negative complement when the name is absent, and any negative
            // result becomes -1.
            return i < 0 ? -1 : i;
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        public bool ContainsAll(IEnumerable<string> names)
        {
            foreach (string name in names)
            {
                if (!Contains(name))
                    return false;
            }
            return true;
        }

        public bool ContainsAny(IEnumerable<string> names)
        {
            foreach (string name in names)
            {
                if (Contains(name))
                    return true;
            }
            return false;
        }

        public IEnumerator<string> GetEnumerator()
        {
            return ((IEnumerable<string>)_names).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _names.GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            DimensionSet other = obj as DimensionSet;
            if (other == null || other.Count != Count)
                return false;
            for (int i = 0; i < _names.Length; i++)
            {
                // Pairwise comparison is enough because both arrays are sorted with the same
                // ordinal order.
                if (!string.Equals(_names[i], other._names[i], StringComparison.Ordinal))
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            int hash = 17;
            // Order-sensitive hash over the sorted names, so equal sets hash alike.
            foreach (string name in _names)
                hash = hash * 31 + name.GetHashCode();
            return hash;
        }

        /// <summary>以分号连接的维度名</summary>
        public override string ToString()
        {
            // For example, names a and b give "a;b".
            return string.Join(";", _names);
        }
    }
}
