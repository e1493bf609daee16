using System.Data;
namespace CaltaFen.ROL.DataTransfer.DataImportExport.Interface
{
    ///<summary>
    /// 对象数据库操作数据库类抽象接口
    /// </summary>
    public interface IMiddleBaseDao
    {
        /// <summary>
        /// The identity under which this connection runs; it has no setter, so the implementation
        /// fixes it.
        /// </summary>
        string UserId { get; }
        /// <summary>
        /// 打开连接
        /// </summary>
        void Open();

        /// <summary>
        /// 关闭连接
        /// </summary>
        void Close();

        /// <summary>
        /// 执行更新类SQL语句
        /// </summary>
        /// <param name="sql">语句</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        int ExecuteNonQuery(string sql, params IDbDataParameter[] parameters);

        /// <summary>
        /// 执行查询类SQL语句，返回DataSet
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="parameters">参数</param>
        /// <returns>返回结果集</returns>
        DataSet ExecuteDataSet(string sql, params IDbDataParameter[] parameters);

        ///<summary>
        /// 执行查询类SQL语句，返回Reader
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="daParameters">参数</param>
        /// <returns>返回结果集</returns>
        IDataReader ExecuteReader(string sql, params IDbDataParameter[] daParameters);

        /// <summary>
        /// 判断对象数据库是否存在表
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        bool ExistsTable(string tableName);

        /// <summary>
        /// 建表
        /// </summary>
        /// <param name="sql">建表的SQL语句</param>
        void DoCreate(string sql);

        /// <summary>
        /// Drops the whole table; pair it with ExistsTable, as this contract does not say what
        /// happens for a missing table.
        /// </summary>
        void DropTable(string tableName);
    }
}
