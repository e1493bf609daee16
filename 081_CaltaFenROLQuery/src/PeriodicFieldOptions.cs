/*
 * Bit flags that choose which period figures a field yields. Each value is its own bit, so options
 * combine with |; for example, 0x01 | 0x10 gives 0x11.
 */
namespace CaltaFen.ROL.Query
{
    using System;

    [Flags]
    public enum PeriodicFieldOptions
    {
    
        AmountOfCurrentPeriod = 0x01,

        
        AccumulatorOfCurrentYear = 0x02,

       
        AccumulativeGrowthRateOnTheSamePeriod = 0x04,

       
        AccumulativeGrowthAmountOnTheSamePeriod = 0x08,

     
        GrowthRateOnTheSamePeriod = 0x10,

     
        GrowthAmountOnTheSamePeriod = 0x20,

       
        GrowthRateOnAnnulus = 0x40,
    }
}
