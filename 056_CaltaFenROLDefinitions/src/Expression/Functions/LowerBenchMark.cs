/*
 * Exposes the inherited Min statistic under its own name, title and description; the constructor
 * only relabels it, so all evaluation is done by Min.
 */
using com.miletra.expression.functions.stat;

namespace CaltaFen.ROL.Definitions.Expression.Functions
{
    /// <summary>
    /// 下标杆值（微观分析）：LOWERBENCHMARK(数据,...)，分析组内的最低值，空值不计。统计同 MIN。
    /// </summary>
    public class LowerBenchMark : Min
    {
        public LowerBenchMark()
        {
            Name = "LOWERBENCHMARK";
            Title = "下标杆值";
            Description = "LOWERBENCHMARK(数据,...)：分析组内的最低值，空值不计";
        }
    }
}
