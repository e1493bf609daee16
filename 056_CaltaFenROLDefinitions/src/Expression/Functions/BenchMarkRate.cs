/*
 * Shared helper for the rate functions. It splits their arguments into the compared value and the
 * group, then turns the value and the benchmark into a float ratio.
 */
using System.Linq;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace CaltaFen.ROL.Definitions.Expression.Functions
{
    /// <summary>
    /// 微观分析的比率函数共用的计算：XXXRATE(值, 数据,...) 的第一个参数是比较的值，其后的参数是分析组的数据。
    /// </summary>
    internal static class BenchMarkRate
    {
        /// <summary>分析组的数据：第一个参数之后的参数</summary>
        public static NodeList GroupOf(NodeList parameters)
        {
            // AVGRATE(6, 2, 4) gives a group of the nodes 2 and 4. With only one argument the
            // group is empty.
            return new NodeList(parameters.Skip(1));
        }

        /// <summary>值与基准之比；任一为空或基准为 0 时为空</summary>
        public static AbstractData Of(AbstractData value, AbstractData benchMark)
        {
            // A value of 3 with a benchmark of 4 gives 0.75. A zero benchmark returns NULL instead
            // of dividing.
            if (value == null || value.isNull || benchMark == null || benchMark.isNull || benchMark.AsFloat == 0)
                return ObjectData.NULL;
            return new FloatData(value.AsFloat / benchMark.AsFloat);
        }
    }
}
