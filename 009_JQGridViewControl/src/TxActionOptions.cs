namespace JQGridViewControl
{
    /// <summary>
    /// Bits of the grid's ActOptions, as CttSIHandler.InitGridView combines them with the int
    /// ActOptions directly.
    /// </summary>
    public static class TxActionOptions
    {
        /// <summary>
        /// The user may resize cells: the row (0x0800) and column (0x1000) sizing bits together, as
        /// FormsFrm names them ActSelRowScale and ActSelColScale.
        /// </summary>
        public const int ActionSizeCell = 0x0800 | 0x1000;

        /// <summary>
        /// The user may select a block of cells: the bit GridBlockCtrl names ENABLE_SELECT_MULTI_CELL.
        /// </summary>
        public const int ActionSelectBlock = 0x0004;
    }
}
