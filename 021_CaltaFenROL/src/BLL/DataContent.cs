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
        /// add total row (FormEditorBase)
        /// </summary>
        AddTotalRow = 4,
        /// <summary>
        /// dc all (FormEditor.Research)
        /// </summary>
        DcAll = 5,
        /// <summary>
        /// dc alternate (FormEditor.Research)
        /// </summary>
        DcAlternate = 6,
        /// <summary>
        /// dc none (FormEditor.Research)
        /// </summary>
        DcNone = 7,
        /// <summary>
        /// only show total row (FormEditorBase)
        /// </summary>
        OnlyShowTotalRow = 8,
        /// <summary>
        /// original data (FormEditorBase)
        /// </summary>
        OriginalData = 9,
    }
}
