/*
 * Keeps per-column filter value lists and tests rows against them. QueryTableColFilterValues
 * stores raw lists keyed by query field UID. EvalColFilterValues stores them keyed by column index
 * as sorted arrays, so IsRowFiltered can binary-search each cell value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.query;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    public class QueryTableColFilterValues : Dictionary<int, IList>
    {
        /// <summary>
        /// Returns null when no list is stored for the field's UID, because TryGetValue leaves v at
        /// its default.
        /// </summary>
        public IList GetColFilterValues(QueryField queryField)
        {
            IList v;
            TryGetValue(queryField.UID, out v);
            return v;
        }

        public void AddColFilterValues(QueryField queryField, IList filterValues)
        {
            // A second list for the same UID throws ArgumentException from Dictionary.Add.
            Add(queryField.UID, filterValues);
        }

    }

    public class EvalColFilterValues : Dictionary<int, Array>
    {
        public void Add(int colIndex, IList filterValues)
        {
            // The sort done here is what lets IsRowFiltered use BinarySearch.
            base.Add(colIndex, ListToSortedArray(filterValues));
        }

        /// <summary>
        /// True only when every filtered column's cell is found in its list, and true when no
        /// filters exist. For example, {5,1,3} is stored as {1,3,5}: a cell of 3 passes, while a
        /// cell of 4 gets a negative index and the row fails.
        /// </summary>
        public bool IsRowFiltered(DataRowImpl newRow)
        {
            object v;
            Array filterValues;
            Type arrayElementType;
            foreach (KeyValuePair<int, Array> kvp in this)
            {
                v = newRow.InternalGetValue(kvp.Key);
                filterValues = kvp.Value;
                arrayElementType = filterValues.GetType().GetElementType();
                // A null cell cannot match a plain value-type array such as int[], so the row
                // fails before the search is tried.
                if (v == null && arrayElementType.IsValueType && !arrayElementType.IsGenericType)
                {
                    return false;
                }
                if (Array.BinarySearch(filterValues, v) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        private static Array ListToSortedArray(IList list)
        {
            if (list is List<int>)
            {
                int[] array = ((List<int>)list).ToArray();
                Array.Sort(array);
                return array;
            }
            else if (list is List<string>)
            {
                string[] array = ((List<string>)list).ToArray();
                Array.Sort(array);
                return array;
            }
            else
            {
                // Other list types are copied into an object array, and Array.Sort throws
                // InvalidOperationException if their elements cannot be compared with each other.
                object[] array = new object[list.Count];
                for (int n = 0, N = list.Count; n < N; n++)
                {
                    array[n] = list[n];
                }
                Array.Sort(array);
                return array;
            }
        }

    }
}
