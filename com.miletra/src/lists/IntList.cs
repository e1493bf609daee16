/*
 * A List of int with the same three constructors as the base list: empty, with a starting
 * capacity, or filled from a sequence.
 */
using System.Collections.Generic;

namespace com.miletra.lists
{
    /// <summary>
    /// 整数列表（行号、列号等）。
    /// </summary>
    public class IntList : List<int>
    {
        public IntList()
        {
        }

        public IntList(int capacity)
            : base(capacity)
        {
        }

        public IntList(IEnumerable<int> values)
            : base(values)
        {
        }
    }
}
