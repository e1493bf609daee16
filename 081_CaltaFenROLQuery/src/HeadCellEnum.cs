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
        /// percent (SurveyGridCommon)
        /// </summary>
        Percent = 5,
        /// <summary>
        /// percent number (SurveyGridCommon)
        /// </summary>
        PercentNumber = 6,
    }
}
