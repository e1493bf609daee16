using System;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Nep.DA;

namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// Names the scratch tables that queries create, and clears the ones that earlier runs left
    /// behind. Every name is the prefix TMPTBL and 24 hexadecimal digits (30 characters, within
    /// Oracle's limit), so it is unique and recognizable.
    /// </summary>
    public static class TempTableManager
    {
        private const string Prefix = "TMPTBL";

        /// <summary>A new table name that no other scratch table has.</summary>
        public static string AllocTableName()
        {
            return Prefix + Guid.NewGuid().ToString("N").Substring(0, 24).ToUpperInvariant();
        }

        /// <summary>
        /// Finds the scratch tables of the connection's schema (left by runs that ended before
        /// dropping them) and has them dropped when the current transaction completes.
        /// </summary>
        public static void FindDesertTablesAndRegisterDropper(IDao dao)
        {
            string sql;
            switch (dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    sql = "select table_name from user_tables where table_name like {0}PREFIX";
                    break;
                case DatabaseType.SqlServer:
                    sql = "select table_name from information_schema.tables where table_type = 'BASE TABLE' and table_name like {0}PREFIX";
                    break;
                case DatabaseType.MySql:
                    sql = "select table_name from information_schema.tables where table_schema = database() and table_name like {0}PREFIX";
                    break;
                case DatabaseType.Sqlite:
                    sql = "select name from sqlite_master where type = 'table' and name like {0}PREFIX";
                    break;
                default:
                    throw new DatabaseException(string.Format("不支持的数据库类型{0}", dao.DatabaseType));
            }
            DataSet data = dao.ExecuteDataSet(string.Format(sql, dao.DatabaseParameterToken),
                dao.CreateParameter("PREFIX", DbType.String, Prefix + "%"));
            var names = new List<string>();
            foreach (DataRow row in data.Tables[0].Rows)
            {
                string name = Convert.ToString(row[0]);
                // LIKE ignores case on some databases: keep only the names made here.
                if (name.Length == Prefix.Length + 24 && name.StartsWith(Prefix, StringComparison.Ordinal))
                {
                    names.Add(name);
                }
            }
            if (names.Count > 0)
            {
                new TempTableDropper(names).DropTempTablesOnTransactionCompleted(dao);
            }
        }
    }
}
