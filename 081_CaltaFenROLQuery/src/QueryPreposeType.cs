namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// Stored as a byte; the numeric values are persisted, so reordering members changes saved
    /// comparisons.
    /// </summary>
    public enum QueryPreposeType : byte
    {
        /// <summary>
        /// q_None
        /// </summary>
        qpt_None = 0,
        /// <summary>
        /// q_Lower
        /// </summary>
        qpt_Lower = 1,
        /// <summary>
        /// q_LowerEqual
        /// </summary> 
        qpt_LowerEqual = 2,
        /// <summary>
        /// q_Equal
        /// </summary>     
        qpt_Equal = 3,
        /// <summary>
        ///  q_HigherEqual
        /// </summary> 
        qpt_HigherEqual = 4,
        /// <summary>
        /// q_Higher
        /// </summary> 
        qpt_Higher = 5,
        /// <summary>
        /// q_NotEqual
        /// </summary>
        qpt_NotEqual = 6,
        /// <summary>
        /// q_Contain
        /// </summary> 
        qpt_Contain = 7,
        /// <summary>
        /// du (RecordQueryModel)
        /// </summary>
        Du = 8,
        /// <summary>
        /// filter result (QueryWorkspace)
        /// </summary>
        FilterResult = 9,
        None = qpt_None,
        /// <summary>
        /// self (QueryBlock)
        /// </summary>
        Self = 10,
        /// <summary>
        /// series (ExpModelBuilder)
        /// </summary>
        Series = 11,
        /// <summary>
        /// summary entity item code (QueryBlockItemService)
        /// </summary>
        SummaryEntityItemCode = 12,
        /// <summary>
        /// user variable (QueryGlobalBase)
        /// </summary>
        UserVariable = 13,
        /// <summary>
        /// week day (QueryBlockModelManager)
        /// </summary>
        WeekDay = 14,
    }
}
