/*
 * Collects dimension names while they are being gathered, pairing a list for insertion order with
 * a hash set for fast duplicate checks. Add and Remove change both together, which keeps them in
 * step.
 */
using System.Collections;
using System.Collections.Generic;

namespace com.miletra.expression.common
{
    /// <summary>
    /// 正在收集的维度名称：保持加入的顺序，同一维度只出现一次；收集完后以 DimensionSet.ValueOf 得到维度集合。
    /// </summary>
    public class DimensionCollection : IEnumerable<string>
    {
        private readonly List<string> _names = new List<string>();
        private readonly HashSet<string> _set = new HashSet<string>();

        public int Count
        {
            get { return _names.Count; }
        }

        public string this[int index]
        {
            get { return _names[index]; }
        }

        /// <summary>加入一个维度，已有时不再加入</summary>
        public bool Add(string name)
        {
            // The set decides duplicates first, so the list gets each name only once; a repeat
            // returns false.
            if (!_set.Add(name))
                return false;
            _names.Add(name);
            return true;
        }

        /// <summary>加入多个维度</summary>
        public void AddAll(IEnumerable<string> names)
        {
            foreach (string name in names)
                Add(name);
        }

        /// <summary>并入另一组维度（同 AddAll）</summary>
        public void UnionWith(IEnumerable<string> names)
        {
            AddAll(names);
        }

        public bool Contains(string name)
        {
            return _set.Contains(name);
        }

        public bool Remove(string name)
        {
            if (!_set.Remove(name))
                return false;
            // Removes from the list only after the set confirms the name was present, keeping both
            // collections in step.
            _names.Remove(name);
            return true;
        }

        /// <summary>
        /// Enumerates in insertion order, unlike DimensionSet, which sorts its names.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            return _names.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
