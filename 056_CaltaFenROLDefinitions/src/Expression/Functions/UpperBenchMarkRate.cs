/*
 * Ratio of a value to its group's maximum: the first argument is split off, the rest are handed to
 * the inherited Max, and BenchMarkRate does the division.
 */
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.functions.stat;
using com.miletra.expression.nodes;

namespace CaltaFen.ROL.Definitions.Expression.Functions
{
    /// <summary>
    /// 上标杆比率（微观分析）：UPPERBENCHMARKRATE(值, 数据,...)，值与分析组最高值（上标杆值）之比；分析组的统计同 MAX。
    /// </summary>
    public class UpperBenchMarkRate : Max
    {
        public UpperBenchMarkRate()
        {
            Name = "UPPERBENCHMARKRATE";
            Title = "上标杆比率";
            appendParameter("Data", "分析组的数据");
            Description = "UPPERBENCHMARKRATE(值, 数据,...)：值与分析组最高值（上标杆值）之比，基准为空或为0时为空";
        }

        /// <summary>
        /// The result is FLOAT regardless of what Max would report.
        /// </summary>
        public override int judgeResultType(NodeList parameters)
        {
            return DataType.FLOAT;
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            // When Max returns 12 for the group 4, 8, 12, a value of 6 gives 0.5.
            return BenchMarkRate.Of(parameters[0].GetResult(context), base.callFunction(context, BenchMarkRate.GroupOf(parameters)));
        }
    }
}
