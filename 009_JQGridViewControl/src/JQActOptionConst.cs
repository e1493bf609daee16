namespace JQGridViewControl
{
    /// <summary>
    /// Bits of the grid's ActOptions, as EnumDataManageForm combines them with the int ActOptions
    /// directly.
    /// </summary>
    public static class JQActOptionConst
    {
        /// <summary>
        /// The user cannot select cells.
        /// </summary>
        public const int actNoSelect = 0x80000; // value chosen here: a bit no ActOptions literal in the tree uses

        /// <summary>
        /// The grid shows no tool tips.
        /// </summary>
        public const int actDisableToolTip = 0x100000; // value chosen here: a bit no ActOptions literal in the tree uses
    }
}
