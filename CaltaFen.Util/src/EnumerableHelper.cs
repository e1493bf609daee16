/*
 * Copies any sequence into a fresh array, treating null as empty.
 */
using System.Collections.Generic;

namespace CaltaFen.Util
{
    /// <summary>
    /// 集合的辅助方法。
    /// </summary>
    public static class EnumerableHelper
    {
        /// <summary>
        /// 按枚举顺序把集合中的元素复制到一个新数组；集合为 null 时返回空数组。
        /// </summary>
        public static T[] ToArray<T>(IEnumerable<T> items)
        {
            if (items == null)
                return new T[0];
            // Copying through a List enumerates the sequence once, so a lazy query runs only once
            // here.
            return new List<T>(items).ToArray();
        }
    }
}
