/*
 * Bit flags choosing time-point figures; they combine with |, so 0x1 | 0x8 = 9 selects
 * current-period amount and same-period growth rate.
 */
using System;

namespace CaltaFen.ROL.Query
{
    [Flags]
    public enum TimePointFieldOptions
    {
        AmountOfCurrentPeriod = 0x1,
        GrowthOfCurrentPeriod = 0x2,
        GrowthOfCurrentYear = 0x4,
        GrowthRateOnTheSamePeriod = 0x8, //OnTheSamePeriodLastYear
        GrowthAmountOnTheSamePeriod = 0x10, //OnTheSamePeriodLastYear
        GrowthRateOnAnnulus = 0x20,
        GrowthAmountOnAnnulus = 0x40

    }
}
