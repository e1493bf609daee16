/*
 * Concrete data access object that adds table-existence checks and bulk non-query execution by
 * handing the work to the provider extension from Db.GetDbExtensionInstance. The bulk call checks
 * that every parameter is present and has the same non-zero number of values. It turns each
 * parameter into a provider DbParameter whose Value is the whole value array. It then runs the
 * statement once with that row count inside the Dao's transaction.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;

namespace CaltaFen.Nep.DA.Impl
{
    /// <summary>
    /// 操作数据库的数据访问对象。
    /// </summary>
    internal sealed class DaoExtension : Dao
    {
        #region 构造函数

        internal DaoExtension(Database database, long xid)
            : base(database, xid)
        {
        }

        #endregion



        #region IDbDao 成员

        /// <summary>
        /// 验证是否存在表。
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override bool ExistsTable(string tableName)
        {
            // No transaction is passed to the extension for existence checks.
            var db = Db.GetDbExtensionInstance();
            return db.ExistsTable(tableName);
        }

        /// <summary>
        /// 验证是否存在表。
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="tableSchema"></param>
        /// <returns></returns>
        public override bool ExistsTable(string tableName, string tableSchema)
        {
            var db = Db.GetDbExtensionInstance();
            return db.ExistsTable(tableName, tableSchema);
        }

        /// <summary>
        /// 执行大量数据操作。
        /// </summary>
        /// <param name="sql">参数化后的 SQL 语句字符串。</param>
        /// <param name="bulkValuesParameters">参数列表。</param>
        /// <returns>如果是插入、更新、删除操作，则返回所影响的行数，否则返回 -1 。</returns>
        public override int ExecuteNonQuery(string sql, int timeout, params BulkValuesParameter[] bulkValuesParameters)
        {
            if (bulkValuesParameters == null || bulkValuesParameters.Length == 0)
                throw new ArgumentException("大量数据操作的参数值未指定", "bulkValuesParameters");
            DbParameter[] parameters = new DbParameter[bulkValuesParameters.Length];
            // -1 means no parameter has been seen yet; the first parameter fixes the row count.
            int valueCount = -1;
            int n = 0;
            foreach (BulkValuesParameter p in bulkValuesParameters)
            {
                if (p == null)
                    throw new ArgumentException("大量数据操作的参数列表中存在空引用参数");
                Array values = p.ParameterValues;
                int c;
                if (values == null || (c = values.Length) == 0)
                    throw new ArgumentException("大量数据操作的参数（" + p.ParameterName + "）未指定值", "bulkValuesParameters");
                // For example, value counts of 3, 3 and 2 fail at the third parameter, while 3, 3
                // and 3 give a valueCount of 3.
                if (c != valueCount)
                {
                    if (valueCount == -1)
                        valueCount = c;
                    else
                        throw new ArgumentException("指定的大量数据操作的参数具有不同个数的值", "bulkValuesParameters");
                }
                var param = CreateDbParameter();
                param.ParameterName = p.ParameterName;
                param.DbType = p.DbType;
                // The whole array is set as the value, and valueCount tells the extension how many
                // rows it holds.
                param.Value = values;
                parameters[n++] = param;
            }
            var db = Db.GetDbExtensionInstance();
            // Reading Transaction opens the Dao's transaction if needed, so bulk work is committed
            // or rolled back with the rest.
            return db.ExecuteNonQuery(sql, timeout, valueCount, Transaction, parameters);
        }


        #endregion

    }
}
