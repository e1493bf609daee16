namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// The table positions number from one; the header alignments qhaLeft (also the value of an
    /// unset field), qhaCenter and qhaRight are 0-2.
    /// </summary>
    public enum QueryTitleAlign : byte
    {
        qhaLeft = 0,

        qhaCenter = 1,

        qhaRight = 2,

        /// <summary>
        /// Table_Up_Right
        /// </summary>
        qta_TableUp_Right = 1,
        /// <summary>
        /// Table_Up_RightMiddle
        /// </summary>
        qta_TableUP_Middle = 2,
        /// <summary>
        /// Table_Up_Left
        /// </summary>
        qta_TableUp_Left = 3,
        /// <summary>
        /// Table_Top_Right
        /// </summary>
        qta_TableTop_Right = 4,
        /// <summary>
        /// Table_Top_Middle
        /// </summary>
        qta_TableTop_Middle = 5,
        /// <summary>
        /// Table_Top_Left
        /// </summary>
        qta_TableTop_Left = 6,
        /// <summary>
        /// Table_Down_Right
        /// </summary>
        qta_TableDown_Right = 7,
        /// <summary>
        /// Table_Down_Middle
        /// </summary>
        qta_TableDown_Middle = 8,
        /// <summary>
        /// Table_Down_Left
        /// </summary>
        qta_TableDown_Left = 9,
        /// <summary>
        /// Table_Bottom_Right
        /// </summary>
        qta_TableBottom_Right = 10,
        /// <summary>
        /// Table_Bottom_Middle
        /// </summary>
        qta_TableBottom_Middle = 11,
        /// <summary>
        /// Table_Bottom_Left
        /// </summary>
        qta_TableBottom_Left = 12
    }
}
