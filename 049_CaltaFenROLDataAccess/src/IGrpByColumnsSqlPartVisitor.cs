using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    ///     拼接 group by（或 order by）子句的访问者：各部分按数据库类型写出 sql 片段和列。
    /// </summary>
    public interface IGrpByColumnsSqlPartVisitor
    {
        /// <summary>目标数据库类型，决定 rollup/cube 的写法。</summary>
        DatabaseType DbType { get; }

        /// <summary>追加一段 sql 文本。</summary>
        void AppendSql(string sqlPart);

        /// <summary>追加索引为 columnIndex 的列。</summary>
        void AppendColumn(int columnIndex);
    }
}
