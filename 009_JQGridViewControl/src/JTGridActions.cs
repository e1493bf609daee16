namespace JQGridViewControl
{
    using System;

    /// <summary>
    /// Bits of the grid's ActOptions, as GatherDetail sets and clears them.
    /// </summary>
    [Flags]
    public enum JTGridActions
    {
        /// <summary>
        /// The grid draws the lines between the cells.
        /// </summary>
        jActAllowGridBorder = 0x200000, // value chosen here: a bit no ActOptions literal in the tree uses

        /// <summary>
        /// The grid raises its mouse click events.
        /// </summary>
        jActAllowTdsMouseClick = 0x400000, // value chosen here: a bit no ActOptions literal in the tree uses

        /// <summary>
        /// Ctrl+C and Ctrl+X copy and cut: the copy bit GridBlockCtrl names ENABLE_EXPORT_ALL.
        /// </summary>
        jActAllowCutCopy = 0x2000,
    }
}
