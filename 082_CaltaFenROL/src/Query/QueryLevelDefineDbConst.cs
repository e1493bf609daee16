/*
 * Lists the column names of the level table, each a const copy of a QueryTableFieldConst value.
 * Code that uses them embeds these values when compiled.
 */
namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 层级定义表（QueryLevel）的列名，取自 QueryTableFieldConst。
    /// </summary>
    public static class QueryLevelDefineDbConst
    {
        public const string qld_id = QueryTableFieldConst.QLD_ID;
        public const string qld_order = QueryTableFieldConst.QLD_ORDER;
        public const string qld_title = QueryTableFieldConst.QLD_Title;
        public const string qld_Dragid = QueryTableFieldConst.QLD_Dragid;
        public const string qld_Level = QueryTableFieldConst.QLD_Level;
        public const string qld_Visible = QueryTableFieldConst.QLD_Visible;
        /// <summary>
        /// The FieldId name here maps to the constant QLD_Field.
        /// </summary>
        public const string qld_FieldId = QueryTableFieldConst.QLD_Field;
        public const string qld_width = QueryTableFieldConst.QLD_Width;
    }
}
