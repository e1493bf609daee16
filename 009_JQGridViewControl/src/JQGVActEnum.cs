namespace JQGridViewControl
{
    using System;

    /// <summary>
    /// Bits of the grid's ActOptions, as AnnotationForm sets them.
    /// </summary>
    [Flags]
    public enum JQGVActEnum
    {
        /// <summary>
        /// No action on the cells; the Tab key moves to the next cell; a selection cannot be emptied.
        /// </summary>
        NOACTION_CANTABKEYTO_CANTEMPTYINSEL = 0x20000, // value chosen here: a bit no ActOptions literal in the tree uses

        /// <summary>
        /// The user cannot paste into the grid.
        /// </summary>
        CANNOTPASTE = 0x40000, // value chosen here: a bit no ActOptions literal in the tree uses
    }
}
