using System;
using System.Data;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 数据访问的基类
    /// </summary>
    public abstract class DaoBase : IDao
    {
        #region Methods

        /// <summary>
        /// 关闭打开的连接
        /// </summary>
        /// <param name="context"></param>
        /// <param name="action"></param>
        protected internal abstract void Close(IContext context, TransactionAction action);

        /// <summary>
        /// 完成事务（不可用）
        /// </summary>
        /// <exception cref="NotSupportedException">此方法不可用</exception>
        [Obsolete("此提交方法不可用。")]
        public virtual void CompleteTransaction(IContext context, TransactionAction action)
        {
            // Always throws; callers must complete transactions another way.
            throw new NotSupportedException();
        }

        /// <summary>
        /// 事务完成时触发的事件
        /// </summary>
        public abstract event TransactionCompletedHandler OnTransactionCompleted;

        #endregion

        #region Properties

        /// <summary>
        /// 只读属性，获取数据库用户名
        /// </summary>
        public abstract string UserId { get; }

        /// <summary>
        /// 只读属性，获取数据库类型
        /// </summary>
        public abstract DatabaseType DatabaseType { get; }

        /// <summary>
        /// 返回当前数据库参数的标记符
        /// </summary>
        public abstract string DatabaseParameterToken { get; }

        #endregion

        /// <summary>
        /// 创建SQL命令
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="timeout">超时量</param>
        /// <param name="daParameters">参数</param>
        /// <returns></returns>
        public abstract IDaCommand CreateCommand(string sql, int timeout, params IDaParameter[] daParameters);

        /// <summary>
        /// 创建参数对象
        /// </summary>
        /// <returns></returns>
        public abstract IDaParameter CreateParameter();

        /// <summary>
        /// 创建指定名称、类型和值的参数对象
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="dbType"></param>
        /// <param name="parameterValue"></param>
        /// <returns></returns>
        public abstract IDaParameter CreateParameter(string parameterName, DbType dbType, object parameterValue);

        /// <summary>
        /// 执行SQL命令，返回受影响的行数
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="timeout">超时量</param>
        /// <param name="daParameters">参数</param>
        /// <returns>受影响的行数</returns>
        public abstract int ExecuteNonQuery(string sql, int timeout, params IDaParameter[] daParameters);

        /// <summary>
        /// 执行命令，返回受影响的行数
        /// </summary>
        /// <param name="daCommand">要执行的命令</param>
        /// <returns></returns>
        public abstract int ExecuteNonQuery(IDaCommand daCommand);

        /// <summary>
        /// 执行SQL命令，返回第一行第一列的值
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="timeout">超时量</param>
        /// <param name="daParameters">参数</param>
        /// <returns>第一行第一列的值</returns>
        public abstract object ExecuteScalar(string sql, int timeout, params IDaParameter[] daParameters);

        /// <summary>
        /// 执行标量
        /// </summary>
        /// <param name="daCommand"></param>
        /// <returns></returns>
        public abstract object ExecuteScalar(IDaCommand daCommand);

        /// <summary>
        /// 执行SQL命令，返回数据集
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="timeout">超时量</param>
        /// <param name="daParameters">参数</param>
        /// <returns></returns>
        public abstract DataSet ExecuteDataSet(string sql, int timeout, params IDaParameter[] daParameters);

        /// <summary>
        /// 执行命令，返回数据集
        /// </summary>
        /// <param name="daCommand"></param>
        /// <returns></returns>
        public abstract DataSet ExecuteDataSet(IDaCommand daCommand);

        /// <summary>
        /// 执行数据阅读器
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="timeout">超时量</param>
        /// <param name="daParameters">参数</param>
        /// <returns></returns>
        public abstract IDaReader ExecuteReader(string sql, int timeout, params IDaParameter[] daParameters);

        /// <summary>
        /// 执行数据阅读器
        /// </summary>
        /// <param name="daCommand"></param>
        /// <returns></returns>
        public abstract IDaReader ExecuteReader(IDaCommand daCommand);

        /// <summary>
        /// 判断表是否存在
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <returns></returns>
        public abstract bool ExistsTable(string tableName);

        /// <summary>
        /// 判断表是否存在
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="tableSchema">表所属的架构</param>
        /// <returns></returns>
        public abstract bool ExistsTable(string tableName, string tableSchema);

        /// <summary>
        /// 获取批量操作对象
        /// </summary>
        /// <returns></returns>
        public abstract IBulkOps ForBulkOps();

        /// <summary>
        /// 获取DDL操作对象
        /// </summary>
        /// <returns></returns>
        public abstract IDdlOps ForDdlOps();

        /// <summary>
        /// 默认的命令超时量
        /// </summary>
        protected int DefaultCommandTimeout
        {
            // A timeout of 0 is passed straight to the abstract overloads; what 0 means there
            // depends on the provider, and under ADO.NET it usually means no limit.
            get { return 0; }
        }

        /// <summary>
        /// 创建SQL命令
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <returns></returns>
        public IDaCommand CreateCommand(string sql)
        {
            // The convenience overloads pass a null parameter array, so implementations must
            // accept null as well as an empty array.
            return CreateCommand(sql, DefaultCommandTimeout, null);
        }

        /// <summary>
        /// 构建SQL命令
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="timeout">超时量</param>
        /// <returns></returns>
        public IDaCommand CreateCommand(string sql, int timeout)
        {
            return CreateCommand(sql, timeout, null);
        }

        /// <summary>
        /// 构建SQL命令
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="daParameters">参数</param>
        /// <returns></returns>
        public IDaCommand CreateCommand(string sql, params IDaParameter[] daParameters)
        {
            // Every overload without a timeout uses DefaultCommandTimeout, so changing it changes
            // them all.
            return CreateCommand(sql, DefaultCommandTimeout, daParameters);
        }

        /// <summary>
        /// 执行SQL命令，返回受影响的行数
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql)
        {
            return ExecuteNonQuery(sql, DefaultCommandTimeout, null);
        }

        /// <summary>
        /// 执行SQL命令，返回受影响的行数
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="timeout">超时量</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql, int timeout)
        {
            return ExecuteNonQuery(sql, timeout, null);
        }

        /// <summary>
        /// 执行SQL命令，返回受影响的行数
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="daParameters">参数</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql, params IDaParameter[] daParameters)
        {
            // The params overloads take precedence when arguments are given; without arguments,
            // the single-string overload is chosen.
            return ExecuteNonQuery(sql, DefaultCommandTimeout, daParameters);
        }

        /// <summary>
        /// 执行SQL命令，返回第一行第一列的值
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <returns></returns>
        public object ExecuteScalar(string sql)
        {
            return ExecuteScalar(sql, DefaultCommandTimeout, null);
        }

        /// <summary>
        /// 执行SQL命令，返回第一行第一列的值
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="timeout">超时量</param>
        /// <returns></returns>
        public object ExecuteScalar(string sql, int timeout)
        {
            return ExecuteScalar(sql, timeout, null);
        }

        /// <summary>
        /// 执行SQL命令，返回第一行第一列的值
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="daParameters">参数</param>
        /// <returns></returns>
        public object ExecuteScalar(string sql, params IDaParameter[] daParameters)
        {
            return ExecuteScalar(sql, DefaultCommandTimeout, daParameters);
        }

        /// <summary>
        /// 执行SQL命令，返回数据集
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string sql)
        {
            return ExecuteDataSet(sql, DefaultCommandTimeout, null);
        }

        /// <summary>
        /// 执行SQL命令，返回数据集
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="timeout">超时量</param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string sql, int timeout)
        {
            return ExecuteDataSet(sql, timeout, null);
        }

        /// <summary>
        /// 执行SQL命令，返回数据集
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="daParameters"></param>
        /// <returns></returns>
        public DataSet ExecuteDataSet(string sql, params IDaParameter[] daParameters)
        {
            return ExecuteDataSet(sql, DefaultCommandTimeout, daParameters);
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <returns></returns>
        public IDaReader ExecuteReader(string sql)
        {
            return ExecuteReader(sql, DefaultCommandTimeout, null);
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="timeout">超时量</param>
        /// <returns></returns>
        public IDaReader ExecuteReader(string sql, int timeout)
        {
            return ExecuteReader(sql, timeout, null);
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="sql">sql命令</param>
        /// <param name="daParameters">参数</param>
        /// <returns></returns>
        public IDaReader ExecuteReader(string sql, params IDaParameter[] daParameters)
        {
            return ExecuteReader(sql, DefaultCommandTimeout, daParameters);
        }
    }
}
