/*
 * AVGIGNOREZERO statistic function: the same as Avg except that Calculate passes true as Average's
 * third argument; the judged result type is always FLOAT.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>AVGIGNOREZERO(数据,...)：非空且非零的值的平均值</summary>
    public class AvgIgnoreZero : StatFunction
    {
        public AvgIgnoreZero()
            : base("AVGIGNOREZERO", "平均值（不计零）")
        {
            Description = "AVGIGNOREZERO(数据,...)：非空且非零的值的平均值";
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.FLOAT;
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            return Average(values, false, true);
        }
    }
}
