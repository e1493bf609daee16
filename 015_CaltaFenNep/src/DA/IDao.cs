using System;
using System.Data;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 数据访问操作（Data Access Object）。
    /// 如果要对该接口进行扩展，那么参考
    /// <code>
    /// public static class DaoExtensions
    /// {
    ///     public static void ExecuteNonQuery4Person(this IDao dao, string procName, params IDaParameter[] daParameters)
    ///     {
    ///         // do it
    ///     }
    /// }
    /// </code>
    /// </summary>
    public interface IDao
    {
        /// <summary>
        /// 事务完成（成功提交或成功回滚）。
        /// </summary>
        event TransactionCompletedHandler OnTransactionCompleted;

        /// <summary>
        /// 获取当前连接用户名。
        /// </summary>
        string UserId { get; }

        /// <summary>
        /// 使用指定的操作指令创建一个 DA 命令对象。
        /// </summary>
        /// <param name="sql">
        /// 指定的命令识别数据访问平台的 SQL 文本。
        /// </param>
        /// <returns>
        /// 指定操作指令的 DA 命令对象。
        /// </returns>
        IDaCommand CreateCommand(string sql);

        /// <summary>
        /// 使用指定的操作指令创建一个 DA 命令对象。
        /// </summary>
        /// <param name="sql">
        /// 指定的命令识别数据访问平台的 SQL 文本。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <returns>
        /// 指定操作指令的 DA 命令对象。
        /// </returns>
        IDaCommand CreateCommand(string sql, int timeout);

        /// <summary>
        /// 使用指定的操作指令以及绑定变量创建一个 DA 命令对象。
        /// </summary>
        /// <param name="sql">
        /// 指定的命令识别数据访问平台的 SQL 文本。
        /// </param>
        /// <param name="daParameters">
        /// 绑定到指令上的输入、输出、输入输出和返回值参数。
        /// </param>
        /// <returns>
        /// 指定操作指令的 DA 命令对象。
        /// </returns>
        IDaCommand CreateCommand(string sql, params IDaParameter[] daParameters);

        /// <summary>
        /// 使用指定的操作指令以及绑定变量创建一个 DA 命令对象。
        /// </summary>
        /// <param name="sql">
        /// 指定的命令识别数据访问平台的 SQL 文本。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <param name="daParameters">
        /// 绑定到指令上的输入、输出、输入输出和返回值参数。
        /// </param>
        /// <returns>
        /// 指定操作指令的 DA 命令对象。
        /// </returns>
        IDaCommand CreateCommand(string sql, int timeout, params IDaParameter[] daParameters);

        /// <summary>
        /// 创建一个 DA 参数对象。
        /// </summary>
        /// <returns>
        /// DA 参数对象。
        /// </returns>
        IDaParameter CreateParameter();

        /// <summary>
        /// 创建一个带指定名字、类型以及初始值的 DA 参数对象。
        /// </summary>
        /// <param name="parameterName">
        /// 参数名称。
        /// </param>
        /// <param name="dbType">
        /// 参数类型。
        /// </param>
        /// <param name="parameterValue">
        /// 参数的初始值。
        /// </param>
        /// <returns>
        /// 带指定名字、类型以及初始值的 DA 参数对象。
        /// </returns>
        IDaParameter CreateParameter(string parameterName, DbType dbType, object parameterValue);

        /// <summary>
        /// 指定操作指令并执行，返回受影响行数。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <returns>
        /// 受影响的行数。
        /// </returns>
        int ExecuteNonQuery(string sql);

        /// <summary>
        /// 指定操作指令并执行，返回受影响行数。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <returns>
        /// 受影响的行数。
        /// </returns>
        int ExecuteNonQuery(string sql, int timeout);

        /// <summary>
        /// 指定操作指令以及操作用的绑定变量并执行，返回受影响行数。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="daParameters">
        /// 绑定到指令上的输入、输出、输入输出和返回值参数。
        /// </param>
        /// <returns>
        /// 受影响的行数。
        /// </returns>
        int ExecuteNonQuery(string sql, params IDaParameter[] daParameters);

        /// <summary>
        /// 指定操作指令以及操作用的绑定变量并执行，返回受影响行数。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <param name="daParameters">
        /// 绑定到指令上的输入、输出、输入输出和返回值参数。
        /// </param>
        /// <returns>
        /// 受影响的行数。
        /// </returns>
        int ExecuteNonQuery(string sql, int timeout, params IDaParameter[] daParameters);

        /// <summary>
        /// 执行指定操作指令，返回受影响行数。
        /// </summary>
        /// <param name="daCommand">
        /// 要执行的操作指令。
        /// </param>
        /// <returns>
        /// 受影响的行数。
        /// </returns>
        int ExecuteNonQuery(IDaCommand daCommand);

        /// <summary>
        /// 指定操作指令并执行，返回结果集中的第一行的第一列。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <returns>
        /// 结果集中的第一行的第一列。
        /// </returns>
        object ExecuteScalar(string sql);

        /// <summary>
        /// 指定操作指令并执行，返回结果集中的第一行的第一列。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <returns>
        /// 结果集中的第一行的第一列。
        /// </returns>
        object ExecuteScalar(string sql, int timeout);

        /// <summary>
        /// 指定操作指令以及操作用的绑定变量并执行，返回结果集中的第一行的第一列。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="daParameters">
        /// 绑定到指令上的输入、输出、输入输出和返回值参数。
        /// </param>
        /// <returns>
        /// 结果集中的第一行的第一列。
        /// </returns>
        object ExecuteScalar(string sql, params IDaParameter[] daParameters);

        /// <summary>
        /// 指定操作指令以及操作用的绑定变量并执行，返回结果集中的第一行的第一列。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <param name="daParameters">
        /// 绑定到指令上的输入、输出、输入输出和返回值参数。
        /// </param>
        /// <returns>
        /// 结果集中的第一行的第一列。
        /// </returns>
        object ExecuteScalar(string sql, int timeout, params IDaParameter[] daParameters);

        /// <summary>
        /// 执行指定操作指令，返回结果集中的第一行的第一列。
        /// </summary>
        /// <param name="daCommand">
        /// 要执行的操作指令。
        /// </param>
        /// <returns>
        /// 结果集中的第一行的第一列。
        /// </returns>
        object ExecuteScalar(IDaCommand daCommand);

        /// <summary>
        /// 指定操作指令并执行，返回结果集。
        /// 注：RefCursor 类型的输出参数的值是 ADO.NET 的 DataSet。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <returns>
        /// 结果集。
        /// </returns>
        DataSet ExecuteDataSet(string sql);

        /// <summary>
        /// 指定操作指令并执行，返回结果集。
        /// 注：RefCursor 类型的输出参数的值是 ADO.NET 的 DataSet。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <returns>
        /// 结果集。
        /// </returns>
        DataSet ExecuteDataSet(string sql, int timeout);

        /// <summary>
        /// 指定操作指令以及操作用的绑定变量并执行，返回结果集。
        /// 注：RefCursor 类型的输出参数的值是 ADO.NET 的 DataSet。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="daParameters">
        /// 绑定到指令上的输入、输出、输入输出和返回值参数。
        /// </param>
        /// <returns>
        /// 结果集。
        /// </returns>
        DataSet ExecuteDataSet(string sql, params IDaParameter[] daParameters);

        /// <summary>
        /// 指定操作指令以及操作用的绑定变量并执行，返回结果集。
        /// 注：RefCursor 类型的输出参数的值是 ADO.NET 的 DataSet。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <param name="daParameters">
        /// 绑定到指令上的输入、输出、输入输出和返回值参数。
        /// </param>
        /// <returns>
        /// 结果集。
        /// </returns>
        DataSet ExecuteDataSet(string sql, int timeout, params IDaParameter[] daParameters);

        /// <summary>
        /// 执行指定操作指令，返回结果集。
        /// 注：RefCursor 类型的输出参数的值是 ADO.NET 的 DataSet。
        /// </summary>
        /// <param name="daCommand">
        /// 要执行的操作指令。
        /// </param>
        /// <returns>
        /// 结果集。
        /// </returns>
        DataSet ExecuteDataSet(IDaCommand daCommand);

        /// <summary>
        /// 指定操作指令并执行，返回只读数据流。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <returns>
        /// 只读数据流。
        /// </returns>
        IDaReader ExecuteReader(string sql);

        /// <summary>
        /// 指定操作指令并执行，返回只读数据流。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <returns>
        /// 只读数据流。
        /// </returns>
        IDaReader ExecuteReader(string sql, int timeout);

        /// <summary>
        /// 指定操作指令以及操作用的绑定变量并执行，返回只读数据流。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="daParameters">
        /// 绑定到指令上的输入、输出、输入输出和返回值参数。
        /// </param>
        /// <returns>
        /// 只读数据流。
        /// </returns>
        IDaReader ExecuteReader(string sql, params IDaParameter[] daParameters);

        /// <summary>
        /// 指定操作指令以及操作用的绑定变量并执行，返回只读数据流。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <param name="daParameters">
        /// 绑定到指令上的输入、输出、输入输出和返回值参数。
        /// </param>
        /// <returns>
        /// 只读数据流。
        /// </returns>
        IDaReader ExecuteReader(string sql, int timeout, params IDaParameter[] daParameters);

        /// <summary>
        /// 执行指定操作指令，返回只读数据流。
        /// </summary>
        /// <param name="daCommand">
        /// 要执行的操作指令。
        /// </param>
        /// <returns>
        /// 只读数据流。
        /// </returns>
        IDaReader ExecuteReader(IDaCommand daCommand);

        /// <summary>
        /// 判断指定的数据表是否存在（忽略大小写）。
        /// </summary>
        /// <param name="tableName">
        /// 要检测的数据表名。
        /// </param>
        /// <returns>
        /// 如果存在则返回真；否则返回假。
        /// </returns>
        bool ExistsTable(string tableName);

        /// <summary>
        /// 判断指定的数据表是否存在（忽略大小写）。
        /// </summary>
        /// <param name="tableName">
        /// 要检测的数据表名。
        /// </param>
        /// <param name="tableSchema">
        /// 要检测的数据表的所属 Schema。
        /// </param>
        /// <returns>
        /// 如果存在则返回真；否则返回假。
        /// </returns>
        bool ExistsTable(string tableName, string tableSchema);

        /// <summary>
        /// 批量操作指令生成器。
        /// </summary>
        /// <returns></returns>
        IBulkOps ForBulkOps();

        /// <summary>
        /// 数据定义指令生成器。
        /// </summary>
        /// <returns>
        /// 数据定义指令生成器。
        /// </returns>
        IDdlOps ForDdlOps();

        /// <summary>
        /// 提交或回滚已经准备好事务。
        /// </summary>
        /// <param name="context">
        /// 执行环境。
        /// </param>
        /// <param name="action">
        /// 参照 <see cref="T:CaltaFen.Nep.DA.TransactionAction"/>。
        /// </param>
        [Obsolete("此提交方法不可用。")]
        void CompleteTransaction(IContext context, TransactionAction action);

        /// <summary>
        /// 获取数据库类型，以 Bit 掩码的形式表示。
        /// </summary>
        DatabaseType DatabaseType { get; }

        /// <summary>
        /// 获取数据库参数 token。
        /// </summary>
        string DatabaseParameterToken { get; }
    }
}
