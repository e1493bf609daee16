/*
 * Implements INLIST, which compares the first argument's string form with each later argument in
 * turn and returns true at the first match. Arguments whose node provides an external sorted list
 * are searched through that list instead of being evaluated. Later arguments are not evaluated
 * once a match is found.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.str
{
    /// <summary>
    /// INLIST(数据, 值1, 值2, ...)：数据（按字符串）等于其中某个值时为真；数据为空时为假。
    /// 给出已排序值列表的参数（IExternalListProvider，如枚举代码表）按其中的全部值判断。
    /// </summary>
    public class InList : Function
    {
        public InList()
            : base("INLIST", "在列表中", "字符串函数")
        {
            Description = "判断数据是否是所列的值之一";
            IsInfiniteParameter = true;
            appendParameter("Value", "数据");
            appendParameter("Item", "值");
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.BOOLEAN;
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            AbstractData v = parameters[0].GetResult(context);
            // A null first argument gives false without evaluating any item, even if an item is
            // null too.
            if (v.isNull)
                return BoolData.FALSE;
            string text = v.AsString;
            for (int i = 1; i < parameters.Count; i++)
            {
                IExternalListProvider list = parameters[i] as IExternalListProvider;
                if (list != null)
                {
                    // The provider's node is never evaluated. Its list must be sorted in ordinal
                    // order for the binary search to find entries. A miss moves on to the next
                    // argument, not to false.
                    if (list.GetSortedList().BinarySearch(text, StringComparer.Ordinal) >= 0)
                        return BoolData.TRUE;
                    continue;
                }
                AbstractData item = parameters[i].GetResult(context);
                // Null items are skipped. The comparison is ordinal and case-sensitive on the
                // string forms, so INLIST(5, "3", "5") is true and INLIST("a", "A") is false.
                if (!item.isNull && item.AsString == text)
                    return BoolData.TRUE;
            }
            return BoolData.FALSE;
        }
    }
}
