namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 排序号列（AddSortNoItem）的编号方式：SortNoNode 把 2 写成 dense_rank，3 写成 row_number，其他写成 rank
    /// </summary>
    public static class EntityQuerySortMode
    {
        /// <summary>
        /// 按排序字段依次编号（row_number），相同值也各得一个序号
        /// </summary>
        public const int Order = 3;
    }
}
