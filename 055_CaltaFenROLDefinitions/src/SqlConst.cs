using System.Linq;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// SQL 语句常量
    /// </summary>
    public class SqlConst
    {
        /// <summary>
        /// “ insert into ”， 含左右空格
        /// </summary>
        public const string INSERT_INTO = " insert into ";
        /// <summary>
        /// “ values ”， 含左右空格
        /// </summary>
        public const string VALUES = " values ";
        /// <summary>
        /// “ update ”， 含左右空格
        /// </summary>
        public const string UPDATE = " update ";
        /// <summary>
        /// “ set ”， 含左右空格
        /// </summary>
        public const string SET = " set ";
        /// <summary>
        /// “ delete from ”， 含左右空格
        /// </summary>
        public const string DELETE_FROM = " delete from ";
        /// <summary>
        /// “ select ”， 含左右空格
        /// </summary>
        public const string SELECT = " select ";
        /// <summary>
        ///  “ from ”， 含左右空格
        /// </summary>
        public const string FROM = " from ";
        /// <summary>
        /// “ where ”， 含左右空格
        /// </summary>
        public const string WHERE = " where ";
        /// <summary>
        /// “ and ”， 含左右空格
        /// </summary>
        public const string AND = " and ";
        /// <summary>
        /// “ or ”， 含左右空格
        /// </summary>
        public const string OR = " or ";
        /// <summary>
        /// “ in ”，含左右空格
        /// </summary>
        public const string IN = " in ";
        /// <summary>
        /// “ order by ” 含左右空格
        /// </summary>
        public const string ORDER_BY = " order by ";
        /// <summary>
        /// “ desc ” 含左右空格
        /// </summary>
        public const string DESC = " desc ";
        /// <summary>
        /// “ asc ” 含左右空格
        /// </summary>
        public const string ASC = " asc ";
        /// <summary>
        /// “ null ” 含左右空格
        /// </summary>
        public const string NULL = " null ";

        /// <summary>
        /// “ count ” 包括左右空格
        /// </summary>
        public const string COUNT = " count ";
    }
}
