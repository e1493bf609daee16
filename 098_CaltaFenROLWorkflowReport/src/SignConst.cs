/*
 * String constants for SQL punctuation and keywords. The keywords are padded with a space on each
 * side, so they can be concatenated without extra separators.
 */
namespace CaltaFen.ROL.Workflow.Report
{
    public class SignConst
    {
        //符号 ： , () = *
        public const string STR_COLON = ":";
        public const string STR_COMMA = ",";
        public const string STR_LEFTBRACKET = "(";
        public const string STR_RIGHTBRACKET = ")";
        public const string STR_EQUAL = "=";
        public const string STR_STAR = "*";

        //1，0
        public const string STR_ONE = "1";
        public const string STR_ZERO = "0";
                
    }

    public class SqlConst
    {
        //INSERT INTO  VALUES
        public const string INSERT_INTO = " insert into ";
        public const string VALUES = " values ";
        //UPDATE  SET
        public const string UPDATE = " update ";
        public const string SET = " set ";
        //DELETE FROM
        public const string DELETE_FROM = " delete from ";
        //SELECT  FROM  WHERE AND OR IN
        public const string SELECT = " select ";
        public const string FROM = " from ";
        public const string WHERE = " where ";
        public const string AND = " and ";
        public const string OR = " or ";
        public const string IN = " in ";
        //ORDER_BY  DESC  ASC
        public const string ORDER_BY = " order by ";
        public const string DESC = " desc ";
        public const string ASC = " asc ";
        // NULL
        public const string NULL = " null ";
        // COUNT
        public const string COUNT = " count ";

    }
}
