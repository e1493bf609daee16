/*
 * Implements COUNT as the number of non-null values once list arguments have been expanded. Zeros
 * are counted like any other value.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>COUNT(数据,...)：非空值的个数</summary>
    public class Count : StatFunction
    {
        public Count()
            : base("COUNT", "计数")
        {
            Description = "COUNT(数据,...)：非空值的个数";
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.INTEGER;
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            // Example: COUNT(0, null, "a") gives 2, because only the null is left out.
            return new IntData(CountOf(values, false, false));
        }
    }
}
