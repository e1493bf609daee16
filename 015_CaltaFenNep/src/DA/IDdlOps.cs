namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 数据定义指令生成器。
    /// </summary>
    public interface IDdlOps
    {
        /// <summary>
        /// 生成 ALTER 指令的 SQL 语句并执行。
        /// </summary>
        /// <param name="sql">
        /// ALTER 指令的 SQL 语句。
        /// </param>
        void DoAlter(string sql);

        /// <summary>
        /// 生成 ALTER 指令的 SQL 语句并执行。
        /// </summary>
        /// <param name="sql">
        /// ALTER 指令的 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        void DoAlter(string sql, int timeout);

        /// <summary>
        /// 生成 CREATE 指令的 SQL 语句并执行。
        /// </summary>
        /// <param name="sql">
        /// CREATE 指令的 SQL 语句。
        /// </param>
        void DoCreate(string sql);

        /// <summary>
        /// 生成 CREATE 指令的 SQL 语句并执行。
        /// </summary>
        /// <param name="sql">
        /// CREATE 指令的 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        void DoCreate(string sql, int timeout);

        /// <summary>
        /// 生成 DROP 指令的 SQL 语句并执行。
        /// </summary>
        /// <param name="sql">
        /// DROP 指令的 SQL 语句。
        /// </param>
        void DoDrop(string sql);

        /// <summary>
        /// 生成 DROP 指令的 SQL 语句并执行。
        /// </summary>
        /// <param name="sql">
        /// DROP 指令的 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        void DoDrop(string sql, int timeout);

        /// <summary>
        /// 生成删除数据表指令的 SQL 语句并执行。
        /// </summary>
        /// <param name="tableName">
        /// 要删除的数据表名。
        /// </param>
        void DropTable(string tableName);

        /// <summary>
        /// 生成删除数据表指令的 SQL 语句并执行。
        /// </summary>
        /// <param name="tableName">
        /// 要删除的数据表名。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        void DropTable(string tableName, int timeout);


        /// <summary>
        /// 生成添加注释指令的 SQL 语句并执行。
        /// </summary>
        /// <param name="sql">
        /// 添加注释指令的 SQL 语句。
        /// </param>
        void DoComment(string sql);

        /// <summary>
        /// 生成添加注释指令的 SQL 语句并执行。
        /// </summary>
        /// <param name="sql">
        /// 添加注释指令的 SQL 语句。
        /// </param>
        /// <param name="timeout">
        /// 超时时间（单位：秒）。
        /// </param>
        void DoComment(string sql, int timeout);
    }
}
