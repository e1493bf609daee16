/*
 * Implements LAST, which scans the flattened arguments from the end and returns the first non-null
 * value it meets, or null when none exists.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>LAST(数据,...)：最后一个非空值</summary>
    public class Last : StatFunction
    {
        public Last()
            : base("LAST", "最后一个值")
        {
            Description = "LAST(数据,...)：最后一个非空值";
        }

        public override int judgeResultType(NodeList parameters)
        {
            // The declared type is the first parameter's type, even though the value normally
            // comes from a later argument.
            return parameters.Count == 0 ? DataType.UNKNOWN : parameters[0].GetResultType();
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            for (int i = values.Count - 1; i >= 0; i--)
            {
                // LAST(1, 5, null) gives 5. The trailing null is passed over.
                if (!values[i].isNull)
                    return values[i];
            }
            return ObjectData.NULL;
        }
    }
}
