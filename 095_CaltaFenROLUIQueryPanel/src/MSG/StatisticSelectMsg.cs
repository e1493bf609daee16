/*
 * Holds an operation name and one independent boolean per statistic option; several may be true at
 * once, and all default to false.
 */
namespace CaltaFen.ROL.UI.QueryPanel.MSG
{
    public class StatisticSelectMsg
    {
        public string OperateName { get; set; }

        public bool LastMonth { get; set; }

        public bool LastYear { get; set; }

        public bool YearOnYear { get; set; }

        public bool LinkRelativeRatio { get; set; }

        public bool Proportion { get; set; }

        public bool GrowthRateToLastYear { get; set; }


        public bool CurrentPeriodNum { get; set; }
    }
}
