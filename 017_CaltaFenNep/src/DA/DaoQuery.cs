/*
 * Runs SQL against the current context's Dao. Statements are written with :name parameters, Sql
 * rewrites those to the database's own marker, and Param builds matching parameters from plain
 * values. Query turns each row into a T through a caller-supplied function, while Str, Int, Dbl
 * and Date map nulls to defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using CaltaFen.Nep;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 服务端各管理类共用的数据访问：当前上下文的 Dao、按值类型生成的参数、逐行读出的列表。
    /// 语句中的参数写作 :名称，执行时换为数据库的参数标记（IDao.DatabaseParameterToken）。
    /// </summary>
    internal static class DaoQuery
    {
        /// <summary>
        /// Read on every call, so each statement uses whatever context AppUtils reports at that
        /// moment.
        /// </summary>
        internal static IDao Dao
        {
            get { return AppUtils.CurrentContext.Dao; }
        }

        internal static IDaParameter Param(string name, object value)
        {
            IDaParameter param = Dao.CreateParameter();
            param.ParameterName = name;
            // Only int, double and DateTime get their own type. Anything else, including null, is
            // sent as String.
            param.DbType = value is int ? DbType.Int32 : value is double ? DbType.Double : value is DateTime ? DbType.DateTime : DbType.String;
            param.Value = value ?? DBNull.Value;
            return param;
        }

        /// <summary>
        /// 语句中的 :名称 换为数据库的参数标记
        /// </summary>
        internal static string Sql(string sql)
        {
            string token = Dao.DatabaseParameterToken;
            // The lookbehind skips a colon that follows a letter, digit, underscore or another
            // colon, so '12:30' and x::int stay intact. With token "@", "where id=:id" becomes
            // "where id=@id".
            return token == ":" ? sql : Regex.Replace(sql, @"(?<![\w:]):(\w+)", m => token + m.Groups[1].Value);
        }

        internal static int Execute(string sql, params IDaParameter[] parameters)
        {
            return Dao.ExecuteNonQuery(Sql(sql), parameters);
        }

        internal static object Scalar(string sql, params IDaParameter[] parameters)
        {
            return Dao.ExecuteScalar(Sql(sql), parameters);
        }

        internal static List<T> Query<T>(string sql, Func<IDataRecord, T> read, params IDaParameter[] parameters)
        {
            List<T> list = new List<T>();
            // The using block disposes the reader even when read throws; the exception then
            // propagates and the partial list is not returned.
            using (IDaReader reader = Dao.ExecuteReader(Sql(sql), parameters))
            {
                while (reader.Read())
                {
                    list.Add(read(reader));
                }
            }
            return list;
        }

        /// <summary>
        /// 第一行，没有时为 default(T)
        /// </summary>
        internal static T QueryOne<T>(string sql, Func<IDataRecord, T> read, params IDaParameter[] parameters)
        {
            // Every matching row is read before the first is kept, so a statement that matches
            // many rows still reads them all.
            List<T> list = Query(sql, read, parameters);
            return list.Count > 0 ? list[0] : default(T);
        }

        internal static string Str(IDataRecord record, string column)
        {
            object value = record[column];
            return value == null || value is DBNull ? null : value.ToString();
        }

        internal static int Int(IDataRecord record, string column)
        {
            object value = record[column];
            // Null and DBNull give 0 here; Dbl gives 0 and Date gives DateTime.MinValue, so a
            // stored zero looks the same as a missing value.
            return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
        }

        internal static double Dbl(IDataRecord record, string column)
        {
            object value = record[column];
            return value == null || value is DBNull ? 0 : Convert.ToDouble(value);
        }

        internal static DateTime Date(IDataRecord record, string column)
        {
            object value = record[column];
            return value == null || value is DBNull ? DateTime.MinValue : Convert.ToDateTime(value);
        }

        /// <summary>
        /// 新记录的主键：调用方给出的 Id 为空时取一个 Guid
        /// </summary>
        internal static string NewId(string id)
        {
            // "N" formats the Guid as 32 hexadecimal digits with no hyphens.
            return string.IsNullOrEmpty(id) ? Guid.NewGuid().ToString("N") : id;
        }
    }
}
