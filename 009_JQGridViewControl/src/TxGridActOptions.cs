namespace JQGridViewControl
{
    using System;

    /// <summary>
    /// Bits of the grid's ActOptions, as DataUploadTab sets and clears them.
    /// </summary>
    [Flags]
    public enum TxGridActOptions
    {
        /// <summary>
        /// Part of the cells is locked.
        /// </summary>
        txActLockPartCell = 0x800000, // value chosen here: a bit no ActOptions literal in the tree uses

        /// <summary>
        /// The grid repaints on each update.
        /// </summary>
        txActUpdateAndPaint = 0x1000000, // value chosen here: a bit no ActOptions literal in the tree uses
    }
}
