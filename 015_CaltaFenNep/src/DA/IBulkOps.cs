namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 批量操作指令生成器。
    /// </summary>
    public interface IBulkOps
    {
        /// <summary>
        /// 以指定数据集批量执行非查询操作指令，异常将抛到调用堆栈的上一级。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="bulkValuesParameters">
        /// 绑定变量的值数据集。
        /// </param>
        /// <returns>
        /// 受影响的行数。
        /// </returns>
        int ExecuteNonQuery(string sql, params BulkValuesParameter[] bulkValuesParameters);

        /// <summary>
        /// 以指定数据集批量执行非查询操作指令，异常将抛到调用堆栈的上一级。
        /// </summary>
        /// <param name="sql">
        /// 要执行的操作 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        /// <param name="bulkValuesParameters">
        /// 绑定变量的值数据集。
        /// </param>
        /// <returns>
        /// 受影响的行数。
        /// </returns>
        int ExecuteNonQuery(string sql, int timeout, params BulkValuesParameter[] bulkValuesParameters);
    }
}
