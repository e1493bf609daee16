/*
 * Exposes the view ID column of the drag table as a compile-time copy of QueryTableFieldConst.
 */
namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 可拖动区域表的列名，取自 QueryTableFieldConst。
    /// </summary>
    public static class QueryDragDefineDbConst
    {
        public const string qdd_ViewId = QueryTableFieldConst.QDD_VIEWID;
    }
}
