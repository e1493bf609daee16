/*
 * Describes a computed SQL column attached to a QueryTable. UID, owning table, SQL text and result
 * type are fixed at construction. The IQueryField members report the table's name, dimensions,
 * modifier and restriction, with the SQL text standing in as the field name. Equality is by
 * reference, which QueryRegion relies on when it avoids adding the same column twice.
 */
using com.miletra.expression.common;
using com.miletra.period;

namespace com.miletra.expression.query
{
    /// <summary>
    /// 查询中的一个 SQL 表达式列（如自定义列、排序号），附在一个查询表上；由 QueryAllocator.AllocSqlExpr 分配，
    /// 同一表上相同的表达式只分配一次，UID 与查询字段的 UID 不重复。
    /// 作为查询字段的描述（IQueryField）时，它是所在表中以 SQL 表达式为“字段名”的一列。
    /// </summary>
    public class QuerySqlExpr : IQueryField
    {
        /// <summary>
        /// Internal: created through QueryAllocator.AllocSqlExpr, which supplies a UID from its
        /// shared counter.
        /// </summary>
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

        public string TableName
        {
            get { return Table.TableName; }
        }

        /// <summary>作为字段名的 SQL 表达式</summary>
        public string FieldName
        {
            get { return SqlExpr; }
        }

        public DimensionSet TableDimensions
        {
            get { return Table.TableDimensions; }
        }

        public PeriodModifier PeriodModifier
        {
            get { return Table.PeriodModifier; }
        }

        public NameValueSet DimensionRestriction
        {
            get { return Table.DimensionRestriction; }
        }

        public override string ToString()
        {
            return SqlExpr;
        }
    }
}
