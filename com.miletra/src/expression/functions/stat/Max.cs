/*
 * Implements MAX as the largest non-null value by AbstractData.compare, using StatFunction.Extreme
 * with sign 1.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>MAX(数据,...)：最大值，空值不计</summary>
    public class Max : StatFunction
    {
        public Max()
            : base("MAX", "最大值")
        {
            Description = "MAX(数据,...)：最大值，空值不计";
        }

        public override int judgeResultType(NodeList parameters)
        {
            return parameters.Count == 0 ? DataType.UNKNOWN : parameters[0].GetResultType();
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            // Ties keep the earliest value, because a later value replaces the current one only
            // when it compares strictly greater. MAX(3, null, 7, 7) returns the first 7.
            return Extreme(values, 1);
        }
    }
}
