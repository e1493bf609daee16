/*
 * Implements COUNTIGNOREZERO, which counts non-null values but skips numeric zeros, through
 * StatFunction.CountOf.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>COUNTIGNOREZERO(数据,...)：非空且非零的值的个数</summary>
    public class CountIgnoreZero : StatFunction
    {
        public CountIgnoreZero()
            : base("COUNTIGNOREZERO", "计数（不计零）")
        {
            Description = "COUNTIGNOREZERO(数据,...)：非空且非零的值的个数";
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.INTEGER;
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            // Only values of a numeric type that equal zero are skipped. COUNTIGNOREZERO(0, 5,
            // null, "a") gives 2, counting 5 and "a".
            return new IntData(CountOf(values, false, true));
        }
    }
}
