/*
 * Runs SQL against an Oracle database whose connection string is built from a ConfigInfo, sharing
 * one lazily created OracleConnection across every command. Every Execute method, ExistsTable,
 * DoCreate and DropTable goes through CreateCommand, which calls Open first, so callers never need
 * to open the connection themselves. Close keeps the connection object, so a later call reopens
 * that same object with the same settings. ExecuteNonQuery and ExecuteDataSet dispose their
 * command before returning, but ExecuteReader returns a live reader that reads through the shared
 * connection, so it has to be consumed before Close.
 */
using System.Data;
using CaltaFen.ROL.DataTransfer.DataImportExport.DAO;
using CaltaFen.ROL.DataTransfer.DataImportExport.Interface;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using Oracle.DataAccess.Client;

namespace CaltaFen.ROL.DataTransfer.DataImportExport
{
    /// <summary>
    /// 中间库（Oracle）的数据库操作：连接取自中间库配置（SYS_DATAIMPORTCONFIG 的账号、密码、地址、
    /// 数据库服务名，端口 1521，与 DbDataImport 建数据库链接时相同）。执行语句前未打开的连接先打开。
    /// </summary>
    public class MiddleBaseDao : IMiddleBaseDao
    {
        private readonly ConfigInfo _configInfo;
        /// <summary>
        /// Created on the first Open and reused by every command afterwards, including after Close.
        /// </summary>
        private OracleConnection _connection;

        /// <summary>
        /// Reads the configuration once, at construction, so the connection settings stay fixed for
        /// the life of this instance.
        /// </summary>
        public MiddleBaseDao()
            : this(new ConfigInfoDAO().GetConfigInfo())
        {
        }

        public MiddleBaseDao(ConfigInfo configInfo)
        {
            _configInfo = configInfo;
        }

        /// <summary>
        /// 中间库账号
        /// </summary>
        public string UserId
        {
            get { return _configInfo.UserName; }
        }

        /// <summary>
        /// 连接串：账号、密码，数据源为 地址:1521/数据库服务名
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // The port is always 1521; for example Ip "dbhost" and DataBase "svc" give "Data
                // Source=dbhost:1521/svc".
                return string.Format("User Id={0};Password={1};Data Source={2}:1521/{3}",
                    _configInfo.UserName, _configInfo.PassWord, _configInfo.Ip, _configInfo.DataBase);
            }
        }

        public void Open()
        {
            if (_connection == null)
            {
                _connection = new OracleConnection(ConnectionString);
            }
            // Opens only when not already open, so an open connection is reused as is.
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
        }

        public void Close()
        {
            // The null check lets Close run before any Open; the field is kept, so a later Open
            // reopens it.
            if (_connection != null && _connection.State != ConnectionState.Closed)
            {
                _connection.Close();
            }
        }

        public int ExecuteNonQuery(string sql, params IDbDataParameter[] parameters)
        {
            using (OracleCommand command = CreateCommand(sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        public DataSet ExecuteDataSet(string sql, params IDbDataParameter[] parameters)
        {
            using (OracleCommand command = CreateCommand(sql, parameters))
            {
                DataSet dataSet = new DataSet();
                // The adapter loads all rows into the DataSet before the command is disposed.
                new OracleDataAdapter(command).Fill(dataSet);
                return dataSet;
            }
        }

        public IDataReader ExecuteReader(string sql, params IDbDataParameter[] daParameters)
        {
            // The command is not disposed here; the returned reader depends on the shared
            // connection staying open.
            return CreateCommand(sql, daParameters).ExecuteReader();
        }

        /// <summary>
        /// 当前账号下是否有该表（Oracle 表名大写）
        /// </summary>
        public bool ExistsTable(string tableName)
        {
            // Upper-cased because user_tables stores unquoted names in upper case; only tables
            // owned by the connected account are counted.
            OracleParameter name = new OracleParameter("TABLENAME", tableName.ToUpperInvariant());
            using (OracleCommand command = CreateCommand("select count(1) from user_tables where table_name = :TABLENAME", new IDbDataParameter[] { name }))
            {
                return System.Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        public void DoCreate(string sql)
        {
            ExecuteNonQuery(sql);
        }

        public void DropTable(string tableName)
        {
            // DDL cannot take bind variables, so the name is joined into the statement as given.
            ExecuteNonQuery("drop table " + tableName);
        }

        private OracleCommand CreateCommand(string sql, IDbDataParameter[] parameters)
        {
            Open();
            OracleCommand command = new OracleCommand(sql, _connection);
            // An explicit null array adds no parameters; calling with none gives an empty array.
            if (parameters != null)
            {
                foreach (IDbDataParameter parameter in parameters)
                {
                    command.Parameters.Add(parameter);
                }
            }
            return command;
        }
    }
}
