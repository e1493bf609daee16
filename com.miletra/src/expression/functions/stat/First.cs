/*
 * Implements FIRST, which returns the earliest non-null value among the flattened arguments, or
 * null when every value is null.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>FIRST(数据,...)：第一个非空值</summary>
    public class First : StatFunction
    {
        public First()
            : base("FIRST", "第一个值")
        {
            Description = "FIRST(数据,...)：第一个非空值";
        }

        public override int judgeResultType(NodeList parameters)
        {
            // The declared type comes from the first parameter node, even though the returned
            // value may come from a later argument.
            return parameters.Count == 0 ? DataType.UNKNOWN : parameters[0].GetResultType();
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            foreach (AbstractData v in values)
            {
                // The value object itself is returned, so its own data type is kept. FIRST(null,
                // 7, 9) gives 7.
                if (!v.isNull)
                    return v;
            }
            return ObjectData.NULL;
        }
    }
}
