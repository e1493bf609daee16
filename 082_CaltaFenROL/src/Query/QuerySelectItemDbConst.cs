/*
 * Lists the column names of the query select item table, each mirroring a QueryTableFieldConst
 * value. Because they are const, code that uses them embeds the values when compiled, so changing
 * a source constant means rebuilding every user.
 */
namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 查询选择项表（QuerySelectItem）的列名，取自 QueryTableFieldConst。
    /// </summary>
    public static class QuerySelectItemDbConst
    {
        /// <summary>
        /// The lower-case names map one to one onto the QSI_ constants of the same suffix.
        /// </summary>
        public const string qsi_id = QueryTableFieldConst.QSI_ID;
        public const string qsi_order = QueryTableFieldConst.QSI_ORDER;
        public const string qsi_title = QueryTableFieldConst.QSI_Title;
        public const string qsi_dragid = QueryTableFieldConst.QSI_Dragid;
        public const string qsi_code = QueryTableFieldConst.QSI_Code;
        public const string qsi_FieldType = QueryTableFieldConst.QSI_FieldType;
        public const string qsi_GatherType = QueryTableFieldConst.QSI_GatherType;
        public const string qsi_DotNum = QueryTableFieldConst.QSI_DotNum;
        public const string qsi_TaskId = QueryTableFieldConst.QSI_TaskId;
        public const string qsi_JECS = QueryTableFieldConst.QSI_JECS;
        /// <summary>
        /// The only name that differs from its source: qsi_HotZb takes the value of QSI_IsHotZb.
        /// </summary>
        public const string qsi_HotZb = QueryTableFieldConst.QSI_IsHotZb;
        public const string qsi_ROWNUM = QueryTableFieldConst.QSI_ROWNUM;
        public const string qsi_COLNUM = QueryTableFieldConst.QSI_COLNUM;
        public const string qsi_PREWARM = QueryTableFieldConst.QSI_PREWARM;
        public const string qsi_GUID = QueryTableFieldConst.QSI_GUID;
    }
}
