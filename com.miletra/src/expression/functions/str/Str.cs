/*
 * Implements STR, which turns any value into its string form. At run time it uses AsString. When
 * the expression is translated to SQL, it wraps the argument's own SQL in a database-specific
 * conversion. generateSTRExpression takes the node directly, so that SQL text can be built for any
 * node.
 */
using System.Text;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using com.miletra.expression.tosql;

namespace com.miletra.expression.functions.str
{
    /// <summary>STR(数据)：把数据转换为字符串；空值得到空值</summary>
    public class Str : Function
    {
        public Str()
            : base("STR", "转换为字符串", "字符串函数")
        {
            Description = "把数值、日期等数据转换为字符串";
            appendParameter("Value", "数据");
        }

        public override int judgeResultType(NodeList parameters)
        {
            return DataType.STRING;
        }

        public override AbstractData callFunction(ExprExecContext context, NodeList parameters)
        {
            AbstractData v = parameters[0].GetResult(context);
            if (v.isNull)
                return AbstractData.getNullValue(DataType.STRING);
            // A non-null value is converted through AsString, so its text follows that data type's
            // string form.
            return new StringData(v.AsString);
        }

        public override bool canConvertToSQL(int databaseType, NodeList parameters)
        {
            // SQL is produced only for a known database type and only when the argument itself can
            // be written as SQL.
            return databaseType != DatabaseType.UNKNOWN && parameters[0].canConvertToSQL(databaseType);
        }

        public override void generateSQLExpression(int databaseType, NodeList parameters, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign)
        {
            generateSTRExpression(databaseType, sqlBuffer, useNvlCalc, isAssign, parameters[0]);
        }

        /// <summary>写出把 node 的值转换为字符串的 SQL</summary>
        public static void generateSTRExpression(int databaseType, StringBuilder sqlBuffer, bool useNvlCalc, bool isAssign, Node node)
        {
            // The argument's SQL is written between a prefix and a suffix chosen by database type.
            // For example, on SQL Server a node x becomes CAST(x AS NVARCHAR(4000)).
            switch (databaseType)
            {
                case DatabaseType.SqlServer:
                    sqlBuffer.Append("CAST(");
                    node.generateSQLExpression(databaseType, sqlBuffer, useNvlCalc, isAssign);
                    // The cast target is a fixed 4000-character NVARCHAR.
                    sqlBuffer.Append(" AS NVARCHAR(4000))");
                    break;
                case DatabaseType.MY_SQL:
                    sqlBuffer.Append("CAST(");
                    node.generateSQLExpression(databaseType, sqlBuffer, useNvlCalc, isAssign);
                    sqlBuffer.Append(" AS CHAR)");
                    break;
                default:
                    // Every other database type, apart from SQL Server and MySQL, uses TO_CHAR(x).
                    sqlBuffer.Append("TO_CHAR(");
                    node.generateSQLExpression(databaseType, sqlBuffer, useNvlCalc, isAssign);
                    sqlBuffer.Append(')');
                    break;
            }
        }
    }
}
