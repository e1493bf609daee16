namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Implicit values run 0–4. Default is 0, and inserting a member renumbers every member after
    /// it.
    /// </summary>
    public enum HeadCellEnum
    {
        Default,
        Percentage,
        Thousandths,
        ThoundMark,
        MaxDetailOfPercentage,
        /// <summary>
        /// Percent: the value SurveyGridCommon.RecursiveInColDirect and SurveyGridCommon.RecursiveInRowDirect use.
        /// </summary>
        Percent = 5,
        /// <summary>
        /// Percent number: the value SurveyGridCommon.RecursiveInColDirect and SurveyGridCommon.RecursiveInRowDirect use.
        /// </summary>
        PercentNumber = 6,
    }
}
