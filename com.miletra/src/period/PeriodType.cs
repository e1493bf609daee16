/*
 * Numbers the period types from 1 (YEAR) to 8 (IRREGULAR); PeriodConsts uses these numbers
 * directly as indexes into its tables.
 */
namespace com.miletra.period
{
    /// <summary>
    /// 时期类型。
    /// </summary>
    public static class PeriodType
    {
        public const int YEAR = 1;
        public const int HALF_YEAR = 2;
        public const int SEASON = 3;
        public const int MONTH = 4;
        public const int TENDAY = 5;
        public const int WEEK = 6;
        public const int DAY = 7;
        /// <summary>不定期，只按序号排列</summary>
        public const int IRREGULAR = 8;

        /// <summary>
        /// These are aliases with the same values as the short names above, so either spelling can
        /// be used in comparisons.
        /// </summary>
        public const int PERIOD_TYPE_YEAR = YEAR;
        public const int PERIOD_TYPE_HALFYEAR = HALF_YEAR;
        public const int PERIOD_TYPE_SEASON = SEASON;
        public const int PERIOD_TYPE_MONTH = MONTH;
        public const int PERIOD_TYPE_TENDAY = TENDAY;
        public const int PERIOD_TYPE_WEEK = WEEK;
        public const int PERIOD_TYPE_DAY = DAY;
        public const int PERIOD_TYPE_IRREGULAR = IRREGULAR;
    }
}
