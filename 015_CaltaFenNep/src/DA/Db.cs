/*
 * Holds shared string constants for building SQL by concatenation. Symbol holds separators and
 * brackets, and Token holds the dot that joins an owner to a table name.
 */
namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 拼写 SQL 时用到的符号。
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// 分隔符号。
        /// </summary>
        public static class Symbol
        {
            public const string COMMA = ",";
            public const string EQUAL_TO = "=";
            public const string LEFT_SMALL_BRACKET = "(";
            public const string RIGHT_SMALL_BRACKET = ")";
        }

        /// <summary>
        /// 连接记号，例如属主与表名之间的点。
        /// </summary>
        public static class Token
        {
            public const string DOT = ".";
        }
    }
}
