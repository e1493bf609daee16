/*
 * A Dictionary with two lookups that return the default instead of throwing: KeyOf finds a key by
 * its value, and ValueOf reads a value for a key that may be null or absent.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Client.EntityTree
{
    /// <summary>
    /// 键值表（实体键 → 标题），可由值反查键。
    /// </summary>
    public class HashList<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// 取值为 value 的第一个键；没有时返回键类型的默认值（字符串为 null）。
        /// </summary>
        public TKey KeyOf(TValue value)
        {
            var comparer = EqualityComparer<TValue>.Default;
            // This is a linear scan in Dictionary enumeration order, which is unspecified, so with
            // duplicate values the "first" key found is not necessarily the first one added.
            foreach (var pair in this)
            {
                if (comparer.Equals(pair.Value, value))
                {
                    return pair.Key;
                }
            }
            return default(TKey);
        }

        /// <summary>
        /// 键 key 的值；没有该键时返回值类型的默认值（字符串为 null）。
        /// </summary>
        public TValue ValueOf(TKey key)
        {
            TValue value;
            // The null check avoids the ArgumentNullException that TryGetValue throws for a null
            // key.
            return key != null && TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}
