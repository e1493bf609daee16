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
        /// Lower center: the value QueryGlobalBase.PrintExcel uses.
        /// </summary>
        lowerCenter = 13,
        /// <summary>
        /// Lower left: the value QueryGlobalBase.PrintExcel uses.
        /// </summary>
        lowerLeft = 14,
        /// <summary>
        /// Lower right: the value QueryGlobalBase.PrintExcel uses.
        /// </summary>
        lowerRight = 15,
        /// <summary>
        /// Upper center: the value QueryGlobalBase.PrintExcel uses.
        /// </summary>
        upperCenter = 16,
        /// <summary>
        /// Upper left: the value QueryGlobalBase.PrintExcel uses.
        /// </summary>
        upperLeft = 17,
        /// <summary>
        /// Upper right: the value QueryGlobalBase.PrintExcel uses.
        /// </summary>
        upperRight = 18,
        /// <summary>
        /// Align lower center: the value QueryGlobalBase.PrintExcel uses.
        /// </summary>
        alignLowerCenter = 19,
        /// <summary>
        /// Align lower left: the value QueryGlobalBase.PrintExcel uses.
        /// </summary>
        alignLowerLeft = 20,
        /// <summary>
        /// Align lower right: the value QueryGlobalBase.PrintExcel uses.
        /// </summary>
        alignLowerRight = 21,
        /// <summary>
        /// Bottom left: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        BottomLeft = 22,
        /// <summary>
        /// Bottom mid: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        BottomMid = 23,
        /// <summary>
        /// Bottom right: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        BottomRight = 24,
        /// <summary>
        /// Down left: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        DownLeft = 25,
        /// <summary>
        /// Down mid: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        DownMid = 26,
        /// <summary>
        /// Down right: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        DownRight = 27,
        fillCenter = qhaCenter,
        fillLeft = qhaLeft,
        fillRight = qhaRight,
        /// <summary>
        /// Top left: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        TopLeft = 28,
        /// <summary>
        /// Top mid: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        TopMid = 29,
        /// <summary>
        /// Top right: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        TopRight = 30,
        /// <summary>
        /// Up left: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        UpLeft = 31,
        /// <summary>
        /// Up mid: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        UpMid = 32,
        /// <summary>
        /// Up right: the value GridBlockCtrl.AddTitle uses.
        /// </summary>
        UpRight = 33,
    }
}
