namespace com.miletra.expression.query
{
    /// <summary>
    /// 查询中的一个 SQL 表达式列（如自定义列、排序号），附在一个查询表上；由 QueryAllocator.AllocSqlExpr 分配，
    /// 同一表上相同的表达式只分配一次，UID 与查询字段的 UID 不重复。
    /// </summary>
    public class QuerySqlExpr
    {
        internal QuerySqlExpr(int uid, QueryTable table, string sqlExpr, int dataType)
        {
            UID = uid;
            Table = table;
            SqlExpr = sqlExpr;
            DataType = dataType;
        }

        public int UID { get; private set; }

        /// <summary>所在的查询表</summary>
        public QueryTable Table { get; private set; }

        /// <summary>SQL 表达式</summary>
        public string SqlExpr { get; private set; }

        /// <summary>结果的数据类型（DataType）</summary>
        public int DataType { get; private set; }

        public override string ToString()
        {
            return SqlExpr;
        }
    }
}
