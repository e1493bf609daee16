/*
 * Exposes the inherited Max statistic under its own name, title and description; the constructor
 * only relabels it, so all evaluation is done by Max.
 */
using com.miletra.expression.functions.stat;

namespace CaltaFen.ROL.Definitions.Expression.Functions
{
    /// <summary>
    /// 上标杆值（微观分析）：UPPERBENCHMARK(数据,...)，分析组内的最高值，空值不计。统计同 MAX。
    /// </summary>
    public class UpperBenchMark : Max
    {
        public UpperBenchMark()
        {
            Name = "UPPERBENCHMARK";
            Title = "上标杆值";
            Description = "UPPERBENCHMARK(数据,...)：分析组内的最高值，空值不计";
        }
    }
}
