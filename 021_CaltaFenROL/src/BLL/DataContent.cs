namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// The numbers do not follow the order of the names: both together is 2 and total is 3. Keep
    /// the stored values as they are.
    /// </summary>
    public enum DataContent
    {
        Detail = 1,
        Total = 3,
        DetaiAndTotal = 2,
        /// <summary>
        /// Add total row: the value FormEditorBase.DataExport uses.
        /// </summary>
        AddTotalRow = DetaiAndTotal,
        /// <summary>
        /// Dc all: the value FormEditorBase.DataExport uses.
        /// </summary>
        DcAll = DetaiAndTotal,
        /// <summary>
        /// Dc alternate: the value FormEditorBase.DataExport uses.
        /// </summary>
        DcAlternate = Total,
        /// <summary>
        /// Dc none: the value FormEditorBase.DataExport uses.
        /// </summary>
        DcNone = Detail,
        /// <summary>
        /// Only show total row: the value FormEditorBase.DataExport uses.
        /// </summary>
        OnlyShowTotalRow = Total,
        /// <summary>
        /// Original data: the value FormEditorBase.DataExport uses.
        /// </summary>
        OriginalData = Detail,
    }
}
