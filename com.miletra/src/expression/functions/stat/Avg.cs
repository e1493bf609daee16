/*
 * AVG statistic function: Calculate receives the values as a list and passes them to Average with
 * both flags false, and the judged result type is always FLOAT.
 */
using System.Collections.Generic;
using com.miletra.expression.data;
using com.miletra.expression.nodes;

namespace com.miletra.expression.functions.stat
{
    /// <summary>AVG(数据,...)：非空值的平均值</summary>
    public class Avg : StatFunction
    {
        public Avg()
            : base("AVG", "平均值")
        {
            Description = "AVG(数据,...)：非空值的平均值";
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.FLOAT;
        }

        protected override AbstractData Calculate(List<AbstractData> values)
        {
            return Average(values, false, false);
        }
    }
}
