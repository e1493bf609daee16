using System;
using System.Data;

namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 表示一个 DA 命令对象。
    /// </summary>
    public interface IDaCommand : IDisposable
    {
        /// <summary>
        /// 获取或设置命令的 SQL 文本。
        /// </summary>
        string CommandText { get; set; }

        /// <summary>
        /// 获取或设置超时时间（单位：秒）。
        /// </summary>
        int CommandTimeout { get; set; }

        /// <summary>
        /// 获取或设置命令类型。
        /// </summary>
        DaCommandType CommandType { get; set; }

        /// <summary>
        /// 获取绑定到命令上的参数对象集合。
        /// </summary>
        IDaParameterCollection Parameters { get; }

        /// <summary>
        /// 准备命令。
        /// </summary>
        void Prepare();

        /// <summary>
        /// 执行命令，返回受影响行数。
        /// </summary>
        /// <returns>
        /// 受影响的行数。
        /// </returns>
        int ExecuteNonQuery();

        /// <summary>
        /// 执行命令，返回只读数据流。
        /// </summary>
        /// <returns>
        /// 只读数据流。
        /// </returns>
        IDaReader ExecuteReader();

        /// <summary>
        /// 执行命令，返回结果集中的第一行的第一列。
        /// </summary>
        /// <returns>
        /// 结果集中的第一行的第一列。
        /// </returns>
        object ExecuteScalar();

        /// <summary>
        /// 执行命令，返回结果集。
        /// </summary>
        /// <returns>
        /// 结果集。
        /// </returns>
        DataSet ExecuteDataSet();

        /// <summary>
        /// 取消命令的执行。
        /// </summary>
        void Cancel();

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
    }
}
