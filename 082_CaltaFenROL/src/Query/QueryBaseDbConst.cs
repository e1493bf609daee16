/*
 * Exposes the modal ID column of the query block table as a compile-time copy of
 * QueryTableFieldConst.
 */
namespace CaltaFen.ROL.Query
{
    /// <summary>
    /// 查询块表（QueryBlock）的列名，取自 QueryTableFieldConst。
    /// </summary>
    public static class QueryBaseDbConst
    {
        public const string qb_ModalId = QueryTableFieldConst.QB_ModalId;
    }
}
