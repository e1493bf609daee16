/*
 * Builds and splits codes that end in a run of digits, and checks names against a fixed set of
 * Oracle reserved words and symbols. The three code helpers share one idea: a regular expression
 * anchored at the end of the string picks out the trailing number, and the text before it is the
 * prefix. getNCode turns that number into the next code, while the two GetNCodePrefix methods
 * return the prefix and hand the number back through an out parameter. All members are static and
 * keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CaltaFen.ROL.BM.Common
{
    public class BMCommonOperate
    {
        #region Oracle保留字
        /// <summary>
        /// Keywords are stored upper case and the set uses the default case-sensitive comparer, so
        /// every lookup has to upper-case its input first. Single-character operator symbols are
        /// included alongside the keywords.
        /// </summary>
        private static readonly HashSet<string> ORACLE_RESERVED_WORDS = new HashSet<string>(new string[] {
                "!"
                , "&"
                , "("
                , ")"
                , "*"
                , "+"
                , ","
                , "-"
                , "."
                , "/"
                , ":"
                , "<"
                , "="
                , ">"
                , "@"
                , "ALL"
                , "ALTER"
                , "AND"
                , "ANY"
                , "AS"
                , "ASC"
                , "BETWEEN"
                , "BY"
                , "CHAR"
                , "CHECK"
                , "CLUSTER"
                , "COMPRESS"
                , "CONNECT"
                , "CREATE"
                , "DATE"
                , "DECIMAL"
                , "DEFAULT"
                , "DELETE"
                , "DESC"
                , "DISTINCT"
                , "DROP"
                , "ELSE"
                , "EXCLUSIVE"
                , "EXISTS"
                , "FLOAT"
                , "FOR"
                , "FROM"
                , "GRANT"
                , "GROUP"
                , "HAVING"
                , "IDENTIFIED"
                , "IN"
                , "INDEX"
                , "INSERT"
                , "INTEGER"
                , "INTERSECT"
                , "INTO"
                , "IS"
                , "LIKE"
                , "LOCK"
                , "LONG"
                , "MINUS"
                , "MODE"
                , "NOCOMPRESS"
                , "NOT"
                , "NOWAIT"
                , "NULL"
                , "NUMBER"
                , "OF"
                , "ON"
                , "OPTION"
                , "OR"
                , "ORDER"
                , "PCTFREE"
                , "PRIOR"
                , "PUBLIC"
                , "RAW"
                , "RENAME"
                , "RESOURCE"
                , "REVOKE"
                , "SELECT"
                , "SET"
                , "SHARE"
                , "SIZE"
                , "SMALLINT"
                , "START"
                , "SYNONYM"
                , "TABLE"
                , "THEN"
                , "TO"
                , "TRIGGER"
                , "UNION"
                , "UNIQUE"
                , "UPDATE"
                , "VALUES"
                , "VARCHAR"
                , "VARCHAR2"
                , "VIEW"
                , "WHERE"
                , "WITH"
                , "["
                , "]"
                , "^"
                , "|"
        });
        #endregion

        /// <summary>
        /// 查到末尾一串数字，并将数字加1
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string getNCode(string code)
        {
            // Worked cases: "F12" becomes "F13". "F09" becomes "F010", because the pattern cannot
            // start on a zero and so only matches "9". "F0" and "F" have no match and become "F01"
            // and "F1". A null code throws, and a trailing number above Int32.MaxValue makes
            // Convert.ToInt32 throw OverflowException.
            string Result = code;
            Regex re = new Regex(@"[1-9]\d*$");
            Match ma = re.Match(code);
            if (ma.Success)
            {
                String restR = code.Substring(0, code.Length - ma.Length);
                String Number = (Convert.ToInt32(ma.ToString()) + 1).ToString();
                Result = restR + Number;
            }
            else
            {
                Result += "1";
            }

            return Result;
        }
        /// <summary>
        /// 获取编码（公式项、类型等）中的数字后缀
        /// </summary>
        /// <param name="code"></param>
        /// <param name="suffixNum">尾部的数字作为编码的后缀，如果没有，则为0</param>
        /// <returns>编码的前缀（公式项、类型等）</returns>
        public static string GetNCodePrefix(string code, out int suffixNum)
        {
            // Same pattern as getNCode. For "F12" this returns "F" with suffixNum 12. For "F0"
            // nothing matches, so the whole code comes back as the prefix with suffixNum 0.
            suffixNum = 0;
            string Result = code;
            Regex re = new Regex(@"[1-9]\d*$");
            Match ma = re.Match(code);
            if (ma.Success)
            {
                Result = code.Substring(0, code.Length - ma.Length);
                suffixNum = Convert.ToInt32(ma.ToString());
            }
            return Result;
        }

        public static string GetNCodePrefixAndSuffix(string code,out string suffixNum, bool suffixNumFixLength)
        {
            // The suffix stays a string, so long digit runs cannot overflow. With fixed length,
            // "\d+$" keeps leading zeros: "F007" gives "F" and "007". Without it, "F007" gives
            // "F00" and "7". With no trailing digits, the whole code is returned with an empty
            // suffix.
            suffixNum = "";
            string Result = code;
            Regex re = null; 
            if ( ! suffixNumFixLength)
            {
                re = new Regex(@"[1-9]\d*$");
            }else
            {
                re = new Regex(@"\d+$");
            }
            Match ma = re.Match(code);
            if (ma.Success)
            {
                Result = code.Substring(0, code.Length - ma.Length);
                suffixNum = ma.ToString();
            }
            return Result;
        }

        public static bool OracleReservedWordsCheck(string name)
        {
            // Upper-casing makes the check case-insensitive, so "select" and "Select" both match.
            // A null name throws before the lookup.
            return ORACLE_RESERVED_WORDS.Contains(name.ToUpper());
        }
    }
}
