/*
 * Implements COUNTINCLUDENULL, which counts every collected value, null or not, after list
 * arguments are expanded.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>COUNTINCLUDENULL(数据,...)：值的个数，空值也计入</summary>
    public class CountIncludeNull : StatFunction
    {
        public CountIncludeNull()
            : base("COUNTINCLUDENULL", "计数（计空值）")
        {
            Description = "COUNTINCLUDENULL(数据,...)：值的个数，空值也计入";
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.INTEGER;
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            // Example: COUNTINCLUDENULL(1, null, null) gives 3. An expanded list contributes one
            // count per item.
            return new IntData(CountOf(values, true, false));
        }
    }
}
