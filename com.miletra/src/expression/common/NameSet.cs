/*
 * Ordered list of distinct names backed by a single List<string>. Add and AddAll skip names that
 * are already present, so insertion order is kept and duplicates never appear. Every lookup is a
 * linear, case-sensitive scan. The same names in a different order count as different sets to
 * CompareTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace com.miletra.expression.common
{
    /// <summary>
    /// 名称的集合（如维度名、表别名）：保持加入的顺序，同一名称只出现一次。
    /// CompareTo 先比名称个数，个数相同时依次比较各名称（序数比较）。
    /// </summary>
    public class NameSet : IEnumerable<string>, IComparable<NameSet>, INameCollection
    {
        private readonly List<string> _names;

        public NameSet()
        {
            _names = new List<string>();
        }

        /// <summary>预留 capacity 个名称的空间</summary>
        public NameSet(int capacity)
        {
            _names = new List<string>(capacity);
        }

        public int Count
        {
            get { return _names.Count; }
        }

        public string this[int index]
        {
            get { return _names[index]; }
        }

        /// <summary>
        /// Returns false and leaves the set unchanged when the name is already present. A null name
        /// can be stored once, like any other value.
        /// </summary>
        public bool Add(string name)
        {
            if (_names.Contains(name))
                return false;
            _names.Add(name);
            return true;
        }

        public void AddAll(IEnumerable<string> names)
        {
            if (names == null)
                return;
            foreach (string name in names)
                Add(name);
        }

        public bool Remove(string name)
        {
            return _names.Remove(name);
        }

        public void RemoveAll(IEnumerable<string> names)
        {
            if (names == null)
                return;
            // One Remove per name is enough because Add never lets a name appear twice. Names that
            // are not present are ignored.
            foreach (string name in names)
                _names.Remove(name);
        }

        public bool Contains(string name)
        {
            return _names.Contains(name);
        }

        public int CompareTo(NameSet other)
        {
            if (other == null)
                return 1;
            // The count decides first: {"a","b"} sorts after {"z"} because 2 > 1, whatever the
            // letters are.
            if (_names.Count != other._names.Count)
                return _names.Count.CompareTo(other._names.Count);
            for (int i = 0; i < _names.Count; i++)
            {
                int c = string.CompareOrdinal(_names[i], other._names[i]);
                if (c != 0)
                    return c;
            }
            return 0;
        }

        public IEnumerator<string> GetEnumerator()
        {
            return _names.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            // Names are not escaped, so a name that contains a comma cannot be told apart in the
            // output.
            return string.Join(",", _names);
        }
    }
}
