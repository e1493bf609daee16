/*
 * Intersects two non-generic lists in one pass over each, using Hashtables for membership and for
 * duplicate suppression.
 */
using System.Collections;

namespace com.miletra.lists
{
    /// <summary>
    /// 列表运算。
    /// </summary>
    public static class SortList
    {
        /// <summary>两个列表的交集：list1 中也在 list2 中的项，次序同 list1，重复的只留一个</summary>
        public static IList ListIntersectWith(IList list1, IList list2)
        {
            // Hashtable cannot take a null key, so non-null items go into the table and null is
            // tracked separately through hasNull and nullAdded.
            Hashtable inSecond = new Hashtable();
            foreach (object item in list2)
            {
                if (item != null)
                    inSecond[item] = item;
            }
            bool hasNull = list2.Contains(null);
            ArrayList result = new ArrayList();
            Hashtable added = new Hashtable();
            bool nullAdded = false;
            // Walks list1 so the result follows its order, e.g. list1 [c, a, c, b] with list2 [b,
            // c] gives [c, b].
            foreach (object item in list1)
            {
                if (item == null)
                {
                    if (hasNull && !nullAdded)
                    {
                        result.Add(null);
                        nullAdded = true;
                    }
                }
                else if (inSecond.ContainsKey(item) && !added.ContainsKey(item))
                {
                    added[item] = item;
                    result.Add(item);
                }
            }
            // A new ArrayList is returned; neither input is modified.
            return result;
        }
    }
}
