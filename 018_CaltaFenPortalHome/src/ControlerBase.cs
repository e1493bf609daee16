/*
 * Base for the home-page controllers. Every Execute method passes its SQL and argument values
 * through Prepare, which swaps each {n} placeholder for a database parameter named Pn, then runs
 * the result on the context's Dao. Insert and Update build that placeholder SQL from a
 * column-to-value dictionary. The static ObjTo helpers convert column values to .NET types, with
 * defaults for null and DBNull.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.Portal.Home
{
    /// <summary>
    /// 主页各操作器的基类：在环境的 DAO 上执行 SQL。SQL 中的 {0}、{1}… 换成参数，值按序传入。
    /// Insert/Update 按字典写表；Update 的字典中 "\r" 一项之前的列为要更新的列，之后的列为条件。
    /// </summary>
    public abstract class ControlerBase
    {
        /// <summary>
        /// Update 字典中分隔更新列与条件列的键。
        /// </summary>
        private const string ConditionMark = "\r";

        /// <summary>
        /// Set by the subclass constructor. Its Dao runs every statement, so it must be present
        /// before any Execute call.
        /// </summary>
        protected IContext context;

        protected ControlerBase(IContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// 生成新的唯一标识。
        /// </summary>
        protected static string GenerrateKey()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The returned reader is left open; the caller owns it and must dispose it.
        /// </summary>
        protected IDataReader ExecuteReader(string sql, params object[] args)
        {
            IDaParameter[] pars;
            string text = Prepare(sql, args, out pars);
            return context.Dao.ExecuteReader(text, pars);
        }

        protected object ExecuteObject(string sql, params object[] args)
        {
            IDaParameter[] pars;
            string text = Prepare(sql, args, out pars);
            return context.Dao.ExecuteScalar(text, pars);
        }

        protected int ExecuteQuery(string sql, params object[] args)
        {
            IDaParameter[] pars;
            string text = Prepare(sql, args, out pars);
            return context.Dao.ExecuteNonQuery(text, pars);
        }

        /// <summary>
        /// 按字典（列名，值）插入一行。
        /// </summary>
        protected int Insert(string tableName, Dictionary<string, object> values)
        {
            StringBuilder columns = new StringBuilder();
            StringBuilder marks = new StringBuilder();
            List<object> args = new List<object>();
            // For example, {"A":1,"B":"x"} gives "insert into T (A,B) values ({0},{1})" with args
            // 1 and "x". The "\r" marker key is skipped, so it is never written as a column.
            foreach (KeyValuePair<string, object> item in values)
            {
                if (item.Key == ConditionMark)
                    continue;
                if (args.Count > 0)
                {
                    columns.Append(",");
                    marks.Append(",");
                }
                columns.Append(item.Key);
                marks.Append("{" + args.Count + "}");
                args.Add(item.Value);
            }
            return ExecuteQuery("insert into " + tableName + " (" + columns + ") values (" + marks + ")", args.ToArray());
        }

        /// <summary>
        /// 按字典更新：字典中 "\r" 之前的项为 set 的列，之后的项为 where 的条件（以 and 相连）。
        /// </summary>
        protected int Update(string tableName, Dictionary<string, object> values)
        {
            StringBuilder sets = new StringBuilder();
            StringBuilder where = new StringBuilder();
            List<object> args = new List<object>();
            bool inCondition = false;
            foreach (KeyValuePair<string, object> item in values)
            {
                if (item.Key == ConditionMark)
                {
                    inCondition = true;
                    continue;
                }
                // Entries before the "\r" key go to set and those after it go to where, in the
                // order the dictionary enumerates them. For example,
                // {"NAME":"n","\r":null,"ID":"k"} gives "update T set NAME={0} where ID={1}".
                StringBuilder target = inCondition ? where : sets;
                if (target.Length > 0)
                    target.Append(inCondition ? " and " : ",");
                target.Append(item.Key).Append("={" + args.Count + "}");
                args.Add(item.Value);
            }
            string sql = "update " + tableName + " set " + sets;
            // With no "\r" key, or no entry after it, no where clause is added and every row of
            // the table is updated.
            if (where.Length > 0)
                sql += " where " + where;
            return ExecuteQuery(sql, args.ToArray());
        }

        public static string ObjToString(object value)
        {
            if (value == null || value is DBNull)
                return null;
            return Convert.ToString(value);
        }

        public static int ObjToInt(object value)
        {
            // An empty string also maps to 0, since Convert.ToInt32 rejects it; other non-numeric
            // text still throws.
            if (value == null || value is DBNull || (value is string && ((string)value).Length == 0))
                return 0;
            return Convert.ToInt32(value);
        }

        public static decimal ObjToDecimal(object value)
        {
            if (value == null || value is DBNull || (value is string && ((string)value).Length == 0))
                return 0m;
            return Convert.ToDecimal(value);
        }

        public static bool ObjToBool(object value)
        {
            if (value == null || value is DBNull)
                return false;
            // Text is tried as a boolean first, then as an integer. "True" gives true, "1" gives
            // true and "0" gives false, while text that is neither, such as "yes", gives false.
            string text = value as string;
            if (text != null)
            {
                bool result;
                if (bool.TryParse(text, out result))
                    return result;
                int number;
                return int.TryParse(text, out number) && number != 0;
            }
            return Convert.ToBoolean(value);
        }

        public static DateTime ObjToTime(object value)
        {
            if (value == null || value is DBNull)
                return DateTime.MinValue;
            return Convert.ToDateTime(value);
        }

        /// <summary>
        /// 把 {n} 换成参数记号，并按值的类型建参数。
        /// </summary>
        private string Prepare(string sql, object[] args, out IDaParameter[] pars)
        {
            // A null args array counts as no arguments.
            args = args ?? new object[0];
            IDao dao = context.Dao;
            pars = new IDaParameter[args.Length];
            object[] names = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                string name = "P" + i;
                // With token ":", the argument at index 1 appears in the SQL as ":P1", while the
                // parameter object itself is named "P1".
                names[i] = dao.DatabaseParameterToken + name;
                // A null argument becomes DBNull, which DbTypeOf maps to String.
                object value = args[i] ?? DBNull.Value;
                pars[i] = dao.CreateParameter(name, DbTypeOf(value), value);
            }
            // With no arguments the SQL is returned untouched, so literal braces survive. Once
            // arguments exist, string.Format runs and literal braces must be doubled.
            return args.Length == 0 ? sql : string.Format(sql, names);
        }

        private static DbType DbTypeOf(object value)
        {
            if (value is int) return DbType.Int32;
            if (value is long) return DbType.Int64;
            if (value is decimal) return DbType.Decimal;
            if (value is double) return DbType.Double;
            if (value is bool) return DbType.Boolean;
            if (value is DateTime) return DbType.DateTime;
            if (value is byte[]) return DbType.Binary;
            return DbType.String;
        }
    }
}
