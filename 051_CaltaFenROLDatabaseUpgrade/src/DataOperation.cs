/*
 * Wraps one Oracle connection, opened in the constructor, and one command made from it. Every
 * query, update and log write reuses that command by overwriting its CommandText, so calls on an
 * instance must run one at a time. Dispose only closes the connection.
 */
using System;
using System.Text;
using Oracle.DataAccess.Client;
using System.Data;

namespace CaltaFen.ROL.DatabaseUpgrade
{
    /// <summary>
    /// 数据库操作类
    /// </summary>
    public class DataOperation : IDisposable
    {
        OracleConnection conn;
        OracleCommand com;

        /// <summary>
        /// 创建实例对象
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        public DataOperation(string connectionString)
        {
            conn = new OracleConnection(connectionString);
            Open();
            // The command is created after Open, is bound to this connection and is kept for the
            // life of the instance.
            com = conn.CreateCommand();
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        public void Open()
        {
            conn.Open();
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Close()
        {
            // Close is skipped when the connection is already closed, so Close and Dispose can
            // both be called.
            if (conn.State != ConnectionState.Closed)
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 执行返回DataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable ExecuteDataTable(string sql)
        {
            com.CommandText = sql;
            DataTable dt = new DataTable();
            // The adapter's select command is the shared command, carrying the CommandText just
            // set. The connection is already open when Fill runs.
            var da = new OracleDataAdapter(com);
            da.Fill(dt);
            return dt;
        }

        /// <summary>
        /// 执行更新
        /// </summary>
        /// <param name="sql"></param>
        public void ExecuteNonQuery(string sql)
        {
            com.CommandText = sql;
            com.ExecuteNonQuery();
        }

        /// <summary>
        /// 执行返回第一行第一列
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sql)
        {
            com.CommandText = sql;
            return com.ExecuteScalar();
        }

        /// <summary>
        /// 写入系统日志
        /// </summary>
        /// <param name="log"></param>
        public void WriteLog(string log)
        {
            com.CommandText = "insert into sys_event (EVT_ID, EVT_TYPE, EVT_MODULE, EVT_TIME, EVT_USER, EVT_DESC, EVT_INFO) values (seq_sys_event.nextval, 'Action', '数据库升级', sysdate, 1,  '数据库升级', :Blob)";
            // The log text is stored as a BLOB of bytes in the system's default ANSI code page,
            // not UTF-8.
            com.Parameters.Add(new OracleParameter("Blob", OracleDbType.Blob) { Value = Encoding.Default.GetBytes(log) });
            com.ExecuteNonQuery();
            // Removes the :Blob parameter so the next statement on the shared command is not sent
            // with it.
            com.Parameters.Clear();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
