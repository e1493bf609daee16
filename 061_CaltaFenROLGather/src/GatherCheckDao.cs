/*
 * Stores and reads gather check error strings in one fixed table, keyed by task id, error type and
 * order. Every public method first calls CreateTable, so no separate setup step is needed.
 * CreateTable creates the table and its composite primary key, under a shared static lock, if the
 * table is missing. Deletes, inserts, the max-id query and the count query then run inside that
 * same lock, while the value read in GetCheckErrors runs outside it. SQL is built as text using
 * the context's parameter prefix, with parameters named after their columns, and inserts go
 * through one bulk call that takes one array per column.
 */
using System;
using System.Collections.Generic;
using System.Text;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Gather.Sql;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Gather
{
    class GatherCheckDao
    {
        /// <summary>
        /// Shared by every method here, so table creation and writes from different threads run one
        /// at a time; Monitor locks are reentrant, so taking it again inside CreateTable does not
        /// block.
        /// </summary>
        static object _lockObj = new object();

        /// <summary>
        /// 创建表
        /// </summary>
        /// <param name="dao"></param>
        static void CreateTable(IDao dao)
        {
            // The existence check and the creation both sit inside the lock, so two threads that
            // find the table missing cannot both try to create it.
            lock (_lockObj)
            {
                string tableName = GetTableName();

                if (dao.ExistsTable(tableName))
                {
                    return;
                }

                // Column definitions keyed by database column name; the keyed entries later become
                // the primary key columns.
                Dictionary<string, FieldItem> tb = new Dictionary<string, FieldItem>();

                // gc_TaskId, gc_Type and gc_Order are marked IsKey, so one row is unique per task,
                // type and order; inserting the same order twice for a task and type collides on
                // the key.
                FieldItem gc_TaskId = new FieldItem();
                gc_TaskId.ColumnDbName = "gc_TaskId";
                gc_TaskId.ColumnName = "任务标识";
                gc_TaskId.DbDataType = DataType.DT_int4;
                gc_TaskId.ColumnSize = 4;
                gc_TaskId.NumericPrecision = 4;
                gc_TaskId.NumericScale = 0;
                gc_TaskId.AllowDBNull = false;
                gc_TaskId.IsKey = true;
                tb.Add(gc_TaskId.ColumnDbName, gc_TaskId);

                FieldItem gc_Type = new FieldItem();
                gc_Type.ColumnDbName = "gc_Type";
                gc_Type.ColumnName = "错误类型";
                gc_Type.DbDataType = DataType.DT_int4;
                gc_Type.ColumnSize = 1;
                gc_Type.NumericPrecision = 0;
                gc_Type.NumericScale = 0;
                gc_Type.AllowDBNull = false;
                gc_Type.IsKey = true;
                tb.Add(gc_Type.ColumnDbName, gc_Type);

                // Order is stored as text, so the sort in GetCheckErrors follows string comparison
                // of the order values.
                FieldItem gc_Order = new FieldItem();
                gc_Order.ColumnDbName = "gc_Order";
                gc_Order.ColumnName = "顺序";
                gc_Order.DbDataType = DataType.DT_varchar;
                gc_Order.ColumnSize = 10;
                gc_Order.NumericPrecision = 10;
                gc_Order.NumericScale = 0;
                gc_Order.AllowDBNull = false;
                gc_Order.IsKey = true;
                tb.Add(gc_Order.ColumnDbName, gc_Order);

                // Holds the serialized check item; it is the only column GetCheckErrors reads
                // back.
                FieldItem gc_Value = new FieldItem();
                gc_Value.ColumnDbName = "gc_Value";
                gc_Value.ColumnName = "值";
                gc_Value.DbDataType = DataType.DT_varchar;
                gc_Value.ColumnSize = 2000;
                gc_Value.NumericPrecision = 0;
                gc_Value.NumericScale = 0;
                gc_Value.AllowDBNull = true;
                gc_Value.IsKey = false;
                tb.Add(gc_Value.ColumnDbName, gc_Value);

                FieldItem gc_ExtInfo = new FieldItem();
                gc_ExtInfo.ColumnDbName = "gc_ExtInfo";
                gc_ExtInfo.ColumnName = "附加信息";
                gc_ExtInfo.DbDataType = DataType.DT_varchar;
                gc_ExtInfo.ColumnSize = 1000;
                gc_ExtInfo.NumericPrecision = 0;
                gc_ExtInfo.NumericScale = 0;
                gc_ExtInfo.AllowDBNull = true;
                gc_ExtInfo.IsKey = false;
                tb.Add(gc_ExtInfo.ColumnDbName, gc_ExtInfo);

                // The primary key is added as a separate constraint after the table exists, so it
                // needs its own TableDescribe that carries only the name.
                DboManager.CreateTable(tableName, tb);
                TableDescribe table = new TableDescribe();
                table.Name = tableName;

                // The key column names are joined with a trailing comma, which TrimEnd then
                // removes, giving a list such as "gc_TaskId,gc_Type,gc_Order".
                string primarys = "";
                foreach (KeyValuePair<string, FieldItem> kvp in tb)
                {
                    if (kvp.Value.IsKey)
                    {
                        primarys += kvp.Value.ColumnDbName + ",";
                    }
                }
                if (!string.IsNullOrEmpty(primarys))
                {
                    DboManager.AddConstraint("PK_" + tableName, ConstraintType.PrimaryKey, table, primarys.TrimEnd(','));
                }
            }
        }

        /// <summary>
        /// Every query in this class goes through this one fixed table name.
        /// </summary>
        static string GetTableName()
        {
            return "SYS_GATHERERROR";
        }

        /// <summary>
        /// 根据ID及类型获取校验项
        /// </summary>
        /// <param name="context"></param>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static List<string> GetCheckErrors(IContext context, int id, int type)
        {
            string paramPre = SqlHelper.GetParamPre(context);

            CreateTable(context.Dao);

            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            strSql.Append("gc_Value");
            strSql.Append(" from ");
            strSql.Append(GetTableName());
            strSql.Append(" where ");
            // Each placeholder is the prefix plus the column name, and it matches the parameter
            // names built below, which carry no prefix.
            strSql.AppendFormat(" {0} = {1}{0} and ", "gc_TaskId", paramPre);
            strSql.AppendFormat(" {0} = {1}{0} ", "gc_Type", paramPre);
            strSql.Append(" order by ");
            strSql.Append("gc_Order");

            IDao dao = context.Dao;
            IDaParameter[] parameters ={
                                      
                dao.CreateParameter("gc_TaskId", System.Data.DbType.Int32, id),
                dao.CreateParameter("gc_Type", System.Data.DbType.Int32, type)
            };

            // Returns every value for the id and type in gc_Order order; with no matching rows it
            // returns an empty list rather than null.
            using (IDaReader reader = dao.ExecuteReader(strSql.ToString(), parameters))
            {
                List<string> lstError = new List<string>();
                while (reader.Read())
                {
                    lstError.Add(reader.GetString(0));
                }
                return lstError;
            }
        }

        /// <summary>
        /// 删除发生ID的所有错误信息
        /// </summary>
        /// <param name="context"></param>
        /// <param name="id"></param>
        public static void DelCheckError(IContext context, int id)
        {
            // Deletes every row for the task id, whatever its type; a task id with no rows simply
            // deletes nothing.
            CreateTable(context.Dao);

            lock (_lockObj)
            {
                string paramPre = SqlHelper.GetParamPre(context);
                StringBuilder strSql = new StringBuilder();
                strSql.Append(" delete from ");
                strSql.Append(GetTableName());
                strSql.Append(" where ");
                strSql.AppendFormat(" {0} = {1}{0} ", "gc_TaskId", paramPre);

                IDao dao = context.Dao;
                IDaParameter[] parameters ={
                                      
                dao.CreateParameter("gc_TaskId", System.Data.DbType.Int32, id)
            };

                SqlExecute.CommitSql(context, strSql.ToString(), parameters);
            }
        }

        /// <summary>
        /// 添加校验项
        /// </summary>
        /// <param name="context"></param>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="values"></param>
        public static void AddCheckError(IContext context, int id, int type, params string[] values)
        {
            // The order of each value is its array index as text, so values {"a","b"} get orders
            // {"0","1"} and are read back in that order.
            string[] orders = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                orders[i] = i.ToString();
            }
            AddCheckError(context, id, type, values, orders);
        }

        /// <summary>
        /// 添加校验项
        /// </summary>
        /// <param name="context"></param>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <param name="values"></param>
        /// <param name="orders"></param>
        public static void AddCheckError(IContext context, int id, int type, string[] values, string[] orders)
        {
            // Null or empty input returns before the table is touched and without any insert.
            if (values == null || values.Length == 0)
            {
                return;
            }

            CreateTable(context.Dao);

            lock (_lockObj)
            {
                string paramPre = SqlHelper.GetParamPre(context);

                StringBuilder strSql = new StringBuilder();
                strSql.Append(" insert into ");
                strSql.Append(GetTableName());
                strSql.Append("(");
                strSql.Append("gc_TaskId").Append(",");
                strSql.Append("gc_Type").Append(",");
                strSql.Append("gc_Order").Append(",");
                strSql.Append("gc_Value");
                strSql.Append(" ) values (");
                strSql.Append(paramPre).Append("gc_TaskId").Append(",");
                strSql.Append(paramPre).Append("gc_Type").Append(",");
                strSql.Append(paramPre).Append("gc_Order").Append(",");
                strSql.Append(paramPre).Append("gc_Value");
                strSql.Append(")");

                // Id and type are repeated once per row so that all four column arrays have the
                // same length; the row count comes from orders, so values is expected to be the
                // same length.
                int[] taskids = new int[orders.Length];
                int[] types = new int[orders.Length];
                for (int i = 0; i < orders.Length; i++)
                {
                    taskids[i] = id;
                    types[i] = type;
                }

                BulkValuesParameter[] values1 ={
                                                  new BulkValuesParameter("gc_TaskId", System.Data.DbType.Int32, taskids),
                                                  new BulkValuesParameter("gc_Type", System.Data.DbType.Int32, types),
                                                  new BulkValuesParameter("gc_Order", System.Data.DbType.Int32, orders),
                                                  new BulkValuesParameter("gc_Value", System.Data.DbType.String, values)
                                              };

                // All rows go in through one bulk call with a single statement, instead of one
                // insert per value.
                SqlExecute.CommitBulkInsert(context, strSql.ToString(), values1);
            }
        }

        /// <summary>
        /// 获取当前最大发生ID
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public static int GetMaxId(IContext context)
        {
            CreateTable(context.Dao);

            lock (_lockObj)
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append(" select ");
                strSql.AppendFormat(" max({0}) ", "gc_TaskId");
                strSql.Append(" from ");
                strSql.Append(GetTableName());

                IDao dao = context.Dao;
                object obj = dao.ExecuteScalar(strSql.ToString());
                // An empty table makes max() return no value; either null or a result whose text
                // is empty is mapped to -1 here, and any other result is parsed as an int.
                return obj == null ? -1 : string.IsNullOrEmpty(obj.ToString()) ? -1 : int.Parse(obj.ToString());
            }
        }

        public static bool RecExist(IContext context, int id)
        {
            CreateTable(context.Dao);

            lock (_lockObj)
            {
                StringBuilder strSql = new StringBuilder();
                strSql.Append(" select count(1) from ");
                strSql.Append(GetTableName());
                strSql.Append(" where ");
                strSql.AppendFormat(" {0} = {1}{0} ", "gc_TaskId", SqlHelper.GetParamPre(context));

                IDao dao = context.Dao;
                IDaParameter[] parameters ={
                                      
                dao.CreateParameter("gc_TaskId", System.Data.DbType.Int32, id)
            };

                object obj = dao.ExecuteScalar(strSql.ToString(), parameters);
                // True only when the count parses to a number above zero, so a missing or empty
                // result counts as no record.
                return obj != null && !string.IsNullOrEmpty(obj.ToString()) && int.Parse(obj.ToString()) > 0;
            }
        }
    }
}
