/*
 * Implements AVGINCLUDENULL by handing the collected values to StatFunction.Average with nulls
 * counted but zeros kept. Nulls therefore raise the divisor and add nothing to the total.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>AVGINCLUDENULL(数据,...)：平均值，空值按零计入</summary>
    public class AvgIncludeNull : StatFunction
    {
        public AvgIncludeNull()
            : base("AVGINCLUDENULL", "平均值（计空值）")
        {
            Description = "AVGINCLUDENULL(数据,...)：平均值，空值按零计入";
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.FLOAT;
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            // Example: 2, null, 4 gives a count of 3 and a total of 6, so the result is 2.0. With
            // no values at all the result is null.
            return Average(values, true, false);
        }
    }
}
