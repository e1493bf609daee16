/*
 * Expression function that divides its first argument by the statistic the inherited Avg computes
 * over the remaining arguments. The division and its null rules are left to BenchMarkRate.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions.stat;
using com.miletra.expression.nodes;

namespace CaltaFen.ROL.Definitions.Expression.Functions
{
    /// <summary>
    /// 平均值比率（微观分析）：AVGRATE(值, 数据,...)，值与分析组平均值之比；分析组的统计同 AVG。
    /// </summary>
    public class AvgRate : Avg
    {
        public AvgRate()
        {
            Name = "AVGRATE";
            Title = "平均值比率";
            appendParameter("Data", "分析组的数据");
            Description = "AVGRATE(值, 数据,...)：值与分析组平均值之比，基准为空或为0时为空";
        }

        /// <summary>
        /// The result is always FLOAT, whatever the argument types, because it is either a quotient
        /// or null.
        /// </summary>
        public override int judgeResultType(NodeList parameters)
        {
            return DataType.FLOAT;
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            // If Avg returns 4 for the group, a value of 6 gives 1.5.
            return BenchMarkRate.Of(parameters[0].GetResult(context), base.callFunction(context, BenchMarkRate.GroupOf(parameters)));
        }
    }
}
