using com.miletra.period;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// 预算时期类型：CommonMethod.GetDefaultPeriod 所取的时期类型值。
    /// </summary>
    public static class BudgetPeriod
    {
        /// <summary>月度</summary>
        public const int Month = PeriodType.MONTH;
    }
}
