/*
 * Implements SUM as the total of non-null values, with the result type widened from integer to
 * currency to float by StatFunction.Total. When no value is non-null, the result is null.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>SUM(数据,...)：合计，空值不计</summary>
    public class Sum : StatFunction
    {
        public Sum()
            : base("SUM", "合计")
        {
            Description = "SUM(数据,...)：合计，空值不计";
        }

        public override int judgeResultType(NodeList parameters)
        {
            // The declared type is the first numeric parameter's type, or FLOAT when there is
            // none.
            return NumberType(parameters);
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            return Total(values, false);
        }
    }
}
