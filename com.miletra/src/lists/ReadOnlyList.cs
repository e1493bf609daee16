/*
 * Wraps a private copy of the given items, so later changes to the source sequence do not show
 * through. Its static helpers edit a caller's List in place using hash sets.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace com.miletra.lists
{
    /// <summary>
    /// 只读列表，内容是构造时给出的元素的副本。
    /// </summary>
    public class ReadOnlyList<T> : ReadOnlyCollection<T>
    {
        public ReadOnlyList(IEnumerable<T> items)
            : base(new List<T>(items))
        {
        }

        /// <summary>去掉重复的元素，保留每个元素第一次出现的位置</summary>
        public static void RemoveDuplicated(List<T> list)
        {
            HashSet<T> seen = new HashSet<T>();
            // HashSet.Add returns false for an item already seen, so only the second and later
            // occurrences are removed, e.g. [a, b, a, c, b] becomes [a, b, c].
            list.RemoveAll(item => !seen.Add(item));
        }

        /// <summary>从 list 中去掉 except 里有的元素</summary>
        public static void ListExceptWith(List<T> list, IEnumerable<T> except)
        {
            HashSet<T> remove = new HashSet<T>(except);
            // Removes every occurrence of each excluded item, not just the first.
            list.RemoveAll(remove.Contains);
        }
    }
}
