/*
 * Opens readers over deleted-row log entries. The filter is a table name, a lower time bound, or
 * both time bounds.
 */
using System;

namespace CaltaFen.ROL.DataAccess.DeletedDataLog
{
    /// <summary>
    /// 已删除数据的日志：按表名或删除时间读取删除记录
    /// </summary>
    public interface IDeletedDataLogManager
    {
        IDeletedDataLogReader ExecuteReader(string tableName);

        IDeletedDataLogReader ExecuteReader(DateTime laterThan);

        IDeletedDataLogReader ExecuteReader(DateTime laterThan, DateTime earlierThan);
    }
}
