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
        qta_TableBottom_Left = 12,
        /// <summary>
        /// align lower center (QueryGlobalBase.3)
        /// </summary>
        alignLowerCenter = 13,
        /// <summary>
        /// align lower left (QueryGlobalBase.3)
        /// </summary>
        alignLowerLeft = 14,
        /// <summary>
        /// align lower right (QueryGlobalBase.3)
        /// </summary>
        alignLowerRight = 15,
        /// <summary>
        /// bottom left (GridBlockCtrl)
        /// </summary>
        BottomLeft = 16,
        /// <summary>
        /// bottom mid (GridBlockCtrl)
        /// </summary>
        BottomMid = 17,
        /// <summary>
        /// bottom right (GridBlockCtrl)
        /// </summary>
        BottomRight = 18,
        /// <summary>
        /// down left (GridBlockCtrl)
        /// </summary>
        DownLeft = 19,
        /// <summary>
        /// down mid (GridBlockCtrl)
        /// </summary>
        DownMid = 20,
        /// <summary>
        /// down right (GridBlockCtrl)
        /// </summary>
        DownRight = 21,
        /// <summary>
        /// fill center (QueryGlobalBase.3)
        /// </summary>
        fillCenter = 22,
        /// <summary>
        /// fill left (QueryGlobalBase.3)
        /// </summary>
        fillLeft = 23,
        /// <summary>
        /// fill right (QueryGlobalBase.3)
        /// </summary>
        fillRight = 24,
        /// <summary>
        /// lower center (QueryGlobalBase.3)
        /// </summary>
        lowerCenter = 25,
        /// <summary>
        /// lower left (QueryGlobalBase.3)
        /// </summary>
        lowerLeft = 26,
        /// <summary>
        /// lower right (QueryGlobalBase.3)
        /// </summary>
        lowerRight = 27,
        /// <summary>
        /// top left (GridBlockCtrl)
        /// </summary>
        TopLeft = 28,
        /// <summary>
        /// top mid (GridBlockCtrl)
        /// </summary>
        TopMid = 29,
        /// <summary>
        /// top right (GridBlockCtrl)
        /// </summary>
        TopRight = 30,
        /// <summary>
        /// up left (GridBlockCtrl)
        /// </summary>
        UpLeft = 31,
        /// <summary>
        /// up mid (GridBlockCtrl)
        /// </summary>
        UpMid = 32,
        /// <summary>
        /// upper center (QueryGlobalBase.3)
        /// </summary>
        upperCenter = 33,
        /// <summary>
        /// upper left (QueryGlobalBase.3)
        /// </summary>
        upperLeft = 34,
        /// <summary>
        /// upper right (QueryGlobalBase.3)
        /// </summary>
        upperRight = 35,
        /// <summary>
        /// up right (GridBlockCtrl)
        /// </summary>
        UpRight = 36,
    }
}
