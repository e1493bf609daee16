/*
 * Implements LIST, which packs the flattened argument values into one object value so that another
 * statistical function can take them as a single argument.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>LIST(数据,...)：各参数的值组成的集合，作为其它统计函数的参数</summary>
    public class List : StatFunction
    {
        public List()
            : base("LIST", "集合")
        {
            Description = "LIST(数据,...)：各参数的值组成的集合，作为其它统计函数的参数";
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.OBJECT;
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            // The list is already flattened by CollectValues. When this OBJECT value reaches
            // another statistical function, CollectValues expands it again, so SUM(LIST(1, 2), 3)
            // sums 1, 2 and 3.
            return new ObjectData(values);
        }
    }
}
