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
        /// Du: the value RecordQueryModel.GetConditionSelectCode uses.
        /// </summary>
        Du = 8,
        /// <summary>
        /// Filter result: the value QueryWorkspace.RefreshAllBlocks and QueryWorkspace.GetConditionSelectCode use.
        /// </summary>
        FilterResult = 9,
        None = qpt_None,
        /// <summary>
        /// Self: the value QueryBlock.IsMaxDetail uses.
        /// </summary>
        Self = 10,
        /// <summary>
        /// Series: the value ExpModelBuilder.GetConditionSelectCode uses.
        /// </summary>
        Series = 11,
        /// <summary>
        /// Summary entity item code: the value QueryBlockItemService.InitSelectCodeAndSelectTitle uses.
        /// </summary>
        SummaryEntityItemCode = 12,
        /// <summary>
        /// User variable: the value QueryGlobalBase.ChangeModalId uses.
        /// </summary>
        UserVariable = 13,
        /// <summary>
        /// Week day: the value QueryBlockModelManager.CallExecute uses.
        /// </summary>
        WeekDay = 14,
    }
}
