namespace JQGridViewControl
{
    using System;

    /// <summary>
    /// Bits of the grid's ActOptions, as frmManualAdjustCtt sets them.
    /// </summary>
    [Flags]
    public enum TxJQGridActOptions
    {
        /// <summary>
        /// Cells show their text on several lines.
        /// </summary>
        txActCellMultiLine = 0x10000, // value chosen here: a bit no ActOptions literal in the tree uses
    }
}
