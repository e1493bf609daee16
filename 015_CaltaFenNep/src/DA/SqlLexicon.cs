/*
 * Holds keyword constants for concatenated SQL. Each one carries its own surrounding spaces, so
 * joining them back to back, as in SELECT + columns + FROM + table, never runs words together.
 */
namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// SQL 关键字。每个关键字前后各带一个空格，直接拼在表名、列名或条件之前也能成句。
    /// </summary>
    public static class SqlLexicon
    {
        public const string SPACE = " ";
        public const string SELECT = " select ";
        public const string FROM = " from ";
        public const string WHERE = " where ";
        public const string AND = " and ";
        public const string INSERT_INTO = " insert into ";
        public const string VALUES = " values ";
        public const string UPDATE = " update ";
        public const string SET = " set ";
        public const string DELETE = " delete ";
    }
}
