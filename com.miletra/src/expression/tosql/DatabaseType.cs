/*
 * Writes expression values into SQL text for a target database, chosen by the integer codes below.
 * Output is appended directly to the caller's StringBuilder. String constants are quoted with
 * doubled single quotes, and object names are wrapped in the quoting style of each database.
 */
using System.Text;

namespace com.miletra.expression.tosql
{
    /// <summary>
    /// 表达式转换为 SQL 时使用的数据库类型代码，以及按数据库写出字符串常量与对象名的方法。
    /// </summary>
    public static class DatabaseType
    {
        /// <summary>不支持转换的数据库</summary>
        public const int UNKNOWN = 0;
        public const int Oracle = 1;
        public const int SqlServer = 2;
        public const int MY_SQL = 4;

        /// <summary>写出字符串常量：单引号括起，其中的单引号写两次（MySQL 的反斜杠也写两次）</summary>
        public static void appendSQLString(int databaseType, StringBuilder sqlBuffer, string value)
        {
            // A null value is written as the bare keyword NULL, with no quotes and no prefix.
            if (value == null)
            {
                sqlBuffer.Append("NULL");
                return;
            }
            // SQL Server gets the N prefix so the constant is a Unicode literal. For example,
            // O'Brien becomes N'O''Brien'.
            if (databaseType == SqlServer)
                sqlBuffer.Append('N');
            sqlBuffer.Append('\'');
            foreach (char c in value)
            {
                if (c == '\'')
                    sqlBuffer.Append("''");
                else if (c == '\\' && databaseType == MY_SQL)
                    sqlBuffer.Append("\\\\");
                else
                    sqlBuffer.Append(c);
            }
            sqlBuffer.Append('\'');
        }

        /// <summary>写出对象名（表名、别名、字段名），按数据库的方式括起</summary>
        public static void appendSQLObject(int databaseType, StringBuilder sqlBuffer, string name)
        {
            switch (databaseType)
            {
                case SqlServer:
                    sqlBuffer.Append('[').Append(name.Replace("]", "]]")).Append(']');
                    break;
                case MY_SQL:
                    sqlBuffer.Append('`').Append(name.Replace("`", "``")).Append('`');
                    break;
                // Oracle, UNKNOWN and any other code fall here and use double quotes. The name
                // must not be null, because Replace is called on it. For example, a"b becomes
                // "a""b".
                default:
                    sqlBuffer.Append('"').Append(name.Replace("\"", "\"\"")).Append('"');
                    break;
            }
        }
    }
}
